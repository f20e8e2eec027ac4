namespace Partage.Composants.Modeles.SF_PDF;

/// <summary>
/// Bornes de taille d'une annotation.
/// </summary>
public class AnnotationSettings
{
    public double MinWidth { get; set; }
    public double MaxWidth { get; set; }
    public double MinHeight { get; set; }
    public double MaxHeight { get; set; }
}
