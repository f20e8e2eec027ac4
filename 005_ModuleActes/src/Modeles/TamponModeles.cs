namespace Module.Actes.Modeles;

/// <summary>
/// Enum SelectionPageTampon
/// </summary>
public enum SelectionPageTampon
{
    /// <summary>
    /// La première page
    /// </summary>
    PremierePage = 1,

    /// <summary>
    /// Toutes les pages du document à partir de la page indiquée dans la propriété "NumeroPage"
    /// </summary>
    ToutesLesPages = -1,

    /// <summary>
    /// La dernière page du document
    /// </summary>
    DernierePage = -2,
}
