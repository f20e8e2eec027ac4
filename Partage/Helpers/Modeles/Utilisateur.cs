/*
 * Plain data classes for users: a full profile with a list of service identifiers, a search result
 * carrying rights as strings, and a bare first-name and last-name pair.
 */
namespace Partage.Helpers.Modeles;

public class Utilisateur
{
    public int Identifiant { get; set; }
    public string Nom { get; set; }
    public string Prenom { get; set; }
    public string NomUtilisateur { get; set; }
    public string Email { get; set; }
    public string Avatar { get; set; }
    /// <summary>
    /// Starts empty rather than null, so callers can add to it or test it without a null check.
    /// </summary>
    public List<int> IdServices { get; set; } = [];
    /// <summary>Assistants et délégués de l'utilisateur, en texte (affichés sous son nom dans un circuit).</summary>
    public string ChaineAssistantsDelegues { get; set; }

    /// <summary>
    /// Trim drops the stray space when one part is missing, so a null Prenom gives just the Nom.
    /// </summary>
    public override string ToString() => $"{Prenom} {Nom}".Trim();
}

public class UtilisateurRecherche
{
    public int Identifiant { get; set; }
    public string Nom { get; set; }
    public string Prenom { get; set; }
    public string NomUtilisateur { get; set; }
    public string Email { get; set; }
    public List<string> Droits { get; set; } = [];
}

public class PrenomNom
{
    public string Prenom { get; set; }
    public string Nom { get; set; }
}
