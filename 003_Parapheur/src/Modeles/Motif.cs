/*
 * Reason entry with a code, label, content text, type and an editable flag.
 */
namespace Module.Parapheur.Modeles;

public class Motif
{
	public int Code { get; set; }

	public string Contenu { get; set; }

	public bool Editable { get; set; }

	public string Libelle { get; set; }

	public TypeMotif Type { get; set; }
}
