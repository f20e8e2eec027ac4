/*
 * Describes an option by its internal name, display label and position.
 */
namespace Module.Parapheur.Options.Modeles
{
    public class Options
    {
        public string Libelle { get; set; }
        
        public string NomOption { get; set; }
        
        public int Position { get; set; }

        /// <summary>
        /// Position is stored as given; nothing here sorts by it.
        /// </summary>
        public Options(string nomOption, string libelle, int position)
        {
            NomOption = nomOption;
            Libelle = libelle;
            Position = position;
        }

        public Options()
        {
        }
    }
}
