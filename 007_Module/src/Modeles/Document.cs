namespace Module.Facture.Modeles
{
    /// <summary>
    /// Used for the preview, the main document and each annex of a Visualisation.
    /// </summary>
    public class Document
    {
        /// <summary>
        /// Obtient ou définit l'identifiant
        /// </summary>
        public int Identifiant { get; set; }

        public string Libelle { get; set; }

        /// <summary>
        /// Obtient ou définit la taille
        /// </summary>
        public int Taille { get; set; }

        public string HashFichier { get; set; }
    }
}
