using Module.Core;
using Module.Facture.Modeles;
using Newtonsoft.Json;
using System.Text;

namespace Module.Facture.ClientApi
{
    /// Client de l'API dédié à la preparation
    public class Preparer(HttpClient httpClient) : ClientApiBase(httpClient)
    {
        /// <summary>
        /// Envoi demande au service pour changer l'état
        /// </summary>
        /// <param name="idMsg"></param>
        /// <param name="etat"></param>
        /// <returns> True si succès </returns>
        public async Task<bool> ChangerEtat(int idMsg, int etat, string motif = "")
        {
            // Le corps de la requête est nécessairement un string json même vide
            var jsonContent = new StringContent("{}", Encoding.UTF8, "application/json");

            // A null or empty motif adds nothing to the query. Otherwise it becomes a suffix such
            // as "&motif=en%20attente" for "en attente".
            if(!string.IsNullOrEmpty(motif))
            {
                // Escaping keeps '&', '=' or spaces in the motif from splitting the query string.
                motif = "&motif=" + Uri.EscapeDataString(motif);
            }

            // Envoi de la requête POST
            var response = await HttpClient.PostAsync($"Facture/ChangerEtat?idMsg={idMsg}&etat={etat}{motif}", jsonContent);
            // Only the status code is reported, and the response body is ignored.
            return response.IsSuccessStatusCode;
        }

        /// <summary>
        /// Obtenir la visualisation de la facture
        /// </summary>
        /// <param name="idMsg"></param>
        /// <returns> Visualisation </returns>
        public async Task<Visualisation?> ChargerVisualisation(int idMsg)
        {

            // Envoi de la requête GET
            var response = await HttpClient.GetAsync($"Chorus/ChargerVisualisation?idMsg={idMsg}");
            // Any non-success status gives null, the same result a "null" body would give.
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }
            string reponse = await response.Content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<Visualisation>(reponse);
        }

        /// <summary>
        /// Envoi demande au service pour passer en état cloture
        /// </summary>
        /// <param name="idMsg"></param>
        /// <param name="etat"></param>
        /// <returns> True si succès </returns>
        public async Task<bool> Cloturer(int idMsg, int etat)
        {
            // Le corps de la requête est nécessairement un string json même vide
            var jsonContent = new StringContent("{}", Encoding.UTF8, "application/json");

            // Envoi de la requête POST
            var response = await HttpClient.PostAsync($"Facture/Cloturer?idMsg={idMsg}&etat={etat}", jsonContent);
            return response.IsSuccessStatusCode;
        }

        /// <summary>
        /// Envoyer au parapheur les dossiers sélectionnés
        /// </summary>
        /// <param name="idsFacture"></param>
        /// <returns></returns>
        public async Task<bool> EnvoyerDossier(List<int> idsFacture)
        {
            // The ids are wrapped in an "idMessages" property. An empty list is still posted as
            // {"idMessages":[]}.
            string jsonData = JsonConvert.SerializeObject(new { idMessages = idsFacture });
            var jsonContent = new StringContent(jsonData, Encoding.UTF8, "application/json");
            var response = await HttpClient.PostAsync($"Facture/Envoyer", jsonContent);
            return response.IsSuccessStatusCode;
        }

        /// <summary>
        /// Supprimer le dossier sélectionné
        /// </summary>
        /// <param name="idFacture"></param>
        /// <returns></returns>
        public async Task<bool> SupprimerDossier(int idFacture)
        {
            // A single id is sent under the singular name "idMessage", unlike the list sent by
            // EnvoyerDossier.
            string jsonData = JsonConvert.SerializeObject(new { idMessage = idFacture });
            var jsonContent = new StringContent(jsonData, Encoding.UTF8, "application/json");
            var response = await HttpClient.PostAsync($"Facture/Supprimer", jsonContent);
            return response.IsSuccessStatusCode;
        }

    }
}
