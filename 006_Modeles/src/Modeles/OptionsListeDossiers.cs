/*
 * On/off switches exposed through the shared IOptions contract, with names mirroring Dossier
 * fields such as DateReception, MontantTotal and NatureMetier, plus Selection and Informations.
 * Every switch starts true until a caller clears it.
 */
using MudBlazor;

namespace Module.Helios.Modeles
{
    public class OptionsListeDossiers : Partage.Composants.Modeles.IOptions
    {
        public bool DateReception { get; set; } = true;
        public bool Etat { get; set; } = true;
        public bool Expediteur { get; set; } = true;
        public bool Informations { get; set; } = true;
        public bool Libelle { get; set; } = true;
        public bool MontantTotal { get; set; } = true;
        public bool Nature { get; set; } = true;        
        public bool NombreBordereau { get; set; } = true;
        public bool NombrePiece { get; set; } = true;
        public bool NombrePieceJointe { get; set; } = true;
        public bool NumeroBordereau { get; set; } = true;
        public bool Selection { get; set; } = true;
        public bool CodeCollectivite { get; set; } = true;
        public bool CodeBudget { get; set; } = true;
        public bool NatureMetier { get; set; } = true;
    }
}
