/*
 * Both overloads report whether a user is an observer with follow-up access. They match on the
 * user identifier, either through the nested Utilisateur or through UtilisateurId.
 */
using Authentification.Modeles;
using Module.Parapheur.Modeles;

namespace Module.Parapheur.Helpers;

public static class ParapheurHelper
{
	public static bool UtilisateurFaitPartiDesObservateursAvecSuivi(List<ActeurHorsCircuit> observateurs, Utilisateur utilisateur) => observateurs.Any(o => o.Utilisateur.Identifiant == utilisateur.Identifiant && o.AccesSuivi);

	public static bool UtilisateurFaitPartiDesObservateursAvecSuivi(List<ActeurHorsCircuitParapheur> observateurs, Utilisateur utilisateur) => observateurs.Any(o => o.UtilisateurId == utilisateur.Identifiant && o.AccesSuivi);
}
