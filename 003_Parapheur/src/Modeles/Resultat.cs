namespace Module.Parapheur.Modeles
{
    /// <summary>
    /// Réponse de la signature sur le serveur (ParapheurSignature/Signer) : validité et message d'erreur.
    /// </summary>
    public class Resultat
    {
        /// <summary>
        /// A response without this field reads as false, that is, invalid.
        /// </summary>
        public bool Valide { get; set; }

        public string Message { get; set; }
    }
}
