/*
 * Shows a ViewerTampon for several case ids inside a MudBlazor dialog that is 90% of the viewport
 * wide. The title's close button and the viewer's OnClose both end the dialog as cancelled. After
 * each render the content height is set again through DialogHelper, and a local style block sizes
 * the scrolling content area from the CSS variable that helper names.
 */
using Module.Actes.Composants.Tampon;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Module.Actes.Modeles;
using Module.Actes.ClientApi;
using Partage.Helpers.Services;
using Partage.Helpers;

namespace Module.Actes.Composants.Tampon.Dialogs;

public class MultiTamponnages : ComponentBase
{
    [CascadingParameter] private MudDialogInstance MudDialog { get; set; }
    [Inject] private BrowserService BrowserService { get; set; }
    [Inject] Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }

    /// <summary>
    /// Must hold at least one id, because rendering calls First(), which throws on an empty list.
    /// The viewer gets the first id as its current case and the whole list as well.
    /// </summary>
    [Parameter] public List<int> IdsDossier { get; set; } = new();

    private void Close()
    {
        // Ends the dialog with a cancel result, so a caller awaiting the dialog sees Canceled
        // whether the title button or the viewer closed it.
        MudDialog.Close(DialogResult.Cancel());
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Runs after every render, not only the first, so the content height follows each
        // re-render.
        await DialogHelper.SetHeightDialogContent(BrowserService, null, 10);
        await base.OnAfterRenderAsync(firstRender);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudDialog>(0);
        builder.AddAttribute(1, "Style", "width:90vw;");
        builder.AddAttribute(2, "TitleContent", (RenderFragment)(titre =>
        {
            titre.OpenComponent<Partage.Composants.CustomDialogTitle>(0);
            titre.AddAttribute(1, "MudDialog", MudDialog);
            titre.AddAttribute(2, "OnClickCloseButton", EventCallback.Factory.Create(this, Close));
            titre.CloseComponent();
        }));
        builder.AddAttribute(3, "DialogContent", (RenderFragment)(contenu =>
        {
            contenu.OpenComponent<MudItem>(0);
            contenu.AddAttribute(1, "Class", "dialog-visualisation-content pr-2");
            contenu.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<ViewerTampon>(0);
                item.AddAttribute(1, "IdDossier", IdsDossier.First());
                item.AddAttribute(2, "IdsDossier", IdsDossier);
                item.AddAttribute(3, "NomDossier", "NomDossier");
                // The bool the viewer sends is ignored; any OnClose call closes the dialog as
                // cancelled.
                item.AddAttribute(4, "OnClose", EventCallback.Factory.Create<bool>(this, Close));
                item.CloseComponent();
            }));
            contenu.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenElement(4, "style");
        // The CSS is split around the variable name, so the rule reads "height: var(" +
        // DialogHelper.CssHeightDialogContent + ")" and takes its height from that custom
        // property.
        builder.AddMarkupContent(5, "\n    .dialog-visualisation-content {\n        height: var(");
        builder.AddContent(6, DialogHelper.CssHeightDialogContent);
        builder.AddMarkupContent(7, ");\n        width: 100%;\n        overflow-x: hidden;\n        overflow-y: auto;\n    }\n");
        builder.CloseElement();
    }
}
