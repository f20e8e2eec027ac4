namespace Partage.Composants.Modeles.SF_PDF;

/// <summary>
/// Image en base 64 et ses dimensions.
/// </summary>
public class Base64Image
{
    public string Base64 { get; set; }
    public int Width { get; set; }
    public int Height { get; set; }
}
