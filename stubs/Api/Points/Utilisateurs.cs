using Api.Donnees;

namespace Api.Points;

/// <summary>
/// Utilisateurs du portail (choix des rédacteurs) et leur image : initiales sur un disque.
/// </summary>
public static class Utilisateurs
{
    public static void MapUtilisateurs(this WebApplication app)
    {
        app.MapGet("api/utilisateurs", (Magasin magasin) => Results.Ok(magasin.Utilisateurs.Select(u => new
        {
            Identifiant = (int)u.Identifiant, u.Nom, u.Prenom, u.NomUtilisateur, u.Email
        })));

        app.MapGet("api/utilisateurs/{id:int}/avatar", (int id, Magasin magasin) =>
        {
            var utilisateur = magasin.Utilisateurs.FirstOrDefault(u => u.Identifiant == id);
            var initiales = utilisateur == null ? "?" : $"{utilisateur.Prenom?.FirstOrDefault()}{utilisateur.Nom?.FirstOrDefault()}";
            var svg = $"<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"40\" height=\"40\"><circle cx=\"20\" cy=\"20\" r=\"20\" fill=\"#594ae2\"/><text x=\"20\" y=\"26\" font-size=\"16\" text-anchor=\"middle\" fill=\"#fff\" font-family=\"sans-serif\">{initiales}</text></svg>";
            return Results.Text(svg, "image/svg+xml");
        });
    }
}
