/*
 * Holds one row of a dashboard block: a count, its label, the state it filters on and an icon.
 */
namespace Module.Sae.TableauDeBord.Modeles;

public class Ligne
{
    public Ligne() { }

    /// <summary>
    /// Copies every value except the label, which is replaced.
    /// </summary>
    public Ligne(Ligne ligne, string nouveauLibelle)
    {
        Libelle = nouveauLibelle;
        Valeur = ligne.Valeur;
        Etat = ligne.Etat;
        Icone = ligne.Icone;
    }

    public int Valeur { get; set; }

    public string Libelle { get; set; }

    public int Etat { get; set; }
    public string Icone { get; set; }
}
