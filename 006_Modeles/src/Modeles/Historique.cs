/*
 * One state-history entry; EtatMessages compares its integer EtatMessage with enum codes to colour
 * entries.
 */
namespace Module.Helios.Modeles
{
    public class Historique
    {
        public string Date { get; set; }
        public string DescriptionEtat { get; set; }
        public string Etat { get; set; }

        public int EtatMessage { get; set; }
        public string Utilisateur { get; set; }
    }
}
