/*
 * Turns a parapheur dossier state number into a French label, a MudBlazor icon and a colour by
 * casting it to EtatDossier and switching on it. Overloads that take a Dossier or a Parapheur read
 * its Etat and reuse the same switches. Unknown values fall back to "Inconnu", the hourglass icon
 * and Color.Warning.
 */
using Module.Core.Modeles;
using Module.Parapheur.Modeles;
using MudBlazor;

namespace Module.Parapheur.Helpers;

/// <summary>
/// Libellé, icône et couleur de chaque état d'un dossier du parapheur.
/// </summary>
public static class Etat
{
    /// <summary>
    /// États où le circuit est terminé.
    /// </summary>
    public static readonly IReadOnlyCollection<EtatDossier> EtatsFinaux = [EtatDossier.Traite, EtatDossier.Refuse, EtatDossier.Annule, EtatDossier.Cloturer];

    /// <summary>
    /// The cast never fails: a number without a named member reaches the default arm, so 999, for
    /// example, gives "Inconnu".
    /// </summary>
    public static string ObtenirLibelle(int etat) => (EtatDossier)etat switch
    {
        EtatDossier.Recu => "Reçu",
        EtatDossier.Traite => "Traité",
        EtatDossier.Envoye => "Envoyé",
        EtatDossier.Annule => "Annulé",
        EtatDossier.Erreur => "Erreur",
        EtatDossier.EnAttenteDeSignature => "En attente de signature",
        EtatDossier.EnAttenteVisa => "En attente de visa",
        EtatDossier.Refuse => "Refusé",
        EtatDossier.EnPreparation => "En préparation",
        EtatDossier.Cloturer => "Clôturé",
        EtatDossier.EnCoursDeSignature => "En cours de signature",
        EtatDossier.EnAttenteDeSignatureOuVisaServeurLiberatoire => "En attente de signature ou de visa serveur",
        EtatDossier.EnAttenteDeTransmission => "En attente de transmission",
        _ => "Inconnu"
    };

    public static string ObtenirLibelle(Dossier dossier) => ObtenirLibelle(dossier.Etat);

    public static string ObtenirLibelle(Modeles.Parapheur parapheur) => ObtenirLibelle(parapheur.Etat);

    /// <summary>
    /// Pairs the state's numeric value with the same label that ObtenirLibelle gives it.
    /// </summary>
    public static IdLibelle ObtenirIdLibelle(EtatDossier etat) => new((int)etat, ObtenirLibelle((int)etat));

    /// <summary>
    /// Several states share an icon: Traite and Cloturer both show CheckCircle, and both signature
    /// states show Draw. Recu, Envoye, EnAttenteDeTransmission and the other unlisted states fall
    /// through to the hourglass.
    /// </summary>
    public static string ObtenirIcone(int etat) => (EtatDossier)etat switch
    {
        EtatDossier.Traite or EtatDossier.Cloturer => Icons.Material.Filled.CheckCircle,
        EtatDossier.Refuse => Icons.Material.Filled.Cancel,
        EtatDossier.Annule => Icons.Material.Filled.DoNotDisturbOn,
        EtatDossier.EnAttenteDeSignature or EtatDossier.EnCoursDeSignature => Icons.Material.Filled.Draw,
        EtatDossier.EnAttenteVisa => Icons.Material.Filled.Visibility,
        EtatDossier.EnPreparation => Icons.Material.Filled.Edit,
        EtatDossier.Erreur => Icons.Material.Filled.Error,
        _ => Icons.Material.Filled.HourglassEmpty
    };

    /// <summary>
    /// Private, so colours are reached only through a Dossier or a Parapheur. Refuse and Erreur
    /// share Error, and every unlisted state gets Warning.
    /// </summary>
    private static Color Couleur(int etat) => (EtatDossier)etat switch
    {
        EtatDossier.Traite or EtatDossier.Cloturer => Color.Success,
        EtatDossier.Refuse or EtatDossier.Erreur => Color.Error,
        EtatDossier.Annule => Color.Dark,
        EtatDossier.EnAttenteDeSignature or EtatDossier.EnCoursDeSignature => Color.Primary,
        EtatDossier.EnAttenteVisa => Color.Info,
        EtatDossier.EnPreparation => Color.Secondary,
        _ => Color.Warning
    };

    public static Color ObtenirCouleur(Dossier dossier) => Couleur(dossier.Etat);

    public static Color ObtenirCouleur(Modeles.Parapheur parapheur) => Couleur(parapheur.Etat);
}
