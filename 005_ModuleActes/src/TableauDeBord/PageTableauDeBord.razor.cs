/*
 * Routable page for the Actes dashboard that renders the shared dashboard component for this
 * module and nothing else.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Partage.Composants.Helpers;

using Fluxor.Blazor.Web.Components;

using Module.Actes.TableauDeBord.Composants;

namespace Module.Actes.TableauDeBord;

/// <summary>
/// Only users holding role "1" reach either route.
/// </summary>
[Authorize(Roles = "1")]
[Route("/actes/tableauDeBord")]
[Route("/actes")]
public class PageTableauDeBord : FluxorComponent
{
    /// <summary>
    /// Propriété Injectée du ResourcesHelper.
    /// </summary>
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }

    /// <summary>
    /// Builds the tree by hand: it opens the dashboard component, passes NomModule = "Actes", and
    /// closes it. The integers are sequence numbers for Blazor's diffing.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<Composants.TableauDeBord>(0);
        // "Actes" is the only value that tells the shared component which module's data to show.
        __builder.AddComponentParameter(1, "NomModule", "Actes");
        __builder.CloseComponent();
    }
}
