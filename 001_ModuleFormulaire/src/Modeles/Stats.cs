/*
 * Pairs an integer state code with a count.
 */
namespace Module.Formulaire.Modeles
{
    public class Stats
    {
        public int Etat { get; set; }
        public int Nombre { get; set; }
    }
}
