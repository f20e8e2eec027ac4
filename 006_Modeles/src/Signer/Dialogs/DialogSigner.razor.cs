/*
 * Signs a list of dossiers one after another inside a MudBlazor dialog and shows each dossier's
 * status and the overall progress. OnInitializedAsync wraps every Dossier in a ProgressionDossier
 * and starts Executer. For each dossier marked ASigner, Executer gets a certificate, checks it
 * through the Preparer client, and signs either locally over a websocket (XAdES) or remotely
 * through the Signer API. It then loads an HTML preview of the signed dossier. BuildRenderTree
 * reads the same shared state (ProgressionDossiers, each entry's Etat, Progression) on every
 * refresh. The dialog closes with Ok and the set of signed dossiers, or is cancelled on refusal,
 * user cancellation or error.
 */
using Authentification.Store;
using Blazored.SessionStorage;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using Module.Helios.ClientApi;
using Module.Helios.Modeles;
using MudBlazor;
using Newtonsoft.Json;
using Partage.Composants;
using Partage.Composants.Certificats;
using Partage.Composants.Helpers;
using Partage.Composants.Modeles;
using Partage.Helpers;
using Partage.Helpers.Extensions;
using Partage.Helpers.Services;
using Syncfusion.Blazor.PdfViewer;
using System.Data;
using System.Dynamic;
using System.Text;

namespace Module.Helios.Signer.Dialogs
{
    public class DialogSigner : ComponentBase
    {
        [Inject] private WebsocketFactory WebsocketFactory { get; set; }

        [Inject] private ClientApi.Preparer ClientPreparer { get; set; }

        [Inject] private CertificatService CertificatService { get; set; }

        [Inject] private Module.Helios.ClientApi.Signer SignatureClient { get; set; }

        [Inject] private Module.Helios.ClientApi.Preparer PreparerClient { get; set; }

        [Inject] private IConfiguration Configuration { get; set; }

        [Inject] private IState<AuthentificationState> AuthentificationState { get; set; }

        [Inject] private IJSRuntime JsRuntime { get; set; }

        [Inject] private ISessionStorageService SessionStorage { get; set; }

        [Inject] private Visualisation ClientVisualisation { get; set; }

        [Inject] private Module.Helios.ClientApi.Dossier ClientDossier { get; set; }

        [Inject] private BrowserService BrowserService { get; set; }

        [Inject] private ISnackbar Snackbar { get; set; }

        [Inject] private IDialogService DialogService { get; set; }

        [Inject] private HttpClient HttpClient { get; set; }

        [Inject] private ResourcesHelper ResourcesHelper { get; set; }

        private readonly PdfViewerToolbarSettings toolbarSettings = new PdfViewerToolbarSettings() { ToolbarItems = new List<ToolbarItem> { ToolbarItem.PageNavigationTool, ToolbarItem.MagnificationTool, ToolbarItem.PrintOption, ToolbarItem.DownloadOption } };

        /// <summary>
        /// Set after each successful signature from that dossier's HTML preview. It is only
        /// replaced when the preview is non-empty, so an empty preview leaves the previous
        /// dossier's fragment in place.
        /// </summary>
        public RenderFragment ApercuFragment { get; set; }

        /// <summary>
        /// Counts the dossiers the loop has reached, including those skipped because ASigner is
        /// false. It drives the progress bar against Max = Dossiers.Count; with 3 dossiers,
        /// reaching the second gives a bar at 2 of 3.
        /// </summary>
        public int Progression { get; set; }

        [Parameter] public List<Module.Helios.Modeles.Dossier> Dossiers { get; set; } = new List<Module.Helios.Modeles.Dossier>();

        [CascadingParameter] private MudDialogInstance MudDialog { get; set; }

        /// <summary>
        /// Holds one entry per item of Dossiers, filled once in OnInitializedAsync. The signing
        /// loop writes Etat and the render tree reads it, so every state change is visible after
        /// StateHasChanged.
        /// </summary>
        private List<ProgressionDossier> ProgressionDossiers { get; } = new List<ProgressionDossier>();

        /// <summary>
        /// Set by Cancel. The loop reads it only when it reaches the next dossier to sign, so a
        /// signature already awaiting a response is not interrupted by it.
        /// </summary>
        private bool annulerSignatures;

        /// <summary>
        /// The dossier the loop is working on, passed to VerifierCertificat.
        /// </summary>
        private Module.Helios.Modeles.Dossier dossierEnCours;

        /// <summary>
        /// Absolute URL of the preview endpoint, built from configuration on each read.
        /// </summary>
        private string ServiceUrlApercu { get => Configuration.ObtenirUrlAbsolue("api/PdfViewer/Apercu"); }


