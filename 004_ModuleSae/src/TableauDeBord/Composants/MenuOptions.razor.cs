/*
 * Adds a pie-chart switch to the generic dashboard options menu. It sets the base menu's child
 * content to the switch and then lets the base render the menu around it. The switch writes
 * straight into the option object held in the dashboard's shared options list, which is the same
 * list the matching block reads when it chooses between the chart and the rows. After that it
 * raises the base change handling and closes the menu.
 */
using Microsoft.AspNetCore.Components;
using Module.Sae.TableauDeBord.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Composants.TableauDeBord;
using RenderTreeBuilder = Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder;

namespace Module.Sae.TableauDeBord.Composants;

public class MenuOptions : MenuOptions<OptionTableauDeBord>
{
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = default!;
    
    [Parameter]
    public bool AfficherMenuDiagrammeCirculaire { get; set; }

    /// <summary>
    /// When no option has this block's name, a new default object is returned, so the switch shows
    /// off.
    /// </summary>
    public OptionTableauDeBord CurrentOptions =>
        Options.FirstOrDefault(o => o.NomOption == NomOption) ?? new OptionTableauDeBord();

    public async Task OnChangeDiagrammeCirculaire(bool value)
    {
        // Options are reference objects, so this change is also seen by the block that gets the
        // same list.
        CurrentOptions.DiagrammeCirculaire = value;
        await OnChange();
        await ComposantMenuOptions.CloseMenuAsync();
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Child content must be assigned before base rendering, because the base draws it inside
        // the menu.
        ChildContent = __builder1 =>
        {
            // The switch appears only when the parent asks for it.
            if (AfficherMenuDiagrammeCirculaire)
            {
                __builder1.OpenComponent<MudItem>(0);
                __builder1.AddComponentParameter(1, "Class", "defaut-background-hover");
                __builder1.AddAttribute(2, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<MudSwitch<bool>>(3);
                    __builder2.AddComponentParameter(4, "Class", "pl-2");
                    __builder2.AddComponentParameter(5, "Color", Color.Primary);
                    __builder2.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<bool>(this, async (bool x) => await OnChangeDiagrammeCirculaire(x)));
                    __builder2.AddComponentParameter(7, "Value", CurrentOptions.DiagrammeCirculaire);
                    __builder2.AddComponentParameter(8, "Label", PartageResources.DiagrammeCirculaire);
                    __builder2.AddAttribute(9, "title", PartageResources.DiagrammeCirculaire);
                    __builder2.CloseComponent();
                }));
                __builder1.CloseComponent();
            }
        };
        base.BuildRenderTree(__builder);
    }
}
