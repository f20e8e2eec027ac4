/*
 * Keyword definition with its content, label, size, type and a required flag.
 */
namespace Module.Parapheur.Modeles;

[Serializable]
public class MotClef : ICloneable
{
	public MotClefContenu Contenu { get; set; }

	public int Identifiant { get; set; }

	public string Libelle { get; set; }

	public bool Obligatoire { get; set; }

	public int Taille { get; set; }

	public string Type { get; set; }

	public object Clone()
	{
		// Makes a shallow copy first, then gives the copy its own Contenu; Contenu must not be
		// null.
		MotClef obj = (MotClef)MemberwiseClone();
		obj.Contenu = (MotClefContenu)Contenu.Clone();
		return obj;
	}
}
