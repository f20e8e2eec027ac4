/*
 * Describes the form module to its host: a fixed identifier, an icon and a label, and the menu
 * entries a signed-in user may see, each gated by one role string.
 */
using Module.Core;
using Authentification.Modeles;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
namespace Module.Formulaire;

public class Formulaire : IModule
{
	#region Propriétés
	/// <summary>
	/// The 128 here also prefixes every role string checked below, so changing one without the
	/// other hides the matching menu entries.
	/// </summary>
	private static int identifiant => 128;
	public int Identifiant => identifiant;
	public string ImageUrl => Resources.ico_iXFormulaire_couleur;
	public string Libelle => "iXFormulaire";
	#endregion
	#region Méthodes publiques
	#region Obtenir
	/// <summary>
	/// Adds entries in the order Preparer, Suivi, Gestion modèles. A user with none of the roles
	/// gets an empty list, and a null Roles makes Any throw.
	/// </summary>
	public async Task<IEnumerable<ElementMenu>> ObtenirNavigation(HttpClient httpClient, Authentification.Modeles.Authentification authentification)
	{
		List<ElementMenu> resultat = new();
		if (authentification.Roles.Any(m => m == "128-create_saisie"))
			resultat.Add(new ElementMenu { Libelle = Resources.Preparer, Url = "formulaire/preparer", ImageUrl = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>" });
		if (authentification.Roles.Any(m => m == "128-visualisation"))
			resultat.Add(new ElementMenu { Libelle = Resources.Suivi, Url = "formulaire/suivi", ImageUrl = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M13 3c-4.97 0-9 4.03-9 9H1l3.89 3.89.07.14L9 12H6c0-3.87 3.13-7 7-7s7 3.13 7 7-3.13 7-7 7c-1.93 0-3.68-.79-4.94-2.06l-1.42 1.42C8.27 19.99 10.51 21 13 21c4.97 0 9-4.03 9-9s-4.03-9-9-9zm-1 5v5l4.28 2.54.72-1.21-3.5-2.08V8H12z\"/>" });
		if (authentification.Roles.Any(m => m == "128-gestion_modeles"))
			resultat.Add(new ElementMenu { Libelle = Resources.GestionModeles, Url = "formulaire/gestionModeles", ImageUrl = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M7 15v2h10v-2H7zm-4 6h18v-2H3v2zm0-8h18v-2H3v2zm4-6v2h10V7H7zM3 3v2h18V3H3z\"/>" });

		// Nothing else is awaited, so the returned task is already complete.
		await Task.CompletedTask;
		return resultat;
	}
	#endregion
	#endregion
	#region Méthodes statiques
	public static int ObtenirIdentifiant() => identifiant;
	#endregion
}
