/*
 * In-memory endpoints serve the data of a single DonneesSae instance, which Program registers as a
 * singleton loaded from Donnees/sae.json, with each transfer's dates set relative to today at load
 * time. The transfer list and the statistics select transfers by creation date and by a state code
 * that Correspond maps onto the Statut text. The relaunch, parameter and nature writes change that
 * shared instance while locking it. A relaunch leaves every transfer untouched unless each
 * requested identifier is known and each matching transfer is in "erreur". Failures come back as
 * an OK result carrying an error flag and a message.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using Api.Donnees;
using Partage.Composants.Modeles;

namespace Api.Points;

/// <summary>
/// iXSae : suivi des transferts vers Spark Archives, relance, statistiques, natures à archiver, plans de classement
/// et paramètres du prestataire, sur les données semées dans Donnees/sae.json.
/// </summary>
public static class Sae
{
    public record RechercheSae(RechercheConfigurationDate DateCreation, int Etat);

    public static void MapSae(this WebApplication app)
    {
        app.MapGet("SaeProfil/GestionProfilsPredefinis", (int etat, Magasin magasin) =>
        {
            magasin.AssurerProfilsPredefinis(145, etat, "dateCreation");
            return Results.Ok();
        });

        app.MapPost("sae/admin/transferts", (RechercheSae recherche, DonneesSae sae) =>
        {
            (DateTime debut, DateTime fin) = (recherche.DateCreation ?? new()).ObtenirDates();
            lock (sae)
                return Results.Ok(sae.Transferts.Where(t => t.DateCreation >= debut && t.DateCreation <= fin && Correspond(t, recherche.Etat)).ToList());
        });

        // Relance : les transferts en erreur repartent vers Spark Archives (statut « created »).
        app.MapPost("sae/admin/transferts/relancer", (List<int> identifiants, DonneesSae sae) =>
        {
            lock (sae)
            {
                var transferts = sae.Transferts.Where(t => identifiants.Contains(t.IdentifiantMessage)).ToList();
                if (transferts.Count != identifiants.Distinct().Count())
                    return Results.Ok(new { error = true, message = "TransfertSae inconnu.", payload = false });
                var nonRelancables = transferts.Where(t => t.Statut != "erreur").Select(t => t.NomDossier).ToList();
                if (nonRelancables.Count > 0)
                    return Results.Ok(new { error = true, message = "Seuls les transferts en erreur peuvent être relancés : " + string.Join(", ", nonRelancables), payload = false });
                foreach (var transfert in transferts)
                {
                    transfert.Statut = "created";
                    transfert.Erreur = null;
                    transfert.DateMiseAjour = DateTime.Now;
                }
                return Results.Ok(new { error = false, message = "", payload = true });
            }
        });

        app.MapGet("sae/admin/statistiques", (DateTime dateDebut, DateTime dateFin, DonneesSae sae) =>
        {
            lock (sae)
                return Results.Ok(new[] { 0, 1, 2 }.Select(etat => new
                {
                    etat,
                    nombre = sae.Transferts.Count(t => t.DateCreation >= dateDebut && t.DateCreation.Date <= dateFin.Date && Correspond(t, etat))
                }));
        });

        app.MapGet("sae/admin/parametres", (DonneesSae sae) => Results.Ok(new { sparkArchives = sae.SparkArchives }));

        app.MapPost("sae/admin/parametres/sparkarchives", (ParametresSpark parametres, DonneesSae sae) =>
        {
            if (new[] { parametres.Url, parametres.Login, parametres.Password, parametres.CodeUtilisateur }.Any(string.IsNullOrWhiteSpace))
                return Results.Ok(new { error = true, message = "Tous les paramètres de Spark Archives sont obligatoires." });
            if (!Uri.TryCreate(parametres.Url, UriKind.Absolute, out _))
                return Results.Ok(new { error = true, message = "L'adresse de Spark Archives n'est pas valide." });
            lock (sae)
                sae.SparkArchives = parametres;
            return Results.Ok(new { error = false, message = "", payload = "ok" });
        });

        app.MapGet("sae/admin/parametres/sparkarchives/planclassement", (DonneesSae sae) =>
            Results.Ok(new { error = false, message = "", payload = sae.PlansClassement.Where(p => p.AvecRegles).Select(p => new { p.ClassementId, p.Label }) }));

        app.MapGet("sae/admin/parametres/sparkarchives/planclassement/{identifiant}", (string identifiant, DonneesSae sae) =>
        {
            var plan = sae.PlansClassement.FirstOrDefault(p => p.ClassementId == identifiant);
            if (plan == null)
                return Results.Ok(new { error = true, message = $"Le plan de classement {identifiant} est inconnu de Spark Archives." });
            return plan.Valide
                ? Results.Ok(new { error = false, message = "", payload = (object)null })
                : Results.Ok(new { error = true, message = $"Le plan de classement {plan.Label} n'est plus valide dans Spark Archives." });
        });

        app.MapGet("sae/admin/natures/{identifiantModule:int}", (int identifiantModule, DonneesSae sae) =>
        {
            lock (sae)
                return sae.Natures.TryGetValue(identifiantModule.ToString(), out var natures)
                    ? Results.Ok(new { error = false, message = "", payload = natures })
                    : Results.Ok(new { error = true, message = "Module inconnu.", payload = new JsonArray() });
        });

        // Enregistrement des natures modifiées : plan de classement et date de recherche obligatoires.
        app.MapPost("sae/admin/natures/{identifiantModule:int}", (int identifiantModule, List<JsonObject> modifiees, DonneesSae sae) =>
        {
            lock (sae)
            {
                if (!sae.Natures.TryGetValue(identifiantModule.ToString(), out var natures))
                    return Results.Ok(new { error = true, message = "Module inconnu." });
                foreach (var nature in modifiees)
                {
                    if (string.IsNullOrEmpty((string)nature["planClassementId"]) || nature["dateRecherche"] == null)
                        return Results.Ok(new { error = true, message = $"La nature {nature["nature"]} n'a pas de plan de classement ou de date de recherche." });
                    int identifiant = (int)nature["natureId"];
                    var existante = natures.OfType<JsonObject>().FirstOrDefault(n => (int)n["natureId"] == identifiant);
                    if (existante == null)
                        return Results.Ok(new { error = true, message = $"La nature {identifiant} est inconnue." });
                    natures[natures.IndexOf(existante)] = JsonNode.Parse(nature.ToJsonString());
                }
                return Results.Ok(new { error = false, message = "", payload = $"{modifiees.Count} nature(s) enregistrée(s)" });
            }
        });
    }

    /// <summary>
    /// État d'archivage demandé : 0 erreur, 1 en attente, 2 archivé, 3 tous.
    /// </summary>
    private static bool Correspond(TransfertSae transfert, int etat) => etat switch
    {
        0 => transfert.Statut == "erreur",
        1 => transfert.Statut != "erreur" && transfert.Statut != "closed",
        2 => transfert.Statut == "closed",
        _ => true
    };
}

public class ParametresSpark
{
    public string Url { get; set; }
    public string Login { get; set; }
    public string Password { get; set; }
    public string CodeUtilisateur { get; set; }
}

public class TransfertSae
{
    public int Identifiant { get; set; }
    public int IdentifiantMessage { get; set; }
    public int IdentifiantPlugin { get; set; } = 86;
    public string NomDossier { get; set; }
    public string Nature { get; set; }
    public string Statut { get; set; }
    public string Erreur { get; set; }
    public string IdentifiantExterne { get; set; }
    public long Taille { get; set; }
    public int JoursDepuisCreation { get; set; }
    public DateTime DateCreation { get; set; }
    public DateTime DateDepot { get; set; }
    public DateTime DateEnvoie { get; set; }
    public DateTime DateMiseAjour { get; set; }
}

public class PlanClassementSae
{
    public string ClassementId { get; set; }
    public string Label { get; set; }
    public bool AvecRegles { get; set; }
    public bool Valide { get; set; }
}

/// <summary>
/// Données d'iXSae, semées depuis Donnees/sae.json ; les dates des transferts partent d'aujourd'hui.
/// </summary>
public class DonneesSae
{
    public ParametresSpark SparkArchives { get; set; }
    public List<PlanClassementSae> PlansClassement { get; set; } = [];
    public Dictionary<string, JsonArray> Natures { get; set; } = [];
    public List<TransfertSae> Transferts { get; set; } = [];

    public static DonneesSae Charger(IWebHostEnvironment environnement)
    {
        var donnees = JsonSerializer.Deserialize<DonneesSae>(File.ReadAllText(Path.Combine(environnement.ContentRootPath, "Donnees", "sae.json")), new JsonSerializerOptions(JsonSerializerDefaults.Web));
        foreach (var transfert in donnees.Transferts)
        {
            transfert.DateCreation = DateTime.Today.AddDays(-transfert.JoursDepuisCreation).AddHours(9);
            transfert.DateEnvoie = transfert.DateDepot = transfert.DateCreation.AddHours(1);
            transfert.DateMiseAjour = transfert.DateCreation.AddHours(2);
        }
        return donnees;
    }
}
