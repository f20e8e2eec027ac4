/*
 * Computes dashboard statistics by counting the in-memory sample records per file state.
 */
using Module.Core;
using Module.Core.Modeles;
using Module.Template.Modeles;
using Newtonsoft.Json;
using System.Net.Http;
using System.Threading.Tasks;

namespace Module.Template.ClientApi;

public class TableauDeBord : ClientApiBase
{
    public TableauDeBord(HttpClient httpClient) : base(httpClient)
    {

    }

    public async Task<List<Stats>?> ChargerStatistiques(DateTime dateDebut, DateTime dateFin)
    {
        var ListeStats = new List<Stats>();
        // Every enum value yields one entry, and a state with no matching record still appears
        // with a count of zero.
        foreach (EtatDossier etat in Enum.GetValues(typeof(EtatDossier)))
        {
            ListeStats.Add(new Stats
            {
                Etat = (int)etat,
                Nombre = DossierComplet.DossiersExemple.Count(d => d.Etat == (int)etat)
            });
        }
        return ListeStats;
    }

}
