/*
 * Renders the action bar for one Dossier as a MudGrid of four action components: form, history,
 * download and preview, each shown with icon and text. The form and history actions only forward
 * their clicks to the parent's OnClickFormulaire and OnClickHistorique callbacks. The download and
 * preview actions receive data taken from Dossier: a one-element list through
 * DossiersSelectionnes, and the form identifier.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Formulaire.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Composants.Dialog;

namespace Module.Formulaire.Composants.Visualisation
{
    public class MenuActions : ComponentBase
    {
        [Inject] private ResourcesHelper ResourcesHelper { get; set; }

        [Parameter]
        public Modeles.EtatDossier Etat { get; set; }

        [Parameter]
        public EventCallback OnActionTermine { get; set; }


        [Parameter]
        public EventCallback OnClickAction { get; set; }

        [Parameter]
        public EventCallback OnClickHistorique { get; set; }


        [Parameter]
        public EventCallback OnClickFormulaire { get; set; }

        [Parameter]
        public Dossier Dossier { get; set; }

        [Parameter]
        public DialogVisualisation<Dossier> DialogVisualisation { get; set; }
        [Parameter]
        public string IdIframe { get; set; }

        [Parameter]
        public bool DansMenuHistorique { get; set; }

        [Parameter]
        public string SelectedIdModele { get; set; }

        /// <summary>
        /// Builds a new list on every read: it holds only Dossier when one is set and is empty
        /// otherwise, so callers never receive null.
        /// </summary>
        public List<Modeles.Dossier> DossiersSelectionnes
        {
            get
            {
                if(Dossier != null)
                {
                    return new List<Modeles.Dossier>()
                {
                    Dossier
                };
                }
                return new();

            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddAttribute(1, "Class", "mt-2 taille-menu-action");
            builder.AddAttribute(2, "Spacing", 0);
            builder.AddAttribute(3, "Justify", Justify.FlexStart);
            // Sequence numbers run from 0 to 21 across the four components in this single
            // fragment, each used once, so the diff can tell the four children apart between
            // renders.
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(grille =>
            {
                grille.OpenComponent<Actions.Formulaire>(0);
                grille.AddAttribute(1, "Xs", 6);
                grille.AddAttribute(2, "Lg", 4);
                grille.AddAttribute(3, "Affichage", ModeAffichage.IconeEtTexte);
                // Passing this as receiver makes Blazor re-render this component after the parent
                // callback completes; if the parent bound no handler, InvokeAsync completes
                // without doing anything.
                grille.AddAttribute(4, "OnClick", EventCallback.Factory.Create(this, () => OnClickFormulaire.InvokeAsync()));
                grille.CloseComponent();

                grille.OpenComponent<Actions.Historique>(5);
                grille.AddAttribute(6, "Xs", 6);
                grille.AddAttribute(7, "Lg", 4);
                grille.AddAttribute(8, "Affichage", ModeAffichage.IconeEtTexte);
                grille.AddAttribute(9, "OnClick", EventCallback.Factory.Create(this, () => OnClickHistorique.InvokeAsync()));
                grille.CloseComponent();

                grille.OpenComponent<Actions.Telecharger>(10);
                grille.AddAttribute(11, "Xs", 6);
                grille.AddAttribute(12, "Lg", 4);
                grille.AddAttribute(13, "Affichage", ModeAffichage.IconeEtTexte);
                // The getter runs at each render, so Telecharger receives a fresh list that
                // reflects the current Dossier.
                grille.AddAttribute(14, "Dossiers", DossiersSelectionnes);
                grille.CloseComponent();

                grille.OpenComponent<Actions.Apercu>(15);
                grille.AddAttribute(16, "Xs", 6);
                grille.AddAttribute(17, "Lg", 4);
                grille.AddAttribute(18, "Affichage", ModeAffichage.IconeEtTexte);
                grille.AddAttribute(19, "IdIframe", IdIframe);
                // With no Dossier the null-conditional yields null and the identifier falls back
                // to 0, so Apercu is never handed a null value.
                grille.AddAttribute(20, "SelectedIdModele", Dossier?.IdentifiantFormulaire ?? 0);
                grille.AddAttribute(21, "DansMenuHistorique", DansMenuHistorique);
                grille.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
