using System.Collections.Concurrent;
using System.Text.Json;

namespace Api.Donnees;

/// <summary>
/// Magasin en mémoire du bouchon, semé depuis les fichiers de données à côté.
/// </summary>
public class Magasin
{
    private static readonly JsonSerializerOptions optionsJson = new(JsonSerializerDefaults.Web);

    private readonly string dossier;

    public Magasin(IWebHostEnvironment environnement)
    {
        dossier = Path.Combine(environnement.ContentRootPath, "Donnees");
        Utilisateurs = Lire<List<UtilisateurSeme>>("utilisateurs.json");
    }

    public List<UtilisateurSeme> Utilisateurs { get; }

    /// <summary>
    /// Jetons de session délivrés : jeton -> nom d'utilisateur.
    /// </summary>
    public ConcurrentDictionary<string, string> Sessions { get; } = new();

    /// <summary>
    /// Organisation de chaque session : celle de l'utilisateur, ou celle choisie par la clé d'API.
    /// </summary>
    public ConcurrentDictionary<string, int> OrganisationsSessions { get; } = new();

    /// <summary>
    /// Profils de recherche par page : « module:état » -> profils.
    /// </summary>
    public ConcurrentDictionary<string, List<ProfilRecherche>> Profils { get; } = new();

    private int dernierProfil;

    public List<ProfilRecherche> ObtenirProfils(int idModule, int etat) =>
        Profils.TryGetValue($"{idModule}:{etat}", out var profils) ? profils : [];

    /// <summary>
    /// Crée une fois les profils prédéfinis d'une page : périodes usuelles sur le champ de date donné
    /// (codes de période du portail : 1 aujourd'hui, 2 sept jours, 3 trente jours).
    /// </summary>
    public void AssurerProfilsPredefinis(int idModule, int etat, string champDate)
    {
        Profils.GetOrAdd($"{idModule}:{etat}", _ =>
            new[] { (1, "Aujourd'hui"), (2, "7 derniers jours"), (3, "30 derniers jours") }
                .Select(p => new ProfilRecherche
                {
                    Identifiant = Interlocked.Increment(ref dernierProfil),
                    Libelle = p.Item2,
                    Predefini = true,
                    Etat = etat,
                    Recherche = JsonSerializer.Serialize(new Dictionary<string, object> { [champDate] = new { code = p.Item1 } })
                }).ToList());
    }

    private T Lire<T>(string fichier) =>
        JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(dossier, fichier)), optionsJson);
}

public class ProfilRecherche
{
    public int Identifiant { get; set; }
    public string Libelle { get; set; }
    public bool Predefini { get; set; }
    public int Etat { get; set; }
    public string Recherche { get; set; }
}

public class UtilisateurSeme
{
    public long Identifiant { get; set; }
    public string NomUtilisateur { get; set; }
    public string MotDePasse { get; set; }
    public string Prenom { get; set; }
    public string Nom { get; set; }
    public string Email { get; set; }
    public OrganisationSemee Organisation { get; set; }
    public ServiceSeme Service { get; set; }
    public List<string> Roles { get; set; } = [];
    public List<OptionSemee> Options { get; set; } = [];
}

public class OrganisationSemee
{
    public int Identifiant { get; set; }
    public string Libelle { get; set; }
    public string IdentifiantSpecifique { get; set; }
}

public class ServiceSeme
{
    public long Identifiant { get; set; }
    public string Libelle { get; set; }
}

public class OptionSemee
{
    public string Cle { get; set; }
    public string Valeur { get; set; }
}
