/*
 * Describes one named option with a label, position, width flag and visibility. Visible is true
 * after either constructor.
 */
namespace Module.Facture.Options.Modeles
{
    public class Options
    {
        public bool LargeurMax { get; set; }

        public string Libelle { get; set; }

        /// <summary>
        /// Nom de l'option
        /// </summary>
        public string NomOption { get; set; }

        public int Position { get; set; }

        public bool Visible { get; set; } = true;

        public Options(string nomOption, string libelle, int position)
        {
            NomOption = nomOption;
            Libelle = libelle;
            Position = position;
        }

        /// <summary>
        /// NomOption and Libelle stay null and Position stays zero until they are set.
        /// </summary>
        public Options()
        {
        }
    }
}
