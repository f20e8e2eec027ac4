/*
 * Blazor dialog that hands the selected file to a local websocket service for editing and saves
 * the result. On initialization it retries the version check until the service answers. It then
 * downloads the file's bytes, sends them on the "Document/Modifier" socket and waits for the
 * edited bytes. The reply is either uploaded, followed by a history entry on the parapheur, or
 * reported as unchanged, after which the dialog tries to close. The render tree reads the three
 * state flags to choose between a loading indicator, a status text and the unavailable panel.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using MudBlazor;
using Module.Parapheur.Modeles;
using Newtonsoft.Json;
using Partage.Composants;
using Partage.Composants.Certificats;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Partage.Helpers.Extensions;
using Partage.Helpers.Services;

namespace Module.Parapheur.Composants.Dossier;

public class DialogModificationDocument : ComponentBase
{
    [Parameter]
    public bool EstAnnexe { get; set; } = default!;
    [Parameter]
    public Fichier FichierSelectionne { get; set; } = default!;
    [Parameter]
    public Modeles.Parapheur Parapheur { get; set; } = default!;

    [Inject]
    private WebsocketFactory WebsocketFactory { get; set; } = default!;
    [Inject]
    private ClientApi.Annexe AnnexesClient { get; set; } = default!;
    [Inject]
    private HttpClient HttpClient { get; set; } = default!;
    [Inject]
    private ISnackbar Snackbar { get; set; } = default!;
    [Inject]
    private IDialogService DialogService { get; set; } = default!;
    [Inject]
    private IConfiguration Configuration { get; set; } = default!;
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = default!;

    [CascadingParameter]
    private MudDialogInstance MudDialog { get; set; } = default!;

    /// <summary>
    /// Starts true and is replaced by each version check. The content area and the cancel button's
    /// Disabled state both read it.
    /// </summary>
    private bool webSocketDisponible = true;
    public bool Chargement { get; set; } = true;
    /// <summary>
    /// Set only while the edited bytes are being uploaded. Meanwhile Cancel refuses to close and
    /// the dialog text switches to the saving message.
    /// </summary>
    private bool enregistrementEnCours = false;

    protected override async Task OnInitializedAsync()
    {
        string urlSocle = Configuration.ObtenirUrlSocleWeb();
        // Retries every 50 ms until VersionValide returns true. Chargement becomes false after the
        // first attempt, so the unavailable panel is shown during the retries.
        do
        {
            // The token is fetched again on each attempt and stored on WebsocketLegacy before the
            // check uses it.
            WebsocketLegacy.SessionToken = WebsocketFactory!.ObtenirSessionToken();
            webSocketDisponible = await WebsocketLegacy.VersionValide(urlSocle);
            Chargement = false;
            StateHasChanged();

            if (!webSocketDisponible) await Task.Delay(50);

        } while (!webSocketDisponible);

        // Every return path of ModifierAnnexe clears enregistrementEnCours, so the following
        // Cancel closes the dialog.
        await ModifierAnnexe();
        Cancel();
    }

    /// <summary>
    /// While a save runs, this shows a warning instead of closing the dialog.
    /// </summary>
    private void Cancel()
    {
        if (enregistrementEnCours)
        {
            Snackbar.Add("Veuillez attentre la fin du chargement", Severity.Warning);
        }
        else
        {
            MudDialog.Cancel();
        }
    }

    private string GetTexteDialog()
    {
        return !enregistrementEnCours ? Resources.ModificationDocumentEnCours : Resources.ModificationDocumentEnregistrement;
    }

    private async Task ModifierAnnexe()
    {
        byte[] pdfData = await AnnexesClient!.ObtenirAnnexe(FichierSelectionne.Identifiant);

        // The token is set again just before connecting, because WebsocketLegacy keeps it as a
        // value on the type rather than per connection.
        WebsocketLegacy.SessionToken = WebsocketFactory!.ObtenirSessionToken();
        var newAnnexeWebSocket = await WebsocketLegacy.Connexion("Document/Modifier");
        dynamic res = new { NomFichier = FichierSelectionne.Libelle };
        // Order matters here: the file bytes go out first, then Get sends the JSON with the file
        // name and waits for the reply, passing 3600 as its last argument.
        await WebsocketLegacy.SendBytes(newAnnexeWebSocket, pdfData);
        byte[] data = await WebsocketLegacy.Get(newAnnexeWebSocket, JsonConvert.SerializeObject(res), 3600);
        // A reply of exactly 4 bytes reading "true" means the document was left unchanged, so
        // nothing is uploaded. Any other reply is treated as the new file content.
        if (data.Length == 4 && System.Text.Encoding.UTF8.GetString(data) == "true")
        {
            Snackbar.Add(Resources.AucuneModification, Severity.Warning);
            return;
        }
        // Raised before the upload so the dialog shows the saving text and Cancel is blocked.
        enregistrementEnCours = true;
        StateHasChanged();
        bool result = await AnnexesClient.ModifierAnnexe(FichierSelectionne.Identifiant, data, EstAnnexe);
        // On failure an error is shown, the flag is cleared and no history entry is added.
        if (result == false)
        {
            Snackbar.Add(Resources.ErreurDocMajServeur, Severity.Error);
            enregistrementEnCours = false;
            StateHasChanged();
            return;
        }
        // The history entry is keyed on the parapheur's identifier, not the file's. The success
        // message follows whatever this returns.
        result = await AnnexesClient.AjouterHistoriqueModification(Parapheur.Identifiant);
        Snackbar.Add(Resources.DocumentMajSuccess, Severity.Success);
        enregistrementEnCours = false;
        StateHasChanged();
    }

    /// <summary>
    /// Sequence numbers 0 to 21 are constants, so each element keeps the same position across
    /// renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudDialog>(0);
        builder.AddAttribute(1, "TitleContent", (RenderFragment)(titre =>
        {
            titre.OpenComponent<CustomDialogTitle>(2);
            titre.AddComponentParameter(3, "MudDialog", MudDialog);
            titre.AddComponentParameter(4, "OnClickCloseButton", EventCallback.Factory.Create(this, Cancel));
            titre.CloseComponent();
        }));
        builder.AddAttribute(5, "DialogContent", (RenderFragment)(contenu =>
        {
            contenu.OpenComponent<MudItem>(6);
            contenu.AddComponentParameter(7, "Style", "height: 30vh; max-height: 30vh");
            contenu.AddAttribute(8, "ChildContent", (RenderFragment)(element =>
            {
                // Loading takes priority. Once it ends, an available websocket shows the current
                // status text, otherwise the unavailable panel is shown.
                if (Chargement)
                {
                    element.OpenComponent<Partage.Composants.Chargement>(9);
                    element.AddComponentParameter(10, "Texte", Resources.ModificationDocumentChargement);
                    element.CloseComponent();
                }
                else if (webSocketDisponible)
                {
                    element.OpenComponent<MudText>(11);
                    element.AddAttribute(12, "ChildContent", (RenderFragment)(texte =>
                    {
                        texte.AddContent(13, GetTexteDialog());
                    }));
                    element.CloseComponent();
                }
                else
                {
                    element.OpenComponent<WebsocketIndisponible>(14);
                    element.CloseComponent();
                }
            }));
            contenu.CloseComponent();
        }));
        builder.AddAttribute(15, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<IconBouton>(16);
            // Disabled while loading or while the websocket is available. The button is therefore
            // clickable only while the unavailable panel is displayed.
            actions.AddComponentParameter(17, "Disabled", webSocketDisponible || Chargement);
            actions.AddComponentParameter(18, "Libelle", PartageResources.Annuler);
            actions.AddComponentParameter(19, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>");
            actions.AddComponentParameter(20, "Type", IconBouton.TypeBouton.Annuler);
            actions.AddComponentParameter(21, "OnClick", EventCallback.Factory.Create(this, Cancel));
            actions.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
