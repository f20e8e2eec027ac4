using Api.Donnees;

namespace Api.Points;

/// <summary>
/// Profils de recherche des pages de dossiers : chaque module synchronise ses profils prédéfinis, la page les liste.
/// </summary>
public static class Profils
{
    public static void MapProfils(this WebApplication app)
    {
        app.MapGet("api/profils", (int idModule, int etat, Magasin magasin) => Results.Ok(magasin.ObtenirProfils(idModule, etat)));

        // Module.Template (200) : profils prédéfinis sur la date de création des dossiers.
        app.MapGet("TemplateProfil/GestionProfilsPredefinis", (int etat, Magasin magasin) =>
        {
            magasin.AssurerProfilsPredefinis(200, etat, "dateCreation");
            return Results.Ok();
        });
    }
}
