/*
 * Offers two ways to get one case's stamped documents: a zip download built by the Tampon client
 * and saved through the JS function telechargerFichier, or an e-mail transfer whose recipients
 * come from a nested DialogEnvoiEmail. Both actions send the case id as a one-element list,
 * together with DataTamponDto and the TamponnerAnnexes flag. The body lists the main document and,
 * only when there are any, the annexes in TableauTelechargementTampon tables that get the same
 * DataTamponDto. While Chargement is true, a loading component replaces the whole body. Closing
 * from the title or the Fermer button cancels the dialog.
 */
using Module.Actes.Modeles;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Net.Http.Json;
using System.Text.Json;
using MudBlazor;
using Microsoft.AspNetCore.Components.Web;
using Module.Actes.Composants.Dialogs;
using Module.Actes.Composants.Tampon.Composants;
using Microsoft.JSInterop;
using CustomDialogTitle = Partage.Composants.CustomDialogTitle;
using IconBouton = Partage.Composants.IconBouton;
using PartageResources = Partage.Composants.PartageResources;

namespace Module.Actes.Composants.Tampon.Dialogs;

public class TelechargementEnvoiFichier : ComponentBase
{
    /// <summary>
    /// Inner SVG markup handed to the Icon parameter of IconBouton. The same applies to the two
    /// constants below.
    /// </summary>
    private const string IconeTelechargement =
        "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5,20h14v-2H5V20z M19,9h-4V3H9v6H5l7,7L19,9z\"/></g>";

    private const string IconeEnvoi =
        "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M2.01 21L23 12 2.01 3 2 10l15 2-15 2z\"/>";

    private const string IconeFermer =
        "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>";

    /// <summary>
    /// When true, only the loading component is rendered in place of the buttons and tables.
    /// </summary>
    private bool Chargement { get; set; }

    [CascadingParameter] private MudDialogInstance MudDialog { get; set; }

    [Inject] private IDialogService DialogService { get; set; }

    [Inject] private HttpClient HttpClient { get; set; }
    [Inject] private IJSRuntime JsRuntime { get; set; }

    [Inject] private ClientApi.Tampon ClientTampon { get; set; }

    [Inject] private ISnackbar Snackbar { get; set; }

