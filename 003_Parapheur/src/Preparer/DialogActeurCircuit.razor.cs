using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Partage.Helpers.Modeles;
using Partage.Helpers.Services;
using Module.Parapheur.Modeles;
using Module.Parapheur.Preparer.Composants;

namespace Module.Parapheur.Preparer
{
    public partial class DialogActeurCircuit : ComponentBase
    {
        #region Parameters
        /// <summary>
        /// Liste des acteurs déjà présents dans le circuit
        /// </summary>
        [Parameter]
        public List<Circuit> ActeursCircuit { get; set; }

        /// <summary>
        /// Nature sélectionnée, permet de filtrer la liste des destinataires par rapport à ce qui peut être utilisé pour cette nature.
        /// </summary>
        [Parameter]
        public Nature NatureSelectionne { get; set; }

        /// <summary>
        /// Identifiant du rédacteur du parapheur courant
        /// </summary>
        [Parameter]
        public int IdentifiantRedacteur { get; set; }

        /// <summary>
        /// Nom d'utilisateur du rédacteur du parapheur courant
        /// </summary>
        [Parameter]
        public string NomUtilisateurRedacteur { get; set; }

        /// <summary>
        /// Identifiant du référant du parapheur courant
        /// </summary>
        [Parameter]
        public int IdentifiantReferant { get; set; }

        /// <summary>
        /// Nom d'utilisateur du référant du parapheur courant
        /// </summary>
        [Parameter]
        public string NomUtilisateurReferant { get; set; }

        /// <summary>
        /// Section du circuit pour laquelle on affiche la sélection
        /// </summary>
        [Parameter]
        public int SectionSelectionnee { get; set; }

        /// <summary>
        /// Type d'étape pour laquelle on veut sélectionner un acteur
        /// </summary>
        [Parameter]
        public Circuit.TypeEtape TypeEtape { get; set; }
        #endregion
        #region CascadingParameter
        [CascadingParameter]
        private MudDialogInstance MudDialog { get; set; }
        #endregion
        #region Injection de dépendances
        /// <summary>
        /// Service injecté permettant d'ajouter du JavaScript.
        /// </summary>
        [Inject]
        private IJSRuntime JsRuntime { get; set; }

        /// <summary>
        /// Service injecté permettant d'afficher les pop-up de dialogue.
        /// </summary>
        [Inject]
        private IDialogService DialogService { get; set; }

        /// <summary>
        /// Injection du service de configuration
        /// </summary>
        [Inject]
        private Microsoft.Extensions.Configuration.IConfiguration Configuration { get; set; }

        [Inject]
        private IState<AuthentificationState> AuthentificationState { get; set; }

        /// <summary>
        /// Injection du service de client http.
        /// </summary>
        [Inject]
        private HttpClient HttpClient { get; set; }

        /// <summary>
        /// Service d'accès aux messages d'erreurs et libellés
        /// </summary>
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        [Inject]
        public BrowserService BrowserService { get; set; }
        #endregion
        #region Attributs
        /// <summary>
        /// Valider stays disabled until the active tab has at least one selected row. The submit
        /// paths for users, services and functions read the selection without checking whether it
        /// is empty.
        /// </summary>
        private bool isDisabledValider = true;
        /// <summary>
        /// Both flags start true, so the rédacteur and référent shortcuts stay disabled until
        /// OnInitializedAsync has checked the circuit.
        /// </summary>
        private bool desactiverRedacteur = true;
        private bool desactiverReferent = true;
        private string nomRedacteur = "Rédacteur";
        private string nomReferent = "Référent";
        #endregion
        #region Propriétés
        /// <summary>
        /// Booleen pour savoir si on est en attente du resultat de l'api
        /// </summary>
        public bool Chargement { get; set; } = true;
        #endregion

        /// <summary>
        /// If one selected service or function has more users than this, submitting asks for
        /// confirmation first.
        /// </summary>
        private const int nombreMaxutilisateur = 10;
        private ListeFonctions listeFonctions;
        private ListeServices listeServices;
        private ListeUtilisateurs listeUtilisateurs;
        private MudTabs tabs;

        protected override async Task OnInitializedAsync()
        {
            nomRedacteur = "Rédacteur : " + NomUtilisateurRedacteur;
            nomReferent = "Référent : " + NomUtilisateurReferant;
            // Matching uses Identifiant alone, whatever the Destinataire category. Any circuit
            // entry that shares the rédacteur's identifier therefore disables the shortcut, so the
            // rédacteur cannot be added twice.
            desactiverRedacteur = ActeursCircuit.Find(a => a.Identifiant == IdentifiantRedacteur) != null;
            desactiverReferent = ActeursCircuit.Find(a => a.Identifiant == IdentifiantReferant) != null;

            Chargement = false;
            StateHasChanged();
            await base.OnInitializedAsync();
        }

        private void Cancel()
        {
            MudDialog.Cancel();
        }

