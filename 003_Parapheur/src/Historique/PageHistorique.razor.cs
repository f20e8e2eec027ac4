/*
 * Serves the history page, open to role 86 or Assistant and optionally given a dossier id in the
 * URL, as the shared page base set to closed dossiers.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

using Module.Parapheur.Composants.Pages;
using Module.Parapheur.Modeles;

using Partage.Composants.Helpers;

namespace Module.Parapheur.Historique
{
    [Authorize(Roles = "86, Assistant")]
    [Route("/parapheur/historique")]
    [Route("/parapheur/historique/dossier/{IdentifiantDossier:int}")]
    public partial class PageHistorique : PageBase
    {
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        protected override void OnInitialized()
        {
            // These values are set before calling the base, so they are in place when its
            // initialization runs; a dossier is loaded at start only when the route carried a
            // positive id.
            EtatEnum = EtatDossier.Cloturer;
            ChargerDossierInitialisation = IdentifiantDossier > 0;
            base.OnInitialized();
        }
    }
}