    [Inject] private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }

    [Parameter] public int IdDossier { get; set; }
    [Parameter] public string NomDossier { get; set; }
    [Parameter] public int Page { get; set; }
    [Parameter] public List<Document> DocumentPrincipal { get; set; } = new();
    [Parameter] public List<Document> DocumentsAnnexes { get; set; } = new();
    [Parameter] public string ImageStandard { get; set; }
    /// <summary>
    /// Passed unchanged to both the zip and e-mail calls, so the annexes are stamped or not in the
    /// same way for both actions.
    /// </summary>
    [Parameter] public bool TamponnerAnnexes { get; set; } = false;
    [Parameter] public EventCallback OnClose { get; set; }
    [Parameter] public DataTamponDto DataTamponDto { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
    }

    private void Cancel()
    {
        MudDialog.Cancel();
    }

    private async Task TelechargementZip()
    {
        var classement = new List<int>();
        classement.Add(IdDossier);
        // The client takes a list of case ids, so the single IdDossier is wrapped in one. A null
        // result means the stamping or download failed: the user gets a snackbar and no file is
        // offered.
        var downloadZip = await ClientTampon.TelechargerZip(classement, DataTamponDto, TamponnerAnnexes);
        if (downloadZip is null)
        {
            Snackbar.Add("Une erreur est survenue lors du tamponnage des documents.", Severity.Normal);
            return;
        }

        if (string.IsNullOrEmpty(NomDossier))
            NomDossier = $"{IdDossier}-DossierCompletTamponner";
        // Hands the file name, a generic binary MIME type, the returned content and a "_blank"
        // target to the page's telechargerFichier function.
        await JsRuntime.InvokeVoidAsync("telechargerFichier", NomDossier + ".zip", "application/octet-stream", downloadZip,
            "_blank");
    }

    private async Task EnvoiParEmail()
    {
        // A large dialog that a backdrop click cannot close, so the recipient choice ends only
        // through the nested dialog's own actions.
        DialogOptions options = new DialogOptions() { MaxWidth = MaxWidth.Large, BackdropClick = false };
        DialogParameters parameters = new DialogParameters();

        var result = await DialogService.Show<DialogEnvoiEmail>
            ($"Envoi par e-mail", parameters, options).Result;

        // A cancelled dialog, or data that is not a List<Destinataire>, ends the action silently,
        // with no snackbar and no server call.
        if (result.Canceled) return;

        if (result.Data is not List<Destinataire> destinataires) return;

        var emails = new List<string>();
        // Addresses are copied as they are, so duplicates or empty e-mails in the selection reach
        // the server unchanged.
        foreach (var destinataire in destinataires)
            emails.Add(destinataire.Email);

        var classement = new List<int>() { IdDossier };
        var envoiEmail =
            await ClientTampon.TransfererDocumentsParEmail(emails, classement, TamponnerAnnexes, DataTamponDto);

        // Only an explicit false counts as a failure; anything else falls through to the success
        // message.
        if (envoiEmail == false)
        {
            Snackbar.Add("Un problème est survenu lors du transfer par email.", Severity.Error);
            return;
        }

        Snackbar.Add("Tous les documents on bien étaient transféré.", Severity.Success);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudDialog>(0);
        builder.AddAttribute(1, "Class", "tailleDialogs");
        builder.AddAttribute(2, "TitleContent", (RenderFragment)(titre =>
        {
            titre.OpenComponent<CustomDialogTitle>(0);
            titre.AddAttribute(1, "MudDialog", MudDialog);
            titre.AddAttribute(2, "OnClickCloseButton", EventCallback.Factory.Create(this, Cancel));
            titre.CloseComponent();
        }));
        builder.AddAttribute(3, "DialogContent", (RenderFragment)(contenu =>
        {
            // The loading branch uses sequence 0 and the normal branch starts at 2, so the
            // renderer treats the two branches as different frames when Chargement changes.
            if (Chargement)
            {
                contenu.OpenComponent<MudItem>(0);
                contenu.AddAttribute(1, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<Partage.Composants.Chargement>(0);
                    item.CloseComponent();
                }));
                contenu.CloseComponent();
            }
            else
            {
                contenu.OpenComponent<MudItem>(2);
                contenu.AddAttribute(3, "Class", "d-flex justify-content-center");
                contenu.AddAttribute(4, "ChildContent", (RenderFragment)(boutons =>
                {
                    boutons.OpenComponent<IconBouton>(0);
                    boutons.AddAttribute(1, "Libelle", "Tout télécharger (.zip)");
                    boutons.AddAttribute(2, "Type", IconBouton.TypeBouton.Secondary);
                    boutons.AddAttribute(3, "Icon", IconeTelechargement);
                    boutons.AddAttribute(4, "OnClick", EventCallback.Factory.Create(this, TelechargementZip));
                    boutons.CloseComponent();

                    boutons.OpenComponent<IconBouton>(5);
                    boutons.AddAttribute(6, "Libelle", "Envoyer les documents par mail");
                    boutons.AddAttribute(7, "Type", IconBouton.TypeBouton.Secondary);
                    boutons.AddAttribute(8, "Icon", IconeEnvoi);
                    boutons.AddAttribute(9, "OnClick", EventCallback.Factory.Create(this, EnvoiParEmail));
                    boutons.CloseComponent();
                }));
                contenu.CloseComponent();

                // Sequence numbers restart at 5 here because this is the contenu builder, not the
                // nested boutons fragment that also used 5.
                contenu.OpenComponent<MudText>(5);
                contenu.AddAttribute(6, "Class", "flex-grow-0 d-flex");
                contenu.AddAttribute(7, "Style", "flex:0; margin-top:16px;");
                contenu.AddAttribute(8, "Typo", Typo.h6);
                contenu.AddAttribute(9, "Color", Color.Primary);
                contenu.AddAttribute(10, "ChildContent", (RenderFragment)(texte => texte.AddContent(0, "Document principal")));
                contenu.CloseComponent();

                contenu.OpenComponent<TableauTelechargementTampon>(11);
                contenu.AddAttribute(12, "Documents", DocumentPrincipal);
                contenu.AddAttribute(13, "DataTamponDto", DataTamponDto);
                // The Principal flag tells the shared table which list it is showing. The annexes
                // table below gets false.
                contenu.AddAttribute(14, "Principal", true);
                contenu.CloseComponent();

                // With an empty annex list, neither the "Annexes" heading nor its table is
                // rendered.
                if (DocumentsAnnexes.Any())
                {
                    contenu.OpenComponent<MudText>(15);
                    contenu.AddAttribute(16, "Class", "flex-grow-0 d-flex");
                    contenu.AddAttribute(17, "Style", "flex:0; margin-top:8px;");
                    contenu.AddAttribute(18, "Typo", Typo.h6);
                    contenu.AddAttribute(19, "Color", Color.Primary);
                    contenu.AddAttribute(20, "ChildContent", (RenderFragment)(texte => texte.AddContent(0, "Annexes")));
                    contenu.CloseComponent();

                    contenu.OpenComponent<TableauTelechargementTampon>(21);
                    contenu.AddAttribute(22, "Documents", DocumentsAnnexes);
                    contenu.AddAttribute(23, "DataTamponDto", DataTamponDto);
                    contenu.AddAttribute(24, "Principal", false);
                    contenu.CloseComponent();
                }
            }
        }));
        builder.AddAttribute(4, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<IconBouton>(0);
            actions.AddAttribute(1, "Libelle", PartageResources.Fermer);
            actions.AddAttribute(2, "Type", IconBouton.TypeBouton.Secondary);
            actions.AddAttribute(3, "Icon", IconeFermer);
            // Shares Cancel with the title's close button, so both exits give the same cancelled
            // result.
            actions.AddAttribute(4, "OnClick", EventCallback.Factory.Create(this, Cancel));
            actions.CloseComponent();
        }));
        builder.CloseComponent();

        // Emitted after the dialog at the top level, and forces the tailleDialogs class set on the
        // MudDialog to full width.
        builder.AddMarkupContent(5, "<style>\n    .tailleDialogs {\n        width: 100% !important;\n    }\n</style>");
    }
}
