namespace Partage.Composants.Modeles.SF_PDF;

/// <summary>
/// Image d'une annotation (data URI).
/// </summary>
public class Appearance
{
    public string Imagedata { get; set; }
    public bool IsImport { get; set; }
}
