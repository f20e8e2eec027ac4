/*
 * Shows, adds and deletes the delegations of the signed-in user within their organisation, limited
 * to either permanent or temporary ones by the Permanente parameter. On initialisation it reads
 * the window size, then loads the list through the delegation client. Adding opens a dialog and
 * posts one entry per chosen nature; deleting asks for confirmation, then sends one request per
 * selected grid row. A viewport subscription, opened after the first render and closed on dispose,
 * keeps the small-screen flags up to date.
 */
using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Syncfusion.Blazor.Grids;
using System.Net.Http.Json;

namespace Module.Parapheur.Profil
{
    public partial class Delegations : ComponentBase, IBrowserViewportObserver, IAsyncDisposable
    {
        [Inject]
        private Partage.Helpers.Avatar Avatar { get; set; }
        [Inject]
        private Module.Parapheur.ClientApi.Utilisateurs UtilisateursClient { get; set; }
        [Inject]
        private Module.Parapheur.ClientApi.Delegation DelegationClient { get; set; }
        [Inject]
        public IBrowserViewportService BrowserViewportService { get; set; }
        [Inject]
        private Microsoft.Extensions.Configuration.IConfiguration Configuration { get; set; }
        [Inject]
        private ISnackbar Snackbar { get; set; }
        [Inject]
        private IDialogService DialogService { get; set; }
        [Inject]
        private HttpClient HttpClient { get; set; }
        [Inject]
        private IState<AuthentificationState> AuthentificationState { get; set; }
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// True only while the first load in OnInitializedAsync runs; later reloads leave it
        /// unchanged.
        /// </summary>
        public bool Chargement { get; set; }
        public List<Modeles.Delegation> Liste { get; set; }
        [Parameter]
        public bool Modification { get; set; } = true;
        [Parameter]
        public bool Permanente { get; set; }
        public string ValeurRecherche { get; set; }

        private SfGrid<Modeles.Delegation> defaultGrid;
        /// <summary>
        /// Count of selected grid rows, refreshed by OnSelectRow.
        /// </summary>
        private int selectedRows = 0;
        private RowDirection rowDirection;
        private bool isMdAndDown;
        /// <summary>
        /// Set during additions and deletions so the grid can show it is busy.
        /// </summary>
        private bool chargementTableau;

        [Inject]
        protected IJSRuntime JsRuntime { get; set; }

        private string StyleConteneurTableau
        {
            get
            {
                // The offset is 200px when Modification is true and 140px otherwise.
                return Modification ? "height: calc(100vh - 200px);" : "height: calc(100vh - 140px);";
            }
        }

        /// <summary>
        /// Queries by the current organisation and user identifiants; the Permanente flag is sent
        /// as "true" or "false", and the result replaces Liste.
        /// </summary>
        public async Task ChargerDelegations()
        {
            var listeNatures = await DelegationClient.ChargerDelegations(AuthentificationState.Value.Authentification.Organisation.Identifiant, AuthentificationState.Value.Authentification.Utilisateur.Identifiant, Permanente.ToString().ToLower());

            Liste = listeNatures;
            StateHasChanged();
        }

        /// <summary>
        /// Returns false with a warning when no grid row is selected; otherwise returns true only
        /// if the confirmation dialog was not cancelled.
        /// </summary>
        public async Task<bool> DemanderValidation(string titre, string question)
        {
            if (!defaultGrid.SelectedRecords.Any())
            {
                Snackbar.Add("Aucune délégation sélectionnée", Severity.Warning);
                return false;
            }
            else
            {
                var parameters = new DialogParameters();
                parameters.Add("ContentText", question);

                var result = await DialogService.Show<Partage.Composants.ConfirmationDialog>(titre, parameters).Result;

                return result.Canceled == false;
            }
        }

