/*
 * Holds one boolean switch per folder field: dates, state, labels, amounts, numbers, reference,
 * payment type and selection. Every switch starts at true, so a new instance has everything on
 * until a caller turns items off.
 */
using Partage.Composants.Modeles;

namespace Module.Facture.Modeles
{
    public class OptionsListeDossiers : IOptions
    {
        public bool DateEmission { get; set; } = true;

        public bool DateReception { get; set; } = true;

        public bool Etat { get; set; } = true;

        public bool LibelleDestinataire { get; set; } = true;

        public bool LibelleFournisseur { get; set; } = true;

        public bool MontantHt { get; set; } = true;

        public bool MontantNet { get; set; } = true;

        public bool MontantTtc { get; set; } = true;

        public bool MontantTva { get; set; } = true;

        public bool Nom { get; set; } = true;

        /// <summary>
        /// Each party number has its own switch, separate from its label's switch, so either one
        /// can be shown alone.
        /// </summary>
        public bool NumeroDestinataire { get; set; } = true;

        public bool NumeroEngagement { get; set; } = true;

        public bool NumeroFournisseur { get; set; } = true;

        public bool NumeroMarche { get; set; } = true;

        public bool Reference { get; set; } = true;

        public bool Selection { get; set; } = true;

        public bool TypePaiement { get; set; } = true;
    }
}
