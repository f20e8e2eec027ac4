/*
 * Helpers around the Syncfusion PDF viewer that draw signature placeholders as coloured PNG stamps
 * and place them on pages. Placement data flows from ImporterEmplacementsSignatures through
 * ObtenirAnnotationJson and ObtenirTamponEmplacements. Those methods render a label image for each
 * emplacement with GetImage, which makes two JavaScript calls (measureString and svgToPng), and
 * wrap it with CreerStampAnnotation before the JSON is imported into the viewer. Positions are
 * stored on each emplacement as page fractions and converted through the shared Ratio factor. Font
 * settings live in mutable static fields shared by every caller, and merge and preview work is
 * delegated to the AnnotationPdf API client.
 */
using System.Drawing;
using Module.Parapheur.Extensions;
using System.Text;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using Partage.Composants.Modeles;
using Partage.Composants.Modeles.SF_PDF;
using Partage.Helpers.Extensions;
using Syncfusion.Blazor.PdfViewer;

using Module.Parapheur.ClientApi;
using static Module.Parapheur.Modeles.Circuit;
using Module.Parapheur.Modeles;
using MudBlazor;
using Stampannotation = Partage.Composants.Modeles.SF_PDF.Stampannotation;

namespace Module.Parapheur.Helpers;

public static class PdfViewer
{
    /// <summary>
    /// Static and mutable, so a change made through ChangeFontFamily or ChangeFontSize affects
    /// every viewer that later calls ChangeFont; only the first entry is applied.
    /// </summary>
    public static List<string> FontFamily = new() { "Montserrat" };
    public static double FontSize = 16;
    public static string ColorText = "#000000";
    /// <summary>
    /// Scale applied to image sizes and page sizes when converting to stamp coordinates;
    /// VerifierLimitesCoordonnees uses the same value as a literal .75f.
    /// </summary>
    public const double Ratio = .75;
    public static PdfViewerArrowSettings ArrowSettings;

    public static PdfViewerCircleSettings CircleSettings;
    public static PdfViewerFreeTextSettings FreeTextSettings;

    /// <summary>
    /// Gap left under a stamp that is placed by default at the bottom of a page.
    /// </summary>
    private const int MargeBottom = 10;

    /// <summary>
    /// Shape of the result returned by the JavaScript measureString function.
    /// </summary>
    public record Measurement(decimal Height, decimal Width);

    /// <summary>
    /// Mise à jour des polices et taille des champs de texte
    /// </summary>
    /// <param name="pdfViewer"></param>
    public static async Task ChangeFont(SfPdfViewer pdfViewer)
    {
        // Applies the shared static settings to the viewer; an empty FontFamily list makes First
        // throw.
        pdfViewer.FreeTextSettings.FontFamily = FontFamily.First();
        pdfViewer.FreeTextSettings.FontSize = FontSize;
        // The mode is set to None and then to FreeText, so the viewer ends in free-text mode
        // whatever mode it was in before.
        await pdfViewer.SetAnnotationModeAsync(AnnotationType.None);
        await pdfViewer.SetAnnotationModeAsync(AnnotationType.FreeText);
    }

    /// <summary>
    /// Changement de la liste de polices
    /// </summary>
    /// <param name="pdfViewer">Composant de visualisation</param>
    /// <param name="fonts">Liste de polices</param>
    public static async Task ChangeFontFamily(SfPdfViewer pdfViewer, IEnumerable<string> fonts)
    {
        // Replaces the shared list for all callers; the sequence is enumerated once here.
        FontFamily = fonts.ToList();
        await ChangeFont(pdfViewer);
    }

    /// <summary>
    /// Changement de la taille de la police
    /// </summary>
    /// <param name="pdfViewer">Composant de visualisation</param>
    /// <param name="size">taille de la police</param>
    public static async Task ChangeFontSize(SfPdfViewer pdfViewer, double size)
    {
        FontSize = size;
        await ChangeFont(pdfViewer);
    }

    public static string ClassIcon(Fichier fichier, string cssClass = "")
    {
        // Lower-cased so ".PDF" and ".pdf" give the same class; a name without an extension gives
        // an empty string and falls to the default case.
        var ext = Path.GetExtension(fichier.Libelle)?.ToLower();

        if (!string.IsNullOrEmpty(cssClass))
        {
            // The trailing space separates the caller's classes from the icon class, e.g. "btn"
            // becomes "btn icon-pdf", while an unknown extension leaves just "btn ".
            cssClass += " ";
        }

        return ClassIconParExtension(ext, cssClass);
    }
    
