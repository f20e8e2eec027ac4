/*
 * Same pairing of a render fragment with its dashboard options, kept as a separate type for the
 * reception dashboard.
 */
using Microsoft.AspNetCore.Components;

namespace Module.Facture.TableauDeBord.Modeles;

public class TableauDeBordReception
{
    public RenderFragment Composant { get; set; }

    public OptionTableauDeBord Options { get; set; }

    public TableauDeBordReception(RenderFragment composant, OptionTableauDeBord options)
    {
        Composant = composant;
        Options = options;
    }
}
