/*
 * Fetches dashboard statistics for a date range from the HTTP API and deserializes the JSON body
 * into a list of Stats, or returns null when the status is not a success.
 */
using Module.Core;
using Module.Helios.TableauDeBord.Modeles;
using Newtonsoft.Json;

namespace Module.Helios.ClientApi;

public class TableauDeBord : ClientApiBase
{
    public TableauDeBord(HttpClient httpClient) : base(httpClient)
    {
    }

    public async Task<List<Stats>?> ChargerStatistiques(DateTime dateDebut, DateTime dateFin)
    {
        // Both bounds are sent as year-month-day only, so any time of day in either argument is
        // dropped.
        var retour = await HttpClient.GetAsync($"TableauDeBord/ObtenirStatistiques?DateDebut={dateDebut:yyyy-MM-dd}&DateFin={dateFin:yyyy-MM-dd}");

        if (retour.IsSuccessStatusCode is false)
            return null;

        var json = JsonConvert.DeserializeObject<List<Stats>>(await retour.Content.ReadAsStringAsync());
        return json;
    }
}
