/*
 * Blazor dialog that, as soon as it is initialized, signs the given dossiers one after another and
 * shows the progress of each. Initialization wraps every dossier in a progress entry and then runs
 * the signing loop. The loop and the render tree share those entries, the progress counter and a
 * cancel flag. One certificate is taken from session storage or picked once in a nested dialog,
 * then reused for every dossier. Each dossier is signed either by a single server call or by a
 * local path that exchanges the document over two websockets and uploads the result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.Http;
using System.Text;
using Authentification.Store;
using Blazored.SessionStorage;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using Module.Actes.Modeles;
using MudBlazor;
using Newtonsoft.Json;
using Partage.Composants;
using Partage.Composants.Certificats;
using Partage.Composants.Modeles;
using Partage.Helpers;
using Partage.Helpers.Extensions;
using Partage.Helpers.Services;
using Syncfusion.Blazor.PdfViewer;
using System.Threading.Tasks;

namespace Module.Actes.Signer.Dialogs;

public class DialogSigner: ComponentBase
{
    private readonly PdfViewerToolbarSettings toolbarSettings = new()
    {
        ToolbarItems =
        [
            ToolbarItem.PageNavigationTool,
            ToolbarItem.MagnificationTool,
            ToolbarItem.PrintOption,
            ToolbarItem.DownloadOption
        ]
    };
    /// <summary>
    /// Set by Cancel and by an abandoned certificate choice; the loop reads it before each dossier
    /// it is about to sign, so a signature already in progress is not interrupted.
    /// </summary>
    private bool annulerSignatures;
    /// <summary>
    /// Holds the dossier the loop is currently processing.
    /// </summary>
    private Dossier? dossierEnCours;

    [Inject]
    private WebsocketFactory WebsocketFactory { get; set; } = null!;

    [Inject]
    private ClientApi.Signer ClientSigner { get; set; } = null!;

    [Inject]
    private IConfiguration Configuration { get; set; } = null!;
    private string ServiceUrlApercu => Configuration.ObtenirUrlAbsolue("api/PdfViewer/Apercu");

    [Inject]
    private IState<AuthentificationState> AuthentificationState { get; set; } = null!;

    [Inject]
    private IJSRuntime JsRuntime { get; set; } = null!;

    [Inject]
    private ISessionStorageService SessionStorage { get; set; } = null!;

    [Inject]
    private BrowserService BrowserService { get; set; } = null!;

    [Inject]
    private ISnackbar Snackbar { get; set; } = null!;

    [Inject]
    private IDialogService DialogService { get; set; } = null!;

    [Inject]
    private HttpClient HttpClient { get; set; } = null!;

    [Inject]
    private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; } = null!;
    
    [Parameter]
    public List<Dossier> Dossiers { get; set; } = new();
    /// <summary>
    /// When set, this markup is rendered at the top of the grid, above the status text.
    /// </summary>
    public RenderFragment? ApercuFragment { get; set; }
    /// <summary>
    /// Counts dossiers the loop has reached, including skipped ones, so the progress bar reaches
    /// Dossiers.Count at the end of a full pass.
    /// </summary>
    public int Progression { get; set; }
    /// <summary>
    /// One entry per parameter dossier, filled in OnInitializedAsync; Executer writes each entry's
    /// Etat and the render tree reads it to pick the alert colour.
    /// </summary>
    private List<ProgressionDossier> ProgressionDossiers { get; } = new();

    [CascadingParameter]
    private MudDialogInstance MudDialog { get; set; } = null!;

    /// <summary>
    /// Returns normally in every case; the outcome is reported only through the dialog result and
    /// through snackbars.
    /// </summary>
    public async Task Executer()
    {
        // ReSharper disable once CollectionNeverQueried.Local
        HashSet<Dossier> dossiersSignes = new();
        Certificat? certificat = null;
        // A certificate already chosen in this browser session is reused, so no selection dialog
        // is shown.
        Certificat? certificatSessionStorage = await SessionStorage!.GetItemAsync<Certificat>("CertificatSelectionne");
        if (certificatSessionStorage is not null)
        {
            certificat = certificatSessionStorage;
        }

        foreach (ProgressionDossier progressionDossier in ProgressionDossiers)
        {
            Dossier dossier = progressionDossier.Dossier;
            dossierEnCours = dossier;
            progressionDossier.Etat = Severity.Info;
            // Counted before the signing attempt, so with three dossiers the bar shows 1 while the
            // first is still being signed.
            Progression++;
            StateHasChanged();

            // Entries whose alert was closed by the user have ASigner false and are passed over,
            // but they still count toward Progression.
            if (progressionDossier.ASigner)
            {
                // The dialog was already cancelled by Cancel or ChoisirCertificat, so the method
                // only stops here.
                if (annulerSignatures)
                {
                    return;
                }

                // Only dossiers in the AControler state may be signed; one refusal cancels the
                // whole dialog, and the dossiers already signed are not returned to the caller.
                if (!AutoriseAction(dossier))
                {
                    Snackbar.Add("Action impossible ", Severity.Warning);
                    progressionDossier.Etat = Severity.Warning;
                    MudDialog.Cancel();
                    return;
                }

                try
                {
                    // The selection dialog is opened at most once, when the first dossier that
                    // needs signing is reached; every later dossier reuses the same certificate.
                    certificat ??= await ChoisirCertificat();

                    // A false result is turned into an exception so that it takes the same error
                    // path as a thrown failure.
                    if (!await SignatureElectronique(dossier, certificat))
                    {
                        throw new DataException("Erreur lors de la signature.");
                    }


                    string html = string.Empty;


                    if (!string.IsNullOrEmpty(html))
                    {
                        ApercuFragment = builder => builder.AddMarkupContent(0, html);
                    }

                    progressionDossier.Etat = Severity.Success;
                    dossiersSignes.Add(dossier);
                    Snackbar.Add($"Signature du dossier {dossier.Libelle} réalisé avec succès", Severity.Success);
                }
                catch (OperationCanceledException)
                {
                    progressionDossier.Etat = Severity.Warning;
                    MudDialog.Cancel();
                    return;
                }
                catch (Exception exception)
                {
                    progressionDossier.Etat = Severity.Error;
                    Console.WriteLine(exception.ToString());
                    Snackbar.Add($"Signature du dossier {dossier.Libelle} impossible. {exception.Message}.", Severity.Error);
                    MudDialog.Cancel();
                    return;
                }
            }
        }
        
        // Reached only when the loop finishes with no refusal, failure or cancellation; the caller
        // receives the set of dossiers signed in this run.
        MudDialog.Close(DialogResult.Ok(dossiersSignes));
    }
    
    protected string? Auteur() => AuthentificationState.Value.Authentification.Utilisateur.ToString();

    /// <summary>
    /// Signing starts during initialization, so the dialog does its work without any click;
    /// Executer runs until the last dossier or the first stop.
    /// </summary>
    protected override Task OnInitializedAsync()
    {
        foreach (Dossier dossier in Dossiers)
        {
            ProgressionDossiers.Add(new ProgressionDossier
            {
                Dossier = dossier
            });
        }
        // Asks for a render so that the list of alerts can appear before the first signature
        // begins.
        StateHasChanged();

        return Executer();
    }
    
    private static bool AutoriseAction(Dossier? dossier)
    {
        if (dossier == null)
        {
            return false;
        }
        return dossier.Etat == TypeEtatDossier.AControler;
    }

    /// <summary>
    /// Wired to both the title close button and the Annuler action; it sets the flag and closes the
    /// dialog at once.
    /// </summary>
    private void Cancel()
    {
        annulerSignatures = true;
        MudDialog.Cancel();
    }

    private async Task<Certificat> ChoisirCertificat()
    {
        DialogOptions dialogOptions = new()
        {
            Position = DialogPosition.Center, 
            BackdropClick = false, 
            MaxWidth = MaxWidth.ExtraLarge
        };
        // On mobile the selection dialog is shown full screen; otherwise it is centred, extra
        // large and cannot be dismissed by a backdrop click.
        if (Ui.EstMobile())
        {
            dialogOptions = new DialogOptions
            {
                Position = DialogPosition.Center, 
                FullScreen = true
            };
        }
        IDialogReference dialog = DialogService.Show<DialogCertificats>("Selection certificat", dialogOptions);
        // Both awaits read the same result task. A cancelled dialog, or data that is not a
        // Certificat, falls through to the cancellation below.
        if ((await dialog.Result).Data is Certificat certificat && !(await dialog.Result).Canceled)
        {
            return certificat;
        }

        annulerSignatures = true;
        throw new OperationCanceledException("Certif annulé");
    }

    private async Task<bool> SignatureElectronique(Dossier dossier, Certificat certificat)
    {
        // The Local flag of the certificate alone picks the path: websocket exchange in the
        // browser or a single server call.
        if (certificat.Local)
        {
            return await SignatureElectroniqueLocale(dossier, certificat);
        }
        return await SignatureElectroniqueDistante(dossier, certificat);
    }

    private async Task<bool> SignatureElectroniqueDistante(Dossier dossier, Certificat certificat)
    {
        // The server does the whole signature from the dossier id, the certificate id and its
        // password.
        return await ClientSigner.SignerDossier(dossier.Identifiant, certificat.Identifiant, certificat.MotdePasse);
    }

    private async Task<bool> SignatureElectroniqueLocale(Dossier dossier, Certificat certificat)
    {
        return await SignatureElectroniqueLocaleXades(certificat, dossier.Identifiant);
    }

    private async Task<bool> SignatureElectroniqueLocaleXades(Certificat certificat, int identifiantDossier)
    {
        // The return value of this call is not used.
        await ClientSigner.ObtenirEtat(identifiantDossier);
        // The main document is fetched as a tar.gz archive; these bytes are what is sent for
        // signing.
        byte[] bytes = await ClientSigner.ObtenirDocPrincipalTarGz(identifiantDossier);

        using Websocket websocket = WebsocketFactory.CreerWebsocket("Certificats/VerifierRevocationCertificat");
        // Serialized by Json.NET as an object with a single identifiantCertificat property; the
        // same payload is used for both websocket requests.
        dynamic expando = new System.Dynamic.ExpandoObject();
        expando.identifiantCertificat = certificat.Identifiant;
        // Incoming websocket messages are accepted as the answer only if they are XML or a boolean
        // text.
        Func<string, bool> estReponse = s => s.EstXml() || s.EstBool();

        byte[] isRevoque = await websocket.Get(estReponse, Newtonsoft.Json.JsonConvert.SerializeObject(expando));

        // The reply is lower-cased and stripped of quotes before the test, so both False and
        // "false" (with quotes) count as false and stop the signature.
        if (System.Text.Encoding.UTF8.GetString(isRevoque).ToLower().Replace("\"", "") == "false")
        {
            throw new DataException("Erreur lors de la verification de la révocation du certificat.");
        }
        using Websocket websocket2 = WebsocketFactory.CreerWebsocket("Pades/ApposerSignatureTechnique");
        // Both websockets are disposed when the method ends because of the using declarations.
        byte[] reponse = await websocket2.SendBytes(bytes);

        // The same normalization applies to the reply to the upload: only a false answer stops the
        // process here.
        if (System.Text.Encoding.UTF8.GetString(reponse).ToLower().Replace("\"", "") == "false")
        {
            throw new DataException("Erreur lors de l'envoi du document principal à la signature.");
        }
        
        // The second request on the same socket waits for the signed document, which is then sent
        // back to the server.
        byte[] bytes2 = await websocket2.Get(estReponse, Newtonsoft.Json.JsonConvert.SerializeObject(expando));

        if (bytes2 is null)
        {
            throw new DataException("Erreur lors de la reception du document principal après avoir apposer la signature.");
        }
        // The signed bytes go in a single multipart part with the fixed file name fichier.
        MultipartFormDataContent contenu = new();
        ByteArrayContent contenuByte = new(bytes2);
        contenuByte.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("attachment") { FileName = "fichier" };
        contenu.Add(contenuByte);
        return await ClientSigner.AjouterSignatureWs(identifiantDossier, contenu);
    }

    /// <summary>
    /// Hand-written render tree for a MudDialog with title, content and actions slots; the sequence
    /// numbers are fixed constants, as Blazor diffing requires.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudDialog>(0);

        builder.AddAttribute(1, "TitleContent", (RenderFragment)(titre =>
        {
            titre.OpenComponent<CustomDialogTitle>(2);
            titre.AddAttribute(3, "MudDialog", MudDialog);
            titre.AddAttribute(4, "OnClickCloseButton", EventCallback.Factory.Create(this, Cancel));
            titre.CloseComponent();
        }));

        builder.AddAttribute(5, "DialogContent", (RenderFragment)(contenu =>
        {
            contenu.OpenComponent<MudGrid>(6);
            contenu.AddAttribute(7, "ChildContent", (RenderFragment)(grille =>
            {
                if (ApercuFragment != null)
                {
                    grille.AddContent(8, ApercuFragment);
                }

                grille.OpenComponent<MudItem>(9);
                grille.AddAttribute(10, "xs", 12);
                grille.AddAttribute(11, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudText>(12);
                    item.AddAttribute(13, "ChildContent", (RenderFragment)(texte =>
                    {
                        texte.AddContent(14, "Signature des dossiers en cours...");
                    }));
                    item.CloseComponent();
                }));
                grille.CloseComponent();

                grille.OpenComponent<MudItem>(16);
                grille.AddAttribute(17, "xs", 12);
                grille.AddAttribute(18, "Style", "height:40vh;width:30vw; overflow:auto");
                grille.AddAttribute(19, "ChildContent", (RenderFragment)(item =>
                {
                    foreach (ProgressionDossier dossier in ProgressionDossiers)
                    {
                        // Only entries still marked to be signed get an alert, so closing an alert
                        // removes it from the list and from the loop.
                        if (!dossier.ASigner)
                        {
                            continue;
                        }

                        item.OpenComponent<MudAlert>(20);
                        item.AddAttribute(21, "Severity", dossier.Etat);
                        // The close icon appears only while the entry is still Normal, that is
                        // before the loop has reached it.
                        item.AddAttribute(22, "ShowCloseIcon", dossier.Etat == Severity.Normal);
                        // Clearing ASigner makes Executer skip this dossier when its turn comes.
                        item.AddAttribute(23, "CloseIconClicked", EventCallback.Factory.Create<MudAlert>(this, () => { dossier.ASigner = false; }));
                        item.AddAttribute(24, "ChildContent", (RenderFragment)(alerte =>
                        {
                            alerte.OpenElement(25, "span");
                            alerte.AddAttribute(26, "style", "position:relative; top:-9px");
                            alerte.AddContent(27, dossier.Dossier.Libelle);
                            alerte.CloseElement();
                            // Info marks the dossier currently being signed, so a spinner is shown
                            // next to its label.
                            if (dossier.Etat == Severity.Info)
                            {
                                alerte.OpenComponent<MudProgressCircular>(28);
                                alerte.AddAttribute(29, "Class", "ml-2");
                                alerte.AddAttribute(30, "Color", Color.Default);
                                alerte.AddAttribute(31, "Size", Size.Small);
                                alerte.AddAttribute(32, "Indeterminate", true);
                                alerte.CloseComponent();
                            }
                        }));
                        item.CloseComponent();
                    }
                }));
                grille.CloseComponent();

                grille.OpenComponent<MudItem>(34);
                grille.AddAttribute(35, "xs", 12);
                grille.AddAttribute(36, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudProgressLinear>(37);
                    item.AddAttribute(38, "Color", Color.Primary);
                    item.AddAttribute(39, "Value", (double)Progression);
                    item.AddAttribute(40, "Min", 0d);
                    // Max is the full dossier count, which matches Progression after a complete
                    // pass.
                    item.AddAttribute(41, "Max", (double)Dossiers.Count);
                    item.AddAttribute(42, "Class", "my-5");
                    item.CloseComponent();
                }));
                grille.CloseComponent();
            }));
            contenu.CloseComponent();
        }));

        builder.AddAttribute(43, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<IconBouton>(44);
            actions.AddAttribute(45, "Libelle", PartageResources.Annuler);
            actions.AddAttribute(46, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>");
            actions.AddAttribute(47, "Type", IconBouton.TypeBouton.Annuler);
            actions.AddAttribute(48, "OnClick", EventCallback.Factory.Create(this, Cancel));
            actions.CloseComponent();
        }));

        builder.CloseComponent();
    }
}
