/*
 * Page listing dossiers awaiting a visa. It reuses PageBase entirely and only fixes the state it
 * works on to EtatDossier.Viser.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Partage.Composants.Helpers;

using Module.Actes.Composants.Pages;
using Module.Actes.Modeles;

namespace Module.Actes.Viser;

/// <summary>
/// Implémentation de la page view Dossier viser
/// </summary>
[Authorize(Roles = "1-Délibérations-Envoyer"
               + ",1-Arrêtés réglementaires-Envoyer"
               + ",1-Arrêtés individuels-Envoyer"
               + ",1-Contrats et conventions-Envoyer"
               + ",1-Documents budgetaires et financiers-Envoyer"
               + ",1-Autres-Envoyer"
               )]
[Route("/actes/viser")]
[Route("/actes/viser/dateDebut/{DateDebut}/dateFin/{DateFin}")]
public class PageViser : PageBase
{
    /// <summary>
    /// Injected but not read in this class.
    /// </summary>
    [Inject] 
    private ResourcesHelper ResourcesHelper { get; set; }

    /// <summary>
    /// Construit l'interface graphique
    /// </summary>
    /// <param name="__builder"></param>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // Delegates all rendering to PageBase.
        base.BuildRenderTree(__builder);
    }

    /// <summary>
    /// EtatEnum is assigned before base.OnInitialized is called, so base initialization already
    /// sees Viser as the state.
    /// </summary>
    protected override void OnInitialized()
    {
        EtatEnum = EtatDossier.Viser;
        base.OnInitialized();
    }
}
