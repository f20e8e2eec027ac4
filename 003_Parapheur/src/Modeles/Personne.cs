/*
 * Person with a label, an organisation, their services and the service currently selected.
 */
namespace Module.Parapheur.Modeles;

[Serializable]
public class Personne
{
	public int Identifiant { get; set; }

	public string Libelle { get; set; }

	public int Organisation { get; set; }

	public List<Element> Services { get; set; }

	public Element ServiceSelectionne { get; set; }
}
