/*
 * Copies search-result users into Utilisateur objects, taking the identifier, names, user name and
 * email and keeping the input order; an empty list gives an empty list.
 */
using Partage.Composants.Modeles;
using Partage.Helpers.Modeles;

namespace Module.Parapheur.Helpers;

public static class UtilisateurHelper
{
    public static List<Utilisateur> ConvertUtilisateurRecherche(List<UtilisateurRecherche> utilisateurRecherches)
    {
        List<Utilisateur> result = new List<Utilisateur>();
        foreach (var utilisateurRecherche in utilisateurRecherches)
        {
            // Fields not set here keep their defaults.
            var utilisateur = new Utilisateur
            {
                Identifiant = utilisateurRecherche.Identifiant,
                Nom = utilisateurRecherche.Nom,
                Prenom = utilisateurRecherche.Prenom,
                NomUtilisateur = utilisateurRecherche.NomUtilisateur,
                Email = utilisateurRecherche.Email
            };
            result.Add(utilisateur);
        }
        return result;
    }
}
