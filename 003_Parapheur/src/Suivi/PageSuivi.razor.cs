/*
 * Blazor page for following dossiers, reachable plainly, by dossier id, by search text or by a
 * states segment. It only sets its state to EtatDossier.Suivi and leaves everything else to
 * PageBase.
 */
using Module.Parapheur.Composants.Pages;
using Module.Parapheur.Modeles;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Partage.Composants.Helpers;

namespace Module.Parapheur.Suivi
{
    [Authorize(Roles = "86, Assistant")]
    [Route("/parapheur/suivi")]
    [Route("/parapheur/suivi/dossier/{IdentifiantDossier:int}")]
    [Route("/parapheur/suivi/recherche/{Recherche}")]
    [Route("/parapheur/suivi/etats/{Etats}")]
    public class PageSuivi : PageBase
    {
        protected override void OnInitialized()
        {
            // Assigned before base.OnInitialized so that the base initialization already sees the
            // follow-up state.
            EtatEnum = EtatDossier.Suivi;
            base.OnInitialized();
        }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            base.BuildRenderTree(__builder);
        }

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }
    }
}
