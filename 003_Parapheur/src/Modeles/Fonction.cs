/*
 * Plain data for a function within a service: its parent, the service label, a user count, and the
 * users listed as a single string.
 */
namespace Module.Parapheur.Modeles;

public class Fonction
{
	public int Identifiant { get; set; }

	public int IdentifiantParent { get; set; }

	public int IdentifiantService { get; set; }

	public string Libelle { get; set; }

	public string LibelleService { get; set; }

	public string ChaineUtilisateurs { get; set; }

	public int NombreUtilisateurs { get; set; }
}
