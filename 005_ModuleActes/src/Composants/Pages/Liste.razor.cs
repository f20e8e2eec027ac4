/*
 * Code-behind for a list of Dossier items that decides where an opened item is shown, based on the
 * device and on the state of the cascading parent page. On mobile the parent page displays it as a
 * message. Otherwise it may be loaded into the Creer form and the Visualisation panel. Both panel
 * fields are assigned from outside this class, and a null one stops loading early.
 */
using Humanizer;
using System.Net.Http;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Module.Actes.Modeles;

namespace Module.Actes.Composants.Pages
{
    public partial class ListeBase : Partage.Composants.Listes.ListeBase<Dossier>
    {
        #region Parametres

        /// <summary>
        /// Liste des actes
        /// </summary>
        [Parameter]
        public List<Dossier> Dossiers { get; set; }

        [Parameter]
        public EtatDossier Etat { get; set; }

        [Parameter]
        public List<Nomenclature.Modeles.Classification> MatieresEnfants { get; set; }

        [Parameter]
        public List<Nomenclature.Modeles.Classification> CategoriesMatieres { get; set; }

        [Parameter]
        public List<Nomenclature.Modeles.Classification> Natures { get; set; }
        #endregion

        #region Références 

        /// <summary>
        /// Nécessaire pour appeler MAJ
        /// </summary>
        [CascadingParameter]
        private PageBase Page { get; set; }

        /// <summary>
        /// Only used when the parent page is in the Creer state. If it is null then, opening stops
        /// before the visualisation panel too.
        /// </summary>
        public Preparer.Creer Creer;

        public Visualisation.Visualisation Visualisation;

        #endregion

        #region Injections

        /// <summary>
        /// Permet de traiter les requêtes REST
        /// </summary>
        [Inject] HttpClient HttpClient { get; set; }

        /// <summary>
        /// Snackbar
        /// </summary>
        [Inject] ISnackbar Snackbar { get; set; }

        /// <summary>
        /// BrowserService
        /// </summary>
        [Inject] Partage.Helpers.Services.BrowserService BrowserService { get; set; }

        /// <summary>
        /// Configuration
        /// </summary>
        [Inject] Microsoft.Extensions.Configuration.IConfiguration Configuration { get; set; }

        [Inject] Partage.Composants.Helpers.ResourcesHelper ResourcesHelper {  get; set; }
        #endregion

        #region Méthodes

        /// <summary>
        /// Tests the parent page's Etat, not this component's Etat parameter.
        /// </summary>
        public override async Task OuvrirVisualisation(Modeles.Dossier dossier)
        {
            if (Partage.Helpers.Ui.EstMobile())
            {
                await Page.AfficherMessage(dossier);

                return;
            }

            if (Page.Etat == Partage.Modeles.EtatDossier.Creer)
            {
                if (Creer is null)
                {
                    return;
                }

                // A null dossier is passed as identifier -1, and likewise for the parent
                // identifier below.
                await Creer.ChargerDossier(dossier?.Identifiant ?? -1);
            }

            if (Visualisation is null)
            {
                return;
            }

            // In the Creer state the panel only loads when it shows no dossier yet. So with a
            // dossier already displayed, only the form reloads; in any other state it always
            // reloads.
            if (Page.Etat != Partage.Modeles.EtatDossier.Creer || Visualisation.DossierCourant is null)
            {
                await Visualisation.ChargerDossier(dossier?.Identifiant ?? -1, dossier?.IdentifiantParent ?? -1);

            }
        }

        #endregion

    }
}
