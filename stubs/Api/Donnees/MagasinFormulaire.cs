/*
 * Charger reads Donnees/formulaire.json under the content root and needs at least one seeded user,
 * whose first name and surname sign every traced action. Each seeded entry is dated from today
 * plus its Jours offset and gets the token saisie-{Identifiant} when none is given. It also gets a
 * first Création history line. Vue and Associations return anonymous objects in the shape the
 * client reads, fixed to organisation 1. An association id is the model id times 100 plus the
 * nature id, so model 3 with nature 2 gives 302. UpdatedAtTexte reads dd/MM/yyyy HH:mm:ss, then
 * any parsable date, else now.
 */
using System.Text.Json;

namespace Api.Donnees;

/// <summary>
/// Données d'iXFormulaire en mémoire (natures, modèles, feuilles XSLT, saisies), semées depuis formulaire.json.
/// </summary>
public class DonneesFormulaire
{
    public List<NatureFormulaire> Natures { get; set; } = [];
    public List<ModeleSeme> Modeles { get; set; } = [];
    public List<SaisieSemee> Saisies { get; set; } = [];
    public List<TransformationSemee> Transformations { get; set; } = [];

    /// <summary>Auteur des changements faits par le bouchon (le premier utilisateur semé).</summary>
    public string NomUtilisateur { get; set; }

    public static DonneesFormulaire Charger(IWebHostEnvironment environnement, Magasin magasin)
    {
        var donnees = JsonSerializer.Deserialize<DonneesFormulaire>(
            File.ReadAllText(Path.Combine(environnement.ContentRootPath, "Donnees", "formulaire.json")), new JsonSerializerOptions(JsonSerializerDefaults.Web));
        donnees.NomUtilisateur = $"{magasin.Utilisateurs[0].Prenom} {magasin.Utilisateurs[0].Nom}";
        foreach (var s in donnees.Saisies)
        {
            s.DateCreation = DateTime.Today.AddDays(s.Jours).AddHours(9);
            s.DateModification = s.DateCreation.AddHours(2);
            s.Token ??= $"saisie-{s.Identifiant}";
            donnees.Tracer(s, "Création", s.DateCreation);
        }
        return donnees;
    }

    public ModeleSeme Modele(int identifiant) => Modeles.FirstOrDefault(m => m.Identifiant == identifiant);

    public void Tracer(SaisieSemee saisie, string action, DateTime? date = null) =>
        saisie.Historique.Add(new { libelle = action, libelleUtilisateur = NomUtilisateur, dateAction = (date ?? DateTime.Now).ToString("dd/MM/yyyy HH:mm") });

    public List<object> Associations() => Modeles.SelectMany(m => m.IdsNature.Select(n => (object)new
        { id = m.Identifiant * 100 + n, identifiantOrganisation = 1, identifiantNature = n, identifiantFormulaire = m.Identifiant })).ToList();

    /// <summary>Le modèle tel que le lit le client (natures en toutes lettres, date au format du portail).</summary>
    public object Vue(ModeleSeme m) => new
    {
        m.Identifiant, m.Libelle, m.IdsNature, m.IsPublish, m.Token, m.CustomCss, m.IsOneShot, m.IsSessionRequired, m.IsMonoRemplissage,
        m.IsReferentIncluded, m.CreatedBy, m.UpdatedBy, UpdatedAt = m.UpdatedAt.ToString("dd/MM/yyyy HH:mm:ss"), m.HasBeenLocked,
        IsLock = m.HasBeenLocked, m.Components, m.TemplateRenommage, m.TypeExport, m.TypeExportConfiguration, m.FormatExport,
        IdentifiantOrganisation = 1, Display = "form",
        LibelleNatures = string.Join(", ", Natures.Where(n => m.IdsNature.Contains(n.Id)).Select(n => n.Libelle)),
    };

    /// <summary>La saisie telle que la lit la liste (colonnes fixes et valeurs des champs).</summary>
    public object Vue(SaisieSemee s)
    {
        var modele = Modele(s.IdentifiantFormulaire);
        return new
        {
            s.Identifiant, s.IdentifiantSpecifique, s.Etat, s.EstExporte, s.EstEnLectureSeule, s.IdentifiantFormulaire, s.Token, s.Valeurs,
            s.DateCreation, s.DateModification, s.IdentifiantReferent, s.LibelleReferent, IdentifiantDestinataire = 1,
            LibelleRedacteur = NomUtilisateur, LibelleModele = modele?.Libelle, IdsNature = modele?.IdsNature ?? [],
            LibelleNature = string.Join(", ", Natures.Where(n => modele?.IdsNature.Contains(n.Id) == true).Select(n => n.Libelle)),
        };
    }
}

public class NatureFormulaire { public int Id { get; set; } public string Libelle { get; set; } }

public class ModeleSeme
{
    public int Identifiant { get; set; }
    public string Libelle { get; set; }
    public List<int> IdsNature { get; set; } = [];
    public bool IsPublish { get; set; }
    public string Token { get; set; }
    public string CustomCss { get; set; }
    public bool IsOneShot { get; set; }
    public bool IsSessionRequired { get; set; }
    public bool IsMonoRemplissage { get; set; }
    public bool IsReferentIncluded { get; set; }
    public string CreatedBy { get; set; }
    public string UpdatedBy { get; set; }
    [System.Text.Json.Serialization.JsonIgnore] public DateTime UpdatedAt { get; set; }
    [System.Text.Json.Serialization.JsonPropertyName("updatedAt")] public string UpdatedAtTexte
    {
        get => UpdatedAt.ToString("s");
        set => UpdatedAt = DateTime.TryParseExact(value, "dd/MM/yyyy HH:mm:ss", null, System.Globalization.DateTimeStyles.None, out var d) ? d : DateTime.TryParse(value, out d) ? d : DateTime.Now;
    }
    public bool HasBeenLocked { get; set; }
    public bool IsLock { get; set; }
    public string Components { get; set; } = "[]";
    public string TemplateRenommage { get; set; }
    public string TypeExport { get; set; } = "ExportDefault";
    public string TypeExportConfiguration { get; set; } = "{}";
    public string FormatExport { get; set; } = "brut";
}

public class SaisieSemee
{
    public int Identifiant { get; set; }
    public string IdentifiantSpecifique { get; set; }
    public int IdentifiantFormulaire { get; set; }
    public int Etat { get; set; } = 1;
    public int Jours { get; set; }
    public string Valeurs { get; set; } = "{}";
    public string Token { get; set; }
    public bool EstExporte { get; set; }
    public bool EstEnLectureSeule { get; set; }
    public int IdentifiantReferent { get; set; }
    public string LibelleReferent { get; set; }
    public DateTime DateCreation { get; set; }
    public DateTime DateModification { get; set; }
    public List<object> Historique { get; set; } = [];
}

public class TransformationSemee
{
    public int Identifiant { get; set; }
    public int IdentifiantFormulaire { get; set; }
    public string Libelle { get; set; }
    public string TypeExport { get; set; }
}
