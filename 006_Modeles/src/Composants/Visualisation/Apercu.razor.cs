/*
 * Shows a preview of a document or an attachment, picking the view when it renders. With no
 * attachment it shows either a fallback message built from Texte or the Html with zoom buttons.
 * For an attachment whose name ends in ".xml", the content is fetched over HTTP once at
 * initialization and shown as plain text. A ".pdf" attachment is embedded through an object
 * element, and any other file gets the default no-preview message. The zoom state is shared by the
 * buttons and the inline style block that is written on every render.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Module.Helios.Modeles;
using Partage.Helpers;
using Partage.Helpers.Extensions;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Partage.Composants.Helpers;

namespace Module.Helios.Composants.Visualisation
{
    public class Apercu : ComponentBase
    {
        [Inject] private HttpClient HttpClient { get; set; }

        [Inject] private IConfiguration Configuration { get; set; }

        [Inject] private ResourcesHelper ResourcesHelper { get; set; }


        [Parameter] public DocumentHelios Document { get; set; }
        /// <summary>
        /// Carries either the markup to display or the value "aucunApercu", which switches to the
        /// fallback view built from Texte.
        /// </summary>
        [Parameter] public string Html { get; set; }
        [Parameter] public string Texte { get; set; }
        /// <summary>
        /// When set, this decides the view on its own, and Html and Texte are ignored.
        /// </summary>
        [Parameter] public PieceJointe PieceJointe { get; set; }


        /// <summary>
        /// Filled only by GetXmlString; an empty value makes the XML branch show the error message.
        /// </summary>
        private string contenuXml = string.Empty;
        private double zoom = 1;

        /// <summary>
        /// Kept with a dot as decimal separator because it is spliced straight into the CSS zoom
        /// value.
        /// </summary>
        private string zoomCss = "1.0";

        protected override async Task OnInitializedAsync()
        {
            // The fetch happens only here, so the render branch for XML relies on contenuXml
            // already being set; Fichier.Contenu holds the address to request, not the file body.
            if (PieceJointe != null && PieceJointe.Fichier.Libelle.ToLower().EndsWith(".xml"))
            {
                await GetXmlString(PieceJointe.Fichier.Contenu);
            }

            await base.OnInitializedAsync();
        }
        
        private string GetUrl(string urlDoc)
        {
            // Plain concatenation, so any separator between the configured base address and the
            // document path must come from one of the two parts.
            return Configuration.ObtenirUrlSocleWeb() + urlDoc;
        }

        private async Task<bool> GetXmlString(string url)
        {
            // Cleared first so that a failed request leaves the empty value the render treats as
            // an error.
            contenuXml = string.Empty;
            var response = await HttpClient.GetAsync(url);

            if (!response.IsSuccessStatusCode) return false;
            await using var stream = new MemoryStream(await response.Content.ReadAsByteArrayAsync());
            using var streamReader = new StreamReader(stream);
            contenuXml = streamReader.ReadToEnd();

            // A body without any "<div>" substring is discarded, and the preview then falls back
            // to Resources.ErreurApercu.
            if (!contenuXml.Contains("<div>"))
            {
                contenuXml = string.Empty;
                return false;
            }

            return true;
        }

        private void OnClickZoom(double input)
        {
            zoom += input;
            // Clamps the lower end only: from 0.1, one zoom-out still gives 0.1, and zoom-in has
            // no upper limit.
            if (zoom < 0.1)
            {
                zoom = 0.1;
            }

            
            // ToString follows the current culture, so a comma culture would give "0,9"; the
            // replace turns it into "0.9", which CSS can parse.
            zoomCss = zoom.ToString().Replace(",",".");   
        }

        private void ResetZoom()
        {
            // Both fields are reset together so the displayed percentage and the CSS zoom stay in
            // step.
            zoom = 1;
            zoomCss = "1.0";
        }

        private RenderFragment AucunApercu(string texte = "") => __builder =>
        {
            string apercuClass = "apercu-texte";
            var icone = string.Empty;
            var texteList = new List<string>();
            // An empty text selects the resource message with an icon and the "aucun-apercu"
            // class; any other text keeps "apercu-texte".
            if (string.IsNullOrEmpty(texte))
            {
                texte = Resources.AucunApercu;
                apercuClass = "aucun-apercu";
                // SVG path data that MudIcon draws as its Icon value.
                icone =
                    "<path d=\"M12.96 9.12h5.28l-5.28-5.28v5.28zM6.24 2.4h7.68l5.76 5.76v11.52c0 1.060-0.86 1.92-1.92 1.92v0h-11.52c-1.066 0-1.92-0.864-1.92-1.92v-15.36c0-1.066 0.854-1.92 1.92-1.92zM14.88 17.76v-1.92h-8.64v1.92h8.64zM17.76 13.92v-1.92h-11.52v1.92h11.52z\"/>";
            }
            else
            {
                try
                {
                    // Text that is a JSON array of strings becomes one line per item; if
                    // deserialization throws, the list stays empty and the raw text is shown as a
                    // whole.
                    texteList = JsonUtils.Deserialize<List<string>>(texte);
                }
                catch (Exception)
                {
                }
            }

            __builder.OpenComponent<MudItem>(0);
            __builder.AddAttribute(1, "xs", 12);
            __builder.AddAttribute(2, "Class", "aucun-apercu-container");
            __builder.AddAttribute(3, "ChildContent", (RenderFragment)(contenu =>
            {
                contenu.OpenElement(4, "div");
                contenu.AddAttribute(5, "class", "d-flex " + apercuClass);
                if (!string.IsNullOrEmpty(icone))
                {
                    contenu.OpenComponent<MudIcon>(6);
                    contenu.AddAttribute(7, "Icon", icone);
                    contenu.AddAttribute(8, "Size", Size.Large);
                    contenu.AddAttribute(9, "Style", "margin-top: -10px;");
                    contenu.CloseComponent();
                }

                // For example, ["a","b"] gives two div lines, while plain text such as an error
                // message goes to the MudText branch.
                if (texteList.Count > 0)
                {
                    contenu.OpenElement(10, "div");
                    contenu.AddAttribute(11, "class", "contenuTexte");
                    foreach (var t in texteList)
                    {
                        contenu.OpenElement(12, "div");
                        contenu.AddContent(13, t);
                        contenu.CloseElement();
                    }
                    contenu.CloseElement();
                }
                else
                {
                    contenu.OpenComponent<MudText>(14);
                    contenu.AddAttribute(15, "ChildContent", (RenderFragment)(texteBuilder => texteBuilder.AddContent(16, texte)));
                    contenu.CloseComponent();
                }

                contenu.CloseElement();
            }));
            __builder.CloseComponent();
        };

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            if (PieceJointe == null)
            {
                // A literal sentinel value in Html, compared case-sensitively.
                if (Html == "aucunApercu") 
                {
                    __builder.AddContent(0, AucunApercu(Texte));
                }
                else
                {
                    __builder.OpenComponent<MudItem>(1);
                    __builder.AddAttribute(2, "Class", "pesv2-container");
                    __builder.AddAttribute(3, "ChildContent", (RenderFragment)(conteneur =>
                    {
                        conteneur.OpenComponent<MudItem>(4);
                        conteneur.AddAttribute(5, "Class", "pesv2-boutons");
                        conteneur.AddAttribute(6, "ChildContent", (RenderFragment)(boutons =>
                        {
                            boutons.OpenComponent<MudIconButton>(7);
                            boutons.AddAttribute(8, "Icon", Icons.Material.Filled.ZoomOut);
                            // Each click moves the zoom by 0.1, which is 10 points on the
                            // displayed percentage.
                            boutons.AddAttribute(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnClickZoom(-0.1)));
                            boutons.CloseComponent();

                            boutons.OpenComponent<MudIconButton>(10);
                            boutons.AddAttribute(11, "Icon", Icons.Material.Filled.ZoomIn);
                            boutons.AddAttribute(12, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnClickZoom(+0.1)));
                            boutons.CloseComponent();

                            boutons.OpenElement(13, "span");
                            boutons.AddAttribute(14, "style", "cursor: pointer");
                            // Clicking the percentage label restores 100 %.
                            boutons.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ResetZoom));
                            // For example, a zoom of 0.9 shows "90 %".
                            boutons.AddContent(16, Convert.ToInt32(zoom * 100));
                            boutons.AddContent(17, " %");
                            boutons.CloseElement();
                        }));
                        conteneur.CloseComponent();

                        conteneur.OpenElement(18, "div");
                        conteneur.AddAttribute(19, "class", "apercu-html");
                        // Inserted as raw markup, so the Html is rendered rather than encoded.
                        conteneur.AddContent(20, (MarkupString) ObtenirHtml());
                        conteneur.CloseElement();
                    }));
                    __builder.CloseComponent();
                }
            }
            else if (PieceJointe.Fichier.Libelle.ToLower().EndsWith(".xml"))
            {
                // Empty when the request failed or the body had no "<div>".
                if (!string.IsNullOrEmpty(contenuXml))
                {
                    __builder.OpenComponent<MudText>(21);
                    __builder.AddAttribute(22, "Style", " height: 100%; overflow-x: auto;");
                    // Added as a string, so the XML is encoded and shown as text instead of being
                    // parsed as markup.
                    __builder.AddAttribute(23, "ChildContent", (RenderFragment)(xmlBuilder => xmlBuilder.AddContent(24, contenuXml)));
                    __builder.CloseComponent();
                }
                else
                {
                    __builder.AddContent(25, AucunApercu(Resources.ErreurApercu));
                }
            }
            else if (PieceJointe.Fichier.Libelle.ToLower().EndsWith(".pdf"))
            {
                // MudHidden with SmAndDown hides the embedded PDF on small and extra-small
                // screens.
                __builder.OpenComponent<MudHidden>(26);
                __builder.AddAttribute(27, "Breakpoint", Breakpoint.SmAndDown);
                __builder.AddAttribute(28, "ChildContent", (RenderFragment)(pdfBuilder =>
                {
                    pdfBuilder.OpenElement(29, "object");
                    pdfBuilder.AddAttribute(30, "data", GetUrl(PieceJointe.Fichier.Contenu));
                    pdfBuilder.AddAttribute(31, "style", "width:100%; height:100%");
                    pdfBuilder.CloseElement();
                }));
                __builder.CloseComponent();
            }
            else
            {
                // Any other extension, or a name with no extension, gets the default no-preview
                // message.
                __builder.AddContent(32, AucunApercu(string.Empty));
            }
            
            // Written on every render, whatever branch ran, so a zoom change takes effect through
            // the rerendered style rather than an inline attribute.
            __builder.OpenElement(33, "style");
            __builder.AddMarkupContent(34, @"
    .pesv2-container {
        display: flex;
        flex-direction: column;
        height: 100%;
    }

    .pesv2-boutons {
        flex: 0 1 auto;
    }


    .apercu-html {
        flex: 1 1 auto;
        zoom: ");
            // Sets the zoom of .apercu-html to the current factor, for example "1.1".
            __builder.AddContent(35, zoomCss);
            __builder.AddMarkupContent(36, @";
        overflow-y: auto;
    }

    .aucun-apercu-container {
        overflow: auto;
        width: 100%;
        height: 100%;
        display: flex;
        align-items: center;
        flex-direction: column;
    }

    .aucun-apercu {
        text-align: center;
        flex: 1;
        align-items: center;
    }

    .aucun-apercu {
        text-align: left;
        flex: 1;
    }
");
            __builder.CloseElement();
        }

        private string ObtenirHtml()
        {
            // A missing document or header gives an empty nature, which falls through to the
            // transformation below.
            var nature = (Document?.Entete?.Nature ?? "").ToLower();
            
            // These natures return the Html unchanged.
            if (nature.Contains("pesv2") || nature.Contains("ormc") || nature.Contains("sepa"))
            {
                return Html;
            }

            // Turns a JSON-like list into line breaks: ["a","b"] becomes "a<br />b"; commas inside
            // items also become breaks, and brackets and quotes are removed wherever they appear.
            return Html?.Replace(",", "<br />").Replace("[", "").Replace("]", "").Replace("\"", "");
        }
    }
}
