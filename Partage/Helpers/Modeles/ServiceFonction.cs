namespace Partage.Helpers.Modeles;

/// <summary>
/// Service et fonction d'un utilisateur dans l'organisation.
/// </summary>
public class ServiceFonction
{
    public int IdentifiantService { get; set; }
    public string LibelleService { get; set; }
    public int IdentifiantFonction { get; set; }
    public string LibelleFonction { get; set; }
}
