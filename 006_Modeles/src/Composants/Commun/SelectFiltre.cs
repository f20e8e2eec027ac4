/*
 * Drop-down that lets the user pick one of the strings in Filtres and reports the choice to the
 * parent through OnFiltre. The current choice lives in the private selection field. The select's
 * two-way Value binding updates it, and OnParametersSet seeds it with the first filter when
 * nothing is chosen yet. The parent is notified only when the user changes the value, not for that
 * initial default.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Helios.Composants.Pages;
using Module.Helios.Modeles;
using MudBlazor;
using Partage.Composants.Helpers;

namespace Module.Helios.Composants.Commun
{
    public class SelectFiltre : ComponentBase
    {
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }
        [Parameter] public List<string> Filtres { get; set; }
        [Parameter] public EventCallback<string> OnFiltre { get; set; }
        /// <summary>
        /// Label shown on the select; the LabelChanged binding writes any new label back into this
        /// field.
        /// </summary>
        private string libelle = "Filtre :";
        private string selection;
        /// <summary>
        /// Sends the selection field rather than the event's argument, since it is wired to
        /// SelectedValuesChanged and that callback's IEnumerable value is discarded.
        /// </summary>
        private async Task OnChangeProfil()
        {
            await OnFiltre.InvokeAsync(selection);
        }
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<MudItem>(0);
            __builder.AddComponentParameter(1, "Class", "container-select-filtrer");
            __builder.AddAttribute(2, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.OpenComponent<MudSelect<string>>(3);
                __builder2.AddComponentParameter(4, "FullWidth", false);
                __builder2.AddComponentParameter(5, "Class", "select-filtrer");
                __builder2.AddComponentParameter(6, "Margin", Margin.Dense);
                __builder2.AddComponentParameter(7, "DisableUnderLine", false);
                __builder2.AddComponentParameter(8, "SelectedValuesChanged", EventCallback.Factory.Create<IEnumerable<string>>(this, OnChangeProfil));
                __builder2.AddComponentParameter(9, "AnchorOrigin", Origin.BottomCenter);
                __builder2.AddComponentParameter(10, "Dense", true);
                __builder2.AddComponentParameter(11, "Label", libelle);
                __builder2.AddComponentParameter(12, "LabelChanged", EventCallback.Factory.Create<string>(this, __value => libelle = __value));
                __builder2.AddComponentParameter(13, "Value", selection);
                __builder2.AddComponentParameter(14, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => selection = __value));
                __builder2.AddAttribute(15, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    // Filtres is enumerated here and in OnParametersSet, so it must be non-null;
                    // an empty list renders a select with no items.
                    foreach (var item in Filtres)
                    {
                        __builder3.OpenComponent<MudSelectItem<string>>(16);
                        __builder3.AddComponentParameter(17, "Value", item);
                        __builder3.AddAttribute(18, "ChildContent", (RenderFragment)(__builder4 => __builder4.AddContent(19, item)));
                        __builder3.CloseComponent();
                    }
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }
        /// <summary>
        /// Defaulting happens only while selection is null or empty: with Filtres ["A","B"] the
        /// first call picks "A", and a later call with ["C"] keeps "A" even though it is no longer
        /// in the list.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (Filtres.Any() && string.IsNullOrEmpty(selection))
            {
                selection = Filtres.FirstOrDefault();
            }
            base.OnParametersSet();
        }
    }
}
