namespace Module.Actes.Services.Enumerations;

/// <summary>
/// Etat du dossier sur le tiers de télétransmission (valeurs de EtatMessage).
/// </summary>
public enum EtatDossierTdt
{
    /// <summary>
    /// Values mirror the EtatMessage codes, so renumbering breaks the mapping.
    /// </summary>
    AccuseReceptionRetire = 6,

    Anomalie = 7
}
