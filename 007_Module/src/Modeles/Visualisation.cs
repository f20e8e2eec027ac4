using System.Runtime.Serialization;

namespace Module.Facture.Modeles
{
    /// <summary>
    /// Everything shown for one folder. Annexes and Historiques start as empty lists, so they are
    /// non-null unless replaced.
    /// </summary>
    public class Visualisation
    {
        /// <summary>
        /// Gets sets
        /// </summary>
        [DataMember(Name = "Apercu")]
        public Document Apercu { get; set; }

        /// <summary>
        /// Gets sets
        /// </summary>
        [DataMember(Name = "DocumentPrincipal")]
        public Document DocumentPrincipal { get; set; }

        /// <summary>
        /// Gets sets
        /// </summary>
        [DataMember(Name = "Annexes")]
        public List<Document> Annexes { get; set; } = new();

        /// <summary>
        /// Gets sets
        /// </summary>
        [DataMember(Name = "Historiques")]
        public List<Historique> Historiques { get; set; } = new();
    }
}
