using Microsoft.AspNetCore.Components;

namespace Module.Helios.TableauDeBord.Modeles;

/// <summary>
/// Pairs a render fragment to display with the dashboard options that describe it.
/// </summary>
public class TableauDeBord
{
    public TableauDeBord(RenderFragment composant, OptionTableauDeBord options)
    {
        Composant = composant;
        Options = options;
    }

    public RenderFragment Composant { get; set; }
    public OptionTableauDeBord Options { get; set; }
}
