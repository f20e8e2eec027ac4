using System.Net;
using Api.Donnees;

namespace Api.Points;

/// <summary>
/// Avatars : une image SVG aux initiales de l'utilisateur (idUsr) ou d'un texte (texte), d'une couleur tirée du nom.
/// </summary>
public static class Avatars
{
    private static readonly string[] couleurs = ["#5C6BC0", "#26A69A", "#EF6C00", "#8E24AA", "#43A047", "#E53935", "#00897B", "#6D4C41"];

    public static void MapAvatars(this WebApplication app)
    {
        app.MapGet("api/avatar", (long? idUsr, string texte, int? taille, Magasin magasin) =>
        {
            var utilisateur = idUsr == null ? null : magasin.Utilisateurs.FirstOrDefault(u => u.Identifiant == idUsr);
            string nom = utilisateur != null ? $"{utilisateur.Prenom} {utilisateur.Nom}" : texte ?? "?";
            string initiales = string.Concat(nom.Split(' ', StringSplitOptions.RemoveEmptyEntries).Take(2).Select(m => char.ToUpperInvariant(m[0])));
            string couleur = couleurs[Math.Abs(nom.Aggregate(0, (h, c) => h * 31 + c)) % couleurs.Length];
            int cote = taille ?? 120;
            string svg = $"<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"{cote}\" height=\"{cote}\" viewBox=\"0 0 40 40\">" +
                         $"<circle cx=\"20\" cy=\"20\" r=\"20\" fill=\"{couleur}\"/><text x=\"20\" y=\"25\" font-family=\"sans-serif\" font-size=\"15\" fill=\"#fff\" text-anchor=\"middle\">{WebUtility.HtmlEncode(initiales)}</text></svg>";
            return Results.Text(svg, "image/svg+xml");
        });
    }
}
