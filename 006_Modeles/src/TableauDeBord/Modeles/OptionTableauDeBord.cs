/*
 * Dashboard option described by an option name, a display label and a pie-chart flag.
 */
using Partage.Composants.TableauDeBord.Modeles;

namespace Module.Helios.TableauDeBord.Modeles;

public class OptionTableauDeBord : IOptionTableauDeBord
{
    public OptionTableauDeBord(string nomOption, string libelle)
    {
        NomOption = nomOption;
        Libelle = libelle;
    }

    /// <summary>
    /// Leaves Libelle and NomOption null at runtime, despite their non-nullable declaration.
    /// </summary>
    public OptionTableauDeBord() { }

    public string Libelle { get; set; } = default!;
    public string NomOption { get; set; } = default!;
    public bool DiagrammeCirculaire { get; set; } = default;
}
