// Remplaçant de Syncfusion.Blazor.PdfViewer : réglages de la barre d'outils de la visionneuse (membres appelés seulement).
namespace Syncfusion.Blazor.PdfViewer
{
    public enum ToolbarItem { PageNavigationTool, MagnificationTool, PrintOption, DownloadOption }

    public class PdfViewerToolbarSettings
    {
        public List<ToolbarItem> ToolbarItems { get; set; } = new();
    }
}
