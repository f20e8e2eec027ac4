/*
 * Describes an annotation recipient, tagged as a service, a user or a function, plus a flag for
 * assistants.
 */
namespace Module.Parapheur.Modeles;

[Serializable]
public class RecepteurAnnotation
{
	[Serializable]
	public enum TypeRecepteur
	{
		Service,
		Utilisateur,
		Fonction
	}

	public bool DestinataireAssistant { get; set; }

	public int Identifiant { get; set; }

	public string Libelle { get; set; }

	public TypeRecepteur TypeDestinataire { get; set; }
}
