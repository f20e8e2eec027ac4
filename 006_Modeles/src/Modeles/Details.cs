/*
 * Groups an acknowledgement's elements, sender, receiver, PES header and parameters. The
 * constructor creates every member, so a new Details never has null members and its element list
 * starts empty.
 */
using System.Xml.Serialization;
using Module.Helios.Modeles.Parametres;
using Newtonsoft.Json;

namespace Module.Helios.Modeles
{
    public class Details
    {
        public List<ElementAcquittement> Elements { get; set; }
        public Interlocuteur Emetteur { get; set; }
        public EntetePes EntetePes { get; set; }
        public Parametres.Parametres Parametres { get; set; }
        public Interlocuteur Recepteur { get; set; }
        public Details()
        {
            Parametres = new Parametres.Parametres();
            Emetteur = new Interlocuteur();
            Recepteur = new Interlocuteur();
            EntetePes = new EntetePes();
            Elements = new List<ElementAcquittement>();
        }
    }
}
