/*
 * A Blazor dialog that shows a dossier's main document as a download link and lets the user upload
 * a PDF to replace it. OnInitializedAsync fetches the dossier's annexes and keeps the one flagged
 * EstPrincipal in documentPrincipal. The render tree and the upload handler both read that field.
 * OnInputFileChanged posts the chosen file to the signature endpoint with forced replacement, then
 * regenerates the dossier preview. If the JSON reply reports Valide, it closes the dialog with
 * Ok(true). While the upload runs, the Chargement flag switches the dialog into a loading state.
 */
using System.Net.Http.Headers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using Module.Parapheur.Modeles;
using MudBlazor;
using Partage.Composants;
using SpanJson;

namespace Module.Parapheur.Signer.Composants
{
    public class DialogSignatureManuscrite : ComponentBase
    {
        [CascadingParameter]
        MudDialogInstance MudDialog { get; set; }

        [Parameter]
        public Dossier? Dossier { get; set; }

        [Inject]
        IConfiguration Configuration { get; set; }

        [Inject]
        IJSRuntime JsRuntime { get; set; }

        [Inject]
        Module.Parapheur.ClientApi.Dossier ClientDossier { get; set; }

        [Inject]
        ISnackbar Snackbar { get; set; }

        [Inject]
        HttpClient HttpClient { get; set; }

        [Inject]
        Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// Starts as an empty Fichier so that renders happening before OnInitializedAsync completes
        /// can read a Libelle. It is then replaced by the first annex whose EstPrincipal is true.
        /// </summary>
        private Fichier? documentPrincipal = new Fichier();