    public static string ClassIconParExtension(string ext, string cssClass = "")
    {
        // ".xml" shares the spreadsheet icon class.
        return cssClass + ext switch
        {
            ".pdf" => "icon-pdf",
            ".doc" or ".docx" or ".odt" => "icon-word",
            ".xls" or ".xlsx" or ".ods" or ".xml" => "icon-excel",
            _ => string.Empty
        };
    }

    public static Stampannotation CreerStampAnnotation(Base64Image image, double x, double y, string auteur, Modeles.Emplacement emplacement)
    {
        // Page, annotation id and order come from the emplacement, so the stamp carries the
        // emplacement's identity.
        return CreerStampAnnotation(image, x, y, auteur, emplacement.Page, emplacement.AnnotationId, emplacement.Ordre);
    }

    public static Stampannotation CreerStampAnnotation(Base64Image image, double x, double y, string auteur, int page, string? annotationId = null, int ordre = 0)
    {
        // A missing id gets a fresh GUID, so each call made without one produces a distinct
        // annotation name.
        if (string.IsNullOrEmpty(annotationId))
        {
            annotationId = Guid.NewGuid().ToString();
        }
        // The order is carried in the Icon property, and the date is written in a month-first,
        // 12-hour format.
        Stampannotation stampannotation = new Stampannotation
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
            ModifiedDate = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt"),
            StrokeColor = "#dce3ef",
            Opacity = 1,
            RotateAngle = 0,
            AnnotName = annotationId,
            PageNumber = page,
            Icon = ordre,
            AnnotType = "stamp",
            IsPrint = true
        };

        // The position is written to both Rect.Location and Rect.X/Y. The box is the image size
        // times Ratio, e.g. a 200 x 50 image gives 150 x 37.5.
        stampannotation.Rect.Location.X = (float)x;
        stampannotation.Rect.Location.Y = (float)y;
        stampannotation.Rect.Size = $"{image.Width * Ratio}, {image.Height * Ratio}";
        stampannotation.Rect.Width = (float)(image.Width * Ratio);
        stampannotation.Rect.Height = (float)(image.Height * Ratio);
        stampannotation.Rect.X = (float)x;
        stampannotation.Rect.Y = (float)y;

        // Minimum and maximum are equal and use the unscaled image size, so the allowed size range
        // is a single value.
        stampannotation.AnnotationSettings.MinWidth = image.Width;
        stampannotation.AnnotationSettings.MaxWidth = image.Width;
        stampannotation.AnnotationSettings.MinHeight = image.Height;
        stampannotation.AnnotationSettings.MaxHeight = image.Height;
        stampannotation.AllowedInteractions.Add("None");

