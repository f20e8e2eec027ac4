/*
 * Carries the emission and taking-into-account dates of a cancellation as plain strings.
 */
namespace Module.Actes.Modeles
{
    public class Annulation
    {
        public string DateEmission { get; set; }

        public string DatePriseEnCompte { get; set; }
    }
}
