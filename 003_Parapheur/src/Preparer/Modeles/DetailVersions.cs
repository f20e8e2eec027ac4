/*
 * Text with two independent flags, VersionAllegee and VersionNormale, both false by default.
 */
namespace Module.Parapheur.Preparer.Modeles;

public class DetailVersions
{
#pragma warning disable CS8618
	public string Texte { get; set; }
	public bool VersionAllegee { get; set; }
	public bool VersionNormale { get; set; }
#pragma warning restore CS8618
}
