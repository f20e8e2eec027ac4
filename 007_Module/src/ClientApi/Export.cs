using Module.Core;
using Module.Core.Modeles;
using Module.Facture.Modeles;
using Newtonsoft.Json;

namespace Module.Facture.ClientApi
{
    /// Client de l'API dédié au export des factures,
    public class Export(HttpClient httpClient) : ClientApiBase(httpClient)
    {
        /// <summary>
        /// Change l'état de la facture en base
        /// </summary>
        /// <param name="idMsg"></param>
        /// <param name="etat"></param>
        /// <returns></returns>
        public async Task<int> ChangerEtatFacture(int idMsg, int etat)
        {
            // The state change is sent as a GET. The status code is not checked, so the body is
            // parsed whatever the outcome.
            var url = $"ChorusParapheur/ChangerEtatFacture?idMsg={idMsg}&etat={etat}";
            var response = await HttpClient.GetAsync(url);
            string responseContent = await response.Content.ReadAsStringAsync();

            // Désérialisation de la réponse JSON en objet de type RetourApi
            var retourEtat = JsonConvert.DeserializeObject<RetourApi<int?>>(responseContent);

            // An empty body or a missing payload gives 0, which cannot be told apart from a real
            // payload of 0.
            return retourEtat?.Payload ?? 0;
        }

        /// <summary>
        /// Envoyer facture vers parapheur
        /// </summary>
        /// <param name="idMsg"></param>
        /// <param name="idNature"></param>
        /// <param name="idService"></param>
        /// <param name="idModele"></param>
        /// <param name="etat"></param>
        /// <param name="envoyer"></param>
        /// <returns> True si succès envoi vers parapheur</returns>
        public async Task<RetourExport?> ExporterVersParapheur(int idMsg, int idNature, int idService, int idModele, int etat, bool envoyer = true)
        {
            // envoyer is written with bool.ToString, so the query carries "True" or "False". A
            // null result comes from an empty or "null" body, since the status code is not
            // checked.
            var url = $"ChorusParapheur/Exporter?idMsg={idMsg}&idNature={idNature}&idService={idService}&idModele={idModele}&etat={etat}&envoyer={envoyer}";
            var response = await HttpClient.GetAsync(url);
            string responseContent = await response.Content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<RetourExport>(responseContent);
        }
    }
}
