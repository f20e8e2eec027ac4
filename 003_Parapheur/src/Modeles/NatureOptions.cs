/*
 * Options per nature: keyword export, an InformationsPes flag and a separator used for splitting.
 */
namespace Module.Parapheur.Modeles;

[Serializable]
public class NatureOptions
{
	public bool ExporterMotsClefsFicheCirculation { get; set; }

	public bool InformationsPes { get; set; }

	public string SeparateurDecoupage { get; set; }
}