        /// <summary>
        /// Crée la liste des acteurs du circuit pour les fonctions
        /// </summary>
        private async Task CircuitFonctionsAsync()
        {
            // The counts are sorted descending so First() is the largest group. For selected
            // counts 3, 12 and 7 it gives 12, which exceeds 10 and triggers the confirmation.
            // First() requires at least one selected record.
            var nbUtilisateur = listeFonctions.DefaultGrid.SelectedRecords.Select(f => f.NombreUtilisateurs).ToList().Select(nb => nb).OrderByDescending(nb => nb).ToList();
            if (nbUtilisateur.First() > nombreMaxutilisateur)
            {
                DialogParameters parameters = new() {
                    { "ContentText", string.Format(Resources.QuestionNombreUtilisateur, TypeEtape.ToString().ToLower(), nbUtilisateur.First()) }
                };
                var dialog = await DialogService.Show<ConfirmationDialog>(string.Format(Resources.TitreConfirmationSelection), parameters).Result;
                // Cancelling the confirmation leaves the dialog open with the selection unchanged.
                if (dialog.Canceled)
                {
                    return;
                }
            }
            // One circuit step is built per selected function, and every step gets the requested
            // step type.
            var circuit = listeFonctions.DefaultGrid.SelectedRecords.Select(f => new Circuit()
            {
                Destinataire = Circuit.CategorieDestinataire.Fonction,
                Type = TypeEtape,
                Identifiant = f.Identifiant,
                Libelle = f.Libelle,
                ChaineDescription = f.ChaineUtilisateurs,
                NombreUtilisateurs = f.NombreUtilisateurs
            }).ToList();
            MudDialog.Close(DialogResult.Ok(circuit));
        }

        /// <summary>
        /// Crée la liste des acteurs du circuit pour les sections hiérarchiques
        /// </summary>
        private void CircuitHierarchique()
        {
            // The hierarchical tab always closes with an empty list, so the caller receives Ok
            // with no actors.
            List<Circuit> circuit = new();
            MudDialog.Close(DialogResult.Ok(circuit));
        }

        /// <summary>
        /// Crée la liste des acteurs du circuit pour les services
        /// </summary>
        private async Task CircuitServicesAsync()
        {
            // The same rule as for functions applies: the largest selected service decides whether
            // confirmation is needed.
            var nbUtilisateur = listeServices.DefaultGrid.SelectedRecords.Select(s => s.NombreUtilisateurs).ToList().Select(nb => nb).OrderByDescending(nb => nb).ToList();
            if (nbUtilisateur.First() > nombreMaxutilisateur)
            {
                DialogParameters parameters = new() {
                    { "ContentText", string.Format(Resources.QuestionNombreUtilisateur, TypeEtape.ToString().ToLower(), nbUtilisateur.First()) }
                };
                var dialog = await DialogService.Show<ConfirmationDialog>(string.Format(Resources.TitreConfirmationSelection), parameters).Result;
                if (dialog.Canceled)
                {
                    return;
                }
            }
            var circuit = listeServices.DefaultGrid.SelectedRecords.Select(s => new Circuit()
            {
                Destinataire = Circuit.CategorieDestinataire.Service,
                Type = TypeEtape,
                Identifiant = s.Identifiant,
                Libelle = s.Libelle,
                ChaineDescription = s.ChaineUtilisateurs,
                NombreUtilisateurs = s.NombreUtilisateurs,
            }).ToList();
            MudDialog.Close(DialogResult.Ok(circuit));
        }

        /// <summary>
        /// Crée la liste des acteurs du circuit pour les utilisateurs
        /// </summary>
        private void CircuitUtilisateurs()
        {
            var circuit = listeUtilisateurs.TableauUtilisateurs.DefaultGrid.SelectedRecords.Select(u => new Circuit()
            {
                Destinataire = Circuit.CategorieDestinataire.Utilisateur,
                Type = TypeEtape,
                Identifiant = u.Identifiant,
                Libelle = u.NomUtilisateur,
                ChaineDescription = u.ChaineAssistantsDelegues,
            }).ToList();
            MudDialog.Close(DialogResult.Ok(circuit));
        }

        /// <summary>
        /// Crée la liste des acteurs du circuit pour le rédacteur
        /// </summary>
        private void AjoutRedacteur()
        {
            List<Circuit> circuit = new();
            // The rédacteur is looked up among all users loaded in the grid, not in the selection,
            // so he can be added without being selected.
            Utilisateur utilisateur = listeUtilisateurs.TableauUtilisateurs.Utilisateurs.ToList().Find(u => u.Identifiant == IdentifiantRedacteur);
            // If the rédacteur is not among the loaded users, the dialog closes as cancelled
            // instead of returning an empty list.
            if (utilisateur == null)
            {
                Cancel();
                return;
            }
            circuit.Add(new Circuit()
            {
                Destinataire = Circuit.CategorieDestinataire.Utilisateur,
                Type = TypeEtape,
                Identifiant = utilisateur.Identifiant,
                Libelle = utilisateur.NomUtilisateur,
                ChaineDescription = utilisateur.ChaineAssistantsDelegues,
            });
            MudDialog.Close(DialogResult.Ok(circuit));
        }

