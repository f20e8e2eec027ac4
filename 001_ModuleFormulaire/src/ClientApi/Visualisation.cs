/*
 * Loads the data for viewing one form. The full record comes from an in-memory sample list, with
 * no HTTP call. Its history is fetched from the server.
 */
using Module.Core.Modeles;
using Module.Formulaire.Modeles;
using Newtonsoft.Json;
using Module.Core;

namespace Module.Formulaire.ClientApi
{
    public class Visualisation(HttpClient httpClient) : ClientApiBase(httpClient)
    {
        public async Task<DossierComplet?> ChargerDossier(int idMsg)
        {

            // This await only keeps the method asynchronous; no I/O happens.
            await Task.CompletedTask;
            // Gives null when no sample has this identifier.
            return DossierComplet.DossiersExemple.FirstOrDefault(d => d.Identifiant == idMsg);
        }

        public async Task<List<Historique>> ChargerHistorique(int idMsg)
        {
            // The id is sent in the query string of a GET request.
            var response = await HttpClient.GetAsync($"FormulairePreparer/RecupererHistorique?identifiantFormulaireUtilisateur={idMsg}");
            if (!response.IsSuccessStatusCode)
            {
                return [];

            }

            var resultat = await response.Content.ReadAsStringAsync();
            var retour = JsonConvert.DeserializeObject<RetourApi<List<Historique>>>(resultat);
            if (retour != null && retour.Error)
            {
                Console.WriteLine(retour.Message);

            }
            // A failed status gives an empty list, while an unreadable body gives null.
            return retour?.Payload;
        }
    }
}
