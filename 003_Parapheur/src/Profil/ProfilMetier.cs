/*
 * Builds three Blazor components in C# instead of Razor markup, each writing its tree straight
 * into a RenderTreeBuilder with literal sequence numbers. MesDelegations is a routed page that
 * hosts the Delegations component twice, in two tabs: one with Permanente false and one with
 * Permanente true. PageProfil shows a single tab holding Options. Options renders a form with one
 * switch that reads and writes its own ActiverStyler property.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Module.Core;
using Module.Parapheur.Helpers;
using Partage.Composants.Helpers;

namespace Module.Parapheur.Profil;

/// <summary>
/// With no policy given, Authorize only admits authenticated users to this route.
/// </summary>
[Authorize]
[Route("/parapheur/mesDelegations")]
public class MesDelegations : ComponentBase
{
    [Inject] private ResourcesHelper ResourcesHelper { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Elevation", 0);
        builder.AddComponentParameter(2, "Class", "h-100");
        builder.AddComponentParameter(3, "Style", "border:1px solid var(--tableau-contour);");
        // ChildContent is supplied as a RenderFragment lambda; its numbering simply continues from
        // the outer one rather than restarting at zero.
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudTabs>(5);
            paper.AddComponentParameter(6, "Class", "h-100 w-100 delegations-tabs");
            paper.AddComponentParameter(7, "Elevation", 0);
            paper.AddComponentParameter(8, "Rounded", true);
            paper.AddComponentParameter(9, "ApplyEffectsToContainer", true);
            paper.AddComponentParameter(10, "PanelClass", "pa-6");
            // KeepPanelsAlive keeps both Delegations instances rendered while hidden, so switching
            // tabs does not recreate them and discard their state.
            paper.AddComponentParameter(11, "KeepPanelsAlive", true);
            paper.AddAttribute(12, "ChildContent", (RenderFragment)(tabs =>
            {
                tabs.OpenComponent<MudTabPanel>(13);
                tabs.AddComponentParameter(14, "Class", "delegations-temporaires-panel");
                tabs.AddComponentParameter(15, "Text", "Délégations temporaires");
                tabs.AddAttribute(16, "ChildContent", (RenderFragment)(panel =>
                {
                    panel.OpenComponent<Delegations>(17);
                    // This instance sets only Permanente, so Modification keeps whatever default
                    // Delegations gives it.
                    panel.AddComponentParameter(18, "Permanente", false);
                    panel.CloseComponent();
                }));
                tabs.CloseComponent();

                tabs.OpenComponent<MudTabPanel>(20);
                tabs.AddComponentParameter(21, "Class", "delegations-permanentes-panel");
                tabs.AddComponentParameter(22, "Text", "Délégations permanentes");
                tabs.AddAttribute(23, "ChildContent", (RenderFragment)(panel =>
                {
                    panel.OpenComponent<Delegations>(24);
                    panel.AddComponentParameter(25, "Permanente", true);
                    // Only the permanent tab passes Modification explicitly, as false.
                    panel.AddComponentParameter(26, "Modification", false);
                    panel.CloseComponent();
                }));
                tabs.CloseComponent();
            }));
            paper.CloseComponent();
        }));
        builder.CloseComponent();
        // Emitted after the paper closes, this style makes the tab panel container fill its
        // height, so the h-100 tabs and panels have room to stretch.
        builder.AddMarkupContent(28, "<style>\r\n    .delegations-tabs .mud-tabs-panels {\r\n        height: 100%;\r\n    }\r\n\r\n</style>");
    }
}

public class Options : ComponentBase
{
    /// <summary>
    /// Not marked as a parameter, so a parent cannot set it, and PageProfil passes nothing; it
    /// starts false and changes only through the switch below.
    /// </summary>
    public bool ActiverStyler { get; set; }

    [Inject] private ResourcesHelper ResourcesHelper { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudForm>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(form =>
        {
            form.OpenComponent<MudText>(2);
            form.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(4, "Parapheur")));
            form.CloseComponent();

            form.OpenComponent<MudGrid>(6);
            form.AddAttribute(7, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(8);
                grid.AddAttribute(9, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudSwitch<bool>>(10);
                    item.AddComponentParameter(11, "Color", Color.Primary);
                    // The label and the title tooltip read the same resource string.
                    item.AddComponentParameter(12, "Label", Resources.ActiverModeStylet);
                    item.AddAttribute(13, "title", Resources.ActiverModeStylet);
                    item.AddComponentParameter(14, "Value", ActiverStyler);
                    // Created with this as receiver, the callback stores the new value and then
                    // re-renders Options. On that render the switch gets the updated Value;
                    // without this handler it would be re-rendered with the old value.
                    item.AddComponentParameter(15, "ValueChanged",
                        EventCallback.Factory.Create<bool>(this, value => ActiverStyler = value));
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            form.CloseComponent();
        }));
        builder.CloseComponent();
    }
}

public class PageProfil : ComponentBase
{
    [Inject] private ResourcesHelper ResourcesHelper { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTabs>(0);
        // The tabs fill the viewport minus a fixed 167 pixels; for example, a 900px-high viewport
        // leaves 733px.
        builder.AddComponentParameter(1, "Style", " height: calc(100vh - 167px);");
        builder.AddComponentParameter(2, "Elevation", 2);
        builder.AddComponentParameter(3, "Rounded", true);
        builder.AddComponentParameter(4, "ApplyEffectsToContainer", true);
        builder.AddComponentParameter(5, "PanelClass", "pa-6");
        builder.AddComponentParameter(6, "KeepPanelsAlive", true);
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(tabs =>
        {
            tabs.OpenComponent<MudTabPanel>(8);
            tabs.AddComponentParameter(9, "Text", "Options");
            tabs.AddAttribute(10, "ChildContent", (RenderFragment)(panel =>
            {
                // No parameters are passed, so each new Options instance starts with ActiverStyler
                // false.
                panel.OpenComponent<Options>(11);
                panel.CloseComponent();
            }));
            tabs.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
