using Microsoft.AspNetCore.Components;
using Module.Core;
using Module.Core.Modeles;
using Module.Sae.Composants.Administration.Modeles;
using Partage.Helpers.Extensions;

namespace Module.Sae.ClientApi;

public class Administration : ClientApiBase
{
    public Administration(HttpClient httpClient)
        : base(httpClient)
    {
    }

    public async Task<OptionsSaeDto> ObtenirOptionsSae()
    {
        try
        {
            return await HttpClient.GetJsonAsync<OptionsSaeDto>("sae/admin/parametres");
        }
        catch (Exception e)
        {
            Console.WriteLine("Erreur ObtenirOptionsSae", e);
            return null;
        }
    }

    public async Task MettreAJourOptionsSparkArchives(SparkArchivesParametresDto parametres)
    {
        RetourApi<string> retour = await HttpClient.PostJsonAsync<RetourApi<string>>("sae/admin/parametres/sparkarchives", parametres);
        if (retour == null || retour.Error)
        {
            throw new Exception("Erreur sauvegarde : " + retour?.Message);
        }
    }

    public async Task<List<PlanClassementItemDto>> ObtenirSparkArchivesPlanClassement()
    {
        try
        {
            RetourApi<List<PlanClassementItemDto>> retour = await HttpClient.GetJsonAsync<RetourApi<List<PlanClassementItemDto>>>("sae/admin/parametres/sparkarchives/planclassement");
            return !retour.Error ? retour.Payload : new List<PlanClassementItemDto>();
        }
        catch (Exception e)
        {
            Console.WriteLine("Erreur ObtenirSparkArchivesPlanClassement", e);
            return null;
        }
    }
    
    public async Task<string> VerifierPlanClassementValide(string planClassementId)
    {
        try
        {
            RetourApi<object> retour = await HttpClient.GetJsonAsync<RetourApi<object>>($"sae/admin/parametres/sparkarchives/planclassement/{planClassementId}");
            return retour.Error ? retour.Message : null;
        }
        catch (Exception e)
        {
            Console.WriteLine("Erreur VerifierPlanClassementValide", e);
            return "Erreur vérification du plan de classement";
        }
    }

    public async Task<List<T>> ObtenirDroitNatures<T>(int identifiantModule) where T : IDroitNature
    {
        try
        {
            RetourApi<List<T>> retour = await HttpClient.GetJsonAsync<RetourApi<List<T>>>($"sae/admin/natures/{identifiantModule}");
            return retour.Payload;
        }
        catch (Exception e)
        {
            Console.WriteLine("Erreur ObtenirDroitNatures", e);
            return new List<T>();
        }
    }

    public async Task ModifierDroitsNatures<T>(List<T> naturesModifies, int identifiantModule)
    {
        RetourApi<string> retour = await HttpClient.PostJsonAsync<RetourApi<string>>($"sae/admin/natures/{identifiantModule}", naturesModifies);
        if (retour == null || retour.Error)
        {
            throw new Exception("Erreur sauvegarde : " + retour?.Message);
        }
    }
}
