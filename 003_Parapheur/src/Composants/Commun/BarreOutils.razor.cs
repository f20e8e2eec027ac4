/*
 * Renders the tab's toolbar by building the Blazor render tree by hand. The parent page is
 * cascaded again around a shared generic toolbar, whose instance is stored back on the page, and
 * Etat decides which action components go inside it. Every action gets the current Dossiers list,
 * the toolbar's IsIcon flag and a completion callback. A changed list reported by an action
 * replaces this component's Dossiers, and a finished action refreshes the page. Page is
 * dereferenced throughout without null checks, so it has to be cascaded before rendering.
 */
using Module.Parapheur.Modeles;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Partage.Composants;
using Partage.Composants.BarreOutils;
using Syncfusion.Blazor.Grids;
using MudBlazor;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Partage.Composants.Helpers;

namespace Module.Parapheur.Composants.Commun
{
    using Dossier = Module.Parapheur.Modeles.Dossier;
    /// <summary>
    /// Barre d'outils de l'onglet
    /// </summary>
    public class BarreOutils : ComponentBase
    {
        /// <summary>
        /// Service de dialogue
        /// </summary>
        [Inject]
        private IDialogService DialogService { get; set; }

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// Page parente
        /// </summary>
        [CascadingParameter]
        public Pages.PageBase Page { get; set; }


        /// <summary>
        /// Type d'affichage de la page
        /// </summary>
        [Parameter]
        public EtatDossier Etat { get; set; }

        /// <summary>
        /// Notification du changement des dossiers liés à la barre d'outils.
        /// </summary>
        [Parameter]
        public EventCallback<List<Dossier>> DossiersChanged { get; set; }

        /// <summary>
        /// Liste des dossiers liés à la barre d'outils.
        /// </summary>
        [Parameter]
        public List<Dossier> Dossiers { get; set; }

        /// <summary>
        /// Action au clic sur le bouton Préparer
        /// </summary>
        private async Task OnClickPreparer()
        {
            // Passes null to the page's message display first, then forces a reload with true.
            await Page.AfficherMessage(null);
            await Page.Actualiser(true);
            // The grid refresh is only done in table mode; otherwise the reload alone is used.
            if (Page.ModeTableau)
            {
                Page.TableauDossiers.DefaultGrid.Refresh();
            }
        }

        /// <summary>
        /// Gestion quand une action se termine
        /// </summary>
        private async Task ActionTermine()
        {
            // Shared by every action added through AjouterAction, so any completed action ends
            // with the same forced page reload.
            await Page.Actualiser(true);
        }

        /// <summary>
        /// Renvoi true si l'action Refuser doit être affichée
        /// </summary>
        private bool AfficherRefuser()
        {
            // With no list bound, Refuser stays hidden in every state, including the two waiting
            // states.
            if (Dossiers == null)
            {
                return false;
            }
            else if(Etat == EtatDossier.EnAttenteVisa || Etat == EtatDossier.EnAttenteDeSignature)
            {
                return true;
            }
            else if(Etat == EtatDossier.Suivi)
            {
                // Afficher si l'utilisateur est assistant sur l'étape en cours de l'un des dossiers
                return Dossiers.Any(d => d.EtapeEnCours?.UtilisateurEstAssistant ?? false);
            }
            // Every other state, for example EnPreparation or Cloturer, never shows Refuser.
            return false;
        }

