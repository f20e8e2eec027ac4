namespace Partage.Composants.Helpers;

/// <summary>
/// Textes communs des modules.
/// </summary>
public class ResourcesHelper
{
    /// <summary>
    /// Accorde la question « Êtes-vous sûr » d'un message de confirmation.
    /// </summary>
    public string MessageDossiersASigner(int nombre) =>
        nombre > 1 ? $"Êtes-vous sûr(e) de vouloir signer les {nombre} dossiers sélectionnés ?" : "Êtes-vous sûr(e) de vouloir signer le dossier sélectionné ?";

    public string MessageDossiersAViser(int nombre) =>
        nombre > 1 ? $"Êtes-vous sûr(e) de vouloir viser les {nombre} dossiers sélectionnés ?" : "Êtes-vous sûr(e) de vouloir viser le dossier sélectionné ?";

    public string AdapterEtesVousSur(string message) =>
        message?.Replace("Etes-vous sûr", "Êtes-vous sûr").Replace("Êtes-vous sûr ", "Êtes-vous sûr(e) ");
}
