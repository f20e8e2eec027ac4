/*
 * Holds data only: every member is a settable property, and the nested objects are grouped under
 * it: selector settings, placement rectangle, annotation settings, allowed interactions and
 * appearance entries.
 */
namespace Partage.Composants.Modeles.SF_PDF;

/// <summary>
/// Tampon (annotation image) au format d'import des annotations du visualiseur PDF.
/// </summary>
public class Stampannotation
{
    public string StampAnnotationtype { get; set; }
    public string Author { get; set; }
    public AnnotationSelectorSettings AnnotationSelectorSettings { get; set; }
    public string ModifiedDate { get; set; }
    public string StrokeColor { get; set; }
    public double Opacity { get; set; }
    public int RotateAngle { get; set; }
    public string AnnotName { get; set; }
    public int PageNumber { get; set; }
    public string AnnotType { get; set; }
    public int Icon { get; set; }
    public bool IsPrint { get; set; }
    /// <summary>
    /// Rect, AnnotationSettings and both lists start as new objects, so code filling a new stamp
    /// can set their members or add items straight away.
    /// </summary>
    public Rect Rect { get; set; } = new();
    public AnnotationSettings AnnotationSettings { get; set; } = new();
    public List<string> AllowedInteractions { get; set; } = new();
    public List<Appearance> Appearance { get; set; } = new();
}
