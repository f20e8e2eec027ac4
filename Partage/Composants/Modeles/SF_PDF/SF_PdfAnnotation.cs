namespace Partage.Composants.Modeles.SF_PDF;

/// <summary>
/// Annotations d'un document, une entrée par page.
/// </summary>
public class SF_PdfAnnotation
{
    public SF_PdfAnnotation(int nombrePages)
    {
        for (int page = 0; page < Math.Max(nombrePages, 1); page++)
            PdfAnnotation[page] = new AnnotationsPage();
    }

    public Dictionary<int, AnnotationsPage> PdfAnnotation { get; set; } = new();
}
