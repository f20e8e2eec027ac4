namespace Module.Actes.Modeles;

/// <summary>
/// Etat du dossier
/// </summary>
public enum EtatDossier
{
    /// <summary>
    /// Etat inconnu
    /// </summary>
    Inconnu = 0,

    /// <summary>
    /// Acte reçu en préfecture
    /// </summary>
    Recu = 1,

    /// <summary>
    /// Acte envoyé en préfecture
    /// </summary>
    Envoye = 3,

    /// <summary>
    /// AR de la préfecture reçu
    /// </summary>
    AR_Recu = 4,

    /// <summary>
    /// Ano de la préfecture reçu
    /// </summary>
    Ano_Recu = 5,

    /// <summary>
    /// AR a été retiré par l'utilisateur dans la messagerie
    /// </summary>
    AR_Retire = 6,

    /// <summary>
    /// Anomalie a été retirée par l'utilisateur dans la messagerie
    /// </summary>
    Ano_Retire = 7,

    /// <summary>
    /// Le flux a été annulé par le télétransmetteur
    /// </summary>
    Annule = 8,

    /// <summary>
    /// Le flux a été rejeté par le télétransmetteur
    /// </summary>
    Erreur = 9,

    /// <summary>
    /// Le flux a été refusé par la préfecture
    /// </summary>
    Refuse = 14,

    /// <summary>
    /// Courriel simple
    /// </summary>
    CourriersSimples = 200,

    /// <summary>
    /// Demande pièces complémentaires
    /// </summary>
    DemandePiecesComplementaires = 201,

    /// <summary>
    /// Lettres d'observations
    /// </summary>
    LettresObservations = 202,

    /// <summary>
    /// Déféré au tribunal administratif
    /// </summary>
    DefereTribunalAdministratif = 203,

    /// <summary>
    /// Historique
    /// </summary>
    Historique = 2,

    /// <summary>
    /// En suivi
    /// </summary>
    Suivi = 21,

    /// <summary>
    /// A signer
    /// </summary>
    Signer = 12,

    /// <summary>
    /// A viser
    /// </summary>
    Viser = 13,

    /// <summary>
    /// En cours de préparation
    /// </summary>
    Preparer = 15,

    /// <summary>
    /// En cours de création
    /// </summary>
    EnCoursDeCreation = 98,

    /// <summary>
    /// En attente de visa ou de signature sur le serveur libératoire (EtatMessage 102).
    /// </summary>
    EnAttenteVisaServeurLiberatoire = 102,

    /// <summary>
    /// Codes are declared explicitly because states travel as plain ints, for instance in
    /// Recherche.Etats or when Creer compares Dossier.Etat with 15. Renumbering a member would
    /// silently change its meaning.
    /// </summary>
    EnAttenteSignatureServeurLiberatoire = 103,

    ATeleverEncours = 110,

    ATeleverErreur = 111,

    /// <summary>
    /// Members are not listed in numeric order (Historique = 2 comes after 203), so a new member
    /// must always get an explicit value. It should never rely on its position.
    /// </summary>
    AnnuleSucces = 120,

    AnnuleErreur = 121,

    /// <summary>
    /// Aucune liste à charger.
    /// </summary>
    ToutRemonter = -1
}
