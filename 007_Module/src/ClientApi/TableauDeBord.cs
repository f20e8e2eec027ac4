/*
 * Fetches dashboard statistics for a date range from the server and returns them deserialized, or
 * null when the request fails.
 */
using Module.Core;
using Module.Facture.TableauDeBord.Modeles;
using Newtonsoft.Json;

namespace Module.Facture.ClientApi
{
    /// <summary>
    /// Both dates are sent as yyyy-MM-dd, so any time of day is not passed to the server.
    /// </summary>
    public class TableauDeBord(HttpClient httpClient) : ClientApiBase(httpClient)
    {
        /// <summary>
        /// Charger les statistiques
        /// </summary>
        /// <param name="dateDebut"></param>
        /// <param name="dateFin"></param>
        public async Task<List<Stats>?> ChargerStatistiques(DateTime dateDebut, DateTime dateFin)
        {
            // Obtenir les données linechart
            HttpResponseMessage response = await HttpClient.GetAsync($"ChorusStatistiques/ObtenirStatistiques?DateDebut={dateDebut.ToString("yyyy-MM-dd")}&DateFin={dateFin.ToString("yyyy-MM-dd")}");
            // A failed status gives null rather than an empty list, so callers have to check for
            // null.
            if (!response.IsSuccessStatusCode) { return null; }

            var responseContent = await response.Content.ReadAsStringAsync();

            return JsonConvert.DeserializeObject<List<Stats>>(responseContent);
        }
    }
}
