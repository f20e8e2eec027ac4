/*
 * Plain data for the dashboard. A Ligne is one counted row tied to a state number, an
 * OptionTableauDeBord names a block and says whether it is drawn as a pie chart, and a
 * TableauDeBord pairs rendered content with its options.
 */
using Microsoft.AspNetCore.Components;
using Partage.Composants.TableauDeBord.Modeles;

namespace Module.Template.TableauDeBord.Modeles;

public class Ligne
{
    public int Valeur { get; set; }
    public string Libelle { get; set; }
    public int Etat { get; set; }
    public string Icone { get; set; }
}

public class OptionTableauDeBord : IOptionTableauDeBord
{
    public string Libelle { get; set; }
    public string NomOption { get; set; }
    public bool DiagrammeCirculaire { get; set; }
}

public class TableauDeBord
{
    public RenderFragment Composant { get; set; }
    public OptionTableauDeBord Options { get; set; }

    public TableauDeBord(RenderFragment composant, OptionTableauDeBord options)
    {
        Composant = composant;
        Options = options;
    }
}
