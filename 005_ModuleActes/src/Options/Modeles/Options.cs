/*
 * Holds one display option: its identifier, label, position, visibility and a maximum-width flag,
 * built either empty or from name, label and position.
 */
namespace Module.Actes.Options.Modeles
{
    public class Options
    {
        public bool Visible { get; set; } = true;

        public bool LargeurMax { get; set; }

        public string Libelle { get; set; }

        public string NomOption { get; set; }

        public int Position { get; set; }

        public Options(string nomOption, string libelle, int position)
        {
            NomOption = nomOption;
            Libelle = libelle;
            Position = position;
        }

        public Options() { }
    }
}
