/*
 * Entry page of the archiving module's dashboard, reached at /sae/tableauDeBord or at /sae. It
 * renders the module dashboard with the module name "Sae". A block line with no data also links
 * back to the first of these routes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Module.Sae.ClientApi;
using Module.Sae.Modeles;
using Partage.Composants.Helpers;

namespace Module.Sae.TableauDeBord;

[Route("/sae/tableauDeBord")]
[Route("/sae")]
public class PageTableauDeBord : ComponentBase
{
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<Composants.TableauDeBord>(0);
        __builder.AddComponentParameter(1, "NomModule", "Sae");
        __builder.CloseComponent();
    }
}
