/*
 * Maps an act state, given as an int, to a display label, an icon and a colour. The int can come
 * from either EtatMessage or EtatDossier, and both switch on the same integer. Colours are turned
 * into alert severities. A history-aware overload promotes a waiting state that has been passed to
 * success.
 */
using MudBlazor;
using Module.Actes.Modeles;

namespace Module.Actes.Helpers;

/// <summary>
/// Libellé, icône et couleur de chaque état d'un acte (valeurs de EtatMessage, textes « Etat... » des ressources).
/// </summary>
public static class Etat
{
    /// <summary>
    /// A defined value reads the resource "Etat" followed by its enum name, for example "EtatRecu",
    /// and falls back to the bare enum name. A value outside EtatMessage gives an empty string.
    /// </summary>
    public static string ObtenirLibelle(int etat) =>
        Enum.IsDefined(typeof(EtatMessage), etat)
            ? Resources.ResourceManager.GetString($"Etat{(EtatMessage)etat}", Resources.Culture) ?? ((EtatMessage)etat).ToString()
            : string.Empty;

    public static IEnumerable<string> ObtenirLibelles(int[] etats) => etats.Select(ObtenirLibelle);

    /// <summary>
    /// The EtatDossier value is cast to int, so it goes through the same switch as the EtatMessage
    /// values.
    /// </summary>
    public static string ObtenirIcone(EtatDossier etat) => ObtenirIcone((int)etat);

    /// <summary>
    /// EtatDossier-only values such as ATeleverErreur or AnnuleErreur share arms with EtatMessage
    /// values. Any value not listed gets the circle icon.
    /// </summary>
    public static string ObtenirIcone(int etat) => etat switch
    {
        (int)EtatMessage.Recu => Icons.Material.Filled.MoveToInbox,
        (int)EtatMessage.Traite => Icons.Material.Filled.DoneAll,
        (int)EtatMessage.Envoye or (int)EtatMessage.EnvoiEnCours or (int)EtatDossier.ATeleverEncours => Icons.Material.Filled.Send,
        (int)EtatMessage.AccuseReceptionRecu or (int)EtatMessage.AccuseReceptionRetire => Icons.Material.Filled.MarkEmailRead,
        (int)EtatMessage.AnomalieRecu or (int)EtatMessage.AnomalieRetire or (int)EtatDossier.ATeleverErreur => Icons.Material.Filled.ReportProblem,
        (int)EtatMessage.Annule or (int)EtatDossier.AnnuleSucces => Icons.Material.Filled.Cancel,
        (int)EtatDossier.AnnuleErreur => Icons.Material.Filled.ErrorOutline,
        (int)EtatMessage.Erreur or (int)EtatMessage.ErreurRetire => Icons.Material.Filled.Error,
        (int)EtatMessage.EnAttenteDeSignature or (int)EtatMessage.EnCoursDeSignature => Icons.Material.Filled.Draw,
        (int)EtatMessage.EnAttenteEnvoi => Icons.Material.Filled.HowToReg,
        (int)EtatMessage.Refuse => Icons.Material.Filled.Block,
        (int)EtatMessage.EnPreparation or (int)EtatMessage.EnCoursDeCreation => Icons.Material.Filled.Edit,
        (int)EtatMessage.EnAttenteDeSignatureOuVisaServeurLiberatoire or (int)EtatMessage.EnAttenteDeTransmission => Icons.Material.Filled.HourglassTop,
        _ => Icons.Material.Filled.Circle
    };

    /// <summary>
    /// No EtatDossier-only value is listed here, so those states get Color.Default.
    /// </summary>
    public static Color ObtenirCouleur(int etat) => etat switch
    {
        (int)EtatMessage.AccuseReceptionRecu or (int)EtatMessage.AccuseReceptionRetire or (int)EtatMessage.Traite => Color.Success,
        (int)EtatMessage.AnomalieRecu or (int)EtatMessage.AnomalieRetire or (int)EtatMessage.Erreur or (int)EtatMessage.ErreurRetire
            or (int)EtatMessage.Refuse or (int)EtatMessage.Annule => Color.Error,
        (int)EtatMessage.EnAttenteDeSignature or (int)EtatMessage.EnAttenteEnvoi or (int)EtatMessage.EnPreparation
            or (int)EtatMessage.EnAttenteDeSignatureOuVisaServeurLiberatoire or (int)EtatMessage.EnAttenteDeTransmission => Color.Warning,
        (int)EtatMessage.Envoye or (int)EtatMessage.EnvoiEnCours or (int)EtatMessage.Recu => Color.Info,
        _ => Color.Default
    };

    /// <summary>
    /// Couleur d'une étape de l'historique : une attente déjà dépassée (une étape la suit) est réussie.
    /// </summary>
    public static Color ObtenirCouleur(int etat, List<Modeles.Historique> historiques)
    {
        Color couleur = ObtenirCouleur(etat);
        // A null or empty history never counts as passed. Otherwise, only the state of the last
        // entry is compared with etat.
        bool depassee = historiques != null && historiques.Count > 0 && historiques[^1].IdEtat != etat;
        // For example, EnAttenteEnvoi is Warning. It becomes Success when the last history entry
        // has another state, and stays Warning when that last entry is EnAttenteEnvoi itself.
        // Colours other than Warning are never changed.
        return couleur == Color.Warning && depassee ? Color.Success : couleur;
    }

    /// <summary>
    /// Any colour outside the four listed, including Default, becomes Severity.Normal.
    /// </summary>
    public static Severity ObtenirSeveritee(int etat, List<Modeles.Historique> historiques) => ObtenirCouleur(etat, historiques) switch
    {
        Color.Success => Severity.Success,
        Color.Error => Severity.Error,
        Color.Warning => Severity.Warning,
        Color.Info => Severity.Info,
        _ => Severity.Normal
    };
}
