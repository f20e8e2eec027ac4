/*
 * Hosts the Visualisation component inside the generic Dossier dialog base. On each render it sets
 * the base's ChildContent to a fragment holding Visualisation, then lets the base draw the dialog
 * around it. Etat and Dossiers flow down to the inner component, a new list flows back through
 * DossiersChanged, and the inner Close runs Cancel.
 */
using Module.Facture.Modeles;
using Partage.Composants.Dialog;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Module.Facture.Composants.Visualisation
{
    public partial class DialogVisualisation : DialogVisualisation<Dossier>
    {
        [Inject] private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // ChildContent has to be assigned before the base render call, since the base reads it
            // while building the dialog.
            base.ChildContent = ComposantVisualisation();
            base.BuildRenderTree(__builder);
        }

        private RenderFragment ComposantVisualisation()
        {
            return __builder =>
            {

                __builder.OpenComponent(0, typeof(Composants.Visualisation.Visualisation));
                __builder.AddAttribute(1, "Etat", Etat);
                __builder.AddAttribute(2, "Close", EventCallback.Factory.Create(this, new Action(Cancel)));
                __builder.AddAttribute(3, "Dossiers", Dossiers);
                __builder.AddAttribute(4, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, (__value) => { Dossiers = __value; }));
                __builder.AddComponentReferenceCapture(5, (__value) => { PageVisualisation = (Composants.Visualisation.Visualisation)__value; });
                __builder.CloseComponent();

            };
        }

    }


}
