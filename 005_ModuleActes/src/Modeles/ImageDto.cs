/*
 * Image settings: an enable flag, content (empty by default) and an integer ratio.
 */
namespace Module.Actes.Modeles
{
    public class ImageDto
    {
        public bool Activer { get; set; }
        public string Contenu { get; set; } = string.Empty;
        public int Ratio { get; set; }
    }
}
