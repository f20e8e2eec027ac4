/*
 * Shows a small MudMenu anchored at the bottom right with one item that downloads the Document
 * given as a parameter. In normal mode the bytes are fetched over HTTP from the configured base
 * URL plus Document.Lien. They are checked for an API error envelope and then handed to the
 * JavaScript function telechargerFichier. In received-items mode the download is delegated to the
 * Suivi client, which tells the return document apart from its attachments by
 * Document.Identifiant.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using Module.Actes.ClientApi;
using Module.Actes.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers.Extensions;
using System.Net.Http;
using SpanJson;
using Module.Core.Modeles;
using Fichier = Module.Actes.Modeles.Fichier;

namespace Module.Actes.Composants.Visualisation
{
    public class MenuDocuments : ComponentBase
    {

        [Inject] private ClientApi.Suivi ClientSuivi { get; set; }

        [Inject] private IJSRuntime JsRuntime { get; set; }

        [Inject] private HttpClient HttpClient { get; set; }

        [Inject] private ISnackbar Snackbar { get; set; }

        [Inject] private NavigationManager NavigationManager { get; set; }

        [Inject] private IConfiguration Configuration { get; set; }

        [Inject] private ResourcesHelper ResourcesHelper { get; set; }

        [Parameter]
        public Fichier Document { get; set; }

        /// <summary>
        /// Permet de signaler au menu actions si l'appel se fait en tant que pièce jointe (car pas d 'affichage actions etc...).
        /// </summary>
        [Parameter]
        public bool EstMenuElementsRecus { get; set; }

        /// <summary>
        /// Dossier identifier passed to the Suivi client; it is only used in received-items mode.
        /// </summary>
        [Parameter]
        public int IdentifiantDossier { get; set; }

        private async Task Telecharger()
        {
            if (!EstMenuElementsRecus)
            {
                // The link is relative, so it is appended to the base URL read from configuration.
                var api = Configuration.ObtenirUrlSocleWeb() + Document.Lien;
                var nomFichier = Document.Nom;

                var contenu = await HttpClient.GetAsync(api);
                // A failed HTTP status ends the download silently, with no message to the user.
                if (!contenu.IsSuccessStatusCode) return;
                var octet = await contenu.Content.ReadAsByteArrayAsync();
                RetourApi<string> retour = null;

                // An API error comes back as a JSON RetourApi envelope instead of the file. A
                // binary file fails to parse here; that failure is logged to the console and then
                // ignored, so the download continues.
                try
                {
                    retour = JsonSerializer.Generic.Utf8.Deserialize<RetourApi<string>>(octet);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Un problème est survenu lors de la récupération de l'annexe (" + nomFichier + ") : " + e.Message);
                }

                // Only a parsed envelope with Error set stops the download and shows its message;
                // a parsed envelope without Error is still saved as if it were the file bytes.
                if (retour != null && retour.Error)
                {
                    Snackbar.Add(retour.Message, Severity.Error);
                    return;
                }
                // The raw bytes are saved under the document name with a generic binary MIME type,
                // whatever the real file type is.
                await JsRuntime.InvokeVoidAsync("telechargerFichier", nomFichier, "application/octet-stream", octet);
            }
            else
            {
                // In this mode the whole download is handed to the Suivi client, keyed by
                // IdentifiantDossier: the return document needs only its name, while an attachment
                // also needs its own identifier.
                if (Document.Identifiant == -1) //Le document est le document retour.
                {
                    await ClientSuivi.TelechargerDocumentRetour(IdentifiantDossier, Document.Nom);
                }
                else // Le document est une pièce jointe du document retour
                {
                    await ClientSuivi.TelechargerDocumentReponse(IdentifiantDossier, Document.Identifiant, Document.Nom);
                }

            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudMenu>(0);
            builder.AddComponentParameter(1, "Size", Size.Small);
            builder.AddComponentParameter(2, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 8c1.1 0 2-.9 2-2s-.9-2-2-2-2 .9-2 2 .9 2 2 2zm0 2c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm0 6c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z\"/>");
            builder.AddComponentParameter(3, "AnchorOrigin", Origin.BottomRight);
            builder.AddComponentParameter(4, "TransformOrigin", Origin.TopRight);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(menu =>
            {
                menu.OpenComponent<MudMenuItem>(6);
                // The click ignores the mouse arguments and runs Telecharger; because the callback
                // is created on this component, it re-renders once the download task completes.
                menu.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Telecharger()));
                menu.AddAttribute(8, "ChildContent", (RenderFragment)(element =>
                {
                    element.AddContent(9, PartageResources.TelechargerDocument);
                }));
                menu.CloseComponent();
            }));
            builder.CloseComponent();
        }

    }
}
