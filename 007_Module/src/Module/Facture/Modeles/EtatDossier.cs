namespace Module.Facture.Modeles
{
    public enum EtatDossier
    {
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
        Preparer = 15
    }
}
