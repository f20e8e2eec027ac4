/*
 * Folder nature with an alias, path, configuration text, reasons, keywords and options, linked by
 * number to an organisation, a parent and a plugin.
 */
namespace Module.Parapheur.Modeles;

[Serializable]
public class Nature
{
	public string Alias { get; set; }

	public string Chemin { get; set; }

	public string Configuration { get; set; }

	public int Identifiant { get; set; }

	public string Libelle { get; set; }

	public List<Motif> Motifs { get; set; }

	public List<MotClef> MotsClefs { get; set; }

	public NatureOptions Options { get; set; }

	public int Organisation { get; set; }

	public int Parent { get; set; }

	public int Plugin { get; set; }
}
