namespace Module.Actes.Modeles
{
    /// <summary>
    /// Représente les données retournées par le service de copie de message canaux.
    /// </summary>
    [Serializable]
    public class CopieMessageReponse
    {
        /// <summary>
        /// Identifiant du message source.
        /// </summary>
        public int IdentifiantMessageSource { get; set; }

        /// <summary>
        /// Identifiant du nouveau message.
        /// </summary>
        public int IdentifiantNouveauMessage { get; set; }
    }
}
