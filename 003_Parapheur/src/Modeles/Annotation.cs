/*
 * Holds a document annotation with its page position, author, recipients, type and audience,
 * marked for XML serialization.
 */
using System.Xml.Serialization;

namespace Module.Parapheur.Modeles
{
    [Serializable]
    public class Annotation
    {
        /// <summary>
        /// AlerteMail is serialized, unlike EnvoyerEmail below.
        /// </summary>
        public bool AlerteMail { get; set; }

        /// <summary>
        /// Code, EnvoyerEmail and Visible carry [XmlIgnore], so XmlSerializer neither writes nor
        /// restores them.
        /// </summary>
        [XmlIgnore]
        public int Code { get; set; }

        /// <summary>
        /// The date is kept as a string, so its format is whatever the caller writes.
        /// </summary>
        public string Date { get; set; }

        public DestinataireAnnotation Destinataire { get; set; }

        [XmlIgnore]
        public bool EnvoyerEmail { get; set; }

        public int Identifiant { get; set; }

        public string Libelle { get; set; }

        /// <summary>
        /// Page, PositionX and PositionY together place the annotation on the document.
        /// </summary>
        public int Page { get; set; }

        public double PositionX { get; set; }

        public double PositionY { get; set; }

        public List<RecepteurAnnotation> RecepteursAnnotations { get; set; }

        public int RedacteurIdentifiant { get; set; }

        public string RedacteurLibelle { get; set; }

        public string Texte { get; set; }

        public TypeAnnotation Type { get; set; }

        [XmlIgnore]
        public bool Visible { get; set; }

        [Serializable]
        public enum DestinataireAnnotation
        {
            Service,
            Utilisateur,
            Fonction
        }

        [Serializable]
        public enum TypeAnnotation
        {
            Public,
            Privée,
            Document,
            DocumentUrgent
        }
    }
}