        // GetImage strips the data URL prefix, so it is added back here to form a PNG data URL.
        var imageData = "data:image/png;base64," + image.Base64;
        stampannotation.Appearance.Add(new Partage.Composants.Modeles.SF_PDF.Appearance { Imagedata = imageData, IsImport = true });
        return stampannotation;
    }

    public static async Task<bool> FusionnerAnnotation(string idAnnotation, ISnackbar snackbar,
        ClientApi.AnnotationPdf clientAnnotationPdf, int identifiantFichier, int identifiantPdf, int? identifiantWebAnnotation)
    {
        // Without a web annotation id the user sees an error snackbar, false is returned and no
        // API call is made.
        if (!identifiantWebAnnotation.HasValue)
        {
            snackbar.Add("Erreur lors de la fusion de l'annotation", Severity.Error);
            return false;
        }

        return await clientAnnotationPdf.FusionnerAnnotation(identifiantFichier, identifiantPdf,
            identifiantWebAnnotation.Value, idAnnotation);
    }

    /// <summary>
    /// Returns whatever id the API client gives back; null passes through unchanged.
    /// </summary>
    public static async Task<int?> MiseAJourDocumentPrincipal(ClientApi.AnnotationPdf clientAnnotationPdf, int identifiantFichier,int identifiantPdf)
    => await clientAnnotationPdf.MiseAJourDocumentPrincipal(identifiantFichier, identifiantPdf);
    
    /// <summary>
    /// Labels the image with the step's destinataire category and the signer's label.
    /// </summary>
    public static async Task<Base64Image?> GetImage(SignatairePdf signataire, IJSRuntime jsRuntime) => await GetImage(signataire.Etape.Destinataire, signataire.Libelle, jsRuntime);

    public static async Task<Base64Image?> GetImage(Modeles.Emplacement emplacement, IJSRuntime jsRuntime)
    {
         // Function and service labels are prefixed, user and external actor labels are the bare
         // name, a seal gets a fixed text and any other type an empty label.
         var libelle = emplacement.Type switch
        {
            CategorieDestinataire.Fonction => "Fonction : " + emplacement.Signataire.Libelle,
            CategorieDestinataire.Service => "Service : " + emplacement.Signataire.Libelle,
            CategorieDestinataire.Utilisateur => emplacement.Signataire.Libelle,
            CategorieDestinataire.ActeurExterne => emplacement.Signataire.Libelle,
            CategorieDestinataire.SignatureCachet => "Signature Cachet",
            _ => ""
        };
        
        return await GetImage(emplacement.Type, libelle, jsRuntime);
    }

    public static async Task<Base64Image?> GetImage(CategorieDestinataire categorieDestinataire, string libelle, IJSRuntime jsRuntime)
    {
        // Background colour per category; any other category gets an empty string, which yields
        // fill="#".
        var color = categorieDestinataire switch
        {
            CategorieDestinataire.Utilisateur => "00BFFF",
            CategorieDestinataire.Fonction => "FF7F50",
            CategorieDestinataire.Service => "FF69B4",
            CategorieDestinataire.ActeurExterne => "00FF7F",
            CategorieDestinataire.SignatureCachet => "EF4AFF",
            CategorieDestinataire.EmplacementLibre => "BA55D3",    
            _ => ""
        };

        var textParams = new { Font = "Montserrat", Size = Convert.ToInt32(20), Text = libelle };
        try
        {
            // The browser measures the label at size 20 in Montserrat, and the box adds 15 to the
            // height and 30 to the width. For example, 120.4 x 24.6 becomes 150 x 40 once
            // Convert.ToInt32 rounds each value.
            var textMeasurement = await jsRuntime.InvokeAsync<Measurement>("measureString", textParams);
            var height = Convert.ToInt32(textMeasurement.Height);
            height += 15;
            var width = Convert.ToInt32(textMeasurement.Width);
            width += 30;

            // Accents are removed and XML special characters escaped before the label goes into
            // the SVG text node.
            var libelleSansAccent = System.Security.SecurityElement.Escape(libelle.SansAccent());
            
            var svg = $"""
<svg xmlns="http://www.w3.org/2000/svg" width="{width}" height="{height}" style="border-radius: 5px;">
                                      <g>
                                        <rect x="0" y="0" width="{width}" height="{height}" fill="#{color}"></rect>
                                        <text x="50%" y="50%" dominant-baseline="middle" text-anchor="middle" font-family="{textParams.Font}" font-size="{textParams.Size}" fill="black" >{libelleSansAccent}</text>
                                    </g>
                                    </svg>
""";
            var svgBytes = Encoding.UTF8.GetBytes(svg);
            var svgTxt = Encoding.UTF8.GetString(svgBytes);

            // The SVG is rasterised in the browser at the padded size, and the data URL prefix is
            // stripped so Base64 holds only the encoded bytes.
            var base64Image = await jsRuntime.InvokeAsync<string>("svgToPng", svgTxt, width, height);
            base64Image = base64Image.Replace("data:image/png;base64,", "");
            return new Base64Image { Height = height, Width = width, Base64 = base64Image };
        }
        catch (Exception e)
        {
            // A failure in either JavaScript call is only logged and the caller receives null,
            // which ObtenirTamponEmplacements treats as "skip this emplacement".
            Console.WriteLine(e.Message);
        }

        return null;
    }

    public static string IconFichier(Fichier fichier)
    {
        // A null file gets the same generic icon as an unknown extension.
        if (fichier == null)
            return """<path d="M12.96 9.12h5.28l-5.28-5.28v5.28zM6.24 2.4h7.68l5.76 5.76v11.52c0 1.060-0.86 1.92-1.92 1.92v0h-11.52c-1.066 0-1.92-0.864-1.92-1.92v-15.36c0-1.066 0.854-1.92 1.92-1.92zM14.88 17.76v-1.92h-8.64v1.92h8.64zM17.76 13.92v-1.92h-11.52v1.92h11.52z"/>""";
        return IconFichierParExtension(Path.GetExtension(fichier.Libelle).ToLower());
    }
    
    
    public static string IconFichierParExtension(string ext)
    {
        // Returns raw SVG path markup rather than a CSS class; matching is exact, so callers must
        // pass a lower-cased extension that includes the dot.
        return ext switch
        {
            ".pdf" => """<path d="M12.96 9.12h5.28l-5.28-5.28v5.28zM6.24 2.4h7.68l5.76 5.76v11.52c0 1.060-0.86 1.92-1.92 1.92v0h-11.52c-1.060 0-1.92-0.86-1.92-1.92v0-15.36c0-1.060 0.86-1.92 1.92-1.92v0zM10.176 11.424c-0.019 0.038-0.278 1.69-2.016 4.502 0 0-3.36 1.747-2.563 3.053 0.643 1.037 2.227-0.038 3.59-2.573 0 0 1.747-0.614 4.070-0.787 0 0 3.706 1.661 4.214-0.106 0.499-1.786-2.938-1.382-3.552-1.2 0 0-1.92-1.296-2.4-3.082 0 0 1.094-3.792-0.586-3.744s-1.046 3.005-0.758 3.936zM10.954 12.423c0.029 0.010 0.451 1.162 1.814 2.362 0 0-2.237 0.442-3.254 0.864 0 0 0.96-1.661 1.44-3.226zM14.726 15.034c0.557-0.154 2.237 0.144 2.17 0.461-0.058 0.317-2.17-0.461-2.17-0.461zM7.939 16.8c-0.509 1.19-1.382 1.92-1.603 1.92s0.672-1.536 1.603-1.920zM10.954 10.147c0-0.067-0.346-2.112 0-2.064 0.518 0.077 0 1.997 0 2.064z"/>""".Replace("1.603-1.920z", "1.603-1.92z"),
            ".doc" => """<path d="M13.92 2.4h-7.68c-1.060 0-1.92 0.86-1.92 1.92v0 15.36c0 1.060 0.86 1.92 1.92 1.92v0h11.52c1.060 0 1.92-0.86 1.92-1.92v0-11.52l-5.76-5.76zM15.072 19.68h-1.344l-1.728-6.528-1.728 6.528h-1.344l-2.112-8.64h1.44l1.344 6.528 1.728-6.528h1.248l1.728 6.528 1.344-6.528h1.44l-2.016 8.64zM12.96 9.12v-5.28l5.28 5.28h-5.28z"/>""",
            ".docx" => """<path d="M13.92 2.4h-7.68c-1.060 0-1.92 0.86-1.92 1.92v0 15.36c0 1.060 0.86 1.92 1.92 1.92v0h11.52c1.060 0 1.92-0.86 1.92-1.92v0-11.52l-5.76-5.76zM15.072 19.68h-1.344l-1.728-6.528-1.728 6.528h-1.344l-2.112-8.64h1.44l1.344 6.528 1.728-6.528h1.248l1.728 6.528 1.344-6.528h1.44l-2.016 8.64zM12.96 9.12v-5.28l5.28 5.28h-5.28z"/>""",
            ".odt" => """<path d="M13.92 2.4h-7.68c-1.060 0-1.92 0.86-1.92 1.92v0 15.36c0 1.060 0.86 1.92 1.92 1.92v0h11.52c1.060 0 1.92-0.86 1.92-1.92v0-11.52l-5.76-5.76zM15.072 19.68h-1.344l-1.728-6.528-1.728 6.528h-1.344l-2.112-8.64h1.44l1.344 6.528 1.728-6.528h1.248l1.728 6.528 1.344-6.528h1.44l-2.016 8.64zM12.96 9.12v-5.28l5.28 5.28h-5.28z"/>""",
            ".xls" => """<path d="M13.92 2.4h-7.68c-1.060 0-1.92 0.86-1.92 1.92v0 15.36c0 1.060 0.86 1.92 1.92 1.92v0h11.52c1.060 0 1.92-0.86 1.92-1.92v0-11.52l-5.76-5.76zM15.648 19.68h-1.728l-1.92-3.264-1.92 3.264h-1.728l2.784-4.32-2.784-4.32h1.728l1.92 3.264 1.92-3.264h1.728l-2.784 4.32 2.784 4.32zM12.96 9.12v-5.28l5.28 5.28h-5.28z"/>""",
            ".xlsx" => """<path d="M13.92 2.4h-7.68c-1.060 0-1.92 0.86-1.92 1.92v0 15.36c0 1.060 0.86 1.92 1.92 1.92v0h11.52c1.060 0 1.92-0.86 1.92-1.92v0-11.52l-5.76-5.76zM15.648 19.68h-1.728l-1.92-3.264-1.92 3.264h-1.728l2.784-4.32-2.784-4.32h1.728l1.92 3.264 1.92-3.264h1.728l-2.784 4.32 2.784 4.32zM12.96 9.12v-5.28l5.28 5.28h-5.28z"/>""",
            ".ods" => """<path d="M13.92 2.4h-7.68c-1.060 0-1.92 0.86-1.92 1.92v0 15.36c0 1.060 0.86 1.92 1.92 1.92v0h11.52c1.060 0 1.92-0.86 1.92-1.92v0-11.52l-5.76-5.76zM15.648 19.68h-1.728l-1.92-3.264-1.92 3.264h-1.728l2.784-4.32-2.784-4.32h1.728l1.92 3.264 1.920-3.264h1.728l-2.784 4.32 2.784 4.32zM12.96 9.12v-5.28l5.28 5.28h-5.28z"/>""".Replace("1.920-3.264", "1.92-3.264"),
            ".xml" => """<path d="M13.92 2.4h-7.68c-1.060 0-1.92 0.86-1.92 1.92v0 15.36c0 1.060 0.86 1.92 1.92 1.92v0h11.52c1.060 0 1.92-0.86 1.92-1.92v0-11.52l-5.76-5.76zM15.648 19.68h-1.728l-1.92-3.264-1.92 3.264h-1.728l2.784-4.32-2.784-4.32h1.728l1.92 3.264 1.92-3.264h1.728l-2.784 4.32 2.784 4.32zM12.96 9.12v-5.28l5.28 5.28h-5.28z"/>""",
            _ => """<path d="M12.96 9.12h5.28l-5.28-5.28v5.28zM6.24 2.4h7.68l5.76 5.76v11.52c0 1.060-0.86 1.92-1.92 1.92v0h-11.52c-1.066 0-1.92-0.864-1.92-1.92v-15.36c0-1.066 0.854-1.92 1.92-1.92zM14.88 17.76v-1.92h-8.64v1.92h8.64zM17.76 13.92v-1.92h-11.52v1.92h11.52z"/>""",
        };
        
    }

    public static async Task ImporterEmplacementsSignatures(SfPdfViewer pdfViewer, Dictionary<int, SizeF> pageSizes, List<Modeles.Emplacement> emplacements,
        string auteur, IJSRuntime jsRuntime, bool afficherEmplacementLibre)
    {
        // Always builds in import mode, so stored percentages give the positions and emplacements
        // already marked Utilise are left out.
        var data = await ObtenirAnnotationJson(pageSizes, emplacements, auteur, jsRuntime, true, pdfViewer.PageCount, afficherEmplacementLibre);
        await pdfViewer.ImportAnnotationAsync(data, AnnotationDataFormat.Json);
    }

    public static void SetCoordonnees(Modeles.Emplacement emplacement, SizeF pageSize, double x, double y)
    {
        // Stores x as a fraction of the scaled page width and y measured from the bottom. With a
        // scaled height of 792 (1056 x .75), y = 594 gives YPourcent 0.25.
        emplacement.Coordonnees.XPourcent = x / (pageSize.Width * Ratio);
        emplacement.Coordonnees.YPourcent = 1 - (y / (pageSize.Height * Ratio));
    }

    public static (float x, float y) VerifierLimitesCoordonnees(SizeF pageSize, Stampannotation annotation)
    {
        // Only the right and bottom edges are pulled back inside the page, and a negative X or Y
        // is returned unchanged. For example, width 800 scales to 600, and X 550 with width 100
        // ends at 650, so X becomes 500.
        var finalX = annotation.Rect.X;
        var finalY = annotation.Rect.Y;

        var maxX = annotation.Rect.X + annotation.Rect.Width;
        var maxY = annotation.Rect.Y + annotation.Rect.Height;

        var pdfWidth = pageSize.Width * .75f;
        var pdfHeight = pageSize.Height * .75f;

        if (maxX > pdfWidth)
        {
            finalX = pdfWidth - annotation.Rect.Width;
        }

        if (maxY > pdfHeight)
        {
            finalY = pdfHeight - annotation.Rect.Height;
        }
        
        return (finalX, finalY);
    }

    public static async Task<int?> ToutFusionner(SfPdfViewer pdfViewer, ClientApi.AnnotationPdf clientAnnotationPdf,int identifiantDocument, string nomFichier)
    {
        try
        {
            // The viewer's current document is sent to the API, which returns an int? id; any
            // failure is logged and yields null.
            var pdfViewerData = await pdfViewer.GetDocumentAsync();
            return await clientAnnotationPdf.GenererApercuAvecAnnotations(identifiantDocument, pdfViewerData, nomFichier);
        }
        catch (Exception e)
        {
            Console.WriteLine(e.Message);
        }

        return null;
    }
    
    private static async Task<string?> ObtenirAnnotationJson(Dictionary<int, SizeF> pageSizes, List<Modeles.Emplacement> emplacements,
        string auteur, IJSRuntime jsRuntime, bool isImport, int nombrePages, bool afficherEmplacementLibre)
    {
        // One entry per page is prepared from the page count before stamps are slotted in by page
        // number.
        SF_PdfAnnotation sF_PdfAnnotation = new(nombrePages);

        try
        {
            var stamps = await ObtenirTamponEmplacements(pageSizes, emplacements, auteur, jsRuntime, isImport, afficherEmplacementLibre);

            foreach (var st in stamps)
            {
                // Indexed by the stamp's page number, so a page number with no prepared entry
                // makes the indexing fail, which is caught below.
                sF_PdfAnnotation.PdfAnnotation[st.PageNumber].StampAnnotations.Add(st);
            }
        }
        catch (Exception e)
        {
            // Errors are only logged, and the JSON is still produced with whatever stamps were
            // added before the failure.
            Console.WriteLine(e.Message);
        }
        
        return JsonConvert.SerializeObject(sF_PdfAnnotation);
    }
    
    private static async Task<List<Stampannotation>> ObtenirTamponEmplacements(Dictionary<int, SizeF> pageSizes,
        List<Modeles.Emplacement> emplacements, string auteur, IJSRuntime jsRuntime, bool isImport, bool afficherEmplacementLibre)
    {
        var stamps = new List<Stampannotation>();
        
        try
        {            
            foreach (var emplacement in emplacements)
            {
                // On import, emplacements already used are not shown again.
                if (isImport && emplacement.Utilise)
                    continue;

                
                // A page missing from pageSizes throws here, and the outer catch then ends the
                // whole loop, returning only the stamps built so far.
                var pageSize = pageSizes[emplacement.Page];

                Base64Image? image;

                // The image source is chosen in order: signer info when present, then the
                // free-slot placeholder (skipped entirely unless afficherEmplacementLibre), then a
                // label built from the emplacement type.
                if (emplacement.InfoSignataire != null)
                {
                    image = await GetImage(emplacement.InfoSignataire, jsRuntime);
                }
                else if (emplacement.IsEmplacementLibre())
                {
                    if(!afficherEmplacementLibre)
                        continue;
                    
                    image = await GetImage(CategorieDestinataire.EmplacementLibre, "Emplacement libre", jsRuntime);
                }
                else
                {
                    image = await GetImage(emplacement, jsRuntime);
                }

                if (image == null)
                    continue;

                double x, y;
                // Import converts stored fractions back into positions, the inverse of
                // SetCoordonnees: YPourcent 0.25 on a scaled height of 792 gives y = 594.
                if (isImport)
                {
                    x = emplacement.Coordonnees.XPourcent * (pageSize.Width * Ratio);
                    y = (1 - emplacement.Coordonnees.YPourcent) * (pageSize.Height * Ratio);
                }
                else
                {
                    // A new emplacement is centred horizontally and placed MargeBottom above the
                    // bottom edge, and its fractions are written back into it. A scaled page of
                    // 612 x 792 with a 200 x 50 image gives x = 206 and y = 732.
                    x = (pageSize.Width * Ratio) / 2 - image.Width / 2;
                    y = pageSize.Height * Ratio - image.Height - MargeBottom;
                    SetCoordonnees(emplacement, pageSize, x, y);
                }

                var stamp = PdfViewer.CreerStampAnnotation(image, x, y, auteur, emplacement);
                stamps.Add(stamp);
            }
        }
        catch (Exception e)
        {
            Console.WriteLine(e.Message);
        }
        
        return stamps;
    }

    public static async Task<PdfAnnotation?> GetAnnotation(this SfPdfViewer pdfViewer, string? annotationId)
    {
        var annotations = await pdfViewer.GetAnnotationsAsync();
        // Returns null when no annotation has that id.
        return annotations.FirstOrDefault(a => a.Id == annotationId);
    }
}
