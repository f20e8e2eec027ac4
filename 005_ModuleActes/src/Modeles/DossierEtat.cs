namespace Module.Actes.Modeles;

/// <summary>
/// Etat d'un dossier dont les informations ne sont pas encore affichables.
/// </summary>
public enum DossierEtat
{
    /// <summary>
    /// Acte en cours de création (EtatMessage 98).
    /// </summary>
    EnCoursDeTraitement = 98
}
