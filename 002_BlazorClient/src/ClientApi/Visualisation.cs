/*
 * Looks up one full record by identifier among the in-memory sample records.
 */
using Module.Core;
using Module.Core.Modeles;
using Module.Template.Modeles;
using Newtonsoft.Json;
using System.Net.Http;
using System.Threading.Tasks;

namespace Module.Template.ClientApi;

public class Visualisation : ClientApiBase
{
    public Visualisation(HttpClient httpClient) : base(httpClient)
    {

    }

    public async Task<DossierComplet?> ChargerDossier(int idMsg)
    {
        await Task.CompletedTask;
        // Returns null when no identifier matches, and the first one when several do.
        return DossierComplet.DossiersExemple.FirstOrDefault(d => d.Identifiant == idMsg);
    }
    
}
