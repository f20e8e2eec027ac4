/*
 * Page that tracks deposits, open only to the deposit-tracking role. It is reached either plainly
 * or through a second route that carries states and a date range. Rendering and loading are left
 * to the shared page base, which this page configures with its mode and table key.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Sae.Composants.Pages;
using Module.Sae.Modeles;
using Partage.Composants.Helpers;

namespace Module.Sae.Pages;

[Authorize(Roles = "145-Suivi des dépôts")]
[Route("/sae/suivi")]
[Route("/sae/suivi/etats/{Etats}/dateDebut/{DateDebut}/dateFin/{DateFin}")]
public class Suivi : PageBase
{
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        base.BuildRenderTree(__builder);
    }

    protected override void OnInitialized()
    {
        // The page mode and the table key are set before the base initializer is called, so that
        // code runs with both values already assigned.
        EtatEnum = EtatPage.Suivi;
        cleModeTableau = "saeSuiviTableau";
        base.OnInitialized();
    }
}
