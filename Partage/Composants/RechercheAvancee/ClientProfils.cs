/*
 * Fetches the search profiles for one module and state from the API and reads the JSON body with
 * Newtonsoft.
 */
using Module.Core;
using Newtonsoft.Json;
using Partage.Helpers.Modeles;

namespace Partage.Composants.RechercheAvancee;

/// <summary>
/// Profils de recherche d'une page (module et état), prédéfinis ou enregistrés.
/// </summary>
public class ClientProfils : ClientApiBase
{
    public ClientProfils(HttpClient httpClient) : base(httpClient)
    {
    }

    public async Task<List<ProfilRecherche>> ChargerProfils(int idModule, int etat)
    {
        var reponse = await HttpClient.GetAsync($"api/profils?idModule={idModule}&etat={etat}");
        // A non-success status returns an empty list instead of throwing, so callers can use the
        // result directly.
        if (!reponse.IsSuccessStatusCode)
            return new List<ProfilRecherche>();
        // A body holding JSON null also gives an empty list.
        return JsonConvert.DeserializeObject<List<ProfilRecherche>>(await reponse.Content.ReadAsStringAsync()) ?? new List<ProfilRecherche>();
    }
}
