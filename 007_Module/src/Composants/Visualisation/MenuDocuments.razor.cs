/*
 * Renders a dense MudList with one row for each document that has a name. Each row shows an icon
 * and icon class picked from the file extension, and the name, cut off with an ellipsis and shown
 * in full in a tooltip. Clicking a row starts TelechargerAnnexe for that row's document.
 */
using Module.Facture.ClientApi;
using Module.Facture.Modeles;

using Blazored.SessionStorage;
using Humanizer;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Module.Parapheur.Helpers;
using MudBlazor;
using Newtonsoft.Json;
using Partage.Composants.Helpers;
using System.IO;

namespace Module.Facture.Composants.Visualisation;


public partial class MenuDocuments : ComponentBase
{
    [Inject] private IJSRuntime JsRuntime { get; set; }
    [Inject] private ClientApi.Reception ClientReception { get; set; }
    [Inject] private ResourcesHelper ResourcesHelper { get; set; }

    [Parameter]
    public List<Document> ListItemFichiers { get; set; } = new();

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent(0, typeof(MudList<int>));
        __builder.AddAttribute(1, "Class", "doc-list");
        __builder.AddAttribute(2, "Dense", true);
        __builder.AddAttribute(4, "ChildContent", (RenderFragment)(__builder2 =>
        {
            foreach (Document item in ListItemFichiers)
            {
                // Null entries and entries with a null or empty Libelle are skipped without a row,
                // so Path.GetExtension below never sees a null name.
                if (item != null && !string.IsNullOrEmpty(item.Libelle))
                {
                    __builder2.OpenComponent(5, typeof(MudListItem<int>));
                    // The foreach variable is fresh on each pass, so every row's lambda keeps its
                    // own Document and a click downloads that row's file.
                    __builder2.AddAttribute(6, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => TelechargerAnnexe(item)));
                    // IndexOf searches the whole list for each row, so if the same Document
                    // instance appears twice, both rows get the index of its first position.
                    __builder2.AddAttribute(7, "Value", ListItemFichiers.IndexOf(item));
                    __builder2.AddAttribute(8, "ChildContent", (RenderFragment)(__builder3 =>
                    {
                        __builder3.OpenComponent(9, typeof(MudItem));
                        __builder3.AddAttribute(10, "Class", "d-flex");
                        __builder3.AddAttribute(11, "ChildContent", (RenderFragment)(__builder4 =>
                        {
                            __builder4.OpenComponent(12, typeof(MudIcon));
                            // GetExtension keeps the leading dot and ToLower makes the lookup
                            // case-insensitive, so "Facture.PDF" is looked up as ".pdf"; a name
                            // with no dot gives an empty extension.
                            __builder4.AddAttribute(13, "Icon", PdfViewer.IconFichierParExtension(Path.GetExtension(item.Libelle).ToLower()));
                            __builder4.AddAttribute(14, "Class", PdfViewer.ClassIconParExtension(Path.GetExtension(item.Libelle).ToLower(), ""));
                            __builder4.CloseComponent();
                            __builder4.AddMarkupContent(15, "\r\n                ");
                            __builder4.OpenElement(16, "div");
                            __builder4.AddAttribute(17, "class", "menu-libelle-doc");
                            __builder4.OpenComponent(18, typeof(MudTooltip));
                            __builder4.AddAttribute(19, "Text", item.Libelle);
                            __builder4.AddAttribute(20, "ChildContent", (RenderFragment)(__builder5 =>
                            {
                                __builder5.AddContent(21, item.Libelle);
                            }
                            ));
                            __builder4.CloseComponent();
                            __builder4.CloseElement();
                        }
                        ));
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.CloseComponent();
                }
            }
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(22, "\r\n");
        // The ellipsis rule needs nowrap and overflow hidden together; without them long names
        // would wrap or spill past the row instead of being cut.
        __builder.AddMarkupContent(23, "<style>\r\n\r\n    .menu-libelle-doc {\r\n        margin: auto auto auto 10px;\r\n        white-space: nowrap;\r\n        text-overflow: ellipsis;\r\n        overflow: hidden;\r\n    }\r\n\r\n</style>");
    }

    /// <summary>
    /// Awaits the file bytes for the document's Identifiant, then passes them to the browser
    /// function telechargerFichier with Libelle as the file name and a generic binary MIME type. It
    /// returns true once both awaits finish; any failure surfaces as an exception instead of false.
    /// </summary>
    public async Task<bool> TelechargerAnnexe(Document doc)
    {

        byte[] doc2 = await ClientReception.TelechargerAnnexe(doc.Identifiant);

        await JsRuntime.InvokeVoidAsync("telechargerFichier", doc.Libelle, "application/octet-stream", doc2);
        return true;


    }
}
