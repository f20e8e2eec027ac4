/*
 * Defines the routed signing page. It reuses the shared page base for rendering and only selects
 * the Signer dossier state before base initialization. Access requires any one of the listed
 * signing roles, and an optional date range can come from the route.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Actes.Composants.Pages;
using Module.Actes.Modeles;
using Partage.Composants.Helpers;

namespace Module.Actes.Signer
{
    [Authorize(Roles = "1-Délibérations-Signer,1-Arrêtés réglementaires-Signer,1-Arrêtés individuels-Signer,1-Contrats et conventions-Signer,1-Documents budgetaires et financiers-Signer,1-Autres-Signer")]    
    [Route("/actes/signer")]
    [Route("/actes/signer/dateDebut/{DateDebut}/dateFin/{DateFin}")]
    public class PageSigner : Module.Actes.Composants.Pages.PageBase
    {
        [Inject] private ResourcesHelper ResourcesHelper { get; set; } = default!;  

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            base.BuildRenderTree(__builder);
        }

        protected override void OnInitialized()
        {
            // Assigned before the base call so that the base initialization already runs with the
            // Signer state.
            EtatEnum = EtatDossier.Signer;
            base.OnInitialized();
        }
    }
}
