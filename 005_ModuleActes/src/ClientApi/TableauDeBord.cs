using Module.Actes.TableauDeBord.Modeles;
using Module.Core;
using Newtonsoft.Json;
using System.Net.Http;

namespace Module.Actes.ClientApi;

/// <summary>
/// Classe <see cref="TableauDeBord"/>
/// </summary>
/// <remarks>
/// Constructeur de la classe <see cref="TableauDeBord"/>
/// </remarks>
public class TableauDeBord(HttpClient httpClient) : ClientApiBase(httpClient)
{
    #region Méthodes
    /// <summary>
    /// Permet de récupérer les statistiques pour le tableau de bord Actes
    /// </summary>
    /// <param name="datedebut"></param>
    /// <param name="dateFin"></param>
    /// <returns></returns>
    public async Task<List<ActesStats>> ChargerStatistiques(DateTime datedebut, DateTime dateFin)
    {
        // Both bounds are formatted as yyyy-MM-dd, so any time of day on either date is dropped
        // from the query.
        HttpResponseMessage httpRep = await HttpClient.GetAsync($"ControleLegaliteStatistiques/ObtenirStatistiques?DateDebut={datedebut:yyyy-MM-dd}&DateFin={dateFin:yyyy-MM-dd}");
        if (!httpRep.IsSuccessStatusCode)
            return new List<ActesStats>();

        // An HTTP failure and a null body both return an empty list, so callers cannot tell an
        // error from a period with no data.
        return JsonConvert.DeserializeObject<List<ActesStats>>(await httpRep.Content.ReadAsStringAsync()) ?? new List<ActesStats>();
    }
    #endregion
}
