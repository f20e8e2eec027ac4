/*
 * Plain record of a document's label, file hash and the date it was added.
 */
namespace Module.Parapheur.Modeles;

public class InformationDocument
{
	public DateTime DateAjout { get; set; }

	public string HashFichier { get; set; }

	public string Libelle { get; set; }
}
