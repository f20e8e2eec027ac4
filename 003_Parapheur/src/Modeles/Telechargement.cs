/*
 * A download entry made of an image URL, a label and a target URL.
 */
namespace Module.Parapheur.Modeles
{
    public class Telechargement
    {
        public string ImageUrl { get; set; }

        public string Libelle { get; set; }

        public string Url { get; set; }
    }
}
