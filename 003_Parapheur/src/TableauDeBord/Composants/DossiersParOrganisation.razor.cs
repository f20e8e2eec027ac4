/*
 * Supplies the dashboard block that lists folders per organisation, where following a link first
 * switches the session to that organisation. Beyond the title and empty-state icon and text,
 * OnClickLink runs ChangerOrganisation and navigates only when it returns true.
 * ChangerOrganisation logs in again with the API key from the Fluxor authentication state and the
 * row's IdentifiantSpecifique, raising Chargement for the duration.
 */
using Authentification.Service;
using Authentification.Store;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Module.Parapheur.Helpers;
using Module.Parapheur.TableauDeBord.Modeles;
using MudBlazor;
using Partage.Composants.Helpers;
using Partage.Helpers;

namespace Module.Parapheur.TableauDeBord.Composants;

public class DossiersParOrganisation : DossierParBase
{
    [Inject] private NavigationManager Navigation { get; set; }
    [Inject] private ClientApi.TableauDeBord ClientTableauDeBord { get; set; }
    [Inject] private ISnackbar Snackbar { get; set; }
    [Inject] private IAuthService AuthService { get; set; }
    [Inject] private Fluxor.IState<AuthentificationState> AuthentificationState { get; set; }
    [Inject] private HttpClient HttpClient { get; set; }
    [Inject] private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }
    protected override string Titre => Resources.DossiersParOrganisationTitre;
    protected override string IconEmpty => "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M10 20v-6h4v6h5v-8h3L12 3 2 12h3v8z\"/>";
    protected override string TexteEmpty => Resources.AucuneAutreOrganisation;
    
    protected override async Task OnClickLink(DossierTableauDeBord model, string link)
    {
        var isChanged = await ChangerOrganisation(model);
        // Client-side navigation with no forced reload and no history replacement; skipped when
        // the row is not an organisation row or the login failed.
        if (isChanged)
            Navigation.NavigateTo(link, false, false);
    }
    
    public async Task<bool> ChangerOrganisation(DossierTableauDeBord model)
    {
        Chargement = true;
        try
        {
            // Only DossierParOrganisation rows carry IdentifiantSpecifique, so any other model
            // returns false without attempting a login.
            if (model is not DossierParOrganisation dossierParOrganisation)
                return false;
            if (!await AuthService.LoginAvecApiKey(AuthentificationState.Value.Authentification.ApiKey, dossierParOrganisation.IdentifiantSpecifique))
            {
                Snackbar.Add("Une erreur est survenue lors du changement d'organisation", Severity.Error);
                return false;
            }

            return true;
        }
        finally
        {
            // Runs on every exit, including both early returns and an exception from the login
            // call, so the loading indicator is always cleared.
            Chargement = false;
        }
    }
}
