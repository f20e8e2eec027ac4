/*
 * Builds the action area of a dossier view as a MudGrid of cards. The Informations card is always
 * shown. The PDF summary and tracking cards appear only when Etat is Historique or Suivi: the
 * summary card is also hidden in received-items mode, and the tracking card needs
 * VisualisationModel to carry a Suivi. Column widths are set once in OnInitialized from the
 * cascading dialog and the device type, then reused by every card. Each card's click is forwarded
 * unchanged to the matching callback parameter supplied by the parent.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Actes.Composants.Dialogs;
using Module.Actes.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;

namespace Module.Actes.Composants.Visualisation
{
    public class MenuActions : ComponentBase
    {
        /// <summary>
        /// Supplied by an enclosing DialogVisualisation when there is one; only its presence or
        /// absence is used, to choose the large-screen column width.
        /// </summary>
        [CascadingParameter]
        public DialogVisualisation DiaVisualisation { get; set; }

        [Inject] private ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// L'état du dossier concerné ainsi que le composant faisant la demande.
        /// </summary>
        [Parameter]
        public EtatDossier Etat { get; set; }

        /// <summary>
        /// Liste de dossiers permettant de savoir si l'appel au plugin vient du menu élements reçus par exemple.
        /// </summary>
        [Parameter]
        public List<Dossier> Dossiers { get; set; } = new();

        /// <summary>
        /// Regroupe toutes les informations permettant de visualiser les actions d'un dossier courant.
        /// </summary>
        [Parameter]
        public DocumentActes VisualisationModel { get; set; } = new();

        /// <summary>
        /// Permet de signaler au menu actions si l'appel se fait en tant que pièce jointe (car pas d 'affichage actions etc...).
        /// </summary>
        [Parameter]
        public bool EstMenuElementsRecus { get; set; }

        [Parameter] public EventCallback OnActionTermine { get; set; }

        [Parameter] public EventCallback OnClickInformations { get; set; }

        [Parameter] public EventCallback OnClickSuivi { get; set; }

        [Parameter] public EventCallback OnClickResumePDF { get; set; }

        /// <summary>
        /// Only compared with null to pick the CSS class of the grid; it is distinct from the
        /// cascading DiaVisualisation above.
        /// </summary>
        [Parameter] public Partage.Composants.Dialog.DialogVisualisation<Dossier> DialogVisualisation { get; set; }
        
        // Permet de modifier le Lg des lignes des records Informations, ResuméePDF et Suivi
        private int valeurLg = 12;
        /// <summary>
        /// Xs column span: 6 puts two cards per row on small screens, and it becomes 12 (one card
        /// per row) on tablets.
        /// </summary>
        private int valeurXs = 6;

        protected override void OnInitialized()
        {
            // On the 12-column grid, 6 gives two cards per row outside a dialog and 4 gives three
            // per row inside one. This is computed only at initialization, so a cascading value
            // that appears later does not change it.
            valeurLg = DiaVisualisation == null ? 6 : 4;

            if (Ui.EstTablette)
            {
                valeurXs = 12;
            }

            base.OnInitialized();
        }

        /// <summary>
        /// Returns the list-sized class when no DialogVisualisation parameter is given and the
        /// dialog-sized class otherwise; both keep the same top margin.
        /// </summary>
        private string GetClass()
        {
            if (DialogVisualisation == null)
            {
                return "mt-2 taille-menu-action-liste";
            }
            else
            { 
                return "mt-2 taille-menu-action";
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers stay constant per source position so Blazor can diff successive
            // renders; a new frame needs its own unused number rather than a renumbering of the
            // existing ones.
            builder.OpenComponent<MudGrid>(0);
            builder.AddComponentParameter(1, "Class", GetClass());
            builder.AddComponentParameter(2, "Spacing", 0);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<Actions.Informations>(4);
                contenu.AddComponentParameter(5, "EstMenuElementsRecus", EstMenuElementsRecus);
                contenu.AddComponentParameter(6, "Xs", valeurXs);
                contenu.AddComponentParameter(7, "Lg", valeurLg);
                contenu.AddComponentParameter(8, "Affichage", ModeAffichage.Carte);
                // The parent's callback is wrapped in one created on this component, so the click
                // still reaches the parent's handler and this component re-renders afterwards.
                contenu.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create(this, () => OnClickInformations.InvokeAsync()));
                contenu.CloseComponent();

                // The summary and tracking cards apply only to dossiers in the history or tracking
                // state; in any other state the grid holds the Informations card alone.
                if (Etat == EtatDossier.Historique || Etat == EtatDossier.Suivi)
                {
                    // Hidden in received-items mode, where the component is used for an
                    // attachment.
                    if (!EstMenuElementsRecus)
                    {
                        contenu.OpenComponent<Actions.TelechargementResumePdf>(10);
                        contenu.AddComponentParameter(11, "Xs", valeurXs);
                        contenu.AddComponentParameter(12, "Lg", valeurLg);
                        contenu.AddComponentParameter(13, "Affichage", ModeAffichage.Carte);
                        contenu.AddComponentParameter(14, "OnClick", EventCallback.Factory.Create(this, () => OnClickResumePDF.InvokeAsync()));
                        contenu.CloseComponent();
                    }

                    // Without Suivi data there is nothing to track, so the card is omitted even in
                    // the Historique or Suivi state.
                    if (VisualisationModel.Suivi != null)
                    {
                        contenu.OpenComponent<Actions.Suivi>(15);
                        contenu.AddComponentParameter(16, "Xs", valeurXs);
                        contenu.AddComponentParameter(17, "Lg", valeurLg);
                        contenu.AddComponentParameter(18, "Affichage", ModeAffichage.Carte);
                        contenu.AddComponentParameter(19, "OnClick", EventCallback.Factory.Create(this, () => OnClickSuivi.InvokeAsync()));
                        contenu.CloseComponent();
                    }
                }
            }));
            builder.CloseComponent();
        }
        
    }
}
