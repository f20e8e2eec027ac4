/*
 * Carries an export result: text content and a boolean outcome flag.
 */
namespace Module.Parapheur.Modeles;

public class ExportDossierReponse
{
	public string Contenu { get; set; }

	public bool Valeur { get; set; }
}
