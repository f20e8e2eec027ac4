/*
 * Sends search criteria to the form API and turns the wrapped reply into results. Both methods
 * serialize an anonymous object to JSON and post it. They return an empty value on a failed status
 * or an empty body. When the wrapper's error flag is set they log its message and still return its
 * payload. ChargerRecherche also keeps the list it returns in session storage.
 */
using Blazored.SessionStorage;
using Module.Core;
using Module.Core.Modeles;
using Module.Formulaire.Modeles;
using Newtonsoft.Json;
using System.Text;

namespace Module.Formulaire.ClientApi
{
    public class Recherche(HttpClient httpClient) : ClientApiBase(httpClient)
    {
        public async Task<string> ChargerFormulairesUtilisateursSelectionne(List<int> idsFormulaireSelectionne)
        {
            // The state sent is always Suivi, whatever the caller is working on.
            var modelJson = JsonConvert.SerializeObject(new { idsFormulaireSelectionne = idsFormulaireSelectionne,
                                                              etat = EtatDossier.Suivi });
            var content = new StringContent(modelJson, Encoding.UTF8, "application/json");
            var response = await HttpClient.PostAsync("api/formulaire/v1/formulairesUtilisateursSelectionne", content);

            if (!response.IsSuccessStatusCode)
            {
                return string.Empty;
            }

            var resultat = await response.Content.ReadAsStringAsync();

            if (string.IsNullOrEmpty(resultat))
            {
                return string.Empty;
            }
            
            // The payload is read as dynamic and then serialized again, so the caller gets only
            // the payload's JSON text; a null wrapper gives the text "null".
            var retour = JsonConvert.DeserializeObject<RetourApi<dynamic>>(resultat);
            if (retour != null && retour.Error)
            {
                Console.WriteLine(retour.Message);
            }
            return JsonConvert.SerializeObject(retour?.Payload);
        }

        public async Task<List<Dossier>> ChargerRecherche(EtatDossier etat, Module.Formulaire.Modeles.Recherche? recherche, ISessionStorageService sessionStorage)
        {
            if (recherche == null)
            {
                // With no criteria, a fresh Recherche supplies the default date range and id
                // lists.
                recherche = new Module.Formulaire.Modeles.Recherche();
            }


            var (dateDebut, dateFin) = recherche.DateCreation.ObtenirDates();

            var model = new
            {
                dateDebutRecherche = dateDebut.ToString("yyyy-MM-dd"),
                dateFinRecherche = dateFin.ToString("yyyy-MM-dd"),
                idsModel = recherche.IdsModele,
                idsNature = recherche.IdsNature,
                estSuiviDossier = etat == EtatDossier.Suivi
            };

            var modelJson = JsonConvert.SerializeObject(model);
            var content = new StringContent(modelJson, Encoding.UTF8, "application/json");
            var response = await HttpClient.PostAsync("api/formulaire/v1/formulairesUtilisateurs", content);

            if (!response.IsSuccessStatusCode)
            {
                return [];
            }
            var resultat = await response.Content.ReadAsStringAsync();
            if (string.IsNullOrEmpty(resultat))
            {
                return [];
            }
            var options = new System.Text.Json.JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            };
            // Case-insensitive matching lets camelCase JSON names fill the PascalCase properties
            // of RetourApi and Dossier.
            var retour = System.Text.Json.JsonSerializer.Deserialize<RetourApi<List<Dossier>>>(await response.Content.ReadAsByteArrayAsync(),
                                                                                             options);
            if (retour != null && retour.Error)
            {
                Console.WriteLine(retour.Message);

            }
            var dossiers = retour?.Payload;
            if (dossiers == null)
            {
                return [];
            }
            // Only a non-null payload reaches this point, so nothing is stored after a failure.
            if (sessionStorage != null)
            {
                // The key holds the state's integer value, so Suivi gives "recherche-formulaire-2"
                // and each state keeps its own cached list.
                var cle = $"recherche-formulaire-{(int)etat}";
                await sessionStorage.SetItemAsync(cle, dossiers);
            }

            return dossiers;
        }

    }
}
