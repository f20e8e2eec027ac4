/*
 * Stamping result: the main document, the annex documents and a name.
 */
namespace Module.Actes.Modeles
{
    public class RetourTampon
    {
        public List<Document> Annexes { get; set; }
        public Document Document { get; set; }
        public string Nom { get; set; }
    }
}
