namespace Module.Actes.Modeles;

/// <summary>
/// Etat du dossier
/// </summary>
public enum EtatMessage
{
    /// <summary>
    /// Acte reçu en préfecture
    /// </summary>
    Recu = 1,

    /// <summary>
    /// Acte traité
    /// </summary>
    Traite = 2,

    /// <summary>
    /// Acte envoyé en préfecture
    /// </summary>
    Envoye = 3,

    /// <summary>
    /// AR de la préfecture reçu
    /// </summary>
    AccuseReceptionRecu = 4,

    /// <summary>
    /// Ano de la préfecture reçu
    /// </summary>
    AnomalieRecu = 5,

    /// <summary>
    /// AR a été retiré par l'utilisateur dans la messagerie
    /// </summary>
    AccuseReceptionRetire = 6,

    /// <summary>
    /// Anomalie a été retirée par l'utilisateur dans la messagerie
    /// </summary>
    AnomalieRetire = 7,

    /// <summary>
    /// Le flux a été annulé par le télétransmetteur
    /// </summary>
    Annule = 8,

    /// <summary>
    /// Le flux a été rejeté par le télétransmetteur
    /// </summary>
    Erreur = 9,

    /// <summary>
    /// L'erreur a été retirée par l'utilisateur dans la messagerie
    /// </summary>
    ErreurRetire = 10,

    /// <summary>
    /// Envoi en cours
    /// </summary>
    EnvoiEnCours = 11,

    /// <summary>
    /// En attente de signature
    /// </summary>
    EnAttenteDeSignature = 12,

    /// <summary>
    /// En attente d'envoi
    /// </summary>
    EnAttenteEnvoi = 13,

    /// <summary>
    /// Message refuse par la prefecture
    /// </summary>
    Refuse = 14,

    /// <summary>
    /// En cours de préparation
    /// </summary>
    EnPreparation = 15,

    /// <summary>
    /// En cours d'enregistrement
    /// </summary>
    EnCoursEnregistrement = 97,

    /// <summary>
    /// Message en cours de création
    /// </summary>
    EnCoursDeCreation = 98,

    /// <summary>
    /// Message supprime
    /// </summary>
    Supprime = 99,

    /// <summary>
    /// Message cloturé
    /// </summary>
    Cloturer = 100,

    /// <summary>
    /// En cours de signature
    /// </summary>
    EnCoursDeSignature = 101,

    /// <summary>
    /// En attente de signature, visa ou serveur liberatoire
    /// </summary>
    EnAttenteDeSignatureOuVisaServeurLiberatoire = 102,

    /// <summary>
    /// Depot du dossier en cours de traitement
    /// </summary>
    DepotDossierTraitement = 103,

    /// <summary>
    /// En attente de transmission
    /// </summary>
    EnAttenteDeTransmission = 104,

    /// <summary>
    /// A signer
    /// </summary>
    Signer = 112,

    /// <summary>
    /// A viser
    /// </summary>
    Viser = 113,

    /// <summary>
    /// Tamponne
    /// </summary>
    Tamponne = 114,
}
