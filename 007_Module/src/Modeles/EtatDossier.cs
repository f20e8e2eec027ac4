namespace Module.Facture.Modeles
{
    /// <summary>
    /// Controle, Encours and Reception share the values of Preparer, Envoye and Recu. ToString on
    /// 1, 3 or 15 may return either name, and a switch cannot list both.
    /// </summary>
    public enum EtatDossier
    {
        /// <summary>
        /// Aucun état : rien à charger
        /// </summary>
        Tout = 0,


        /// <summary>
        /// On a reçu le Dossier
        /// </summary>
        Recu = 1,

        /// <summary>
        /// Dossier Archivé
        /// </summary>
        Historique = 2,

        /// <summary>
        /// Le Dossier a été envoyé
        /// </summary>
        Envoye = 3,

        /// <summary>
        /// Le Dossier est en préparation
        /// </summary>
        Preparer = 15,

        /// <summary>
        /// Dossier en contrôle avant envoi (la page Préparer)
        /// </summary>
        Controle = Preparer,

        /// <summary>
        /// Dossier envoyé en cours de traitement (la page des factures envoyées)
        /// </summary>
        Encours = Envoye,

        /// <summary>
        /// Dossier en réception (la page des factures reçues)
        /// </summary>
        Reception = Recu
    }
}
