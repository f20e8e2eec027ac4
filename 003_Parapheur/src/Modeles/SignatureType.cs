/*
 * A serializable signature format: the file extensions for the signature and the source, detached,
 * enveloped and visible flags, a root node name and a type string.
 */
namespace Module.Parapheur.Modeles
{
    [Serializable]
    public class SignatureType
    {
        public string ExtensionFichierSignature { get; set; }

        public string ExtensionFichierSource { get; set; }

        public bool IsDetached { get; set; }

        public bool IsEnvelopped { get; set; }

        public bool IsVisible { get; set; }

        public string NoeudRacine { get; set; }

        public string Type { get; set; }
    }
}
