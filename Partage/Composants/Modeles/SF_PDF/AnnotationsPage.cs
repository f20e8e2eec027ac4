/*
 * Stamp annotations placed on a single page; the list starts empty.
 */
namespace Partage.Composants.Modeles.SF_PDF;

public class AnnotationsPage
{
    public List<Stampannotation> StampAnnotations { get; set; } = new();
}
