/*
 * One stamp placement: a page number, a landscape flag, and X/Y kept as strings.
 */
namespace Module.Actes.Modeles
{
    public class Tampon
    {
        public int Page { get; set; }
        public bool TamponPaysage { get; set; }
        public string X { get; set; }
        public string Y { get; set; }
    }
}
