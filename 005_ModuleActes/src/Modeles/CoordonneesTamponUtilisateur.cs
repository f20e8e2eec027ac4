/*
 * Locates a user stamp by an integer page and string X and Y positions.
 */
namespace Module.Actes.Modeles
{
    public class CoordonneesTamponUtilisateur
    {
        public int page { get; set; }

        public string positionX { get; set; }

        public string positionY { get; set; }
    }
}
