/*
 * Ten boolean flags implementing IOptions, each defaulting to true, so a fresh instance has every
 * option enabled.
 */
using Partage.Composants.Modeles;

namespace Module.Formulaire.Modeles
{
    public class OptionsListeDossiers : IOptions
    {
        public bool Selection { get; set; } = true;
        public bool Nom { get; set; } = true;
        public bool Id { get; set; } = true;
        public bool Modele { get; set; } = true;
        public bool Redacteur { get; set; } = true;
        public bool Referent { get; set; } = true;
        public bool LectureSeule { get; set; } = true;
        public bool Exporte { get; set; } = true;
        public bool DateCreation { get; set; } = true;
        public bool DateModification { get; set; } = true;
    }
}
