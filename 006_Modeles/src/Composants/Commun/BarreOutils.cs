/*
 * Renders the action toolbar for a list of folders, picking which action buttons appear from the
 * Etat parameter. Preparation, visa, signature, and sent or received states each get their own
 * set; any other state renders an empty bar. The cascading PageBase is passed down again to the
 * buttons, and the shared toolbar instance is stored back on the page, so each button reads its
 * icon mode from Page.BarreOutilsBase.IsIcon. Buttons share the Dossiers list through two-way
 * bindings. When an action finishes, the page is refreshed through Page.Actualiser, or for the
 * import, reloaded through Page.ChargerDossiers.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Helios.Composants.Actions;
using Module.Helios.Composants.Pages;
using Module.Helios.Modeles;
using Module.Helios.Preparer.Actions;
using Partage.Composants.Helpers;

namespace Module.Helios.Composants.Commun
{
    public class BarreOutils : ComponentBase
    {
        [Inject]
        ResourcesHelper ResourcesHelper { get; set; }
        /// <summary>
        /// Page comes from an ancestor CascadingValue and is dereferenced on every render and in
        /// ActionTermine, so this toolbar must sit inside a component that cascades a PageBase.
        /// </summary>
        [CascadingParameter]
        private PageBase Page { get; set; }
        /// <summary>
        /// Folder list shared with the action buttons; each button's DossiersChanged callback
        /// replaces this property with the list it reports, until the parent supplies a value
        /// again.
        /// </summary>
        [Parameter] public List<Dossier> Dossiers { get; set; }
        /// <summary>
        /// Compared only with Preparer, Viser, Signer, Envoye and Recu below, so any other value
        /// leaves the toolbar with no buttons.
        /// </summary>
        [Parameter, EditorRequired] public EtatDossier Etat { get; set; }

        /// <summary>
        /// Completion handler for every action except the import; it awaits Page.Actualiser(true),
        /// so the button's callback completes only once that refresh task has finished.
        /// </summary>
        private async Task ActionTermine() => await Page.Actualiser(true);

        /// <summary>
        /// The integer given with each builder call is the sequence number Blazor's diff uses to
        /// match frames between renders; numbers rise in source order and stay fixed per call site,
        /// and any inserted call should keep that ordering.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // The page is cascaded again to everything inside the toolbar; IsFixed true means
            // descendants receive the value once and are not re-notified if the reference changes.
            __builder.OpenComponent<CascadingValue<PageBase>>(0);
            __builder.AddComponentParameter(1, "Value", Page);
            __builder.AddComponentParameter(2, "IsFixed", true);
            __builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(__builder2 =>
            {
                // The shared generic toolbar shell; the whole conditional button set below becomes
                // its ChildContent.
                __builder2.OpenComponent<Partage.Composants.BarreOutils.BarreOutilsBase<Dossier>>(4);
                __builder2.AddAttribute(5, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    // Preparation state: import, transmit, copy and delete, followed by the
                    // circuit viewer for the En_preparation Helios state.
                    if (Etat == EtatDossier.Preparer)
                    {
                        __builder3.OpenComponent<Importer>(6);
                        // Unlike the other buttons, the import reloads the list directly with
                        // Page.ChargerDossiers instead of going through ActionTermine.
                        __builder3.AddComponentParameter(7, "OnActionTermine", EventCallback.Factory.Create(this, Page.ChargerDossiers));
                        __builder3.AddComponentParameter(8, "IsIcon", Page.BarreOutilsBase.IsIcon);
                        __builder3.AddComponentParameter(9, "Dossiers", Dossiers);
                        // Two-way binding: when the button reports a changed list, this lambda
                        // stores it in Dossiers on this component.
                        __builder3.AddComponentParameter(10, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, __value => Dossiers = __value));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(11, "\r\n            ");
                        __builder3.OpenComponent<Transmettre>(12);
                        __builder3.AddComponentParameter(13, "OnActionTermine", EventCallback.Factory.Create(this, ActionTermine));
                        // Transmettre is told the Helios state is En_preparation, matching the
                        // circuit viewer in this same block.
                        __builder3.AddComponentParameter(14, "Etat", EtatHelios.En_preparation);
                        __builder3.AddComponentParameter(15, "IsIcon", Page.BarreOutilsBase.IsIcon);
                        __builder3.AddComponentParameter(16, "Dossiers", Dossiers);
                        __builder3.AddComponentParameter(17, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, __value => Dossiers = __value));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(18, "\r\n            ");
                        __builder3.OpenComponent<Copier>(19);
                        __builder3.AddComponentParameter(20, "OnActionTermine", EventCallback.Factory.Create(this, ActionTermine));
                        __builder3.AddComponentParameter(21, "IsIcon", Page.BarreOutilsBase.IsIcon);
                        __builder3.AddComponentParameter(22, "Dossiers", Dossiers);
                        __builder3.AddComponentParameter(23, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, __value => Dossiers = __value));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(24, "\r\n            ");
                        __builder3.OpenComponent<Supprimer>(25);
                        __builder3.AddComponentParameter(26, "OnActionTermine", EventCallback.Factory.Create(this, ActionTermine));
                        __builder3.AddComponentParameter(27, "IsIcon", Page.BarreOutilsBase.IsIcon);
                        __builder3.AddComponentParameter(28, "Dossiers", Dossiers);
                        __builder3.AddComponentParameter(29, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, __value => Dossiers = __value));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(30, "\r\n            ");
                        // The circuit viewer receives neither Dossiers nor a completion callback,
                        // only the Helios state and the icon mode.
                        __builder3.OpenComponent<VisionerCircuits>(31);
                        __builder3.AddComponentParameter(32, "EtatHelios", EtatHelios.En_preparation);
                        __builder3.AddComponentParameter(33, "IsIcon", Page.BarreOutilsBase.IsIcon);
                        __builder3.CloseComponent();
                    }
                    // Visa state: the Viser action and Refuser, with no circuit viewer.
                    if (Etat == EtatDossier.Viser)
                    {
                        __builder3.OpenComponent<Module.Helios.Viser.Actions.Viser>(34);
                        __builder3.AddComponentParameter(35, "OnActionTermine", EventCallback.Factory.Create(this, ActionTermine));
                        __builder3.AddComponentParameter(36, "IsIcon", Page.BarreOutilsBase.IsIcon);
                        __builder3.AddComponentParameter(37, "Dossiers", Dossiers);
                        __builder3.AddComponentParameter(38, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, __value => Dossiers = __value));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(39, "\r\n            ");
                        __builder3.OpenComponent<Refuser>(40);
                        __builder3.AddComponentParameter(41, "OnActionTermine", EventCallback.Factory.Create(this, ActionTermine));
                        __builder3.AddComponentParameter(42, "IsIcon", Page.BarreOutilsBase.IsIcon);
                        __builder3.AddComponentParameter(43, "Dossiers", Dossiers);
                        __builder3.AddComponentParameter(44, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, __value => Dossiers = __value));
                        __builder3.CloseComponent();
                    }
                    // Signature state: the Signer action, Refuser, and the circuit viewer, which
                    // here is given EtatHelios.Viser rather than En_preparation.
                    if (Etat == EtatDossier.Signer)
                    {
                        __builder3.OpenComponent<Module.Helios.Signer.Actions.Signer>(45);
                        __builder3.AddComponentParameter(46, "OnActionTermine", EventCallback.Factory.Create(this, ActionTermine));
                        __builder3.AddComponentParameter(47, "IsIcon", Page.BarreOutilsBase.IsIcon);
                        __builder3.AddComponentParameter(48, "Dossiers", Dossiers);
                        __builder3.AddComponentParameter(49, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, __value => Dossiers = __value));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(50, "\r\n            ");
                        __builder3.OpenComponent<Refuser>(51);
                        __builder3.AddComponentParameter(52, "OnActionTermine", EventCallback.Factory.Create(this, ActionTermine));
                        __builder3.AddComponentParameter(53, "IsIcon", Page.BarreOutilsBase.IsIcon);
                        __builder3.AddComponentParameter(54, "Dossiers", Dossiers);
                        __builder3.AddComponentParameter(55, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, __value => Dossiers = __value));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(56, "\r\n            ");
                        __builder3.OpenComponent<VisionerCircuits>(57);
                        __builder3.AddComponentParameter(58, "EtatHelios", EtatHelios.Viser);
                        __builder3.AddComponentParameter(59, "IsIcon", Page.BarreOutilsBase.IsIcon);
                        __builder3.CloseComponent();
                    }
                    // Sent and received folders share one block that only offers
                    // TelechargerSortie.
                    if (Etat == EtatDossier.Envoye || Etat == EtatDossier.Recu)
                    {
                        __builder3.OpenComponent<TelechargerSortie>(60);
                        __builder3.AddComponentParameter(61, "OnActionTermine", EventCallback.Factory.Create(this, ActionTermine));
                        __builder3.AddComponentParameter(62, "IsIcon", Page.BarreOutilsBase.IsIcon);
                        __builder3.AddComponentParameter(63, "Dossiers", Dossiers);
                        __builder3.AddComponentParameter(64, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, __value => Dossiers = __value));
                        __builder3.CloseComponent();
                    }
                }));
                // Once the toolbar component is created, its instance is stored in
                // Page.BarreOutilsBase; the buttons above read IsIcon through that same property,
                // so they follow whatever instance this capture last stored.
                __builder2.AddComponentReferenceCapture(65, __value => Page.BarreOutilsBase = (Partage.Composants.BarreOutils.BarreOutilsBase<Dossier>)__value);
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }
    }
}
