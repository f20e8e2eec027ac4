/*
 * Extends the shared options menu for this module's option type by adding a switch that toggles
 * pie chart display for the current block. Toggling writes the new value into the matching option,
 * then calls the base OnChange and closes the menu.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using System.Linq;
using System.Threading.Tasks;

namespace Module.Actes.TableauDeBord.Composants;

public class MenuOptions : Partage.Composants.TableauDeBord.MenuOptions<Modeles.OptionTableauDeBord>
{
    [Parameter] public bool AfficherMenuDiagrammeCirculaire { get; set; }

    [Inject] private ResourcesHelper ResourcesHelper { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // ChildContent is assigned on each render before the base render runs, so the base menu
        // always draws the current switch state.
        ChildContent = a =>
        {
            if (AfficherMenuDiagrammeCirculaire)
            {
                a.OpenComponent<MudItem>(0);
                a.AddComponentParameter(1, "Class", "defaut-background-hover");
                a.AddComponentParameter(2, "ChildContent", (RenderFragment)(contenu =>
                {
                    contenu.OpenComponent<MudSwitch<bool>>(3);
                    contenu.AddAttribute(4, "class", "pl-2");
                    contenu.AddComponentParameter(5, "Color", Color.Primary);
                    contenu.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<bool>(this, async (bool b) => await OnChangeDiagrammeCirculaire(b)));
                    // The switch shows the flag of the option matched by NomOption, or false from
                    // a fresh default option when none matches.
                    contenu.AddComponentParameter(7, "Value", CurrentOptions.DiagrammeCirculaire);
                    contenu.AddComponentParameter(8, "Label", PartageResources.DiagrammeCirculaire);
                    contenu.CloseComponent();
                }));
                a.CloseComponent();
            }
        };

        base.BuildRenderTree(__builder);
    }

    /// <summary>
    /// Falls back to a new default option when none matches, so the switch never reads null; a
    /// value written to that fallback is not kept in Options.
    /// </summary>
    public Modeles.OptionTableauDeBord CurrentOptions => Options.FirstOrDefault(o => o.NomOption == NomOption) ?? new Modeles.OptionTableauDeBord();

    public async Task OnChangeDiagrammeCirculaire(bool value)
    {
        // The option object lives in the same Options list that the parent passes to the block
        // content, so the block reads the new flag on its next render.
        CurrentOptions.DiagrammeCirculaire = value;
        await OnChange();
        ComposantMenuOptions.CloseMenuAsync();
    }
}
