/*
 * Holds an acknowledgement: a comment, a date kept as text, details, a transmission state and a
 * file. A new instance starts in the Erreur state with empty, non-null Details and Fichier.
 */
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Module.Helios.Modeles
{
    public class Acquittement
    {
        public string Commentaire { get; set; }
        public string Date { get; set; }
        public Details Details { get; set; }
        public EtatTransmission Etat { get; set; }
        public Fichier Fichier { get; set; }

        public Acquittement()
        {
            Etat = EtatTransmission.Erreur;
            Details = new Details();
            Fichier = new Fichier();
        }
    }
}