        /// <summary>
        /// Set to true while an upload runs. During that time a Chargement spinner is rendered, the
        /// content div gets the hidden attribute, and the cancel action is not rendered.
        /// </summary>
        public bool Chargement { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The integer arguments are fixed sequence numbers, one per source position, which
            // Blazor uses to match nodes between renders. They must stay unique and unchanged when
            // editing this tree.
            builder.OpenComponent<MudDialog>(0);
            builder.AddAttribute(1, "TitleContent", (RenderFragment)(titre =>
            {
                titre.OpenComponent<CustomDialogTitle>(2);
                titre.AddAttribute(3, "MudDialog", MudDialog);
                titre.AddAttribute(4, "OnClickCloseButton", EventCallback.Factory.Create(this, Cancel));
                titre.CloseComponent();
            }));
            builder.AddAttribute(5, "DialogContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<MudItem>(6);
                contenu.AddAttribute(7, "Class", "stylePopUpSignerManuscrite");
                contenu.AddAttribute(8, "ChildContent", (RenderFragment)(item =>
                {
                    // The spinner is added alongside the content rather than instead of it. The
                    // upload button therefore stays in the render tree and is only hidden.
                    if (Chargement)
                    {
                        item.OpenComponent<Partage.Composants.Chargement>(9);
                        item.CloseComponent();
                    }
                    item.OpenElement(10, "div");
                    item.AddAttribute(11, "hidden", Chargement);
                    item.OpenElement(12, "div");
                    item.AddAttribute(13, "class", "libelleDocument");
                    item.OpenComponent<MudTooltip>(14);
                    item.AddAttribute(15, "Text", documentPrincipal!.Libelle);
                    item.AddAttribute(16, "ChildContent", (RenderFragment)(infoBulle =>
                    {
                        infoBulle.OpenComponent<MudLink>(17);
                        infoBulle.AddAttribute(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, TelechargementDocument));
                        infoBulle.AddAttribute(19, "ChildContent", (RenderFragment)(lien =>
                        {
                            lien.AddContent(20, documentPrincipal!.Libelle);
                        }));
                        infoBulle.CloseComponent();
                    }));
                    item.CloseComponent();
                    item.CloseElement();
                    item.AddMarkupContent(21, "\r\n<br>\r\n<br>\r\n");
                    item.OpenComponent<IconBouton>(22);
                    item.AddAttribute(23, "Tooltip", PartageResources.LibelleDragAndDropMultiple);
                    // Restricts the picker to a single file, which OnInputFileChanged reads
                    // through e.File.
                    item.AddAttribute(24, "InputMultipleFile", false);
                    item.AddAttribute(25, "IsInputFile", true);
                    item.AddAttribute(26, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5,20h14v-2H5V20z M5,10h4v6h6v-6h4l-7-7L5,10z\"/></g>");
                    item.AddAttribute(27, "Color", Color.Primary);
                    item.AddAttribute(28, "Variant", Variant.Filled);
                    item.AddAttribute(29, "Libelle", Resources.LibelleBoutonAjoutAnnexe);
                    item.AddAttribute(30, "OnInputFileChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, OnInputFileChanged));
                    item.CloseComponent();
                    item.CloseElement();
                }));
                contenu.CloseComponent();
            }));
            builder.AddAttribute(31, "DialogActions", (RenderFragment)(actions =>
            {
                // Only the action button is withheld during loading. The title's close button
                // still calls Cancel.
                if (!Chargement)
                {
                    actions.OpenComponent<IconBouton>(32);
                    actions.AddAttribute(33, "Libelle", PartageResources.Annuler);
                    actions.AddAttribute(34, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>");
                    actions.AddAttribute(35, "Type", IconBouton.TypeBouton.Annuler);
                    actions.AddAttribute(36, "OnClick", EventCallback.Factory.Create(this, Cancel));
                    actions.CloseComponent();
                }
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(37, "\r\n\r\n\r\n");
            builder.AddMarkupContent(38, "<style>\r\n    .stylePopUpSignerManuscrite {\r\n        width: 20vw;\r\n        text-align: center;\r\n    }\r\n\r\n    .libelleDocument {\r\n        white-space: nowrap;\r\n        text-overflow: ellipsis;\r\n        overflow: hidden;\r\n    }\r\n</style>");
        }

        private void Cancel()
        {
            MudDialog.Cancel();
        }

        protected override async Task OnInitializedAsync()
        {
            // Uses the injected HttpClient to list the dossier's files. If no file has
            // EstPrincipal set, FirstOrDefault leaves documentPrincipal null.
            var annexeClient = new Module.Parapheur.ClientApi.Annexe(HttpClient);
            var listeAnnexes = await annexeClient.ObtenirFichiers(Dossier!.Identifiant);
            documentPrincipal = listeAnnexes.FirstOrDefault(f => f.EstPrincipal);
            await base.OnInitializedAsync();
        }

        private async Task TelechargementDocument()
        {
            var clientFichier = new Module.Parapheur.ClientApi.Fichier(HttpClient, JsRuntime);
            // Hands the current main file and the configuration to the file client, which performs
            // the download.
            await clientFichier.Telecharger(documentPrincipal!, Configuration);
        }

        private async Task OnInputFileChanged(InputFileChangeEventArgs e)
        {
            Chargement = true;
            var file = e.File;
            var content = new MultipartFormDataContent();
            try
            {
                // Passing long.MaxValue lifts the stream's default maximum size. The stream is
                // opened before the extension check, and the using declaration disposes it on
                // every exit path.
                using var fileContent = new StreamContent(e.File.OpenReadStream(long.MaxValue));

                // The comparison is case-insensitive through ToLower. For example, "Contrat.PDF"
                // passes, while "scan.png" shows an error snackbar and ends the upload with
                // loading reset.
                if (!file.Name.ToLower().EndsWith(".pdf"))
                {
                    Snackbar.Add(Resources.ErreurSignatureManuscriteFichierIncorrect, Severity.Error);
                    Chargement = false;
                    return;
                }
                // The multipart part is named "Fichier", with the quotes included, and keeps the
                // original file name.
                content.Add(fileContent, "\"Fichier\"", file.Name);

                // Targets the main annex by its identifier and always asks the server to overwrite
                // the existing document.
                var reponse = await HttpClient.PostAsync($"ParapheurSignature/DefinirFichier?idAnnexe={documentPrincipal.Identifiant}&forcerRemplacementDocument=true", content);

                if (!reponse.IsSuccessStatusCode)
                {
                    Snackbar.Add(Resources.ErreurSignatureManuscriteErrorPost, Severity.Error);
                    Chargement = false;
                    return;
                }

                // The preview is regenerated only after a successful post, before the reply body
                // is read.
                await ClientDossier.RegenererApercu(Dossier!.Identifiant);

                // The body is deserialized as dynamic with SpanJson so its Valide member can be
                // read without a typed model. When Valide is false, the dialog stays open and
                // loading is reset.
                var valide = JsonSerializer.Generic.Utf8.Deserialize<dynamic>(await reponse.Content.ReadAsByteArrayAsync())!;

                if (valide.Valide)
                {
                    MudDialog.Close(DialogResult.Ok(true));
                }

                Chargement = false;
            }
            finally
            {
                // Disposing the multipart content in finally releases it whether the method
                // returns early, succeeds or throws.
                content.Dispose();
            }
        }
    }
}
