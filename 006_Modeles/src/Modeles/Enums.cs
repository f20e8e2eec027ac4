namespace Module.Helios.Modeles;

/// <summary>
/// Code elsewhere compares these states by raw number: DialogSigner tests Dossier.Etat against 12,
/// which is EnAttenteDeSignature. Never renumber existing values.
/// </summary>
public enum EtatMessage
{
    Recu = 1,
    Traite = 2,
    Envoye = 3,
    AccuseReceptionRecu = 4,
    AnomalieRecu = 5,
    AccuseReceptionRetire = 6,
    AnomalieRetire = 7,

    Annule = 8,
    /// <summary>
    /// Pas envoyé à cause d'une erreur (ex: bug logiciel...)
    /// </summary>
    Erreur = 9,
    ErreurRetire = 10,

    /// <summary>
    /// Le fichier est dans la GED mais il attend d'être envoyé à Helios car le traitement précédent est en cours d'execution
    /// </summary>
    EnvoiEnCours = 11,

    EnAttenteDeSignature = 12,
    EnAttenteEnvoi = 13,
    Refuse = 14,
    EnPreparation = 15,
    /// <summary>
    /// Flux enregistré (état d'historique)
    /// </summary>
    Enregistre = 16,

    EnCoursEnregistrement = 97,
    EnCoursDeCreation = 98, // utilisé pour l'affichage et l'envoi vers Helios
    Supprime = 99,

    AckPesV2 = 201,
    NackPesV2 = 202,
}

public enum EtatTransmission
{
    Erreur = 0,
    AccuseReceptionRecu=1,
    Ack=2,
    Nack=3,
    Refuse=4,
}

[Serializable]
public enum TypeSignature
{
    Electronique = 0,
    Manuscrite = 1,
    Scannee = 2,
    Horodatee = 3
}

/// <summary>
/// Several values reuse EtatMessage numbers, for example Signer = 12 and Viser = 13. The aliases
/// share a value, so converting one to a string may give either name.
/// </summary>
public enum EtatDossier
{
    Preparer = 15,
    Signer = 12,
    Viser = 13,
    Refuse = 14,
    Recu = 1,
    Envoye = 200,

    /// <summary>
    /// Aucun état : la page n'a pas encore reçu le sien
    /// </summary>
    Tous = 0,
    /// <summary>
    /// Flux lus (traités)
    /// </summary>
    Lus = 2,
    // Autres noms des états donnés par les composants
    Preparation = Preparer,
    Importe = Preparer,
    Vise = Viser,
    Signe = Signer
}

/// <summary>
/// Etat Helios d'un flux pour les actions (circuits, certificat) : valeurs des états de message
/// </summary>
public enum EtatHelios
{
    En_preparation = 15,
    Viser = 13
}
