/*
 * Stamp information: a date and a name as text, plus a list of stamp placements.
 */
namespace Module.Actes.Modeles
{
    public class InformationTampon
    {
        public string Date { get; set; }
        public string Nom { get; set; }
        public List<Tampon> Tampons { get; set; }
    }
}
