/*
 * Transmission record whose constructor pre-creates an empty Fichier and Annulation, so both start
 * non-null until they are reassigned.
 */
namespace Module.Actes.Modeles
{
    public class Transmission
    {
        public bool Accepte { get; set; }
        public Annulation Annulation { get; set; }
        public string Date { get; set; }
        public Fichier Fichier { get; set; }
        public string NumeroInterne { get; set; }

        public Transmission()
        {
            this.Fichier = new Fichier();
            this.Annulation = new Annulation();
        }
    }
}
