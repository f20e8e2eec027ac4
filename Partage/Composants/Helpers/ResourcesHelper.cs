namespace Partage.Composants.Helpers;

/// <summary>
/// Textes communs des modules.
/// </summary>
public class ResourcesHelper
{
    /// <summary>
    /// Accorde la question « Êtes-vous sûr » d'un message de confirmation.
    /// </summary>
    public string AdapterEtesVousSur(string message) =>
        message?.Replace("Etes-vous sûr", "Êtes-vous sûr").Replace("Êtes-vous sûr ", "Êtes-vous sûr(e) ");
}
