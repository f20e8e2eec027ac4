// Remplaçant du visualiseur PDF de Syncfusion (SfPdfViewer) : il affiche le document dans le lecteur PDF du navigateur,
// au chemin {ServiceUrl}/{DocumentPath}, et garde les annotations importées, affichées par-dessus le document et
// déplaçables à la souris (AnnotationMoved) ; seuls les membres que le code appelle.
using System.Drawing;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.PdfViewer
{
    /// <summary>
    /// Imitates the Syncfusion PDF viewer with a Blazor component that shows the document in the
    /// browser's own PDF reader at ServiceUrl/DocumentPath, draws imported stamp images over it and
    /// lets the user drag them. A PdfViewerEvents child receives the viewer as a cascading value
    /// and registers itself, so the viewer can raise the load and move events through it. Unlike
    /// the library, the toolbar, panel, Ajax and interaction-mode parameters are accepted but never
    /// used.
    /// </summary>
    public enum AnnotationDataFormat { Json, Xfdf }
    public enum AnnotationType { None, FreeText, Arrow, Circle, Stamp }
    public enum InteractionMode { TextSelection, Pan }

    public enum ToolbarItem { PageNavigationTool, MagnificationTool, PanTool, SelectionTool, PrintOption, DownloadOption }

    public class PdfViewerToolbarSettings
    {
        public List<ToolbarItem> ToolbarItems { get; set; } = new();
    }

    public class AjaxHeader
    {
        public string HeaderName { get; set; }
        public string HeaderValue { get; set; }
    }

    public class PdfViewerAjaxRequestSettings
    {
        public bool WithCredentials { get; set; }
        public List<AjaxHeader> AjaxHeaders { get; set; } = new();
    }

    public class PdfViewerCustomStamp
    {
        public string CustomStampName { get; set; }
        public string CustomStampImageSource { get; set; }
    }

    public class Bound
    {
        public double Left { get; set; }
        public double Top { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    /// <summary>
    /// Annotation posée sur le document (tampon importé).
    /// </summary>
    public class PdfAnnotation
    {
        public string Id { get; set; }
        public string Author { get; set; }
        public Bound Bound { get; set; } = new();
        internal string Image { get; set; }
    }

    public class AnnotationMoveEventArgs { public Bound CurrentPosition { get; set; } }
    public class AnnotationRemoveEventArgs { public string AnnotationId { get; set; } }
    public class PageData { public Dictionary<int, SizeF> PageSizes { get; set; } = new(); }
    public class LoadEventArgs { public PageData PageData { get; set; } = new(); }

    public class SfPdfViewer : ComponentBase
    {
        [Parameter] public PdfViewerAjaxRequestSettings AjaxRequestSettings { get; set; }
        [Parameter] public bool IsSignatureEditable { get; set; }
        [Parameter] public bool IsThumbnailPanelOpen { get; set; }
        [Parameter] public bool EnableBookmarkPanel { get; set; }
        [Parameter] public bool EnableCommentPanel { get; set; }
        [Parameter] public bool EnableDesktopMode { get; set; }
        [Parameter] public PdfViewerToolbarSettings ToolbarSettings { get; set; }
        [Parameter] public string DocumentPath { get; set; }
        [Parameter] public string Height { get; set; }
        [Parameter] public string CssClass { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public InteractionMode InteractionMode { get; set; }
        [Parameter] public bool EnableNavigationToolbar { get; set; } = true;
        [Parameter] public bool EnableThumbnailPanel { get; set; } = true;
        [Parameter] public string ServiceUrl { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal PdfViewerEvents Evenements { get; set; }

        [Inject] private IServiceProvider Services { get; set; }

        private readonly List<PdfAnnotation> annotations = new();
        private string documentCharge;
        private byte[] xfdf;

        /// <summary>
        /// Réglages du texte libre et mode d'annotation en cours (le lecteur du navigateur ne les dessine pas).
        /// </summary>
        public PdfViewerFreeTextSettings FreeTextSettings { get; set; } = new();
        public AnnotationType ModeAnnotation { get; private set; }
        public int CurrentPageNumber { get; private set; } = 1;

        /// <summary>
        /// Only records the mode and draws nothing, whereas the library's viewer enters drawing
        /// mode for that annotation type.
        /// </summary>
        public Task SetAnnotationModeAsync(AnnotationType mode)
        {
            ModeAnnotation = mode;
            return Task.CompletedTask;
        }

        /// <summary>
        /// The format argument is ignored: the string is always parsed as JSON by the
        /// single-argument overload.
        /// </summary>
        public Task ImportAnnotationAsync(string json, AnnotationDataFormat format) => ImportAnnotationAsync(json);

        /// <summary>
        /// Import XFDF : gardé tel quel pour l'export suivant.
        /// </summary>
        public async Task ImportAnnotationAsync(Stream flux, AnnotationDataFormat format)
        {
            using var memoire = new MemoryStream();
            await flux.CopyToAsync(memoire);
            xfdf = memoire.ToArray();
        }

        /// <summary>
        /// The format argument is ignored. This returns the bytes of the last imported XFDF
        /// unchanged, or an empty annotation list if none was imported. Annotations imported as
        /// JSON or moved in this stub are therefore never exported, unlike the library, which
        /// exports the viewer's current annotations.
        /// </summary>
        public Task<Stream> ExportAnnotationAsStreamAsync(AnnotationDataFormat format) =>
            Task.FromResult<Stream>(new MemoryStream(xfdf ?? System.Text.Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><xfdf xmlns=\"http://ns.adobe.com/xfdf/\"><annots/></xfdf>")));

        /// <summary>
        /// Le document affiché, relu à son adresse.
        /// </summary>
        public async Task<byte[]> GetDocumentAsync()
        {
            var client = Services?.GetService(typeof(HttpClient)) as HttpClient ?? new HttpClient();
            return await client.GetByteArrayAsync($"{ServiceUrl?.TrimEnd('/')}/{DocumentPath}");
        }

        /// <summary>
        /// Nombre de pages connu du visualiseur : une page tant que le document n'en dit pas plus.
        /// </summary>
        public int PageCount { get; private set; } = 1;

        public Task<List<PdfAnnotation>> GetAnnotationsAsync() => Task.FromResult(annotations.ToList());

        /// <summary>
        /// Does nothing here, while the library moves to the last page, so CurrentPageNumber stays
        /// at 1.
        /// </summary>
        public Task GoToLastPageAsync() => Task.CompletedTask;

        /// <summary>Le document s'affiche déjà sur toute la largeur du visualiseur.</summary>
        public Task FitToWidthAsync() => Task.CompletedTask;

        /// <summary>
        /// Importe les annotations (JSON des annotations de tampon par page) : chaque tampon devient une annotation, son
        /// rectangle (en points) passe en pixels de la page, l'unité des positions que rendent les événements.
        /// </summary>
        public Task ImportAnnotationAsync(string json)
        {
            var racine = System.Text.Json.Nodes.JsonNode.Parse(string.IsNullOrEmpty(json) ? "{}" : json);
            foreach (var tampon in Tampons(racine))
            {
                annotations.Add(new PdfAnnotation
                {
                    Id = tampon["AnnotName"]?.GetValue<string>(),
                    Author = tampon["Author"]?.GetValue<string>(),
                    Bound = new Bound
                    {
                        X = (tampon["Rect"]?["X"]?.GetValue<double>() ?? 0) / 0.75, Y = (tampon["Rect"]?["Y"]?.GetValue<double>() ?? 0) / 0.75,
                        Width = (tampon["Rect"]?["Width"]?.GetValue<double>() ?? 0) / 0.75, Height = (tampon["Rect"]?["Height"]?.GetValue<double>() ?? 0) / 0.75
                    },
                    Image = tampon["Appearance"]?[0]?["Imagedata"]?.GetValue<string>()
                });
            }
            StateHasChanged();
            return Task.CompletedTask;
        }

        private static IEnumerable<System.Text.Json.Nodes.JsonObject> Tampons(System.Text.Json.Nodes.JsonNode noeud)
        {
            if (noeud is System.Text.Json.Nodes.JsonObject objet)
            {
                foreach (var (nom, valeur) in objet)
                {
                    if (nom == "StampAnnotations" && valeur is System.Text.Json.Nodes.JsonArray liste)
                        foreach (var t in liste.OfType<System.Text.Json.Nodes.JsonObject>()) yield return t;
                    else
                        foreach (var t in Tampons(valeur)) yield return t;
                }
            }
            else if (noeud is System.Text.Json.Nodes.JsonArray tableau)
                foreach (var element in tableau)
                    foreach (var t in Tampons(element)) yield return t;
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (documentCharge != DocumentPath && Evenements != null)
            {
                documentCharge = DocumentPath;
                // The load event always reports a single page under key 0 with a fixed size,
                // whatever the document contains, whereas the library takes the page sizes from
                // the loaded document.
                await Evenements.DocumentLoaded.InvokeAsync(new LoadEventArgs
                {
                    PageData = new PageData { PageSizes = new Dictionary<int, SizeF> { { 0, new SizeF(793, 1122) } } }
                });
            }
        }

        private PdfAnnotation deplacee;
        private double departSourisX, departSourisY, departX, departY;

        private void Saisir(PdfAnnotation annotation, Microsoft.AspNetCore.Components.Web.MouseEventArgs e)
        {
            deplacee = annotation;
            (departSourisX, departSourisY, departX, departY) = (e.ClientX, e.ClientY, annotation.Bound.X, annotation.Bound.Y);
        }

        private void Deplacer(Microsoft.AspNetCore.Components.Web.MouseEventArgs e)
        {
            if (deplacee == null)
                return;
            deplacee.Bound.X = deplacee.Bound.Left = Math.Max(0, departX + e.ClientX - departSourisX);
            deplacee.Bound.Y = deplacee.Bound.Top = Math.Max(0, departY + e.ClientY - departSourisY);
        }

        private async Task Lacher()
        {
            if (deplacee == null)
                return;
            var bound = deplacee.Bound;
            deplacee = null;
            if (Evenements != null)
                await Evenements.AnnotationMoved.InvokeAsync(new AnnotationMoveEventArgs { CurrentPosition = bound });
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<SfPdfViewer>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", ChildContent);
            builder.CloseComponent();
            // Pendant le placement d'un tampon, la page s'affiche à 100 % sans barre ni vignettes, et en entier (le cadre défile) :
            // le lecteur PDF de Chromium la pose alors à 5 px du bord gauche et 3 px du haut d'un cadre de 803 × 1128 px.
            bool placement = annotations.Any(a => a.Image != null);
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "style", placement ? "position: relative; width: 100%; height: 70vh; overflow: auto"
                : $"position: relative; width: 100%; height: {Height ?? "100%"}; min-height: 70vh");
            builder.OpenElement(4, "object");
            builder.SetKey(placement);
            builder.AddAttribute(5, "class", ("sf-pdfviewer " + CssClass).Trim());
            builder.AddAttribute(6, "type", "application/pdf");
            builder.AddAttribute(7, "data", $"{ServiceUrl?.TrimEnd('/')}/{DocumentPath}{(placement ? "#toolbar=0&navpanes=0&zoom=100" : "")}");
            builder.AddAttribute(8, "style", placement ? "width: 803px; height: 1128px" : "width: 100%; height: 100%");
            builder.CloseElement();
            if (deplacee != null)
            {
                // Pendant le déplacement, un calque capte la souris au-dessus du lecteur PDF.
                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "style", "position: absolute; inset: 0; min-height: 1128px; cursor: move; z-index: 2");
                builder.AddAttribute(13, "onmousemove", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Deplacer));
                builder.AddAttribute(14, "onmouseup", EventCallback.Factory.Create(this, Lacher));
                builder.CloseElement();
            }
            foreach (var annotation in annotations.Where(a => a.Image != null))
            {
                builder.OpenElement(15, "img");
                builder.SetKey(annotation);
                builder.AddAttribute(16, "class", "sf-annotation-tampon");
                builder.AddAttribute(17, "src", annotation.Image);
                builder.AddAttribute(18, "draggable", "false");
                builder.AddAttribute(19, "style", $"position: absolute; left: {(annotation.Bound.X + 5).ToString(System.Globalization.CultureInfo.InvariantCulture)}px; " +
                    $"top: {(annotation.Bound.Y + 3).ToString(System.Globalization.CultureInfo.InvariantCulture)}px; cursor: move; z-index: 1; border: 1px dashed #dce3ef");
                builder.AddAttribute(20, "onmousedown", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, e => Saisir(annotation, e)));
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }

    public class PdfViewerEvents : ComponentBase
    {
        [CascadingParameter] public SfPdfViewer Visualiseur { get; set; }
        [Parameter] public EventCallback<AnnotationRemoveEventArgs> AnnotationRemoved { get; set; }
        [Parameter] public EventCallback<AnnotationMoveEventArgs> AnnotationMoved { get; set; }
        [Parameter] public EventCallback<LoadEventArgs> DocumentLoaded { get; set; }

        protected override void OnParametersSet()
        {
            if (Visualiseur != null)
                Visualiseur.Evenements = this;
        }
    }

    public class PdfViewerCustomStampSettings : ComponentBase
    {
        [Parameter] public List<PdfViewerCustomStamp> CustomStamps { get; set; }
    }
}

namespace Syncfusion.Drawing
{
    /// <summary>
    /// Image lue depuis un flux : seules ses dimensions (en-tête PNG, GIF, BMP ou JPEG) sont lues.
    /// </summary>
    public class Image
    {
        public int Width { get; private set; }
        public int Height { get; private set; }

        /// <summary>
        /// Only dimensions are read from the header, and pixel data is never decoded, unlike the
        /// library's image class. Input that matches none of the four checks, or is too short,
        /// gives a width and height of 0.
        /// </summary>
        public static Image FromStream(Stream flux)
        {
            using var memoire = new MemoryStream();
            flux.CopyTo(memoire);
            byte[] o = memoire.ToArray();
            var image = new Image();
            if (o.Length >= 24 && o[0] == 0x89 && o[1] == 'P')
            {
                image.Width = (o[16] << 24) | (o[17] << 16) | (o[18] << 8) | o[19];
                image.Height = (o[20] << 24) | (o[21] << 16) | (o[22] << 8) | o[23];
            }
            else if (o.Length >= 10 && o[0] == 'G' && o[1] == 'I')
            {
                image.Width = o[6] | (o[7] << 8);
                image.Height = o[8] | (o[9] << 8);
            }
            else if (o.Length >= 26 && o[0] == 'B' && o[1] == 'M')
            {
                image.Width = BitConverter.ToInt32(o, 18);
                image.Height = Math.Abs(BitConverter.ToInt32(o, 22));
            }
            else if (o.Length >= 4 && o[0] == 0xFF && o[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < o.Length && o[i] == 0xFF)
                {
                    byte marqueur = o[i + 1];
                    int longueur = (o[i + 2] << 8) | o[i + 3];
                    if (marqueur >= 0xC0 && marqueur <= 0xC3)
                    {
                        image.Height = (o[i + 5] << 8) | o[i + 6];
                        image.Width = (o[i + 7] << 8) | o[i + 8];
                        break;
                    }
                    i += 2 + longueur;
                }
            }
            return image;
        }
    }
}

namespace Syncfusion.Blazor.PdfViewer
{
    // Réglages d'annotation (flèche, cercle, texte libre) que le code lit et écrit.
    public class PdfViewerArrowSettings { public string StrokeColor { get; set; } public double Thickness { get; set; } public double Opacity { get; set; } = 1; }
    public class PdfViewerCircleSettings { public string StrokeColor { get; set; } public string FillColor { get; set; } public double Thickness { get; set; } public double Opacity { get; set; } = 1; }
    public class PdfViewerFreeTextSettings { public string FontFamily { get; set; } public double FontSize { get; set; } public string FontColor { get; set; } public string BorderColor { get; set; } public double Opacity { get; set; } = 1; }
}
