namespace Module.Actes.Etats;

/// <summary>
/// Etats lus par la visualisation : état de la page (à préparer, à signer, à viser, transmis, éléments reçus)
/// et état des étapes de l'historique (visé, signé, délibéré, tamponné), en valeurs de EtatMessage.
/// </summary>
public enum EtatDossier
{
    Transmis = 2,
    Delibere = 4,
    ASigner = 12,
    AViser = 13,
    Prepare = 15,
    ElementsRecus = 21,
    /// <summary>
    /// These historique step states are numbered above 100, apart from the page states.
    /// </summary>
    Signe = 112,
    Vise = 113,
    Tamponne = 114
}
