using Microsoft.AspNetCore.Components;

namespace Module.Actes.TableauDeBord.Modeles;

/// <summary>
/// Classe servant à identifier les filtres du tableau de bord.
/// </summary>
public class TableauDeBord
{
    public RenderFragment Composant { get; set; }
    public OptionTableauDeBord Options { get; set; }

    /// <summary>
    /// Pairs a render fragment with its option; both are stored as given, without null checks.
    /// </summary>
    public TableauDeBord(RenderFragment composant, OptionTableauDeBord options)
    {
        Composant = composant;
        this.Options = options;
    }
}
