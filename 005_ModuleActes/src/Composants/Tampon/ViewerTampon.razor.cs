/*
 * A Blazor component that shows a folder's document in a Syncfusion PDF viewer, lets the user
 * place a stamp image on it, and then has the server stamp one or several folders. Initialization
 * restores the user's stamp options from session storage and points the viewer at the web API with
 * a bearer header. ActiverTampon fetches the stamp image, builds a stamp annotation at predefined
 * or origin coordinates and imports it into the viewer. Moving that annotation updates the shared
 * x/y fields and their percentages. Accepting either uses those values or reloads the predefined
 * ones, stamps the folder(s), opens a download dialog, saves the options and closes through
 * OnClose. The coordinate methods index pageSizes[0], so DocumentCharger, or the non-PDF branch of
 * OnInitializedAsync, must have filled it first.
 */
using Authentification.Store;
using Blazored.SessionStorage;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;
using Module.Actes.ClientApi;
using Module.Actes.Composants.Tampon.Dialogs;
using Module.Actes.Historique.Modeles;
using Module.Actes.Modeles;
using Module.Core;
using Newtonsoft.Json;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Composants.Modeles;
using Partage.Composants.Modeles.SF_PDF;
using Partage.Helpers;
using Partage.Helpers.Extensions;
using System.Drawing;
using Syncfusion.Blazor.PdfViewer;
using Microsoft.Extensions.Configuration;
using static Partage.Composants.IconBouton;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Module.Actes.Composants.Tampon
{
    public partial class ViewerTampon
    {
        [Inject] private IState<AuthentificationState> AuthentificationState { get; set; }
        [Inject] private ISessionStorageService SessionStorage { get; set; }
        [Inject] private IJSRuntime JsRuntime { get; set; }
        [Inject] private ISnackbar Snackbar { get; set; }
        [Inject] private Module.Actes.ClientApi.Tampon ClientTampon { get; set; }
        [Inject] private IDialogService DialogService { get; set; }
        [Inject] private ClientApi.Visualisation ClientVisualisation { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }
        [Inject] private ResourcesHelper ResourcesHelper { get; set; }
        /// <summary>
        /// Folder whose document is loaded, positioned and stamped; it is also the folder used for
        /// server calls in the single-folder path.
        /// </summary>
        [Parameter] public int IdDossier { get; set; }
        [Parameter] public string NomDossier { get; set; }
        [Parameter] public EventCallback<bool> OnClose { get; set; }
        /// <summary>
        /// When this holds more than one id, acceptance stamps every listed folder and opens the
        /// multi-folder dialog instead of the single one.
        /// </summary>
        [Parameter] public List<int> IdsDossier { get; set; }

        /// <summary>
        /// Set by ActiverTampon and cleared when the stamp annotation is removed from the viewer.
        /// </summary>
        private bool positionnerActive = false;
        /// <summary>
        /// Raw base64 of the stamp image returned by the server; TraitementPositionnementTampon
        /// prepends a PNG data-URI prefix before sending it back.
        /// </summary>
        private string imgBase64 = string.Empty;
        /// <summary>
        /// Stays 0 for non-PDF documents, which makes TraitementPositionnementTampon skip saving
        /// coordinates.
        /// </summary>
        private int identifiantPdf = 0;

        private SfPdfViewer pdfViewer;
        public OptionTampon OptionsTampon { get; set; } = new OptionTampon();

        private List<PdfViewerCustomStamp> pdfViewerCustomStamps;

        private string serviceUrl;
        /// <summary>
        /// Page sizes reported by the viewer on load, or a single fixed entry for non-PDF
        /// documents; only key 0 is ever read.
        /// </summary>
        private Dictionary<int, SizeF> pageSizes;
        private List<AjaxHeader> ajaxHeaders = new List<AjaxHeader>();
        /// <summary>
        /// Factor applied, together with sfDpi/dpi, to produce and read back the viewer-side
        /// percentages xPourcentFront and yPourcentFront.
        /// </summary>
        private readonly double ratio = 0.75;

        /// <summary>
        /// A new settings object is built on each access, limiting the toolbar to navigation, zoom,
        /// pan and selection.
        /// </summary>
        private PdfViewerToolbarSettings toolbarSettings => new PdfViewerToolbarSettings()
        {
            ToolbarItems = new List<ToolbarItem>() {
                ToolbarItem.PageNavigationTool,
                ToolbarItem.MagnificationTool,
                ToolbarItem.PanTool,
                ToolbarItem.SelectionTool,
            }
        };

        /// <summary>
        /// Once Reinitialiser sets this, ObtenirTampon places new stamps at 0,0 instead of asking
        /// the server for saved coordinates.
        /// </summary>
        private bool reinitialiser = false;
        private bool desactiverPositionneTampon = false;
        /// <summary>
        /// The ratio dpi/sfDpi (96/150 = 0.64) shrinks the server image size in ObtenirTampon; its
        /// inverse appears in the front percentages.
        /// </summary>
        private readonly double dpi = 96;
        private readonly double sfDpi = 150;

        /// <summary>
        /// x and y are viewer coordinates; the Pourcent pair is a percentage of page size sent to
        /// the server; the PourcentFront pair adds the ratio and DPI factors.
        /// </summary>
        private double x = 0.0;
        private double xPourcent = 0.0;
        private double xPourcentFront = 0.0;
        private double y = 0.0;
        private double yPourcent = 0.0;
        private double yPourcentFront = 0.0;

        /// <summary>
        /// Chooses, on acceptance, between keeping the dragged position and recomputing the
        /// predefined one.
        /// </summary>
        private bool tamponMoved = false;

        /// <summary>
        /// Loads the folder and the saved options; a PDF document keeps its identifier for
        /// coordinate saving, anything else disables positioning.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            var dossier = await ClientVisualisation.ChargerDossier(IdDossier);

            OptionsTampon = await ObtenirOptionTamponSession();

            if (dossier.Document.Nom.EndsWith(".pdf"))
            {
                identifiantPdf = dossier.Document.Identifiant;
            }
            else
            {
                // Non-PDF documents always stamp annexes and get a fixed page size so the
                // percentage conversions still have a page to divide by.
                desactiverPositionneTampon = true;
                OptionsTampon.TamponnerAnnexes = true;

                pageSizes = new Dictionary<int, SizeF>() { { 0, new SizeF() { Height = 1222, Width = 793 } } };
            }

            await base.OnInitializedAsync();
        }
        /// <summary>
        /// Blazor runs this before OnInitializedAsync, so the authorization header and service URL
        /// are ready when the viewer first calls the server.
        /// </summary>
        protected override void OnInitialized()
        {
            ajaxHeaders.Add(
                new AjaxHeader
                {
                    HeaderName = "Authorization",
                    HeaderValue = $"Bearer {AuthentificationState.Value.Authentification.Bearer}"
                });

            serviceUrl = Configuration.ObtenirUrlSocleWeb() + "api/PdfViewer";

            base.OnInitialized();
        }
        /// <summary>
        /// Fallback image used whenever the stored options carry no image source.
        /// </summary>
        private string TamponParDefaut()
        {
            return Configuration.ObtenirUrlSocleWeb() + "/Images/Modules/1/tampon.png";
        }
        /// <summary>
        /// Marks the stamp as dragged and recomputes both percentage pairs from the new position.
        /// </summary>
        protected void OnAnnotationMoved(AnnotationMoveEventArgs e)
        {
            tamponMoved = true;
            EnregistrementCoordonnees(e.CurrentPosition);
        }

        /// <summary>
        /// Clears the active flag and re-renders so the view reflects that no stamp is placed.
        /// </summary>
        protected void OnAnnotationRemoved(AnnotationRemoveEventArgs e)
        {
            positionnerActive = false;

            StateHasChanged();
        }

        /// <summary>
        /// Precondition: pageSizes must contain key 0. Example: Left 200 on an 800-wide page gives
        /// xPourcent 25 and xPourcentFront 25 × 0.75 × 150 / 96 ≈ 29.3.
        /// </summary>
        private async Task EnregistrementCoordonnees(Bound bound = null)
        {
            var annotations = await pdfViewer.GetAnnotationsAsync();

            SizeF size = pageSizes[0];

            if (bound != null)
            {
                // Left and Top are preferred; a value of 0 falls back to X or Y.
                x = bound == null ? 0 : bound.Left == 0 ? bound.X : bound.Left;
                y = bound == null ? 0 : bound.Top == 0 ? bound.Y : bound.Top;

                xPourcentFront = (x * 100 / size.Width) * ratio * sfDpi / dpi;
                yPourcentFront = (y * 100 / size.Height) * ratio * sfDpi / dpi;
            }

            // With one annotation it is used directly; otherwise the one authored by IdTampon() is
            // chosen, and if none matches x and y become 0.
            var annotation = annotations.Count == 1 ?
                annotations.First().Bound :
                annotations.FirstOrDefault(a => a.Author == IdTampon())?.Bound;

            x = annotation == null ? 0 : annotation.Left == 0 ? annotation.X : annotation.Left;
            y = annotation == null ? 0 : annotation.Top == 0 ? annotation.Y : annotation.Top;

            xPourcent = x * 100 / size.Width;
            yPourcent = y * 100 / size.Height;
        }

        /// <summary>
        /// A dragged stamp keeps its tracked coordinates; an untouched one is placed from the
        /// server's predefined coordinates.
        /// </summary>
        private Task AccepterPositionnementTampon()
        {
            return tamponMoved ? TraitementPositionnementTampon() : TamponnerAutomatiquement();
        }

        /// <summary>
        /// Saves the coordinates, asks the server to stamp the folder, shows the download dialog,
        /// stores the options, then closes; each failure shows an error and closes early.
        /// </summary>
        private async Task TraitementPositionnementTampon()
        {
            imgBase64 = "data:image/png;base64," + imgBase64;

            var annotation = (await pdfViewer.GetAnnotationsAsync()).FirstOrDefault();

            if (identifiantPdf != 0)
            {
                // Skipped for non-PDF documents because identifiantPdf is then 0.
                bool reponseCoordonneesTampon = await ClientTampon.EnregistrerCoordonneesTampon(xPourcent, yPourcent, OptionsTampon.PageTampon, false, xPourcentFront, yPourcentFront);

                if (!reponseCoordonneesTampon)
                {
                    Snackbar.Add("Une erreur est survenue lors de l'enregistrement des coordonnées du tampon.", Severity.Error);
                    await OnClose.InvokeAsync();
                    return;
                }
            }

            // The same prefixed image is passed for all three image arguments; a null reply ends
            // the flow.
            RetourTampon response = await ClientTampon.AjouterTamponListe(OptionsTampon.PageTampon, imgBase64, imgBase64, imgBase64, IdDossier, OptionsTampon.TamponnerAnnexes);

            if (response == null)
            {
                Snackbar.Add("Une erreur est survenue lors du traitement des information du tampon", Severity.Error);
                await OnClose.InvokeAsync();
                return;
            }

            // The returned main document is flagged principal and tied to this folder so the
            // dialog can group it with its annexes.
            response.Document.Principal = true;
            response.Document.IdDossier = IdDossier;

            List<Document> docsPrincipaux = new() { response.Document };
            List<Document> docsAnnexes = new();
            Authentification.Modeles.Authentification auth = AuthentificationState.Value.Authentification;

            if (response.Annexes.Any())
            {
                foreach (var annexe in response.Annexes)
                {
                    annexe.IdDossier = IdDossier;
                }
                docsAnnexes.AddRange(response.Annexes);
            }

            var idsDossiersTamponnes = new List<int>();

            IDialogReference dialog;

            // With several folders, ObtenirDocumentsPourTamponnageMultiple calls the stamping
            // endpoint again for each of them, including IdDossier.
            if (IdsDossier != null && IdsDossier.Count > 1)
            {
                idsDossiersTamponnes.AddRange(IdsDossier);

                DialogOptions options = new() { MaxWidth = MaxWidth.ExtraLarge, BackdropClick = false, };
                DialogParameters parameters = new() { { nameof(TelechargementEnvoiFichierMultiTampon.IdsDossier), IdsDossier }, { nameof(TelechargementEnvoiFichierMultiTampon.Page), OptionsTampon.PageTampon } };
                parameters.Add(nameof(TelechargementEnvoiFichierMultiTampon.Documents), await ObtenirDocumentsPourTamponnageMultiple());
                parameters.Add(nameof(TelechargementEnvoiFichierMultiTampon.DataTamponDto), ObtenirDataTamponDto());
                parameters.Add(nameof(TelechargementEnvoiFichierMultiTampon.TamponnerAnnexes), OptionsTampon.TamponnerAnnexes);
                parameters.Add(nameof(TelechargementEnvoiFichierMultiTampon.ImageStandard), imgBase64);
                dialog = DialogService.Show<TelechargementEnvoiFichierMultiTampon>("Télécharger les documents tamponnés", parameters, options);
            }
            else
            {
                idsDossiersTamponnes.Add(IdDossier);

                DialogOptions options = new() { MaxWidth = MaxWidth.ExtraLarge, BackdropClick = false, };
                DialogParameters parameters = new() { { nameof(TelechargementEnvoiFichier.IdDossier), IdDossier }, { nameof(TelechargementEnvoiFichier.NomDossier), NomDossier }, { nameof(TelechargementEnvoiFichier.Page), OptionsTampon.PageTampon } };
                parameters.Add(nameof(TelechargementEnvoiFichier.DocumentPrincipal), docsPrincipaux);
                parameters.Add(nameof(TelechargementEnvoiFichier.DocumentsAnnexes), docsAnnexes);
                parameters.Add(nameof(TelechargementEnvoiFichier.DataTamponDto), ObtenirDataTamponDto());
                parameters.Add(nameof(TelechargementEnvoiFichier.TamponnerAnnexes), OptionsTampon.TamponnerAnnexes);
                parameters.Add(nameof(TelechargementEnvoiFichier.ImageStandard), imgBase64);
                dialog = DialogService.Show<TelechargementEnvoiFichier>("Télécharger les documents tamponnés", parameters, options);
            }

            // Same per-user key that ObtenirOptionTamponSession reads, so the next opening
            // restores these options.
            string nomIntesection = $"optionTamponage-{auth.Utilisateur.Identifiant}";
            await SessionStorage.SetItemAsync(nomIntesection, OptionsTampon);

            // Waits for the dialog to close before notifying the parent.
            await dialog.Result;

            // The list always holds at least one id here, so the parent receives true; the error
            // paths call OnClose without a value.
            await OnClose.InvokeAsync(idsDossiersTamponnes.Count > 0);
        }

        private async Task AnnulerPositionnementTampon()
        {
            await OnClose.InvokeAsync();
        }

        /// <summary>
        /// Viewer load handler; it must run before any coordinate computation on PDF documents.
        /// </summary>
        public void DocumentCharger(LoadEventArgs e)
        {
            pageSizes = e.PageData.PageSizes;
        }

        /// <summary>
        /// Percentages are truncated to int, e.g. 29.9 becomes 29; publication, signature and image
        /// are only added when enabled in the options.
        /// </summary>
        private DataTamponDto ObtenirDataTamponDto()
        {
            DataTamponDto dataTampon = new DataTamponDto // les positions X sont en pourcentages par rapport à la position X de la page du pdf
            {
                Positions = new()
                {
                    X = (int)xPourcent,
                    Y = (int)yPourcent,
                    CoordonneesEnPourcentage = true
                },
                Page = OptionsTampon.PageTampon.ToString()
            };



            if (OptionsTampon.ActiverPublication)
            {
                // Without a date the publication date stays null.
                dataTampon.Publication = new() { Type = OptionsTampon.SelectedTypePublication, Date = OptionsTampon.DatePublication?.ToString("yyyy-MM-dd") };
            }
            if (OptionsTampon.ActiverSignature)
            {
                dataTampon.Signature = OptionsTampon.TexteSignature;
            }
            if (OptionsTampon.ActiverImage)
            {
                var srcImage = OptionsTampon.SrcImageTampon64;
                // A source that is not base64, such as the default image URL, is sent as an empty
                // string.
                if (!srcImage.EstBase64())
                {
                    srcImage = string.Empty; 
                }
                dataTampon.Image = new() { Activer = true, Contenu = srcImage, Ratio = OptionsTampon.SelectedTailleImage };
            }

            return dataTampon;
        }

        /// <summary>
        /// Page -2 stands for the last page: the viewer jumps there and CreerStampAnnotation
        /// targets PageCount - 1.
        /// </summary>
        private async Task ActiverTampon()
        {
            positionnerActive = true;

            if (OptionsTampon.PageTampon == -2)
            {
                await pdfViewer.GoToLastPageAsync();
            }

            string annotationJson = await ObtenirAnnotationJson(IdTampon());

            await pdfViewer.ImportAnnotationAsync(annotationJson);
        }

        /// <summary>
        /// Per-user author tag used to find the stamp among the viewer's annotations.
        /// </summary>
        private string IdTampon()
        {
            return $"{AuthentificationState.Value.Authentification.Utilisateur.Identifiant}_tamponActes";
        }

        /// <summary>
        /// Returns the stored options for this user, or new ones, always with an image source
        /// filled in.
        /// </summary>
        private async Task<OptionTampon> ObtenirOptionTamponSession()
        {
            string nomIntesection = $"optionTamponage-{AuthentificationState.Value.Authentification.Utilisateur.Identifiant}";
            var optionTampon = await SessionStorage.GetItemAsync<OptionTampon>(nomIntesection) ?? new OptionTampon();

            if (string.IsNullOrEmpty(optionTampon.SrcImageTampon))
            {
                optionTampon.SrcImageTampon = TamponParDefaut();
            }

            return optionTampon;
        }

        private string OpacityImage()
        {
            return OptionsTampon.ActiverImage ? "1" : "0.5";
        }

        private string ApercuDocumentClass()
        {
            return Ui.EstMobileOuTablette() && !Ui.EstTabletteHD() ? "apercu-document-dialog-mobile" : "apercu-document-dialog";
        }

        /// <summary>
        /// Scales the server image by 96/150, e.g. 300 × 150 becomes 192 × 96. If the server
        /// returns no information, x and y keep their previous values; any exception is logged and
        /// null is returned.
        /// </summary>
        private async Task<Stampannotation> ObtenirTampon(string auteur, string base64, int width, int height)
        {
            try
            {
                if (OptionsTampon.PageTampon == -2)
                {
                    int totalPages = pdfViewer.PageCount;
                }

                int newWidth = (int)(width * dpi / sfDpi);
                int newHeight = (int)(height * dpi / sfDpi);

                Base64Image image = new() { Base64 = base64, Width = newWidth, Height = newHeight };

                if (!reinitialiser)
                {
                    var response = await ClientTampon.ObtenirInformationsTamponnage(IdDossier);

                    if (response != null)
                    {
                        DefinirCoordonneesPredefinies(response, OptionsTampon.PageTampon);
                    }

                }
                else
                {
                    x = 0;
                    y = 0;
                }

                return CreerStampAnnotation(image, x, y, auteur);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }

            return null;
        }

        /// <summary>
        /// Resets options to defaults and asks the server to reset; a failed reset closes the
        /// component, otherwise later stamps start at the origin.
        /// </summary>
        private async Task Reinitialiser()
        {
            reinitialiser = true;

            OptionsTampon = new OptionTampon() { SrcImageTampon = TamponParDefaut() };

            bool reponse = await ClientTampon.ReinitialiserTampon();

            if (!reponse)
            {
                await OnClose.InvokeAsync();
            }

            StateHasChanged();
        }

        /// <summary>
        /// Page index is 0 unless PageTampon is -2, which maps to the last zero-based page; each
        /// call gets a new GUID name.
        /// </summary>
        public Stampannotation CreerStampAnnotation(Base64Image image, double x, double y, string auteur)
        {
            int page = 0;

            if (OptionsTampon.PageTampon == -2)
            {
                page = pdfViewer.PageCount - 1;
            }

            Stampannotation stampAnnotation = new()
            {
                StampAnnotationtype = "image",
                Author = auteur,
                AnnotationSelectorSettings = new AnnotationSelectorSettings
                {
                    ResizerBorderColor = "black",
                    ResizerFillColor = "#FF4081",
                    ResizerSize = 8,
                    SelectionBorderThickness = 1
                },
                ModifiedDate = System.DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt"),
                StrokeColor = "#dce3ef",
                Opacity = 1,
                RotateAngle = 0,
                AnnotName = Guid.NewGuid().ToString(),
                PageNumber = page,
                AnnotType = "stamp",
                IsPrint = true,
            };

            // Rectangle
            stampAnnotation.Rect.Location.X = (float)x;
            stampAnnotation.Rect.Location.Y = (float)y;
            stampAnnotation.Rect.Size = $"{image.Width}, {image.Height}";
            stampAnnotation.Rect.Width = image.Width;
            stampAnnotation.Rect.Height = image.Height;
            stampAnnotation.Rect.X = (float)x;
            stampAnnotation.Rect.Y = (float)y;

            // AnnotationSettings
            stampAnnotation.AnnotationSettings.MinWidth = image.Width;
            stampAnnotation.AnnotationSettings.MaxWidth = image.Width;
            stampAnnotation.AnnotationSettings.MinHeight = image.Height;
            stampAnnotation.AnnotationSettings.MaxHeight = image.Height;

            // AllowedInteractions
            stampAnnotation.AllowedInteractions.Add("None");

            // Appearance
            string srcImage = "data:image/png;base64," + image.Base64;
            stampAnnotation.Appearance.Add(new Appearance
            {
                Imagedata = srcImage,
                IsImport = true
            });

            return stampAnnotation;
        }


        /// <summary>
        /// Builds per-page annotation lists sized by page count and adds the stamp to its page; the
        /// tuple's second item is passed as height and the third as width.
        /// </summary>
        private async Task<string> ObtenirAnnotationJson(string auteur)
        {
            SF_PdfAnnotation pdfAnnotations = new SF_PdfAnnotation(pdfViewer.PageCount);
            (string, int, int) fichier = await ClientTampon.ObtenirFichierTamponBase64(IdDossier, ObtenirDataTamponDto());

            imgBase64 = fichier.Item1;

            try
            {
                // A null stamp makes the next line throw; that exception is logged and the JSON
                // then carries no stamp.
                Stampannotation tampon = await ObtenirTampon(auteur, imgBase64, fichier.Item3, fichier.Item2);

                pdfAnnotations.PdfAnnotation[tampon.PageNumber].StampAnnotations.Add(tampon);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }

            return JsonConvert.SerializeObject(pdfAnnotations);
        }
        /// <summary>
        /// Recomputes the predefined coordinates and fetches a fresh image before running the same
        /// processing as a dragged stamp.
        /// </summary>
        private async Task TamponnerAutomatiquement()
        {
            var response = await ClientTampon.ObtenirInformationsTamponnage(IdDossier);
            DefinirCoordonneesPredefinies(response, OptionsTampon.PageTampon);

            (string, int, int) fichier = await ClientTampon.ObtenirFichierTamponBase64(IdDossier, ObtenirDataTamponDto());

            imgBase64 = fichier.Item1;

            await TraitementPositionnementTampon();
        }

        /// <summary>
        /// Reads stored coordinates such as "25%_29.296875%": the first part is the server
        /// percentage, the second the viewer one. Example on an 800-wide page: 29.296875 × 96 / 150
        /// / 0.75 × 800 / 100 = 200, then × 0.75 gives x = 150.
        /// </summary>
        public void DefinirCoordonneesPredefinies(InformationTampon responseObtention, int page)
        {
            if (responseObtention == null)
            {
                System.Console.WriteLine($"Impossible de définir les coordonnée prédéfinies, les informations fournies sont vide.");
                return;
            }

            if (pageSizes == null || !pageSizes.Any())
            {
                System.Console.WriteLine($"Aucune taille page n'a été trouvée.");
                return;
            }

            // The page is matched on its raw value, so -2 must be stored as -2 to match.
            Module.Actes.Modeles.Tampon? tampon = responseObtention.Tampons.FirstOrDefault(t => t.Page == page);
            SizeF size = pageSizes[0];

            if (tampon == null)
            {
                System.Console.WriteLine($"Impossible de définir les coordonnée prédéfinies, les informations fournies sont vide pour la page voulu.");
                return;
            }

            if (tampon.X.Contains('%'))
            {
                string[] parties = tampon.X.Split('_');
                if (parties.Length > 0)
                {
                    xPourcent = parties[0].Replace("%", "").ConvertToDouble();
                }

                // With a single part, the front percentage keeps its previous value and x is
                // computed from it.
                if (parties.Length > 1)
                {
                    xPourcentFront = parties[1].Replace("%", "").ConvertToDouble();
                }

                x = xPourcentFront * dpi / sfDpi / ratio * size.Width / 100;
                x = x * ratio;
            }
            else
            {
                // Without a percent sign the value is parsed as an integer; a non-integer string
                // makes Convert.ToInt32 throw.
                x = Convert.ToInt32(tampon.X);
            }

            if (tampon.Y.Contains('%'))
            {
                string[] parties = tampon.Y.Split('_');
                if (parties.Length > 0)
                {
                    yPourcent = parties[0].Replace("%", "").ConvertToDouble();
                }
                if (parties.Length > 1)
                {
                    yPourcentFront = parties[1].Replace("%", "").ConvertToDouble();
                }

                y = yPourcentFront * dpi / sfDpi / ratio * size.Height / 100;
                y = y * ratio;
            }
            else
            {
                y = Convert.ToInt32(tampon.Y);
            }

            // Negative coordinates are clamped to 0 so the stamp stays on the page.
            x = x < 0 ? 0 : x;
            y = y < 0 ? 0 : y;
        }


        /// <summary>
        /// Stamps each selected folder in turn and collects the main documents and annexes, each
        /// tied to its folder; the first null reply shows an error and returns an empty list,
        /// dropping documents already collected.
        /// </summary>
        private async Task<List<Document>> ObtenirDocumentsPourTamponnageMultiple()
        {
            List<Document> documents = new();

            foreach (var idDossier in IdsDossier)
            {
                RetourTampon response = await ClientTampon.AjouterTamponListe(OptionsTampon.PageTampon, imgBase64, imgBase64, imgBase64, idDossier, OptionsTampon.TamponnerAnnexes);

                if (response == null)
                {
                    Snackbar.Add("Une erreur est survenue lors du traitement des information du tampon", Severity.Error);
                    return new();
                }

                response.Document.Principal = true;
                response.Document.IdDossier = idDossier;

                documents.Add(response.Document);

                if (response.Annexes.Any())
                {
                    response.Annexes.ForEach(a =>
                    {
                        a.IdDossier = idDossier;
                    });
                    documents.AddRange(response.Annexes);
                }
            }

            return documents;
        }
    }
}
