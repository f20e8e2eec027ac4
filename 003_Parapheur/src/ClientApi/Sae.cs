/*
 * Gets the TransfertSae for one message, unwrapped from RetourApi; a null response or payload
 * gives null.
 */
using System.Net.Http.Json;
using Module.Core;
using Module.Core.Modeles;
using Module.Parapheur.Modeles;
using Newtonsoft.Json;
using Partage.Helpers.Extensions;

namespace Module.Parapheur.ClientApi;

public class Sae : ClientApiBase
{
	public Sae(HttpClient httpClient) : base(httpClient)
	{
	}

	#region ObtenirTransfertSaePourMessage

	public async Task<TransfertSae> ObtenirInfosPourMessage(int messageId)
	{
		// The leading slash resolves from the host root, not from the base address path.
		var reponse = await HttpClient.GetJsonAsync<RetourApi<TransfertSae>>($"/sae/parapheur/{messageId}");
		if (reponse?.Payload != null)
			return reponse.Payload;
		return null;
	}

	#endregion


}
