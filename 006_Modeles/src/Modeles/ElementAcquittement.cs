/*
 * Plain string holder for one acknowledgement entry. It places the entry by domain, bordereau,
 * line and piece number and carries its state plus the NumeroAnoAck and LibelleAnoAck values, with
 * no parsing or validation.
 */
namespace Module.Helios.Modeles
{
    
    public class ElementAcquittement
    {

        public string Domaine { get; set; }

        public string Etat { get; set; }

        public string ExerciceBordereau { get; set; }

        public string IdentifiantUnique { get; set; }

        public string LibelleAnoAck { get; set; }

        public string NumeroAnoAck { get; set; }

        public string NumeroBordereau { get; set; }

        public string NumeroLigne { get; set; }

        public string NumeroPiece { get; set; }
    }
}
