/*
 * A MudBlazor dialog component, with its markup built by hand in BuildRenderTree, that offers two
 * actions on a set of stamped folder documents: downloading them as one zip file, or sending them
 * by e-mail. Both actions pass the same IdsDossier, DataTamponDto and TamponnerAnnexes values to
 * the injected Tampon client, while Documents is only handed on to the table for display. The zip
 * bytes go to a JavaScript function named telechargerFichier. The e-mail path first opens a
 * recipient dialog and waits for its result. Closing always goes through Cancel on the cascaded
 * dialog instance.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Module.Actes.ClientApi;
using Module.Actes.Composants.Tampon.Composants;
using Module.Actes.Composants.Dialogs;
using Module.Actes.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace Module.Actes.Composants.Tampon.Dialogs
{
    public class TelechargementEnvoiFichierMultiTampon : ComponentBase
    {
        /// <summary>
        /// Supplied by MudBlazor when this component is shown as a dialog. Cancel depends on it, so
        /// both close buttons need it to be set.
        /// </summary>
        [CascadingParameter]
        MudDialogInstance MudDialog { get; set; }

        [Inject] IJSRuntime JsRuntime { get; set; }
        [Inject] ISnackbar Snackbar { get; set; }
        [Inject] Module.Actes.ClientApi.Tampon ClientTampon { get; set; }
        [Inject] IDialogService DialogService { get; set; }
        [Inject] ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// Folder identifiers sent unchanged to both the zip download and the e-mail transfer.
        /// </summary>
        [Parameter] public List<int> IdsDossier { get; set; } = new List<int>();

        /// <summary>
        /// Used only for display in the document table. The server calls work from IdsDossier
        /// instead.
        /// </summary>
        [Parameter] public List<Document> Documents { get; set; } = new List<Document>();

        [Parameter]
        public int Page { get; set; }
        [Parameter]
        public DataTamponDto DataTamponDto { get; set; }
        [Parameter]
        public string ImageStandard { get; set; }
        [Parameter]
        public bool TamponnerAnnexes { get; set; }


        /// <summary>
        /// When true, the dialog content renders only a loading indicator, which hides the buttons
        /// and the table.
        /// </summary>
        bool Chargement { get; set; }
        protected async override Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            

        }

       


        private void Cancel()
        {
            MudDialog.Cancel();
        }

        /// <summary>
        /// Asks the server to stamp and zip the folders, then hands the bytes to the browser for
        /// download.
        /// </summary>
        private async Task TelechargementZip()
        {
            var retour = await ClientTampon.TelechargerZip(IdsDossier, DataTamponDto, TamponnerAnnexes);

            // A null result is the only failure signal checked here. It shows a snackbar with
            // Normal severity, and no download starts.
            if (retour == null)
            {
                Snackbar.Add("Une erreur est survenue lors du tamponnage des documents.", Severity.Normal);
                return;
            }

            // The file name ends with the current local time as 14 digits, ordered day, month,
            // year, hour, minute and second with no separators. This gives each download a
            // distinct name within the same second granularity.
            await JsRuntime.InvokeVoidAsync("telechargerFichier", "Documents_tamponnés_" + DateTime.Now.ToString("ddMMyyyyHHmmss") + ".zip",
               "application/octet-stream", retour, "_blank");
        }

        private async Task EnvoiParEmail()
        {
            // With BackdropClick false, a click outside the recipient dialog does not close it, so
            // only its own buttons can end it.
            var options = new DialogOptions { MaxWidth = MaxWidth.Large, BackdropClick = false };
            var parameters = new DialogParameters();

            // The parameter set is empty, so the recipient dialog starts with no preset data.
            var dialog = DialogService.Show<DialogEnvoiEmail>("Envoi par e-mail", parameters, options);
            var result = await dialog.Result;
            // A cancelled dialog, or data that is not a List of Destinataire, ends the method
            // silently with no snackbar.
            if (result.Canceled) return;
            var destinataires = result.Data as List<Destinataire>;
            if (destinataires == null) return;
            // Addresses are copied in the order received. Duplicates and null e-mails are passed
            // through as they are.
            var destinatairesEmails = new List<string>();
            foreach (var a in destinataires)
            {
                destinatairesEmails.Add(a.Email);
            }

            // The client returns a bool. False shows an error snackbar, and only true reaches the
            // success message.
            if (!await ClientTampon.TransfererDocumentsParEmail(destinatairesEmails, IdsDossier, TamponnerAnnexes, DataTamponDto))
            {
                Snackbar.Add("Un problème est survenu lors du transfer par email.", Severity.Error);
                return;
            }
            Snackbar.Add("Tous les documents on bien étaient transféré.", Severity.Success);

        }

        /// <summary>
        /// Sequence numbers are fixed literals so the Blazor diff can match frames across renders.
        /// The gaps between them cause no harm.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddComponentParameter(1, "Class", "tailleDialogs");
            builder.AddAttribute(2, "TitleContent", (RenderFragment)(titre =>
            {
                titre.OpenComponent<CustomDialogTitle>(3);
                titre.AddComponentParameter(4, "MudDialog", MudDialog);
                // The title close button and the footer button both call Cancel, so they behave
                // the same way.
                titre.AddComponentParameter(5, "OnClickCloseButton", EventCallback.Factory.Create(this, Cancel));
                titre.CloseComponent();
            }));
            builder.AddAttribute(6, "DialogContent", (RenderFragment)(contenu =>
            {
                if (Chargement)
                {
                    contenu.OpenComponent<MudItem>(7);
                    contenu.AddAttribute(8, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<Partage.Composants.Chargement>(9);
                        item.CloseComponent();
                    }));
                    contenu.CloseComponent();
                    return;
                }

                // The button row is centred with flex classes. Each IconBouton receives its icon
                // as inline SVG path markup.
                contenu.OpenComponent<MudItem>(10);
                contenu.AddComponentParameter(11, "Class", "d-flex justify-content-center");
                contenu.AddAttribute(12, "ChildContent", (RenderFragment)(boutons =>
                {
                    boutons.OpenComponent<IconBouton>(13);
                    boutons.AddComponentParameter(14, "Libelle", "Tout télécharger (.zip)");
                    boutons.AddComponentParameter(15, "Type", IconBouton.TypeBouton.Texte);
                    boutons.AddComponentParameter(16, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5,20h14v-2H5V20z M19,9h-4V3H9v6H5l7,7L19,9z\"/></g>");
                    boutons.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create(this, TelechargementZip));
                    boutons.CloseComponent();

                    boutons.OpenComponent<IconBouton>(19);
                    boutons.AddComponentParameter(20, "Libelle", "Envoyer les documents par mail");
                    boutons.AddComponentParameter(21, "Type", IconBouton.TypeBouton.Texte);
                    boutons.AddComponentParameter(22, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M2.01 21L23 12 2.01 3 2 10l15 2-15 2z\"/>");
                    boutons.AddComponentParameter(23, "OnClick", EventCallback.Factory.Create(this, EnvoiParEmail));
                    boutons.CloseComponent();
                }));
                contenu.CloseComponent();

                contenu.OpenComponent<MudText>(25);
                contenu.AddComponentParameter(26, "Class", "flex-grow-0 d-flex");
                contenu.AddComponentParameter(27, "Style", "flex:0; margin-top:16px;");
                contenu.AddComponentParameter(28, "Typo", Typo.h6);
                contenu.AddComponentParameter(29, "Color", Color.Primary);
                contenu.AddAttribute(30, "ChildContent", (RenderFragment)(texte => texte.AddContent(31, "Documents")));
                contenu.CloseComponent();

                // The table receives the same DataTamponDto that the server calls use.
                contenu.OpenComponent<TableauTelechargementTampon>(33);
                contenu.AddComponentParameter(34, "Documents", Documents);
                contenu.AddComponentParameter(35, "DataTamponDto", DataTamponDto);
                contenu.CloseComponent();
            }));
            builder.AddAttribute(36, "DialogActions", (RenderFragment)(actions =>
            {
                actions.OpenComponent<IconBouton>(37);
                actions.AddComponentParameter(38, "Libelle", PartageResources.Fermer);
                actions.AddComponentParameter(39, "Type", IconBouton.TypeBouton.Texte);
                actions.AddComponentParameter(40, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>");
                actions.AddComponentParameter(41, "OnClick", EventCallback.Factory.Create(this, Cancel));
                actions.CloseComponent();
            }));
            builder.CloseComponent();

            // This style block is emitted after the dialog. It defines the tailleDialogs class set
            // on the dialog above, which forces it to full width.
            builder.AddMarkupContent(43, "<style>\r\n    .tailleDialogs {\r\n        width: 100% !important;\r\n        /*height: 75% !important;*/\r\n    }\r\n</style>");
        }
    }
}
