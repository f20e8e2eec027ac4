/*
 * Pairs the render fragment of a dashboard block with the option that belongs to it.
 */
using Microsoft.AspNetCore.Components;

namespace Module.Sae.TableauDeBord.Modeles;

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