        /// <summary>
        /// Construction de l'affichage de la barre d'outils
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // IsFixed true makes descendants treat the page as a value that does not change, so
            // they are not re-notified through this cascade.
            builder.OpenComponent<CascadingValue<Pages.PageBase>>(0);
            builder.AddComponentParameter(1, "Value", Page);
            builder.AddComponentParameter(2, "IsFixed", true);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)ConstruireBarre);
            builder.CloseComponent();
        }

        /// <summary>
        /// Construction de la barre d'outils commune
        /// </summary>
        private void ConstruireBarre(RenderTreeBuilder builder)
        {
            builder.OpenComponent<BarreOutilsBase<Dossier>>(0);
            builder.AddComponentParameter(1, "ChildContent", (RenderFragment)ConstruireActions);
            // The captured toolbar instance is what ConstruireActions and AjouterAction read
            // IsIcon from, so they depend on this capture having run.
            builder.AddComponentReferenceCapture(2, valeur =>
            {
                Page.BarreOutilsBase = (BarreOutilsBase<Dossier>)valeur;
            });
            builder.CloseComponent();
        }

        /// <summary>
        /// Construction des actions selon l'état des dossiers
        /// </summary>
        private void ConstruireActions(RenderTreeBuilder builder)
        {
            if (Etat == EtatDossier.EnPreparation)
            {
                builder.OpenComponent<IconBouton>(0);
                builder.AddComponentParameter(1, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>");
                builder.AddComponentParameter(2, "Variant", Variant.Filled);
                builder.AddComponentParameter(3, "Color", Color.Primary);
                builder.AddComponentParameter(4, "Libelle", Resources.Preparer);
                builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create(this, OnClickPreparer));
                // IsIcon comes from the captured toolbar, so each button follows the toolbar's
                // display mode.
                builder.AddComponentParameter(6, "IsIcon", Page.BarreOutilsBase.IsIcon);
                builder.CloseComponent();
                // Sequences 7 to 18 are fixed per call site, so the diff can match each action
                // across re-renders even when Etat changes which ones appear.
                AjouterAction<Actions.Transmettre>(builder, 7);
                AjouterAction<Actions.Copier>(builder, 8);
                AjouterAction<Actions.Supprimer>(builder, 9);
            }
            if (Etat == EtatDossier.EnAttenteVisa)
            {
                AjouterAction<Actions.Viser>(builder, 10);
            }
            if (Etat == EtatDossier.EnAttenteDeSignature)
            {
                AjouterAction<Actions.Signer>(builder, 11);
            }
            // VisaIntermediaire follows Viser or Signer in both waiting states.
            if (Etat == EtatDossier.EnAttenteVisa || Etat == EtatDossier.EnAttenteDeSignature)
            {
                AjouterAction<Actions.VisaIntermediaire>(builder, 12);
            }
            if (Etat == EtatDossier.Suivi || Etat == EtatDossier.Cloturer)
            {
                // Exporter is the only action added without the Etat parameter.
                AjouterAction<Actions.Exporter>(builder, 13, false);
            }
            if (Etat == EtatDossier.Suivi)
            {
                AjouterAction<Actions.Cloturer>(builder, 14);
                AjouterAction<Actions.Interrompre>(builder, 15);
                AjouterAction<Actions.Relancer>(builder, 16);
                // Supprimer also appears under EnPreparation at sequence 9; the states are
                // exclusive, so only one of the two is ever rendered.
                AjouterAction<Actions.Supprimer>(builder, 17);
            }
            if (AfficherRefuser())
            {
                AjouterAction<Actions.Refuser>(builder, 18);
            }
            // MudHidden with MdAndDown hides its content at medium and smaller widths, so the
            // actions inside only show on larger screens.
            builder.OpenComponent<MudHidden>(19);
            builder.AddComponentParameter(20, "Breakpoint", Breakpoint.MdAndDown);
            builder.AddComponentParameter(21, "ChildContent", (RenderFragment)ConstruireActionsMasquables);
            builder.CloseComponent();
        }

        /// <summary>
        /// Construction des actions masquées sur les petits écrans
        /// </summary>
        private void ConstruireActionsMasquables(RenderTreeBuilder builder)
        {
            if (Etat == EtatDossier.EnAttenteVisa)
            {
                builder.OpenComponent<Actions.Recuperer>(0);
                builder.AddComponentParameter(1, "Etat", (int)Etat);
                builder.AddComponentParameter(2, "OnActionTermine", EventCallback.Factory.Create(this, async () =>
                {
                    // Unlike ActionTermine, Recuperer reloads the dossiers through ChargerDossiers
                    // and also receives the page directly.
                    await Page.ChargerDossiers();
                }));
                builder.AddComponentParameter(3, "Page", Page);
                builder.AddComponentParameter(4, "IsIcon", Page.BarreOutilsBase.IsIcon);
                builder.AddComponentParameter(5, "Dossiers", Dossiers);
                builder.AddComponentParameter(6, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, valeur =>
                {
                    // Only this component's Dossiers is replaced; that new list is what the next
                    // render passes to every action.
                    Dossiers = valeur;
                }));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Ajout d'une action liée aux dossiers de la barre d'outils
        /// </summary>
        private void AjouterAction<TAction>(RenderTreeBuilder builder, int sequence, bool avecEtat = true) where TAction : IComponent
        {
            // The region gives each call its own sequence space, so the inner numbers 0 to 5 can
            // repeat, for example under Transmettre at 7 and Copier at 8.
            builder.OpenRegion(sequence);
            builder.OpenComponent<TAction>(0);
            if (avecEtat)
            {
                // When avecEtat is false, no Etat parameter is set at all and sequence 1 is
                // skipped.
                builder.AddComponentParameter(1, "Etat", (int)Etat);
            }
            builder.AddComponentParameter(2, "OnActionTermine", EventCallback.Factory.Create(this, ActionTermine));
            builder.AddComponentParameter(3, "IsIcon", Page.BarreOutilsBase.IsIcon);
            // The same list instance is handed to every action in the toolbar.
            builder.AddComponentParameter(4, "Dossiers", Dossiers);
            builder.AddComponentParameter(5, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, valeur =>
            {
                Dossiers = valeur;
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
