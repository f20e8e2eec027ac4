/*
 * Gets an organisation's options by GET and deserializes the JSON body with Newtonsoft into
 * OptionsParametres; a non-success status returns null instead.
 */
using Module.Core;
using Module.Parapheur.Modeles;
using Newtonsoft.Json;

namespace Module.Parapheur.ClientApi;

public class Options : ClientApiBase
{
    private readonly CacheSession cacheSession;

    public Options(HttpClient httpClient, CacheSession cacheSession) : base(httpClient)
    {
        this.cacheSession = cacheSession;
    }

    public Options(HttpClient httpClient) : base(httpClient)
    {
    }

	#region ObtenirOptions

	public async Task<OptionsParametres> ObtenirOptions(long identifiantOrganisation)
	{
		// nameof(Options) turns the route into ParapheurOptions/ObtenirOptions, so renaming the
		// class changes the URL.
		var response = await HttpClient.GetAsync($"Parapheur{nameof(Options)}/ObtenirOptions?idOrg={identifiantOrganisation}");
		if (response.IsSuccessStatusCode)
			return JsonConvert.DeserializeObject<OptionsParametres>(await response.Content.ReadAsStringAsync());
		return null;
	}

	#endregion
}
