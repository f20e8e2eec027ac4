using Microsoft.AspNetCore.Components;
using Module.Core;
using Partage.Helpers.Extensions;

namespace Module.Sae.ClientApi;

public class TableauDeBord : ClientApiBase
{
    public TableauDeBord(HttpClient httpClient)
        : base(httpClient)
    {
    }

    /// <summary>
    /// Nombre de transferts par état (en attente, archivés, en erreur) créés dans la période.
    /// </summary>
    public async Task<List<Modeles.Stats>> ChargerStatistiques(DateTime dateDebut, DateTime dateFin)
    {
        try
        {
            return await HttpClient.GetJsonAsync<List<Modeles.Stats>>($"sae/admin/statistiques?dateDebut={dateDebut:yyyy-MM-dd}&dateFin={dateFin:yyyy-MM-dd}");
        }
        catch (Exception e)
        {
            Console.WriteLine("Erreur ChargerStatistiques " + e);
            return null;
        }
    }
}