        public async Task Executer()
        {
            // Collects the dossiers signed without error and becomes the dialog's result data,
            // both at the normal end and when the cancel flag stops the loop.
            HashSet<Module.Helios.Modeles.Dossier> dossiersSignes = new HashSet<Module.Helios.Modeles.Dossier>();
            Certificat certificat = null;
            // A certificate stored in session storage is reused for every dossier. Without one,
            // the picker is shown at the first dossier to sign and its choice is kept for all the
            // following ones.
            var certificatHorsTempo = await SessionStorage.GetItemAsync<Certificat>("CertificatSelectionne");

            if (certificatHorsTempo != null)
            {
                certificat = certificatHorsTempo;
            }

            foreach (ProgressionDossier progressionDossier in ProgressionDossiers)
            {
                Module.Helios.Modeles.Dossier dossier = progressionDossier.Dossier;
                dossierEnCours = dossier;
                // Info marks the dossier in progress, which the render tree shows with a spinner.
                // StateHasChanged refreshes the dialog before the first await of this iteration.
                progressionDossier.Etat = Severity.Info;
                Progression++;
                StateHasChanged();

                // Entries the user dismissed, or that were never marked for signing, only advance
                // Progression.
                if (progressionDossier.ASigner)
                {
                    if (annulerSignatures)
                    {
                        MudDialog.Close(DialogResult.Ok(dossiersSignes));
                        break;
                    }

                    // A refused dossier cancels the whole dialog, so later dossiers are not
                    // processed and earlier signed ones are not returned as a result.
                    if (!AutoriseAction(dossier))
                    {
                        Snackbar.Add(Resources.ActionImpossible, Severity.Warning);
                        progressionDossier.Etat = Severity.Warning;
                        MudDialog.Cancel();
                        return;
                    }

                    string resultatSignature;
                    try
                    {

                        if (certificat == null)
                        {
                            certificat = await ChoisirCertificat();
                        }

                        // A failed certificate check skips only this dossier: it is not added to
                        // dossiersSignes and the loop moves on.
                        if(!await VerifierCertificat(dossierEnCours, certificat))
                        {
                            Snackbar.Add(PartageResources.ErreurAuthentificationParCertificat, Severity.Error);
                            continue;
                        }

                        // The returned ResultatSignature is not used. Success means no exception
                        // was thrown; both signing paths throw DataException on failure, which the
                        // general catch below handles.
                        await SignatureElectronique(dossier, certificat);

                        resultatSignature = await ClientVisualisation.ObtenirApercuHtml(dossier.Identifiant);

                        string html = resultatSignature;
                        if (!string.IsNullOrEmpty(html))
                        {
                            ApercuFragment = new RenderFragment(builder =>
                            {
                                builder.AddMarkupContent(0, html);
                            });
                        }

                        progressionDossier.Etat = Severity.Success;
                        dossiersSignes.Add(dossier);
                        Snackbar.Add(string.Format(Resources.SignatureRealiseSuccess, dossier.Libelle), Severity.Success);
                    }
                    catch (OperationCanceledException)
                    {
                        progressionDossier.Etat = Severity.Warning;
                        MudDialog.Cancel();
                        return;
                    }
                    catch (Exception ex)
                    {
                        progressionDossier.Etat = Severity.Error;
                        Console.WriteLine(ex.ToString());
                        Snackbar.Add(string.Format(Resources.SignatureErreur, dossier.Libelle, ex.Message), Severity.Error);
                        MudDialog.Cancel();
                        return;
                    }
                }
            }

            // Reached once every entry has been visited with no early return.
            MudDialog.Close(DialogResult.Ok(dossiersSignes));
        }

        /// <summary>
        /// Returns true without checking the certificate when the server says this dossier needs
        /// none. Otherwise it validates the certificate against the dossier's Etat.
        /// </summary>
        public async Task<bool> VerifierCertificat(Module.Helios.Modeles.Dossier dossier, Certificat certificat)
        {
            if (!await ClientPreparer.VerifierCertificatRequis(dossier.Identifiant))
            {
                return true;
            }

            return await ClientPreparer.VerifierCertificat(certificat, dossier.Etat);
        }

        protected string Auteur()
        {
            return AuthentificationState.Value.Authentification.Utilisateur.ToString();
        }

        /// <summary>
        /// Returning Executer's task runs the whole signing loop as part of initialization. Blazor
        /// renders the dialog at the loop's first pending await, and each StateHasChanged refreshes
        /// it afterwards.
        /// </summary>
        protected override Task OnInitializedAsync()
        {
            foreach (var dossier in Dossiers)
            {
                ProgressionDossiers.Add(new ProgressionDossier
                {
                    Dossier = dossier
                });
            }

            StateHasChanged();

            return Executer();
        }

