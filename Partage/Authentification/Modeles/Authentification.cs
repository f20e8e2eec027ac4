namespace Authentification.Modeles;

/// <summary>
/// Utilisateur connecté : identité, organisation, service, rôles et options de l'organisation.
/// </summary>
public class Authentification
{
    public Utilisateur Utilisateur { get; set; }
    public Organisation Organisation { get; set; }
    public Service Service { get; set; }
    public IEnumerable<string> Roles { get; set; } = [];
    public IEnumerable<Option> Options { get; set; } = [];
    public Navigation Navigation { get; set; } = new();
    public string Bearer { get; set; }
    public string ApiKey { get; set; }

    public bool EstValide() => Utilisateur != null && Organisation != null && !string.IsNullOrEmpty(Bearer);

    /// <summary>L'utilisateur est-il assistant (il agit pour les acteurs d'un circuit) ?</summary>
    public bool EstAssistant() => Roles?.Contains("Assistant") ?? false;
}

/// <summary>
/// Option de l'organisation (clé, valeur).
/// </summary>
public class Option
{
    public string Cle { get; set; }
    public string Valeur { get; set; }
}

/// <summary>
/// Contexte de navigation de l'utilisateur.
/// </summary>
public class Navigation
{
    public int TypeMessage { get; set; }
}
