/*
 * Requests a PDF preview of a form template, turns the returned bytes into a local URL through a
 * JavaScript function, and displays that URL in an `object` element inside a MudItem.
 * OnInitializedAsync sets the loading flag, fetches the bytes for ModeleFormulaireId and
 * ContenuJson, then builds the URL. BuildRenderTree then shows one of three things: a loading
 * component, the PDF, or a "no preview" message. The component also emits its own style block.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using Partage.Composants.Helpers;

namespace Module.Formulaire.Composants.Visualisation;

public class ApercuPdf : ComponentBase
{
    [Inject] private Microsoft.JSInterop.IJSRuntime JsRuntime { get; set; }
    [Inject] ISnackbar Snackbar { get; set; }
    [Inject] private ClientApi.Preparer ClientPreparer { get; set; }
    [Inject] private IConfiguration Configuration { get; set; }
    [Inject] private ResourcesHelper ResourcesHelper { get; set; }
    /// <summary>
    /// Whatever the parent passes here is replaced by the bytes generated in OnInitializedAsync.
    /// </summary>
    [Parameter] public byte[]? contenu { get; set; }
    [Parameter] public int ModeleFormulaireId { get; set; }
    [Parameter] public string? ContenuJson { get; set; }
    [Parameter] public bool IsDialogVisualisation { get; set; } = true;
    
    private string? urlLocale { get; set; }
    private bool chargementEnCours { get; set; } = false;

    protected override async Task OnInitializedAsync()
    {
        chargementEnCours = true;
        contenu = await ClientPreparer.GenererApercu(ModeleFormulaireId, ContenuJson);
        if (contenu != null)
        {
            // The JavaScript function receives a name built from the template id (for example
            // "Apercu-7"), the PDF MIME type and the bytes, and returns the URL string used as the
            // object's data.
            string url = await JsRuntime.InvokeAsync<string>("fichierEnUrlLocal", $"Apercu-{ModeleFormulaireId}", "application/pdf", contenu);
            urlLocale = url;
            // These are standard PDF open parameters: FitH fits the page to the viewer width, and
            // navpanes=0 hides the side navigation panes.
            urlLocale += "#view=FitH&navpanes=0";
            chargementEnCours = false;
        }
        else
        {
            Snackbar.Add(Resources.ErreurGenerationApercu, Severity.Error);
        }
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// On a mobile or tablet the mobile dialog class wins regardless of the flag. Otherwise
    /// IsDialogVisualisation true gives "apercu-document" and false gives "apercu-document-dialog".
    /// </summary>
    private string ApercuDocumentClass()
    {
        if (Partage.Helpers.Ui.EstMobileOuTablette())
        {
            return "apercu-document-dialog-mobile";
        }
        else
        {
            if (IsDialogVisualisation) return "apercu-document";
            else return "apercu-document-dialog";
        }
    }

    /// <summary>
    /// The sequence numbers are fixed literals so Blazor's diffing can match each element across
    /// renders. Each branch uses its own numbers.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(0);
        builder.AddAttribute(1, "Class", "pr-2 h-100 apercu");
        builder.AddAttribute(2, "ChildContent", new RenderFragment(contenuBuilder =>
        {
            // The loading check comes first, so the object element is never emitted while the flag
            // is set.
            if (chargementEnCours)
            {
                contenuBuilder.OpenComponent<Partage.Composants.Chargement>(3);
                contenuBuilder.CloseComponent();
            }
            else
            {
                // An empty or null URL means no URL was obtained, so a text placeholder is shown
                // instead of an empty object.
                if (!string.IsNullOrEmpty(urlLocale))
                {
                    contenuBuilder.OpenElement(4, "object");
                    contenuBuilder.AddAttribute(5, "data", urlLocale);
                    contenuBuilder.AddAttribute(6, "style", "width:100%; height:100%");
                    contenuBuilder.CloseElement();
                }
                else { contenuBuilder.AddMarkupContent(7, "<p>Aucun aperçu</p>"); }
            }
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(8, "\r\n\r\n\r\n");
        // Defines two of the classes that ApercuDocumentClass can return, plus grid-document. The
        // mobile dialog class is not defined in this block.
        builder.AddMarkupContent(9,
            "<style>\r\n" +
            "    .apercu-document {\r\n" +
            "        overflow-x: auto;\r\n" +
            "        overflow-y: hidden;\r\n" +
            "        height: 100%;\r\n" +
            "    }\r\n" +
            "\r\n" +
            "    .grid-document {\r\n" +
            "        height: 100%;\r\n" +
            "        margin-top: auto;\r\n" +
            "        margin-bottom: auto;\r\n" +
            "    }\r\n" +
            "\r\n" +
            "    .apercu-document-dialog {\r\n" +
            "        overflow-x: auto;\r\n" +
            "        overflow-y: hidden;\r\n" +
            "        height: 100%;\r\n" +
            "    }\r\n" +
            "</style>");
    }
}
