/*
 * One signer shown on the PDF, built from a label, a position in the signing order and a circuit
 * step; the constructor parameters only seed the settable properties.
 */
namespace Module.Parapheur.Modeles
{
    public class SignatairePdf(string libelle, int ordre, Circuit etape)
    {
        public List<Emplacement> Emplacements { get; set; } = [];

        public string Libelle { get; set; } = libelle;

        public string AvatarUrl { get; set; }

        public Circuit Etape { get; set; } = etape;

        public int Ordre { get; set; } = ordre;
    }
}
