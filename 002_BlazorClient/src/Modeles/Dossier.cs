/*
 * Holds one record's display fields and turns its creation text into a DateTime on first read. The
 * result is cached in a field whose starting value of 1 January 2000 means "not parsed yet".
 */
using Module.Template.Helpers;

namespace Module.Template.Modeles;
public class Dossier : Partage.Composants.Modeles.IDossier
{
    public bool Selectionne { get; set; }
    public string EtatLibelle { get => Helpers.Etat.ObtenirLibelle(Etat); }
    public int Identifiant { get; set; }
    public string Libelle { get; set; }
    public int Etat { get; set; }
    public string DateCreation { get; set; }
    public int NombrePiecesJointes { get; set; }

    private DateTime dateTimeCreation = new DateTime(2000, 1, 1);
    public DateTime DateTimeCreation
    {
        get
        {
            if (dateTimeCreation > new DateTime(2000, 1, 1))
            {
                return dateTimeCreation;
            }

            // DateCreation must match the day/month/year hour:minute:second pattern exactly. A
            // null or differently formatted value throws here.
            dateTimeCreation = DateTime.ParseExact(DateCreation, "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

            return dateTimeCreation;
        }
    }
}