        protected override async Task OnInitializedAsync()
        {
            // The screen size is read before the first load so rowDirection and the dialog options
            // already match the device.
            isMdAndDown = Partage.Helpers.Ui.IsMdAndDown(await BrowserViewportService.GetCurrentBrowserWindowSizeAsync());
            rowDirection = isMdAndDown ? RowDirection.Vertical : RowDirection.Horizontal;

            Chargement = true;
            await ChargerDelegations();
            Chargement = false;

            await JsRuntime.InvokeVoidAsync("setAccessibilityTabs");

            await base.OnInitializedAsync();
        }

        private async Task Ajouter()
        {
            var options = new DialogOptions()
            {
                MaxWidth = isMdAndDown ? MaxWidth.False : MaxWidth.Medium,
                BackdropClick = false,
                FullWidth = isMdAndDown,
                FullScreen = isMdAndDown,
            };

            var parameters = new DialogParameters();
            parameters.Add("Permanente", Permanente);    
            var result = await DialogService.Show<DialogDelegation>("Ajouter une délégation", parameters, options).Result;

            dynamic resultat = result.Data;

            // A null Data means the dialog closed without a result, so nothing is sent.
            if (resultat == null) { return; }

            try
            {
                chargementTableau = true;
                StateHasChanged();
                var listeAjoutDelegation = new List<object>();

                Modeles.Delegation delegation = resultat.Delegation;

                // Builds one entry per selected nature, all sharing the dates, delegant, delegue
                // and read-only flag. Two natures give two entries that differ only in IdNature,
                // and Visibilite is always true.
                foreach (Modeles.DelegationNature nature in resultat.Droits)
                {
                    var ajoutDelegation =
                       new
                        {
                            delegation.DateDebut,
                            delegation.DateFin,
                            delegation.Delegant,
                            delegation.Delegue,
                            delegation.LectureSeule,
                            Visibilite = true,
                            IdNature = (int)nature.IdentifiantNature
                        };
                    listeAjoutDelegation.Add(ajoutDelegation);
                }

                // The permanent/temporary flag and the organisation go in the query string, and
                // the list of entries is the JSON body.
                var resultatAjout = await HttpClient.PostAsJsonAsync($"ParapheurDelegation/AjouterDelegation?permanente={Permanente.ToString().ToLower()}&idOrg={AuthentificationState.Value.Authentification.Organisation.Identifiant}", listeAjoutDelegation);

                string reponseAjoutSuppression = await resultatAjout.Content.ReadAsStringAsync();

                // Success is the body text "true" after trimming and lowercasing, so " True" also
                // counts; any other text stops here and leaves the list as it was.
                if (reponseAjoutSuppression.ToLower().Trim() != "true")
                {
                    Snackbar.Add("Impossible d'ajouter la délégation", Severity.Error);
                    return;
                }

                // Adds a clone per nature with that nature's label; the reload just below then
                // replaces Liste with the server's data.
                foreach (Modeles.DelegationNature nature in resultat.Droits)
                {
                    var delegationAAjouter = delegation.Clone();
                    delegationAAjouter.LibelleNature = nature.LibelleNature;
                    Liste.Add(delegationAAjouter);
                }
                await ChargerDelegations();
            }
            finally
            {
                chargementTableau = false;
            }
        }

        private void OnSelectRow()
        {
            selectedRows = defaultGrid.SelectedRecords.Count;
        }

        /// <summary>
        /// Passes the search text to the shared table helper, which acts on this grid.
        /// </summary>
        private async Task SearchKeyUp(string text)
        {
            await Partage.Composants.Helpers.Tableau.SearchKeyUp(text, defaultGrid);
        }

