namespace Module.Helios.Modeles
{
    /// <summary>
    /// The two flags are independent; the class does not force exactly one of them to be set.
    /// </summary>
    public class ResultatSignature
    {

        /// <summary>
        /// Détermine si la signature a été réalisée par le service de signature local
        /// </summary>
        public bool EstSignatureLocale { get; set; }

        /// <summary>
        /// Détermine si la signature a été réalisée par le service de signature du serveur
        /// </summary>
        public bool EstSignatureServeur { get; set; }
    }
}