        /// <summary>
        /// Crée la liste des acteurs du circuit pour le référent
        /// </summary>
        private void AjoutReferent()
        {
            List<Circuit> circuit = new();
            // Same lookup as for the rédacteur, keyed on IdentifiantReferant.
            Utilisateur utilisateur = listeUtilisateurs.TableauUtilisateurs.Utilisateurs.ToList().Find(u => u.Identifiant == IdentifiantReferant);
            if (utilisateur == null)
            {
                Cancel();
                return;
            }
            circuit.Add(new Circuit()
            {
                Destinataire = Circuit.CategorieDestinataire.Utilisateur,
                Type = TypeEtape,
                Identifiant = utilisateur.Identifiant,
                Libelle = utilisateur.NomUtilisateur,
                ChaineDescription = utilisateur.ChaineAssistantsDelegues,
            });
            MudDialog.Close(DialogResult.Ok(circuit));
        }

        /// <summary>
        /// Récupère la liste des identifiants à exclure de la sélection par le destinataire spécifié.
        /// </summary>
        /// <param name="destinataire">le type de destinatire.</param>
        /// <returns>la liste des identifiants exclus de la sélection du destinataire.</returns>
        private List<int> Exclusions(Circuit.CategorieDestinataire destinataire)
        {
            return ActeursCircuit.Where(a => a.Destinataire == destinataire).Select(a => a.Identifiant).ToList();
        }

        /// <summary>
        /// Apelle en cas de changement d'onglet.
        /// </summary>
        /// <param name="index">l'index de l'onglet choisi.</param>
        private void OnChangePanel(int index)
        {
            // Tab indexes are 0 for users, 1 for services, 2 for functions and 3 for hierarchical,
            // matching SubmitAsync.
            SectionSelectionnee = index;

            // Switching tabs recomputes Valider from the new tab and clears the other grids, so
            // only one tab's selection can be submitted. Index 3 leaves Valider and the grids as
            // they were.
            if (index == 0)
            {
                OnSelectionChangedUtilisateurs();
                listeServices?.DefaultGrid?.ClearSelectionAsync();
                listeFonctions?.DefaultGrid?.ClearSelectionAsync();
            }

            if (index == 1)
            {
                OnSelectionChangedServices();
                listeUtilisateurs?.TableauUtilisateurs?.DefaultGrid?.ClearSelectionAsync();
                listeFonctions?.DefaultGrid?.ClearSelectionAsync();
            }

            if (index == 2)
            {
                OnSelectionChangedFonctions();
                listeUtilisateurs?.TableauUtilisateurs?.DefaultGrid?.ClearSelectionAsync();
                listeServices?.DefaultGrid?.ClearSelectionAsync();
            }
        }

        /// <summary>
        /// Appelée en cas de changement de sélection de la liste des fonctions
        /// </summary>
        private void OnSelectionChangedFonctions()
        {
            // Comparing with != true also covers a grid not yet rendered, where the
            // null-conditional chain yields null.
            isDisabledValider = listeFonctions?.DefaultGrid?.SelectedRecords?.Any() != true;
        }

        /// <summary>
        /// Appelée en cas de changement de sélection de la liste des services
        /// </summary>
        private void OnSelectionChangedServices()
        {
            isDisabledValider = listeServices?.DefaultGrid?.SelectedRecords?.Any() != true;
        }

        /// <summary>
        /// Appelée en cas de changement de sélection de la liste des utilisateurs
        /// </summary>
        private void OnSelectionChangedUtilisateurs()
        {
            isDisabledValider = listeUtilisateurs?.TableauUtilisateurs?.UtilisateursSelectionnes == null ||
                                listeUtilisateurs.TableauUtilisateurs.UtilisateursSelectionnes.Count < 1;
        }

        /// <summary>
        /// Soumet le résultat de sélection de la liste des acteurs sélectionnés de la grille
        /// </summary>
        private async Task SubmitAsync()
        {
            // The dispatch follows the tab shown at submit time, not SectionSelectionnee.
            if (tabs.ActivePanelIndex == 0)
            {
                CircuitUtilisateurs();
            }
            else if (tabs.ActivePanelIndex == 1)
            {
                await CircuitServicesAsync();
            }
            else if (tabs.ActivePanelIndex == 2)
            {
                await CircuitFonctionsAsync();
            }
            else if (tabs.ActivePanelIndex == 3)
            {
                CircuitHierarchique();
            }
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // This runs on the first render only, once the dialog element exists in the DOM.
                await JsRuntime.InvokeVoidAsync("setDialogAriaLabel", MudDialog.Id.ToString(), "Dialog " + MudDialog.Title);
            }
            // This runs after every render so the content height follows layout changes.
            await DialogHelper.SetHeightDialogContent(BrowserService, null, nombreMaxutilisateur);
            await base.OnAfterRenderAsync(firstRender);
        }
    }
}
