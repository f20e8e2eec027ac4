/*
 * Adds an optional pie-chart switch to a shared dashboard options menu. Before each render, the
 * inherited ChildContent is set to a switch item and then the base menu draws it. Flipping the
 * switch writes the choice into the options entry named by NomOption, runs the inherited change
 * handling, and closes the menu.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Module.Template.TableauDeBord.Modeles;

namespace Module.Template.TableauDeBord.Composants;
public class MenuOptions : Partage.Composants.TableauDeBord.MenuOptions<OptionTableauDeBord>
{
    [Inject] private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }
    [Parameter] public  bool AfficherMenuDiagrammeCirculaire { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // ChildContent is reassigned on every render before base.BuildRenderTree runs, so the base
        // menu always renders the current switch state.
        ChildContent = builder =>
        {
            if (AfficherMenuDiagrammeCirculaire)
            {
                builder.OpenComponent<MudItem>(0);
                builder.AddComponentParameter(1, "Class", "defaut-background-hover");
                builder.AddAttribute(2, "ChildContent", (RenderFragment)(contenu =>
                {
                    contenu.OpenComponent<MudSwitch<bool>>(3);
                    contenu.AddComponentParameter(4, "Class", "pl-2");
                    contenu.AddComponentParameter(5, "Color", Color.Primary);
                    contenu.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<bool>(this, async (bool b) => { await OnChangeDiagrammeCirculaire(b); }));
                    // Value is read from CurrentOptions at each render, so the switch follows the
                    // shared Options list rather than a local copy.
                    contenu.AddComponentParameter(7, "Value", CurrentOptions.DiagrammeCirculaire);
                    contenu.AddComponentParameter(8, "Label", Partage.Composants.PartageResources.DiagrammeCirculaire);
                    contenu.CloseComponent();
                }));
                builder.CloseComponent();
            }
        };

        base.BuildRenderTree(__builder);
    }

    public Module.Template.TableauDeBord.Modeles.OptionTableauDeBord CurrentOptions
    {
        get
        {
            // This finds the entry whose NomOption equals this menu's. When none matches, each
            // call returns a new empty OptionTableauDeBord, and changes made to it are not stored
            // in Options.
            OptionTableauDeBord options = Options.FirstOrDefault(o => o.NomOption == NomOption);

            if (options == null)
            {
                return new OptionTableauDeBord();
            }

            return options;
        }
    }

    public async Task OnChangeDiagrammeCirculaire(bool value)
    {
        // The shared entry is updated before base.OnChange so that the inherited handling sees the
        // new value. The menu is closed only after that completes.
        CurrentOptions.DiagrammeCirculaire = value;

        await base.OnChange();

        await ComposantMenuOptions.CloseMenuAsync();
    }
}
