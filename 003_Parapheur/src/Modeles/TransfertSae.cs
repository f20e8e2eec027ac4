/*
 * A serializable transfer record: creation, update, send and deposit dates, an integer state, an
 * external identifier, error text, a size, and flags for which parts may be archived.
 */
using System.Runtime.Serialization;

namespace Module.Parapheur.Modeles
{
    [Serializable]
    public class TransfertSae
    {
        /// <summary>
        /// Each DataMember gives the lower-camel-case name used on the wire, for example
        /// dateMiseAjour for DateMiseAjour; the names are kept exactly as written, including
        /// dateEnvoie.
        /// </summary>
        [DataMember(Name = "dateCreation")]
        public DateTime DateCreation { get; set; }

        [DataMember(Name = "dateMiseAjour")]
        public DateTime DateMiseAjour { get; set; }

        [DataMember(Name = "dateEnvoie")]
        public DateTime DateEnvoie { get; set; }

        [DataMember(Name = "dateDepot")]
        public DateTime DateDepot { get; set; }

        /// <summary>
        /// The state is a plain integer, and its values are not defined in this class.
        /// </summary>
        [DataMember(Name = "etat")]
        public int Etat { get; set; }

        [DataMember(Name = "identifiantExterne")]
        public string IdentifiantExterne { get; set; }

        [DataMember(Name = "erreur")]
        public string Erreur { get; set; }

        /// <summary>
        /// The size is a long, so values beyond the Int32 range fit.
        /// </summary>
        [DataMember(Name = "taille")]
        public long Taille { get; set; }

        /// <summary>
        /// Five independent flags follow, one each for the circulation sheet, signature report,
        /// proof report, annexes and main document.
        /// </summary>
        [DataMember(Name = "ficheCirculationArchivable")]
        public bool FicheCirculationArchivable { get; set; }

        [DataMember(Name = "rapportSignatureArchivable")]
        public bool RapportSignatureArchivable { get; set; }

        [DataMember(Name = "rapportPreuveArchivable")]
        public bool RapportPreuveArchivable { get; set; }

        [DataMember(Name = "annexesArchivable")]
        public bool AnnexesArchivable { get; set; }

        [DataMember(Name = "docPrincipalArchivable")]
        public bool DocPrincipalArchivable { get; set; }
    }
}
