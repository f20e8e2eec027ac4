namespace Partage.Helpers.Services;

/// <summary>
/// Dimensions de la fenêtre du navigateur, en pixels.
/// </summary>
public class BrowserDimension
{
    public int Width { get; set; }
    public int Height { get; set; }
}
