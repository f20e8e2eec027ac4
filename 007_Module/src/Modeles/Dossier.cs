using Humanizer;
using Partage.Composants.Modeles;
using System.Globalization;
using System.Runtime.Serialization;

namespace Module.Facture.Modeles
{
    public class Dossier : IDossier
    {
        /// <summary>
        /// Gets sets
        /// </summary>
        [DataMember(Name = "dateDepot")]
        public DateTime DateDepot { get; set; }

        /// <summary>
        /// Gets sets
        /// </summary>
        [DataMember(Name = "dateEmissionFacture")]
        public DateTime DateEmissionFacture { get; set; }

        /// <summary>
        /// Gets sets
        /// </summary>
        [DataMember(Name = "dateReception")]
        public DateTime DateReception { get; set; }

        /// <summary>
        /// Gets sets
        /// </summary>
        [DataMember(Name = "dateReceptionMessage")]
        public DateTime DateReceptionMessage { get; set; }

        /// <summary>
        /// Gets sets
        /// </summary>
        [DataMember(Name = "destinataire")]
        public string Destinataire { get; set; }

        /// <summary>
        /// Gets sets
        /// </summary>
        [DataMember(Name = "destinataireLibelle")]
        public string DestinataireLibelle { get; set; }

        /// <summary>
        /// Gets sets
        /// </summary>
        [DataMember(Name = "etat")]
        public int Etat { get; set; }

        public string EtatLibelle => Helpers.Etat.ObtenirLibelle(this);

        /// <summary>
        /// Gets sets
        /// </summary>
        [DataMember(Name = "fournisseur")]
        public string Fournisseur { get; set; }

        /// <summary>
        /// Gets sets
        /// </summary>
        [DataMember(Name = "fournisseurLibelle")]
        public string FournisseurLibelle { get; set; }

        /// <summary>
        /// Gets sets
        /// </summary>
        [DataMember(Name = "identifiant")]
        public int Identifiant { get; set; }

        /// <summary>
        /// Gets sets
        /// </summary>
        [DataMember(Name = "libelle")]
        public string Libelle { get; set; }

        /// <summary>
        /// Gets sets
        /// </summary>
        [DataMember(Name = "montantHT")]
        public decimal MontantHt { get; set; }

        /// <summary>
        /// Gets sets
        /// </summary>
        [DataMember(Name = "montantNetAPayer")]
        public decimal MontantNetAPayer { get; set; }

        /// <summary>
        /// Gets sets
        /// </summary>
        [DataMember(Name = "montantTTC")]
        public decimal MontantTtc { get; set; }

        /// <summary>
        /// Gets sets
        /// </summary>
        [DataMember(Name = "montantTVA")]
        public decimal MontantTva { get; set; }

        /// <summary>
        /// Gets sets
        /// </summary>
        [DataMember(Name = "nom")]
        public string Nom { get; set; }

        /// <summary>
        /// Gets sets
        /// </summary>
        [DataMember(Name = "numeroEngagement")]
        public string NumeroEngagement { get; set; }

        /// <summary>
        /// Gets sets
        /// </summary>
        [DataMember(Name = "numeroMarche")]
        public string NumeroMarche { get; set; }

        /// <summary>
        /// Gets sets
        /// </summary>
        [DataMember(Name = "reference")]
        public string Reference { get; set; }

        public bool Selectionne { get; set; }

        /// <summary>
        /// Gets sets
        /// </summary>
        [DataMember(Name = "typeDemandePaiement")]
        public string TypeDemandePaiement { get; set; }

        public string DateUtilisateur()
        {
            return $"Créé {DateReceptionMessage.Humanize(false, culture: new System.Globalization.CultureInfo("fr-FR"))} le {DateReceptionMessage:dddd dd MMMM yyyy, HH:mm}";
        }
    }
}
