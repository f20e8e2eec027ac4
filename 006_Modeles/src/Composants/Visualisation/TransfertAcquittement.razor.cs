/*
 * Shows a document's transfer and acknowledgement data in two expansion panels, or a Chargement
 * component while Document is null. The first panel nests the Transfert and Acquittement
 * components, which both receive the same Document. The second panel passes the acknowledgement
 * detail elements to ElementsAcquittement. The second panel's open state is stored in
 * detailsExpanded and kept in step through an Expanded/ExpandedChanged pair, so the user's choice
 * survives re-renders.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Module.Helios.Modeles;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace Module.Helios.Composants.Visualisation
{
    public class TransfertAcquittement : ComponentBase
    {
        #region Paramètres

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        [Parameter]
        public DocumentHelios Document { get; set; } = new();

        /// <summary>
        /// Starts true so the detail panel is open on first render; after that, only the panel's
        /// ExpandedChanged callback changes it.
        /// </summary>
        private bool detailsExpanded = true;

        #endregion Paramètres

        #region Méthodes

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Document defaults to a new instance, so this branch runs only when a parent
            // explicitly passes null.
            if (Document == null)
            {
                builder.OpenComponent<Chargement>(0);
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<MudGrid>(1);
            builder.AddComponentParameter(2, "Class", "grid-transfert-acquittement");
            builder.AddComponentParameter(3, "Spacing", 0);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(grille =>
            {
                grille.OpenComponent<MudItem>(0);
                grille.AddComponentParameter(1, "xs", 12);
                grille.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudExpansionPanels>(0);
                    // MultiExpansion lets both panels stay open together, so opening one does not
                    // close the other.
                    item.AddComponentParameter(1, "MultiExpansion", true);
                    item.AddComponentParameter(2, "Elevation", 0);
                    item.AddAttribute(3, "ChildContent", (RenderFragment)(panneaux =>
                    {
                        panneaux.OpenComponent<MudExpansionPanel>(0);
                        panneaux.AddComponentParameter(1, "Class", "panel-transfert");
                        panneaux.AddComponentParameter(2, "Text", "Transfert et Acquittement");
                        panneaux.AddAttribute(3, "ChildContent", (RenderFragment)(contenu =>
                        {
                            // Transfert renders nothing when Document.Transfert is null, and in
                            // that case this panel holds only the Acquittement output.
                            contenu.OpenComponent<Transfert>(0);
                            contenu.AddComponentParameter(1, "Document", Document);
                            contenu.CloseComponent();

                            contenu.OpenComponent<Acquittement>(2);
                            contenu.AddComponentParameter(3, "Document", Document);
                            contenu.AddComponentParameter(4, "AfficherTitre", true);
                            contenu.CloseComponent();
                        }));
                        panneaux.CloseComponent();

                        panneaux.OpenComponent<MudExpansionPanel>(4);
                        panneaux.AddComponentParameter(5, "Class", "panel-detail");
                        panneaux.AddComponentParameter(6, "Text", "Détail acquittement");
                        panneaux.AddComponentParameter(7, "Expanded", detailsExpanded);
                        // Creating the callback with this as receiver makes this component
                        // re-render after detailsExpanded changes, so the Expanded value sent on
                        // the next render matches what the user chose.
                        panneaux.AddComponentParameter(8, "ExpandedChanged", EventCallback.Factory.Create<bool>(this, valeur => detailsExpanded = valeur));
                        panneaux.AddAttribute(9, "ChildContent", (RenderFragment)(contenu =>
                        {
                            contenu.OpenComponent<ElementsAcquittement>(0);
                            // This line needs Document.Acquittement and its Details to be
                            // non-null, and Elements must be a List<ElementAcquittement> at
                            // runtime; any other collection type makes the explicit cast throw
                            // InvalidCastException during rendering.
                            contenu.AddComponentParameter(1, "Elements", (List<ElementAcquittement>)Document.Acquittement.Details.Elements);
                            contenu.CloseComponent();
                        }));
                        panneaux.CloseComponent();
                    }));
                    item.CloseComponent();
                }));
                grille.CloseComponent();
            }));
            builder.CloseComponent();
        }

        #endregion Méthodes
    }
}
