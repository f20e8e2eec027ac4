namespace Partage.Helpers;

/// <summary>
/// Adresse de l'image d'un utilisateur (api/utilisateurs/{id}/avatar, relative au portail qui sert l'API).
/// </summary>
public class Avatar
{
    public static string ObtenirUrl(int idUtilisateur, bool miniature) =>
        $"api/utilisateurs/{idUtilisateur}/avatar{(miniature ? "?miniature=true" : string.Empty)}";
}
