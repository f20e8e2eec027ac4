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

    private T Lire<T>(string fichier) =>
        JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(dossier, fichier)), optionsJson);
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
