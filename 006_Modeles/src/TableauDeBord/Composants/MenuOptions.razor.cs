/*
 * Extends the shared dashboard options menu with a pie-chart switch. Before the base renders, it
 * places the switch in ChildContent. The switch shows the DiagrammeCirculaire flag of the option
 * entry matching NomOption. A toggle writes the flag back, awaits OnChange and then closes the
 * menu.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Helios.TableauDeBord.Modeles;
using MudBlazor;
using Partage.Composants.Helpers;
using Partage.Composants.TableauDeBord;

namespace Module.Helios.TableauDeBord.Composants
{
    public class MenuOptions : Partage.Composants.TableauDeBord.MenuOptions<OptionTableauDeBord>
    {
        /// <summary>
        /// ChildContent is reassigned on every render, before base.BuildRenderTree uses it. When
        /// AfficherMenuDiagrammeCirculaire is false, the fragment renders nothing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            ChildContent = a =>
            {
                if (AfficherMenuDiagrammeCirculaire)
                {
                    a.OpenComponent<MudItem>(0);
                    a.AddComponentParameter(1, "Class", "option-diagramme defaut-background-hover");
                    a.AddAttribute(2, "ChildContent", (RenderFragment)(__builder2 =>
                    {
                        __builder2.OpenComponent<MudSwitch<bool>>(3);
                        __builder2.AddAttribute(4, "class", "pl-2");
                        __builder2.AddComponentParameter(5, "Color", Color.Primary);
                        // No two-way binding is used: the switch shows the new value only after
                        // OnChangeDiagrammeCirculaire has stored it in the option entry.
                        __builder2.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<bool>(this, async (bool b) => await OnChangeDiagrammeCirculaire(b)));
                        __builder2.AddComponentParameter(7, "Value", CurrentOptions.DiagrammeCirculaire);
                        __builder2.AddComponentParameter(8, "Label", Partage.Composants.PartageResources.DiagrammeCirculaire);
                        __builder2.CloseComponent();
                    }));
                    a.CloseComponent();
                }
            };
            base.BuildRenderTree(__builder);
        }
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; } = null!;
        [Parameter]
        public bool AfficherMenuDiagrammeCirculaire { get; set; }

        public OptionTableauDeBord CurrentOptions
        {
            get
            {
                // Looks up the entry whose NomOption matches. When none matches, every call
                // returns a new default OptionTableauDeBord.
                var options = Options.FirstOrDefault(o => o.NomOption == NomOption);
                return options ?? new OptionTableauDeBord();
            }
        }

        public async Task OnChangeDiagrammeCirculaire(bool value)
        {
            // Writes into the entry held in the Options list, which the parent dashboard passes to
            // every block. OnChange is awaited before the menu closes.
            CurrentOptions.DiagrammeCirculaire = value;
            await OnChange();
            await ComposantMenuOptions.CloseMenuAsync();
        }
    }
}
