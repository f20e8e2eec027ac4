/*
 * Loosely typed transaction record. Dates and identifiers are strings, while nature, content and
 * the previous act id are typed object so they can hold any value.
 */
namespace Module.Actes.Modeles
{
    public class Transaction
    {
        public string ActDate { get; set; }
        public string ActDateJson { get; set; }
        public string ActID { get; set; }
        public object ActNature { get; set; }
        public string ClassificationVersionDate { get; set; }
        public object Content { get; set; }
        public string DocumentPapier { get; set; }
        public object PreviousActID { get; set; }
        public string Subject { get; set; }
    }
}
