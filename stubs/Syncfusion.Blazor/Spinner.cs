// Remplaçant du spinner Syncfusion : un indicateur de chargement visible à la demande.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Spinner;

/// <summary>
/// Only a plain div with the e-spinner-pane class, a progressbar role and the child content is
/// written here, without the animated spinner graphic that the Syncfusion component draws.
/// </summary>
public class SfSpinner : ComponentBase
{
    [Parameter] public string CssClass { get; set; }
    [Parameter] public bool Visible { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!Visible)
            return;
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", $"e-spinner-pane {CssClass}");
        builder.AddAttribute(2, "role", "progressbar");
        builder.AddContent(3, ChildContent);
        builder.CloseElement();
    }
}
