using Api.Donnees;

namespace Api.Points;

/// <summary>
/// Utilisateurs du portail (choix des rédacteurs) ; leur image est servie par api/avatar.
/// </summary>
public static class Utilisateurs
{
    public static void MapUtilisateurs(this WebApplication app)
    {
        app.MapGet("api/utilisateurs", (Magasin magasin) => Results.Ok(magasin.Utilisateurs.Select(u => new
        {
            Identifiant = (int)u.Identifiant, u.Nom, u.Prenom, u.NomUtilisateur, u.Email
        })));
    }
}
