using Api.Donnees;

namespace Api.Points;

/// <summary>
/// Certificats de l'utilisateur proposés aux actions qui en demandent un (semés dans helios.json).
/// </summary>
public static class Certificats
{
    public static void MapCertificats(this WebApplication app, MagasinHelios flux)
    {
        app.MapGet("api/certificats", () => Results.Ok(flux.Certificats.Select(c => new { c.Identifiant, c.Libelle, c.Local, c.MotdePasse })));
    }
}
