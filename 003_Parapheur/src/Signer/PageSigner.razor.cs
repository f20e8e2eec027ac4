/*
 * Blazor page listing dossiers awaiting signature, reachable plainly, by dossier id, by service or
 * nature with a delegations value, or by delegations alone. It sets its state before base
 * initialization, reports whether the URL came from dashboard filters, and redirects to the
 * dashboard in the module's lightened mode.
 */
using Module.Parapheur.Composants.Pages;
using Module.Parapheur.Modeles;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Partage.Composants.Helpers;

namespace Module.Parapheur.Signer
{
    [Authorize(Roles = "86-Signer")]
    [Route("/parapheur/signer")]
    [Route("/parapheur/signer/dossier/{IdentifiantDossier:int}")]
    [Route("/parapheur/signer/service/{IdentifiantService:int}/delegations/{Delegations:int}")]
    [Route("/parapheur/signer/nature/{IdentifiantNature:int}/delegations/{Delegations:int}")]
    [Route("/parapheur/signer/delegations/{Delegations:int}")]
    public class PageSigner : PageBase
    {
        protected override void OnInitialized()
        {
            // Assigned before base.OnInitialized so that the base initialization runs with this
            // state already in place.
            EtatEnum = EtatDossier.EnAttenteDeSignature;
            base.OnInitialized();
        }

        protected override bool NavigationDepuisTableauDeBord()
        {
            List<string> routes = new List<string> { "service", "nature", "delegations" };
            string url = MyNavigationManager.Uri;
            // Case-sensitive substring test on the full URI: ".../signer/delegations/2" gives
            // true, while ".../signer/dossier/5" gives false.
            return routes.Any(c => url.Contains(c));
        }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            if (global::Module.Parapheur.Parapheur.VersionAllegee)
            {
                // Navigation is only requested here, and the base render below still runs on this
                // pass.
                Navigation.NavigateTo("/parapheur/tableauDeBord", false, false);
            }

            base.BuildRenderTree(__builder);
        }

        [Inject]
        private NavigationManager Navigation { get; set; }

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }
    }
}
