/*
 * Summarises which signature kinds one circuit contains, as flags. The signature type is kept as a
 * raw int rather than the enum.
 */
namespace Module.Parapheur.Modeles
{
    public class DetailCircuitPourDroit
    {
        public int IdCircuit { get; set; }

        public bool PossedeWebsignature { get; set; }

        public bool PossedeSignatureCachet { get; set; }

        public bool PossedeWebsignatureSimple { get; set; }

        public bool PossedeWebsignatureAvancee { get; set; }

        public bool PossedeWebsignatureQualifiee { get; set; }

        public bool PossedeWebsignatureParDefaut { get; set; }

        /// <summary>
        /// Valeur de l'enum TypeSignature
        /// </summary>
        public int TypeSignature { get; set; }
    }
}
