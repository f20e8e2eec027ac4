/*
 * One dashboard entry, holding a count, an optional label and a list of state codes.
 */
using Module.Helios.Modeles;

namespace Module.Helios.TableauDeBord.Modeles;

public class HeliosTableauDeBord
{
    public HeliosTableauDeBord() { }

    public HeliosTableauDeBord(HeliosTableauDeBord heliosTableauDeBord, string nouveauLibelle)
    {
        Libelle = nouveauLibelle;
        Valeur = heliosTableauDeBord.Valeur;
        // EtatMsg is assigned by reference, so the copy and the source share the same list
        // instance.
        EtatMsg = heliosTableauDeBord.EtatMsg;
    }

    public int Valeur { get; set; } = default;

    public string? Libelle { get; set; }

    public List<int> EtatMsg { get; set; } = [];
}
