using Api.Donnees;

namespace Api.Points;

/// <summary>
/// iXParapheur, préparation d'un dossier : modèles de formulaire iXFormulaire proposés pour créer des annexes
/// (les autres points de la préparation sont dans ParapheurDossiers, ParapheurDocuments et ParapheurReferentiel).
/// </summary>
public static class ParapheurFormulaires
{
    public static void MapParapheurFormulaires(this WebApplication app)
    {
        var formulaires = app.Services.GetRequiredService<DonneesFormulaire>();

        // Modèles publiés d'iXFormulaire, ouverts ensuite dans la page V4 par leur jeton.
        app.MapGet("Formulaire/RecupererLesFormulaires", () => Results.Ok(new
        {
            error = false,
            message = string.Empty,
            payload = formulaires.Modeles.Where(m => m.IsPublish).OrderBy(m => m.Libelle)
                .Select(m => new { m.Libelle, m.Token, EstReferentInclu = false })
        }));
    }
}