        private async Task Supprimer()
        {
            // Returns early, before the busy flag is set, when nothing is selected or the user
            // cancels.
            var confirmation = await DemanderValidation("Suppression des délégations", ResourcesHelper.AdapterEtesVousSur(Resources.ConfirmationSuppressionDelegations));

            if (!confirmation) return;

            chargementTableau = true;
            StateHasChanged();

            var total = defaultGrid.SelectedRecords.Count;
            // Above this count the per-row success messages are replaced by one message before and
            // one after. For example, 25 selected rows give one info and one success message, and
            // 5 rows give five success messages.
            int maxAffichageSnackbar = 20;

            if (total > maxAffichageSnackbar)
            {
                Snackbar.Add("Suppression des délégations, veuillez patienter...", Severity.Info);
            }

            // Deletes the selected rows one at a time; the next request starts only after the
            // previous response has been read.
            foreach (var delegation in defaultGrid.SelectedRecords)
            {
                var reqSuppressionDelegation = await HttpClient.PutAsync($"ParapheurDelegation/SupprimerDelegation?idDelegation={delegation.Identifiant}", new StringContent(""));
                string reponseSuppressionDelegation = await reqSuppressionDelegation.Content.ReadAsStringAsync();

                // A failed row shows an error and stays in Liste, because continue skips the
                // removal below.
                if (reponseSuppressionDelegation.ToLower().Trim() != "true")
                {
                    Snackbar.Add($"Impossible de supprimer la délégation de {delegation.NomDelegue} à {delegation.NomDelegant} pour la nature {delegation.LibelleNature}", Severity.Error);
                    continue;
                }
                else
                {
                    if (total <= maxAffichageSnackbar)
                    {
                        Snackbar.Add($"Délégation de {delegation.NomDelegue} à {delegation.NomDelegant} pour la nature {delegation.LibelleNature} supprimée", Severity.Success);
                    }
                }

                Liste.Remove(delegation);
            }

            if (total > maxAffichageSnackbar)
            {
                Snackbar.Add($"Suppression des délégations effectuée", Severity.Success);
            }

            defaultGrid.Refresh();

            chargementTableau = false;

            // Hands the grid a new list instance that holds the remaining items.
            Liste = new List<Modeles.Delegation>(Liste);
            StateHasChanged();
        }

        private int ObtenirRowHeight()
        {
            // Returns -1 on medium and smaller screens and 55 on larger ones.
            return isMdAndDown ? -1 : 55;
        }

        private string DelegantAlt(string nom)
        {
            // Fills the resource template with the delegant's name to build the avatar's
            // alternative text.
            return string.Format(Resources.AltAvatarDelegant, nom);
        }

        private string DelegueAlt(string nom)
        {
            return string.Format(Resources.AltAvatarDelegue, nom);
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Subscribes only once; fireImmediately delivers the current size at once instead
                // of waiting for a resize.
                await BrowserViewportService.SubscribeAsync(this, fireImmediately: true);
            }
            await base.OnAfterRenderAsync(firstRender);
        }

        public async ValueTask DisposeAsync()
        {
            // Unsubscribes with this same instance, matching the subscription made after the first
            // render.
            await BrowserViewportService.UnsubscribeAsync(this);
        }

        /// <summary>
        /// Created once per component instance and identifies this observer's subscription.
        /// </summary>
        Guid IBrowserViewportObserver.Id { get; } = Guid.NewGuid();

        Task IBrowserViewportObserver.NotifyBrowserViewportChangeAsync(BrowserViewportEventArgs browserViewportEventArgs)
        {
            isMdAndDown = Ui.IsMdAndDown(browserViewportEventArgs.BrowserWindowSize);
            rowDirection = Ui.IsMdAndDown(browserViewportEventArgs.BrowserWindowSize) ? RowDirection.Vertical : RowDirection.Horizontal;
            // InvokeAsync runs the re-render on the component's renderer context, because the
            // notification can arrive outside it.
            return InvokeAsync(StateHasChanged);
        }

        private string LibelleTypeDelegation()
        {
            if (Permanente)
            {
                return "délégations permanentes";
            }

            return "délégations temporaires";
        }

        private string IdTableau()
        {
            // Gives "delegations-grid-permanentes" or "delegations-grid-temporaires", so each kind
            // of grid gets its own element id.
            return "delegations-grid-" + (Permanente ? "permanentes" : "temporaires");
        }

        private async Task SetAccessibilityTableau()
        {
            // Passes the grid id and the readable type label to the page's JavaScript function.
            await JsRuntime.InvokeVoidAsync("setAccessibilityTableau", IdTableau(), LibelleTypeDelegation());
        }
    }
}
