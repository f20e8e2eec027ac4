namespace Partage.Modeles;

/// <summary>
/// Etats de page communs aux modules, comparés à l'état (entier) d'une page de dossiers.
/// </summary>
public static class EtatDossier
{
    /// <summary>
    /// Page de création des dossiers (« à préparer »).
    /// </summary>
    public const int Creer = 15;
}
