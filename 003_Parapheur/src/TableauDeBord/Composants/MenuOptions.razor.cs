/*
 * Dashboard options menu that adds up to two MudBlazor switches, one for the pie chart and one for
 * distinguishing delegations, each shown only when its parameter is true. Both switches read their
 * values from the option entry whose NomOption matches this menu's. A toggle goes through
 * ObtenirOuAjouterOptions, which stores that entry in Options if it is missing, then calls
 * OnChange and closes the menu. The extra content reaches the base component through ChildContent
 * before the base render.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Composants.TableauDeBord;
using Partage.Helpers;
using Module.Parapheur.TableauDeBord.Modeles;

namespace Module.Parapheur.TableauDeBord.Composants
{
    public class MenuOptions : Partage.Composants.TableauDeBord.MenuOptions<OptionTableauDeBord>
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Reassigned on every render before base.BuildRenderTree, so the base render receives
            // a fragment that reflects the current parameter values.
            ChildContent = a =>
            {
                if (AfficherMenuDiagrammeCirculaire)
                {
                    // Sequence numbers 0-9 here and 10-19 for the delegations switch are fixed
                    // constants, so the renderer can match each switch across renders whichever of
                    // them is shown.
                    a.OpenComponent<MudItem>(0);
                    a.AddComponentParameter(1, "Class", "defaut-background-hover");
                    a.AddAttribute(2, "ChildContent", (RenderFragment)((__builder2) =>
                    {
                        __builder2.OpenComponent<MudSwitch<bool>>(3);
                        __builder2.AddAttribute(4, "Class", "pl-2");
                        __builder2.AddAttribute(5, "Color", Color.Primary);
                        __builder2.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<bool>(this, async b => await OnChangeDiagrammeCirculaire(b)));
                        __builder2.AddAttribute(7, "Value", CurrentOptions.DiagrammeCirculaire);
                        __builder2.AddAttribute(8, "Label", PartageResources.DiagrammeCirculaire);
                        __builder2.AddAttribute(9, "title", PartageResources.DiagrammeCirculaire);
                        __builder2.CloseComponent();
                    }));
                    a.CloseComponent();
                }

                if (AfficherMenuDelegations)
                {
                    a.OpenComponent<MudItem>(10);
                    a.AddComponentParameter(11, "Class", "defaut-background-hover");
                    a.AddAttribute(12, "ChildContent", (RenderFragment)((__builder2) =>
                    {
                        __builder2.OpenComponent<MudSwitch<bool>>(13);
                        __builder2.AddAttribute(14, "Class", "pl-2");
                        __builder2.AddAttribute(15, "Color", Color.Primary);
                        __builder2.AddAttribute(16, "ValueChanged", EventCallback.Factory.Create<bool>(this, async b => await OnChangeDelegations(b)));
                        __builder2.AddAttribute(17, "Value", CurrentOptions.AfficherDelegations);
                        __builder2.AddAttribute(18, "Label", Resources.DistinguerDelegations);
                        __builder2.AddAttribute(19, "title", Resources.DistinguerDelegations);
                        __builder2.CloseComponent();
                    }));
                    a.CloseComponent();
                }
            };
            base.BuildRenderTree(__builder);
        }

        [Parameter]
        public bool AfficherMenuDelegations { get; set; }

        [Parameter]
        public bool AfficherMenuDiagrammeCirculaire { get; set; }

        /// <summary>
        /// Read-only lookup: when no entry matches, a default OptionTableauDeBord is returned but
        /// not added, so both switches show false until a toggle stores an entry. If names are
        /// duplicated, the first match wins.
        /// </summary>
        public OptionTableauDeBord CurrentOptions => Options.FirstOrDefault(o => o.NomOption == NomOption) ?? new OptionTableauDeBord();

        private async Task OnChangeDelegations(bool value)
        {
            // The flag is set before OnChange, so the reported change already carries the new
            // value; the menu is closed last.
            ObtenirOuAjouterOptions().AfficherDelegations = value;
            await OnChange();
            await ComposantMenuOptions.CloseMenuAsync();
        }

        public async Task OnChangeDiagrammeCirculaire(bool value)
        {
            ObtenirOuAjouterOptions().DiagrammeCirculaire = value;
            await OnChange();
            await ComposantMenuOptions.CloseMenuAsync();
        }

        private OptionTableauDeBord ObtenirOuAjouterOptions()
        {
            // Example: with Options empty and NomOption "x", a new entry named "x" is added and
            // returned, and later calls find it instead of adding another.
            var options = Options.FirstOrDefault(o => o.NomOption == NomOption);
            if (options == null)
            {
                options = new OptionTableauDeBord { NomOption = NomOption };
                Options.Add(options);
            }
            return options;
        }

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }
    }
}
