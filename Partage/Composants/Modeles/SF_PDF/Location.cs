/*
 * Position inside a Rect, given as two float coordinates.
 */
namespace Partage.Composants.Modeles.SF_PDF;

public class Location
{
    public float X { get; set; }
    public float Y { get; set; }
}
