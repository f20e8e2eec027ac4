/*
 * Holds a per-block dashboard setting, keyed by option name and matched against the block's name,
 * with the pie-chart switch.
 */
using Partage.Composants.TableauDeBord.Modeles;

namespace Module.Sae.TableauDeBord.Modeles;

public class OptionTableauDeBord : IOptionTableauDeBord
{
    public OptionTableauDeBord(string nomOption, string libelle)
    {
        NomOption = nomOption;
        Libelle = libelle;
    }

    public OptionTableauDeBord() { }

    public string Libelle { get; set; }

    public string NomOption { get; set; }
    public bool DiagrammeCirculaire { get; set; }
}
