using Blazored.SessionStorage;
using Module.Core;
using Module.Core.Modeles;
using Module.Facture.Modeles;
using MudBlazor;
using Newtonsoft.Json;
using Partage.Composants;
using System.Text;
using System.Text.Json;

namespace Module.Facture.ClientApi
{
    /// <summary>
    /// Search client. Errors from the result query are shown to the user through the snackbar
    /// instead of being thrown.
    /// </summary>
    public class Recherche : ClientApiBase
    {
        // Snackbar
        private ISnackbar snackbar;

        public Recherche(HttpClient httpClient, ISnackbar snackbar): base(httpClient) 
        {
            this.snackbar = snackbar;
        }

        /// <summary>
        /// Charger les recherches du state Liste facture
        /// </summary>
        /// <param name="etat"></param>
        /// <returns></returns>
        public async Task<List<Modeles.Recherche>> ChargerRecherche(EtatDossier etat, ISessionStorageService sessionStorage)
        {
            // There is one cache entry per state. For example, state 3 uses the key
            // "recherche-facture-3".
            string cleSessionStorage = ObtenirClefSessionStorageRecherche((int)etat);

            // On charge le cache local
            List<Modeles.Recherche>? recherches = await sessionStorage.GetItemAsync<List<Modeles.Recherche>>(cleSessionStorage);

            // A cached list, even an empty one, is returned as is and the server is not called.
            if (recherches != null) { return recherches; }

            // Si pas de cache local on charge depuis le serveur
            HttpResponseMessage response = await HttpClient.GetAsync($"ChorusRecherche/ChargerRecherche?etat={(int)etat}");
            // Failure paths return a new empty list that is not cached, so the next call asks the
            // server again.
            if (!response.IsSuccessStatusCode) { return new List<Modeles.Recherche>(); }

            // Récupérer le contenu de la réponse en tant que string
            var responseContent = await response.Content.ReadAsStringAsync();
            if (string.IsNullOrEmpty(responseContent)) { return new List<Modeles.Recherche>(); }

            // Mettre à jour les recherches
            recherches = JsonConvert.DeserializeObject<List<Modeles.Recherche>>(responseContent);
            if (recherches == null) { return new List<Modeles.Recherche>(); }
            // Only drop-down criteria get "Tous" inserted at index 0 and selected. Lists that
            // already contain it keep their current value.
            foreach (Modeles.Recherche recherche in recherches.Where(r => r.Type == (int)Modeles.ChampRecherche.ListeDeroulante))
            {
                if (!recherche.Valeurs.Contains(PartageResources.Tous))
                {
                    recherche.Valeurs.Insert(0, PartageResources.Tous);
                    recherche.Valeur = recherche.Valeurs[0];
                }
            }

            // The start date is set to seven days before now only when the list comes from the
            // server. Cached copies keep the date from when they were stored.
            Modeles.Recherche? rechercheTemp = recherches.Find((i) => i.Nom == "DateDebut");
            if (rechercheTemp != null)
            {
                rechercheTemp.ValeurDate = DateTime.Now.AddDays(-7);
            }

            // On met en cache local
            await sessionStorage.SetItemAsync(cleSessionStorage, recherches);

            return recherches;
        }

        /// <summary>
        /// Obtenir la liste des factures pour les recherches données
        /// </summary>
        /// <param name="etat"></param>
        /// <returns></returns>
        public async Task<List<Module.Facture.Modeles.Dossier>> ObtenirListeFacture(List<Modeles.Recherche> recherches, int etat)
        {
            var jsonContent = new StringContent(
            JsonConvert.SerializeObject(recherches),
                Encoding.UTF8,
                "application/json"
            );

            // Envoi de la requête POST avec les recherches
            HttpResponseMessage response = await HttpClient.PostAsync($"api/chorus/v1/recherche?etat={etat}", jsonContent);
            if (!response.IsSuccessStatusCode)
            {
                snackbar.Add("Erreur lors de l'éxécution de la recherche.", Severity.Error);
                return new List<Dossier>();
            }

            // This response is read with System.Text.Json using case-insensitive names, unlike the
            // Newtonsoft calls elsewhere in the client.
            JsonSerializerOptions options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
            RetourApi<List<Dossier>>? retour = System.Text.Json.JsonSerializer.Deserialize<RetourApi<List<Dossier>>>(await response.Content.ReadAsByteArrayAsync(), options);

            if (!retour.IsSucces || retour.Error)
            {
                // After the error message is shown, whatever payload came back is still returned.
                snackbar.Add("Une erreur est survenue lors de l'obtention de la recherche : " + retour.Message, Severity.Error);
            }

            return retour?.Payload ?? new List<Dossier>();
        }

        /// <summary>
        /// Obtenir la clef de session storage pour stocker les recherches
        /// </summary>
        /// <param name="etat"></param>
        /// <returns></returns>
        public string ObtenirClefSessionStorageRecherche(int etat)
        {
            return $"recherche-facture-{etat}";
        }
    }
}
