namespace Partage.Composants.Modeles.SF_PDF;

/// <summary>
/// Rectangle d'une annotation, en points de la page.
/// </summary>
public class Rect
{
    public Location Location { get; set; } = new();
    public string Size { get; set; }
    public float Width { get; set; }
    public float Height { get; set; }
    public float X { get; set; }
    public float Y { get; set; }
}
