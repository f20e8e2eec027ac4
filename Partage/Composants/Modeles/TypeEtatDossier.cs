namespace Partage.Composants.Modeles;

/// <summary>
/// Etats de dossier communs, comparés à l'état (entier) d'un dossier.
/// </summary>
public static class TypeEtatDossier
{
    /// <summary>
    /// Dossier à contrôler avant signature (en attente de signature).
    /// </summary>
    public const int AControler = 12;
}
