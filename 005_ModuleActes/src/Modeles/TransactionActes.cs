/*
 * Transaction with typed dates. DocumentPapier ("O"/"N") and EnvoiNonComplet are two views of one
 * flag, and each setter updates the other's backing field through the GestionEnvoiComplet
 * overloads.
 */
namespace Module.Actes.Modeles
{
    public class TransactionActes
    {
        public DateTime? ActDate { get; set; }
        public string ActID { get; set; }
        public string ActNature { get; set; }
        public DateTime ClassificationVersionDate { get; set; }
        public string Content { get; set; }
        /// <summary>
        /// The two defaults agree: "N" here matches false below.
        /// </summary>
        private string documentPapier = "N";
        public string DocumentPapier
        {
            get => documentPapier;
            set
            {
                // Any value other than exactly "O" (for example "o" or null) gives false, while
                // documentPapier keeps the raw value.
                envoiNonComplet = GestionEnvoiComplet(value);
                documentPapier = value;
            }
        }

        private bool envoiNonComplet;
        public bool EnvoiNonComplet
        {
            get => envoiNonComplet;
            set
            {
                // This setter writes the other backing field rather than its property, so the two
                // setters never call each other.
                documentPapier = GestionEnvoiComplet(value);
                envoiNonComplet = value;
            }
        }
        public string PreviousActID { get; set; }
        public string Subject { get; set; }

        private static bool GestionEnvoiComplet(string value)
        {
            return value switch
            {
                "O" => true,
                _ => false,
            };
        }

        private static string GestionEnvoiComplet(bool value)
        {
            return value switch
            {
                true => "O",
                _ => "N"
            };
        }
    }
}
