/*
 * Component with an empty render tree that only carries an injected ResourcesHelper.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Partage.Composants.Helpers;

namespace Module.Actes;

public class _Imports : ComponentBase
{
    /// <summary>
    /// Renders nothing.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
    }

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }
}
