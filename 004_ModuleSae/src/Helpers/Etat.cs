using Module.Sae.Modeles;
using MudBlazor;

namespace Module.Sae.Helpers;

/// <summary>
/// États des transferts vers Spark Archives : statut externe (Spark) détaillé, état simplifié, libellés et couleurs.
/// </summary>
public static class Etat
{
    /// <summary>
    /// Null becomes empty, and surrounding spaces and case are ignored, so " Closed " matches
    /// "closed". An empty status falls to the default arm.
    /// </summary>
    private static string Normaliser(string statut) => (statut ?? string.Empty).Trim().ToLowerInvariant();

    /// <summary>
    /// État simplifié d'un statut Spark : clôturé = archivé, erreur, sinon en attente.
    /// </summary>
    public static EtatDossier ObtenirEtatPourStatutExterneSimplifie(string statut) => Normaliser(statut) switch
    {
        "closed" => EtatDossier.Archive,
        "erreur" => EtatDossier.Erreur,
        _ => EtatDossier.EnAttente
    };

    /// <summary>
    /// Translated label of the detailed external status. Any value not listed, including null, gets
    /// the unknown-status label.
    /// </summary>
    public static string ObtenirStatutTraduitPourStatutExterne(string statut) => Normaliser(statut) switch
    {
        "created" => Resources.SparkStatutCree,
        "requested" => Resources.SparkStatutDemande,
        "pending_validation" => Resources.SparkStatutEnAttenteValidation,
        "validated" => Resources.SparkStatutValide,
        "to_store" => Resources.SparkStatutARanger,
        "to_remove" => Resources.SparkStatutAEnlever,
        "removed" => Resources.SparkStatutEnleve,
        "pending_closure" => Resources.SparkStatutEnAttenteDeCloture,
        "closed" => Resources.SparkStatutCloture,
        "erreur" => Resources.Erreur,
        _ => Resources.StatutInconnu
    };

    /// <summary>
    /// Libellé de l'état simplifié, tel que l'affiche la colonne d'état des dossiers.
    /// </summary>
    public static string ObtenirLibelle(int etat) => (EtatDossier)etat switch
    {
        EtatDossier.Archive => Resources.DossierArchive,
        EtatDossier.Erreur => Resources.Erreur,
        EtatDossier.EnAttente => Resources.EnAttenteArchivage,
        _ => Resources.StatutInconnu
    };

    /// <summary>
    /// Goes through the simplified state, so every status except closed and erreur is labelled as
    /// awaiting archiving.
    /// </summary>
    public static string ObtenirLibelle(string statut) => ObtenirLibelle((int)ObtenirEtatPourStatutExterneSimplifie(statut));

    /// <summary>
    /// The colour follows the simplified state, so unknown statuses get the warning colour just
    /// like pending ones.
    /// </summary>
    public static Color ObtenirCouleur(string statut) => ObtenirEtatPourStatutExterneSimplifie(statut) switch
    {
        EtatDossier.Archive => Color.Success,
        EtatDossier.Erreur => Color.Error,
        _ => Color.Warning
    };
}
