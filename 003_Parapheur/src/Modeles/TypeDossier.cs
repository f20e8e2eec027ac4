namespace Module.Parapheur.Modeles
{
    /// <summary>
    /// États d'un dossier pour les exports (comparés à Dossier.Etat et écrits dedans, d'où des entiers).
    /// Valeurs prises parmi les états du parapheur (EtatDossier) : un dossier traité est à exporter,
    /// un dossier journalisé (exporté vers iXActes) est clôturé, un dossier transmis sans journal est envoyé.
    /// </summary>
    public static class TypeDossier
    {
        /// <summary>
        /// Tied to the EtatDossier numbers: renumbering a member changes these values and what they
        /// match in Dossier.Etat.
        /// </summary>
        public const int AExporter = (int)EtatDossier.Traite;
        public const int Journalise = (int)EtatDossier.Cloturer;
        public const int NonJournalise = (int)EtatDossier.Envoye;
    }
}
