/*
 * Dialog that shows folders in the Visualisation component by installing it as the ChildContent of
 * the shared generic dialog before the base class renders. It forwards Etat and a two-way Dossiers
 * binding, and it closes through Cancel.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Helios.Modeles;
using Partage.Composants.Helpers;

namespace Module.Helios.Composants.Dialogs
{
    public partial class DialogVisualisation : Partage.Composants.Dialog.DialogVisualisation<Dossier>
    {
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // Reassigned on every render and before base.BuildRenderTree, so the base dialog
            // always renders this fragment as its content.
            ChildContent = ComposantVisualisation();
            base.BuildRenderTree(__builder);
        }
        private RenderFragment ComposantVisualisation() => __builder =>
        {
            __builder.OpenComponent<Module.Helios.Composants.Visualisation.Visualisation>(0);
            __builder.AddComponentParameter(1, "Etat", Etat);
            // The content's Close callback runs Cancel, so closing from inside the visualisation
            // cancels the dialog.
            __builder.AddComponentParameter(2, "Close", EventCallback.Factory.Create(this, Cancel));
            __builder.AddComponentParameter(3, "Dossiers", Dossiers);
            __builder.AddComponentParameter(4, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, __value => Dossiers = __value));
            // The Visualisation instance is stored in PageVisualisation once the component is
            // created.
            __builder.AddComponentReferenceCapture(5, __value => PageVisualisation = (Module.Helios.Composants.Visualisation.Visualisation)__value);
            __builder.CloseComponent();
        };
    }
}
