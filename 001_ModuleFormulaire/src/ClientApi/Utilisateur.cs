/*
 * Posts a right name and a list of nature ids, and returns the users the server finds for them.
 */
using Partage.Composants.Modeles;
using Partage.Helpers.Modeles;
using System.Text;
using Module.Core;
using Module.Core.Modeles;

namespace Module.Formulaire.ClientApi
{
	public class Utilisateur(HttpClient httpClient) : ClientApiBase(httpClient)
	{
		public async Task<List<UtilisateurRecherche>> ObtenirUtilisateursParDroitSurNature(string droit, List<int> idsNature)
		{

			// The property names are capitalized as written here, because Newtonsoft keeps
			// anonymous member names unchanged.
			var modelJson = Newtonsoft.Json.JsonConvert.SerializeObject(new {
				Droit = droit,
				IdsNature = idsNature
			});
			var content = new StringContent(modelJson, Encoding.UTF8, "application/json");

			var response = await HttpClient.PostAsync($"Formulaire/ObtenirUtilisateursParDroitSurNature", content);

			if (!response.IsSuccessStatusCode)
			{
				// A failed status gives an empty list.
				return new();
			}
			var resultat = await response.Content.ReadAsStringAsync();
			var retour = Newtonsoft.Json.JsonConvert.DeserializeObject<RetourApi<List<UtilisateurRecherche>>>(resultat);
			if (retour != null && retour.Error)
			{
				Console.WriteLine(retour.Message);

			}
			// When the body is missing or cannot be read, this returns null rather than an empty
			// list.
			return retour?.Payload;
		}
	}
	
}
