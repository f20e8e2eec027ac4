/*
 * A connected user's identity. ToString gives the display name.
 */
namespace Authentification.Modeles;

public class Utilisateur
{
    public long Identifiant { get; set; }
    public string NomUtilisateur { get; set; }
    public string Prenom { get; set; }
    public string Nom { get; set; }
    public string Email { get; set; }

    /// <summary>
    /// Trim removes the leading or trailing space when one name part is missing. For example, with
    /// Prenom null, the result is just Nom.
    /// </summary>
    public override string ToString() => $"{Prenom} {Nom}".Trim();
}
