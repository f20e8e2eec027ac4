/*
 * Records a history entry for a dossier by posting it to the server together with the dossier id,
 * and returns the id the server reports.
 */
using Module.Core;
using Module.Parapheur.Modeles;
using MudBlazor;
using Newtonsoft.Json;
using Partage.Helpers.Extensions;
using System.Net.Http.Json;
using Module.Core.Modeles;
using Fluxor;

namespace Module.Parapheur.ClientApi
{
    /// <summary>Api permettant d'enregistrer l'historique des dossiers</summary>
    public class Historique(HttpClient httpClient) : ClientApiBase(httpClient)
	{
        /// <summary>
        /// Enregistre l'objet historique dans la base de données
        /// </summary>
        public async Task<int> EnregistrerHistorique(int idDossier, Modeles.Historique historique)
        {
            var obj = new { idDossier, historique };

            var retour = await HttpClient.PostJsonAsync<RetourApi<int>>("ParapheurHistorique/Enregistrer", obj);

            // Any payload of zero or less, such as -1, is turned into 0, so callers can read 0 as
            // not saved.
            if (retour.Payload > 0)
            {
                return retour.Payload;
            }

            return 0;
        }
	}
}
