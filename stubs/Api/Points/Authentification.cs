using System.Security.Cryptography;
using Api.Donnees;

namespace Api.Points;

/// <summary>
/// Connexion : bouchon simple qui vérifie le nom et le mot de passe des utilisateurs semés.
/// </summary>
public static class Authentification
{
    public record Connexion(string NomUtilisateur, string MotDePasse);

    public record ConnexionApiKey(string ApiKey, string IdentifiantSpecifique);

    public static void MapAuthentification(this WebApplication app)
    {
        app.MapPost("api/authentification/connexion", (Connexion connexion, Magasin magasin) =>
        {
            var utilisateur = magasin.Utilisateurs.FirstOrDefault(u =>
                string.Equals(u.NomUtilisateur, connexion.NomUtilisateur, StringComparison.OrdinalIgnoreCase) && u.MotDePasse == connexion.MotDePasse);
            if (utilisateur == null)
                return Results.Ok(new { error = true, message = "Nom d'utilisateur ou mot de passe incorrect." });
            return Results.Ok(new { error = false, message = "", payload = Ouvrir(utilisateur, utilisateur.Organisation, magasin) });
        });

        // Changement d'organisation : la clé d'API est celle de la session de l'utilisateur.
        app.MapPost("api/authentification/apikey", (ConnexionApiKey connexion, Magasin magasin) =>
        {
            if (connexion.ApiKey == null || !magasin.Sessions.TryGetValue(connexion.ApiKey, out string nomUtilisateur))
                return Results.Ok(new { error = true, message = "Clé d'API inconnue." });
            var utilisateur = magasin.Utilisateurs.First(u => u.NomUtilisateur == nomUtilisateur);
            var organisation = magasin.Utilisateurs.Select(u => u.Organisation)
                .FirstOrDefault(o => o.IdentifiantSpecifique == connexion.IdentifiantSpecifique);
            if (organisation == null)
                return Results.Ok(new { error = true, message = "Organisation inconnue." });
            return Results.Ok(new { error = false, message = "", payload = Ouvrir(utilisateur, organisation, magasin) });
        });
    }

    private static object Ouvrir(UtilisateurSeme utilisateur, OrganisationSemee organisation, Magasin magasin)
    {
        string jeton = Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
        magasin.Sessions[jeton] = utilisateur.NomUtilisateur;
        magasin.OrganisationsSessions[jeton] = organisation.Identifiant;
        return new
        {
            utilisateur = new { utilisateur.Identifiant, utilisateur.NomUtilisateur, utilisateur.Prenom, utilisateur.Nom, utilisateur.Email },
            organisation,
            service = utilisateur.Service,
            roles = utilisateur.Roles,
            options = utilisateur.Options,
            navigation = new { typeMessage = 1 },
            bearer = jeton,
            apiKey = jeton,
        };
    }
}
