/*
 * Pairs a folder state code with a folder count that starts at zero.
 */
namespace Module.Parapheur.TableauDeBord.Modeles
{
    public class DossierParEtat
    {
        public int Etat { get; set; }

        public int Nombre { get; set; } = 0;
    }
}
