/*
 * Shows one folder at a time from a list in a dialog, and lets the user step back and forth with
 * Precedent and Suivant. Index points into Dossiers. ChargerParapheur brings Index back into
 * range, sets DossierCourant, updates the title and has the child Visualisation reset and load
 * that folder. The navigation buttons stay disabled while it loads. Initialization waits until the
 * child reference is assigned, then puts Index on the current folder's position. SupprimerDossier
 * removes an entry from both the page list and the dialog list and steps Index back, so the next
 * Suivant lands on the item that followed.
 */
using Humanizer;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Module.Parapheur.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Partage.Helpers.Services;

namespace Module.Parapheur.Composants.Dossier
{
    public partial class DialogVisualisation : ComponentBase
    {
        #region Injections

        [Inject]
        private IJSRuntime JsRuntime { get; set; }

        [Inject]
        private BrowserService BrowserService { get; set; }

        [Inject]
        private ISnackbar Snackbar { get; set; }

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        #endregion Injections

        #region Paramètres

        [Parameter]
        public List<Modeles.Dossier> Dossiers { get; set; } = new();

        [Parameter]
        public Modeles.Dossier? DossierCourant { get; set; }

        [Parameter]
        public EventCallback<List<Modeles.Dossier>> DossiersChanged { get; set; }

        [Parameter]
        public EtatDossier Etat { get; set; }

        [Parameter]
        public PageBase<Modeles.Dossier> Page { get; set; }

        [Parameter]
        public string? Titre { get; set; } = null;

        #endregion Paramètres

        #region Variables

        /// <summary>
        /// Starts true so navigation stays blocked until a first folder has loaded.
        /// </summary>
        public bool DesactiverBoutons { get; set; } = true;

        [CascadingParameter]
        private MudDialogInstance MudDialog { get; set; }

        /// <summary>
        /// CSS variable name passed to BrowserService with the title and actions element ids after
        /// each render.
        /// </summary>
        private readonly string cssHeightContentMobile = "--height-dialog-content-mobile";
        public int Index { get; private set; }

        private Visualisation? pageVisualisation;

        #endregion Variables

        #region Fonctions

        public async Task ChargerParapheur()
        {
            // An out-of-range index goes back to the first folder. For example, with 3 folders, an
            // Index of 3 or -1 becomes 0.
            if (Index < 0 || Index >= Dossiers.Count)
            {
                Index = 0;
            }

            // The buttons are disabled and a render is forced before the awaits, so no second
            // navigation can start during the load.
            DesactiverBoutons = true;
            StateHasChanged();

            DossierCourant = Dossiers[Index];
            ChangerTitreDialog(DossierCourant.Libelle);

            if (pageVisualisation != null)
            {
                pageVisualisation.Reset();
                await pageVisualisation.ChargerParapheur(DossierCourant);
                ChangerTitreDialog(DossierCourant.Libelle);
            }

            DesactiverBoutons = false;
            StateHasChanged();
            pageVisualisation?.Rafraichir();
        }

        public bool DisablePrecedent()
        {
            // Off on the first folder, for example at Index 0 of any list.
            return DesactiverBoutons || !Dossiers.Any() || Index == 0;
        }

        public bool DisableSuivant()
        {
            // Off on the last folder, for example at Index 2 when there are 3 folders.
            return DesactiverBoutons || !Dossiers.Any() || Index == Dossiers.Count - 1;
        }

        public async Task<bool> Precedent()
        {
            if (!Dossiers.Any())
            {
                return false;
            }
            Index--;
            await ChargerParapheur();
            return true;
        }

        public async Task<bool> Suivant()
        {
            if (!Dossiers.Any())
            {
                return false;
            }
            Index++;
            await ChargerParapheur();
            return true;
        }

        public void SupprimerDossier(int idDossierASupprimer)
        {
            // The page list is searched by identifier, independently of Index.
            Modeles.Dossier? dossierCourant = Page.Dossiers.FirstOrDefault(d => d.Identifiant == idDossierASupprimer);
            if (dossierCourant != null)
            {
                Page.Dossiers.Remove(dossierCourant);
            }
            
            if (Dossiers == null)
            {
                return;
            }

            if (!Dossiers.Any())
            {
                return;
            }

            if (Index < 0)
            {
                return;
            }

            // Removes by position rather than by identifier, so Index must still point at the
            // deleted folder. For example, deleting at Index 2 leaves Index 1, and a following
            // Suivant loads the item that moved into position 2.
            Dossiers.RemoveAt(Index);
            Index--;
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            List<string> cssId = new List<string>() { "mud-dialog-title", "mud-dialog-actions"};
            await this.BrowserService.SetCssHeightVariable(this.cssHeightContentMobile, cssId);

            if (firstRender)
            {
                // Labels the dialog element for assistive technology once, using its id and title.
                await JsRuntime.InvokeVoidAsync("setDialogAriaLabel", MudDialog.Id.ToString(), "Dialog " + MudDialog.Title);
            }
            await base.OnAfterRenderAsync(firstRender);
        }

        protected override async Task OnInitializedAsync()
        {
            // The dialog's own title is used only when no Titre parameter was given.
            if(string.IsNullOrEmpty(Titre) && !String.IsNullOrEmpty(MudDialog.Title)){
                Titre = MudDialog.Title;
            }

            if(DossierCourant == null || DossierCourant.Identifiant == 0)
            {
                return;
            }

            // Polls every 50 ms until rendering has assigned the child Visualisation reference.
            while (pageVisualisation == null)
            {
                await Task.Delay(50);
            }    

            // FindIndex gives -1 when the current folder is not in Dossiers. A later
            // ChargerParapheur then resets Index to 0.
            Index = Dossiers.FindIndex(d => d.Identifiant == DossierCourant.Identifiant);
            
            if (pageVisualisation != null)
            {
                await pageVisualisation.ChargerParapheur(DossierCourant);
            }

            DesactiverBoutons = false;
            pageVisualisation?.Rafraichir();
            await base.OnInitializedAsync();
        }

        private void ChangerTitreDialog(string titre)
        {
            Titre = titre;
            MudDialog.StateHasChanged();
        }

        private void Close()
        {
            // Clears the selection flag on the folder shown by the child, then closes with a
            // cancel result.
            this.pageVisualisation.DossierCourant.Selectionne = false;
            MudDialog.Close(DialogResult.Cancel());
        }

        #endregion Fonctions
    }
}
