namespace Module.Parapheur.Signer.Composants
{
    /// <summary>
    /// Carries signed content as base 64 text, either one document or a list.
    /// </summary>
    public class DocumentSigneWrapper
    {
        /// <summary>
        /// Permet de récupérer le fichier document signé (base 64) envoyé par le client
        /// </summary>
        public string? DocumentSigne { get; set; }

        /// <summary>
        /// Permet de récupérer la liste des documents signés en base 64
        /// </summary>
        public List<string?> DocumentsSignes { get; set; }
    }
}
