/*
 * Posts a state and search criteria to the API and unwraps the matching folders from its RetourApi
 * envelope. A non-success status, a null body or a missing payload all give an empty list rather
 * than null.
 */
using System.Text;
using Blazored.SessionStorage;
using Module.Core;
using Module.Core.Modeles;
using Module.Helios.Modeles;
using Newtonsoft.Json;

namespace Module.Helios.ClientApi;

public class Recherche : ClientApiBase
{
    public Recherche(HttpClient httpClient) : base(httpClient)
    {
    }

    /// <summary>
    /// Flux d'un état (corbeille) répondant aux critères de la recherche.
    /// </summary>
    public async Task<List<Modeles.Dossier>> ChargerRecherche(EtatDossier etat, Modeles.Recherche recherche, ISessionStorageService sessionStorage)
    {
        // Both values go in one anonymous object, so the body carries Etat and Recherche keys side
        // by side.
        var contenu = new StringContent(JsonConvert.SerializeObject(new { Etat = etat, Recherche = recherche }), Encoding.UTF8, "application/json");

        var retour = await HttpClient.PostAsync("Helios/Rechercher", contenu);

        if (retour.IsSuccessStatusCode is false)
            return new List<Modeles.Dossier>();

        var retourApi = JsonConvert.DeserializeObject<RetourApi<List<Modeles.Dossier>>>(await retour.Content.ReadAsStringAsync());

        return retourApi?.Payload ?? new List<Modeles.Dossier>();
    }
}
