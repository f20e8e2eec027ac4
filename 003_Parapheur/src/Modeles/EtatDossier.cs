using System.ComponentModel;

namespace Module.Parapheur.Modeles
{
    /// <summary>
    /// These values are stored as integers in Dossier.Etat and compared as numbers elsewhere (14
    /// for a refusal, and in TypeDossier), so existing numbers must not change.
    /// </summary>
    public enum EtatDossier
    {
        NonAttribuer = 0,
        Recu = 1,
        Traite = 2,
        Envoye = 3,
        AccuseReceptionRecu = 4,
        AnomalieRecu = 5,
        AccuseReceptionRetire = 6,
        AnomalieRetire = 7,
        Annule = 8,
        Erreur = 9,
        ErreurRetire = 10,
        EnvoiEnCours = 11,
        EnAttenteDeSignature = 12,
        EnAttenteVisa = 13,
        Refuse = 14,
        EnPreparation = 15,
        EnCoursEnregistrement = 97,
        EnCoursDeCreation = 98,
        Supprime = 99,
        Cloturer = 100,
        EnCoursDeSignature = 101,
        EnAttenteDeSignatureOuVisaServeurLiberatoire = 102,
        DepotDossierTraitement = 103,
        EnAttenteDeTransmission = 104,
        // Dossier dans son circuit (MenuDocuments : les acteurs du circuit peuvent remplacer le document principal si
        // l'option le permet) : les états des étapes de visa et de signature.
        EnCoursValidation = EnAttenteVisa,
        /// <summary>
        /// Like EnCoursValidation, this is an alias: 12 and 13 each have two names, so ToString on
        /// those values may return either name.
        /// </summary>
        EnCoursValidationPapier = EnAttenteDeSignature,
        Suivi = 200
    }

    /// <summary>
    /// The display labels come from the Description attributes. Erreur and NonEnvoye sit at 1000
    /// and 1001, apart from the other states.
    /// </summary>
    public enum EtatSaeEnum
    {
        /// <summary>
        /// Créé
        /// </summary>
        [Description("Créé")]
        Cree = 0,

        /// <summary>
        /// Demandé
        /// </summary>
        [Description("Demandé")]
        Demande = 1,

        /// <summary>
        /// En attente de validation
        /// </summary>
        [Description("En attente de validation")]
        EnAttenteValidation = 2,

        /// <summary>
        /// Validé
        /// </summary>
        [Description("Validé")]
        Valide = 3,

        /// <summary>
        /// A enlever
        /// </summary>
        [Description("A enlever")]
        AEnlever = 4,

        /// <summary>
        /// Enlevé
        /// </summary>
        [Description("Enlevé")]
        Enleve = 5,

        /// <summary>
        /// A ranger
        /// </summary>
        [Description("A ranger")]
        ARanger = 6,

        /// <summary>
        /// Cloturé
        /// </summary>
        [Description("Cloturé")]
        Cloture = 7,

        /// <summary>
        /// En attente de cloture
        /// </summary>
        [Description("En attente de cloture")]
        EnAttenteDeCloture = 8,

        /// <summary>
        /// Inconnu
        /// </summary>
        [Description("Inconnu")]
        Inconnu = 99,

        /// <summary>
        /// Erreur
        /// </summary>
        [Description("Erreur")]
        Erreur = 1000,

        [Description("Non envoyé")]
        NonEnvoye = 1001
    }
}
