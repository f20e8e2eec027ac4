namespace Module.Parapheur.Signer.Composants
{
    /// <summary>
    /// Carries a single document as base 64 text.
    /// </summary>
    public class DocumentWrapper
    {
        /// <summary>
        /// Permet de récupérer le fichier base 64
        /// </summary>
        public string? Document { get; set; }
    }
}
