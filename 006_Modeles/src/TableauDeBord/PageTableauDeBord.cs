/*
 * Entry page for the module, reachable at /helios and /helios/tableauDeBord. It builds its render
 * tree by hand, emitting only the shared dashboard component with NomModule set to "Helios".
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Partage.Composants.Helpers;

namespace Module.Helios.TableauDeBord;

[Authorize(Roles = "11")]
[Route("/helios/tableauDeBord")]
[Route("/helios")]
public class PageTableauDeBord : ComponentBase
{
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The sequence numbers 0 and 1 are fixed literals, as the render-tree diff expects.
        builder.OpenComponent<Composants.TableauDeBord>(0);
        builder.AddComponentParameter(1, "NomModule", "Helios");
        builder.CloseComponent();
    }
}