        /// <summary>
        /// Builds the dialog by hand with fixed sequence numbers. Each number must stay unique and
        /// stable so Blazor's diffing can match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddComponentParameter(1, "Class", "dialog-signer");
            builder.AddAttribute(2, "TitleContent", (RenderFragment)(titre =>
            {
                titre.OpenComponent<CustomDialogTitle>(3);
                titre.AddComponentParameter(4, "MudDialog", MudDialog);
                titre.AddComponentParameter(5, "OnClickCloseButton", EventCallback.Factory.Create(this, Cancel));
                titre.CloseComponent();
            }));
            builder.AddAttribute(6, "DialogContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<MudGrid>(7);
                contenu.AddAttribute(8, "ChildContent", (RenderFragment)(grille =>
                {
                    grille.OpenComponent<MudItem>(9);
                    grille.AddComponentParameter(10, "xs", 12);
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
                    grille.AddComponentParameter(17, "xs", 12);
                    grille.AddComponentParameter(18, "Style", "height:40vh; overflow:auto");
                    grille.AddAttribute(19, "ChildContent", (RenderFragment)(item =>
                    {
                        foreach (ProgressionDossier dossier in ProgressionDossiers)
                        {
                            // Only entries still marked for signing get an alert; dismissed ones
                            // disappear on the next render.
                            if (!dossier.ASigner)
                            {
                                continue;
                            }

                            item.OpenComponent<MudAlert>(20);
                            item.AddComponentParameter(21, "Severity", dossier.Etat);
                            // The close icon only appears while the entry is in the Normal state,
                            // that is before the loop has reached it. Clicking it clears ASigner,
                            // so the loop skips that dossier when it gets there.
                            item.AddComponentParameter(22, "ShowCloseIcon", dossier.Etat == Severity.Normal);
                            item.AddComponentParameter(23, "CloseIconClicked", EventCallback.Factory.Create<MudAlert>(this, () => { dossier.ASigner = false; }));
                            item.AddAttribute(24, "ChildContent", (RenderFragment)(alerte =>
                            {
                                alerte.OpenElement(25, "span");
                                alerte.AddAttribute(26, "style", "position:relative; top:-9px");
                                alerte.AddContent(27, dossier.Dossier.Libelle);
                                alerte.CloseElement();

                                // The spinner shows only for the dossier currently in progress
                                // (Info).
                                if (dossier.Etat == Severity.Info)
                                {
                                    alerte.OpenComponent<MudProgressCircular>(28);
                                    alerte.AddComponentParameter(29, "Class", "ml-2");
                                    alerte.AddComponentParameter(30, "Color", MudBlazor.Color.Default);
                                    alerte.AddComponentParameter(31, "Size", MudBlazor.Size.Small);
                                    alerte.AddComponentParameter(32, "Indeterminate", true);
                                    alerte.CloseComponent();
                                }
                            }));
                            item.CloseComponent();
                        }
                    }));
                    grille.CloseComponent();

                    grille.OpenComponent<MudItem>(34);
                    grille.AddComponentParameter(35, "xs", 12);
                    grille.AddAttribute(36, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudProgressLinear>(37);
                        item.AddComponentParameter(38, "Color", MudBlazor.Color.Primary);
                        item.AddComponentParameter(39, "Value", (double)Progression);
                        item.AddComponentParameter(40, "Min", 0d);
                        // Max uses Dossiers.Count, which equals the number of ProgressionDossiers
                        // entries, so the bar is full once the loop has visited every entry.
                        item.AddComponentParameter(41, "Max", (double)Dossiers.Count);
                        item.AddComponentParameter(42, "Class", "my-5");
                        item.CloseComponent();
                    }));
                    grille.CloseComponent();
                }));
                contenu.CloseComponent();
            }));
            builder.AddAttribute(43, "DialogActions", (RenderFragment)(actions =>
            {
                actions.OpenComponent<IconBouton>(44);
                actions.AddComponentParameter(45, "Libelle", PartageResources.Annuler);
                actions.AddComponentParameter(46, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>");
                actions.AddComponentParameter(47, "Type", IconBouton.TypeBouton.Annuler);
                // The Annuler button and the title's close button both call Cancel.
                actions.AddComponentParameter(48, "OnClick", EventCallback.Factory.Create(this, Cancel));
                actions.CloseComponent();
            }));
            builder.CloseComponent();

            // Scoped by the dialog-signer class, so only this dialog's content area is fixed at
            // 30% of the viewport width.
            builder.AddMarkupContent(50, "<style>\r\n    .dialog-signer .mud-dialog-content {\r\n        width: 30vw;\r\n    }\r\n</style>");
        }

        /// <summary>
        /// Only a non-null dossier whose Etat equals 12 may be signed; any other state makes
        /// Executer cancel the dialog.
        /// </summary>
        private static bool AutoriseAction(Module.Helios.Modeles.Dossier dossier)
        {
            if (dossier is null || dossier.Etat != 12)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Closes the dialog at once and raises the flag that stops the loop at the next dossier to
        /// sign.
        /// </summary>
        private void Cancel()
        {
            annulerSignatures = true;
            MudDialog.Cancel();
        }

        private async Task<Certificat> ChoisirCertificat()
        {
            return await CertificatService.ChoisirCertificat();
        }

        /// <summary>
        /// Certificat.Local picks the path: local certificates sign through the websocket, the
        /// others on the server.
        /// </summary>
        private async Task<ResultatSignature> SignatureElectronique(Module.Helios.Modeles.Dossier dossier, Certificat certificat)
        {
            if (certificat.Local)
            {
                return await SignatureElectroniqueLocale(dossier, certificat);
            }

            return await SignatureElectroniqueDistante(dossier, certificat);
        }

        private async Task<ResultatSignature> SignatureElectroniqueDistante(Module.Helios.Modeles.Dossier dossier, Certificat certificat)
        {
            var resultatSignature = new ResultatSignature()
            {
                EstSignatureLocale = false,
                EstSignatureServeur = true
            };

            // Sends the dossier, certificate identifier and password to the server. The dynamic
            // response must have a boolean Valeur; false is turned into a DataException so
            // Executer treats it as a signing error.
            dynamic signatureReponse = await SignatureClient.SignerDossier(dossier.Identifiant, certificat.Identifiant, certificat.MotdePasse);

            if (!signatureReponse.Valeur)
            {
                throw new DataException("La signature a échoué");
            }

            return resultatSignature;
        }

        private async Task<ResultatSignature> SignatureElectroniqueLocale(Module.Helios.Modeles.Dossier dossier, Certificat certificat)
        {
            var resultatSignature = new ResultatSignature()
            {
                EstSignatureLocale = true,
            };

            // Any failure here surfaces as an exception; the result object only records that the
            // signature was local.
            await SignatureElectroniqueLocaleXades(certificat, dossier.Identifiant);

            return resultatSignature;
        }

        private async Task SignatureElectroniqueLocaleXades(Certificat certificat, int identifiantDossier)
        {
            // Fetches the signing options for this dossier; a null response aborts the signature
            // with a DataException.
            dynamic optionsSignature = await SignatureClient.ObtenirOptionsSignature(identifiantDossier);

            if (optionsSignature == null)
            {
                throw new DataException(Resources.SignatureWebSocketXadesErreurOptions);
            }

            // Apostrophes in the Role are replaced by spaces before the options are serialized and
            // sent. For example, a role such as "chef d'équipe" becomes "chef d équipe".
            if (optionsSignature != null && optionsSignature.optionsSignature != null && !string.IsNullOrEmpty(optionsSignature.optionsSignature.Role))
            {
                optionsSignature.optionsSignature.Role = (string)optionsSignature.optionsSignature.Role.Replace("'", " ");
            }

            // The request sent over the websocket has three fields: the hash from the options, the
            // certificate identifier and the options themselves, serialized as JSON.
            dynamic json = new ExpandoObject();
            json.Hash = optionsSignature.hash;
            json.IdentifiantCertificat = certificat.Identifiant;
            json.OptionsSignature = optionsSignature.optionsSignature;

            // The using declaration disposes the socket when this method exits, including when it
            // throws. The 24-hour reception timeout lets the reply take that long before the wait
            // ends.
            using var ws = WebsocketFactory.CreerWebsocket("Xades/Signer");
            ws.TimeoutReception = TimeSpan.FromHours(24);

            // Only an XML or boolean message counts as the reply that Get waits for.
            Func<string, bool> estReponseAttendue = s => s.EstXml() || s.EstBool();
            byte[] response = await ws.Get(estReponseAttendue, JsonConvert.SerializeObject(json));

            var base64 = Encoding.UTF8.GetString(response);

            // A reply of false, in any letter case and with or without quotes, is reported with
            // the motif from the options and then thrown as a signing error.
            if (base64.ToLower().Replace("\"", "") == "false")
            {
                Snackbar.Add(string.Format("Une erreur est survenue : {0}", (object)optionsSignature.motif), Severity.Error);

                throw new DataException(Resources.SignatureWebSocketXadesErreurSignature);
            }

            // Any other reply is decoded as UTF-8 text and sent to the server as this dossier's
            // signature.
            await SignatureClient.AjouterSignature(base64, identifiantDossier);
        }
    }
}
