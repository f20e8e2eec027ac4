/*
 * Serves as the page base for the parapheur module, built on the shared generic page over Dossier.
 * On initialization it builds three render fragments: a toolbar, a table and a list. Each one
 * wraps its child in a fixed CascadingValue of this page and captures the child into BarreOutils,
 * TableauDossiers or ListeBase. ChargerDossiers copies the advanced search and applies
 * dashboard-navigation filters once. It then queries the search client for the current state and,
 * in its finally block, finishes the list or table view whichever path was taken. ModeTableau
 * decides, throughout, whether the table or the list is the active view.
 */
using Authentification.Store;
using Fluxor;
using Fluxor.Blazor.Web.Components;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Module.Parapheur.ClientApi;
using Module.Parapheur.Composants.Commun;
using Module.Parapheur.Composants.Dialog;
using Module.Parapheur.Composants.Dossier;
using Module.Parapheur.Composants.Tableaux;
using Module.Parapheur.Modeles;
using Newtonsoft.Json;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Composants.Listes;
using Partage.Composants.Tableau;
using Partage.Helpers;
using Partage.Helpers.Modeles;
using System.Net.Http;
using System.Net.Http.Json;

namespace Module.Parapheur.Composants.Pages
{
    using Dossier = Module.Parapheur.Modeles.Dossier;

    public class PageBase : Partage.Composants.PageBase<Dossier>
    {
        #region injection
        [Inject] private IState<AuthentificationState> AuthentificationState { get; set; } = null!;
        [Inject] ClientApi.Recherche RechercheClient { get; set; } = null!;
        [Inject] private ClientApi.Profil ClientProfil { get; set; } = null!;
        [Inject] HttpClient HttpClient { get; set; } = null!;
        [Inject] private ISnackbar Snackbar { get; set; } = null!;
        [Inject] ResourcesHelper ResourcesHelper { get; set; } = null!;
        #endregion
        #region Référence
        /// <summary>
        /// Assigned by the reference capture in RenderBarreOutils, so it stays null until the
        /// toolbar has rendered; ChargerDossiers checks for null before using it.
        /// </summary>
        public BarreOutils BarreOutils = null!;
        /// <summary>
        /// Once set to true, later calls to ChargerDossiers skip the dashboard filters, so
        /// Delegations and IdentifiantService are applied to the search only on the first load.
        /// </summary>
        private bool navigationDepuisTableauDeBordEffectue = false;

        #endregion
        #region Parameter
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter] public CodeDelegation Delegations { get; set; }
        [Parameter] public EtatDossier EtatEnum { get; set; }
        [Parameter] public int? IdentifiantNature { get; set; } = null;
        [Parameter] public int? IdentifiantService { get; set; } = null;
        #endregion
        /// <summary>
        /// Exposes EtatEnum as an int; GestionProfilsPredefinis and the history check in
        /// ChargerDossiers read it.
        /// </summary>
        public override int Etat => (int)EtatEnum;
        private int? identifiantNature = null;

        [Inject] public NavigationManager MyNavigationManager { get; set; } = null!;
        public override async Task AfficherMessage(Dossier dossier)
        {
            // A null dossier returns before any dialog opens and before the page refreshes.
            if (dossier == null) { return; }
            var options = new DialogOptions { FullScreen = false, MaxWidth = MaxWidth.Medium };

            // Phones and tablets that are not HD get a full-screen dialog; every other device
            // keeps the medium-width dialog.
            if (Partage.Helpers.Ui.EstMobileOuTablette() && !Partage.Helpers.Ui.EstTabletteHD())
            {
                options = new DialogOptions() { FullScreen = true };
            }

            List<Dossier> dossiers;

            // The dialog receives the folders of whichever view is active, along with the clicked
            // one as DossierCourant, so it can move between them.
            if (ModeTableau)
            {
                dossiers = await TableauDossiers.ObtenirDossiersAffiches();
            }
            else
            {
                dossiers = ListeBase.ListeDossiers.Liste.ObtenirDossiersAffiches();
            }

            var parameters = new DialogParameters
            {
                { "Dossiers", dossiers },
                { "DossierCourant" ,dossier},
                {"Etat",EtatEnum },
                {"Page",this},
                {"Titre" ,dossier.Libelle},
            };

            // Waits for the dialog to close, whatever its result, before refreshing the page.
            await DialogService.Show<DialogVisualisation>(string.Empty, parameters, options).Result;
            await Actualiser(true);
        }
        public override async Task ChargerDossiers()
        {
            try
            {
                // This early return still runs the finally block, so RechercheEffectuee is set and
                // OnChargerDossiers fires while Dossiers keeps its previous value.
                if (EtatEnum == EtatDossier.NonAttribuer)
                {
                    return;
                }
                Chargement = true;
                StateHasChanged();
                // The JSON round trip turns RechercheAvanceeBase into a typed Modeles.Recherche as
                // a new object, so the dashboard filters added below do not alter the base search.
                string serializeOptions = Newtonsoft.Json.JsonConvert.SerializeObject(RechercheAvanceeBase);
                var recherche = Newtonsoft.Json.JsonConvert.DeserializeObject<Modeles.Recherche>(serializeOptions);

                bool estAppele = false;

                // estAppele becomes true only on the first load, and only when a subclass's
                // NavigationDepuisTableauDeBord returns true.
                if (!navigationDepuisTableauDeBordEffectue && NavigationDepuisTableauDeBord())
                {
                    estAppele = true;

                    // Only a non-null, non-zero service id is added; an IdentifiantService of null
                    // or 0 leaves Services untouched.
                    if (IdentifiantService is int idService and not 0)
                    {
                        recherche.Services.Add(idService);
                    }
                    recherche.Delegations = Delegations;
                    navigationDepuisTableauDeBordEffectue = true;
                }

                if (estAppele)
                {
                    if (!ModeTableau)
                    {
                        // In list mode the list is flagged as a parameter-driven search before it
                        // is initialized below.
                        ListeBase.ListeDossiers.Liste.RechercheParParametre = true;
                    }
                    // The flag above is already set even when the toolbar is not yet captured, in
                    // which case the toolbar handling is skipped for good. IdentifiantService is
                    // cleared only after the toolbar has received it.
                    if (BarreOutils != null)
                    {
                        await GestionNavigationDepuisTableauDeBord(recherche, estAppele);
                        IdentifiantService = null;
                    }
                }

                // The search is sent with the state as an int, and a null reply becomes an empty
                // list.
                var listeDossiers = await RechercheClient.RechercherDossiers((int)EtatEnum, recherche);
                Dossiers = listeDossiers ?? new List<Modeles.Dossier>();

                if (!ModeTableau)
                {
                    await ListeBase.ListeDossiers.Liste.Initialiser();
                }
                return;
            }
            catch (HttpRequestException ex)
            {
                // An HTTP failure is shown in a snackbar. Dossiers keeps its old contents, and the
                // finally block still runs.
                Snackbar.Add(ex.Message, Severity.Error);
                return;
            }
            catch (Exception ex)
            {
                // Any other exception is only written to the console.
                Console.WriteLine(ex);
            }
            finally
            {
                // The finally block runs on every path: success, the NonAttribuer return, and both
                // catches.
                RechercheEffectuee = true;
                if (!ModeTableau && Dossiers != null && Dossiers.Any())
                {
                    // In list mode with at least one folder, the first folder is selected
                    // automatically.
                    await ListeBase.ListeDossiers.Liste.SelectionnerPremierDossier();
                }
                if (ModeTableau)
                {
                    foreach (var dossier in Dossiers)
                    {
                        // Rows whose Etat is 14 or 8 have their current step cleared before the
                        // table shows them.
                        if (dossier.Etat is 14 or 8)
                        {
                            dossier.EtapeEnCours = null;
                        }
                    }

                    // When Etat is 100, the table's empty text is replaced with the history
                    // message.
                    if (Etat == 100)
                    {
                        TableauDossiers.TexteTableauVide = PartageResources.MessageHistoriqueTableauVide;
                    }
                }

                OnChargerDossiers(true);
            }
        }
        protected override string ObtenirUrlDossierPourEtat(int identifiantDossier, int etat)
        {
            // For example, folder 42 in state EnAttenteVisa gives "parapheur/viser/dossier/42".
            var urlEtat = ConvertirEtatPourUrl(etat);
            return $"parapheur/{urlEtat}/dossier/{identifiantDossier}";
        }
        protected override string ConvertirEtatPourUrl(int etat)
        {
            // Every state without its own branch, including Suivi and NonAttribuer, maps to
            // "suivi".
            var url = "suivi";
            if (etat == (int)EtatDossier.EnAttenteDeSignature)
            {
                url = "signer";
            }
            else if (etat == (int)EtatDossier.EnPreparation)
            {
                url = "preparer";
            }
            else if (etat == (int)EtatDossier.EnAttenteVisa)
            {
                url = "viser";
            }
            else if (etat == (int)EtatDossier.Cloturer)
            {
                url = "historique";
            }
            return url;
        }
        /// <summary>
        /// A hook that returns false here. A subclass returns true to have ChargerDossiers apply
        /// Delegations and IdentifiantService on its first load.
        /// </summary>
        protected virtual bool NavigationDepuisTableauDeBord()
        {
            return false;
        }
        protected override void OnInitialized()
        {
            // The module id, the three fragments and cleModeTableau are all assigned before
            // base.OnInitialized runs, so they already exist when it executes.
            IdModule = global::Module.Parapheur.Parapheur.ObtenirIdentifiant();
            ComposantBarreOutils = RenderBarreOutils();
            ComposantTableau = RenderTableau();
            ComposantListe = RenderListe();

            // Each state gets its own key for table mode; any other state gets an empty string.
            var cleModeTableau = EtatEnum switch
            {
                EtatDossier.EnPreparation => "parapheurPreparerTableau",
                EtatDossier.EnAttenteVisa => "parapheurViserTableau",
                EtatDossier.EnAttenteDeSignature => "parapheurSignerTableau",
                EtatDossier.Suivi => "parapheurSuiviTableau",
                EtatDossier.Cloturer => "parapheurHistoriqueTableau",
                _ => string.Empty,
            };
            this.cleModeTableau = cleModeTableau;

            base.OnInitialized();
        }
        /// <summary>
        /// Signature and visa share the same full option set, Cloturer shows only completed steps,
        /// and Suivi shows EtatDossier instead of Delegation. Any other state gets default options.
        /// </summary>
        public OptionsListeDossiers ObtenirOptions(EtatDossier etat)
        {
            OptionsListeDossiers options;
            switch (etat)
            {
                case EtatDossier.EnAttenteDeSignature:
                    options = new OptionsListeDossiers() { EtapesRealisees = true, EtapeEnCours = true, EtapesSuivantes = true, Delegation = true, Pes = true };
                    break;
                case EtatDossier.EnAttenteVisa:
                    options = new OptionsListeDossiers() { EtapesRealisees = true, EtapeEnCours = true, EtapesSuivantes = true, Delegation = true, Pes = true };
                    break;
                case EtatDossier.Cloturer:
                    options = new OptionsListeDossiers() { EtapesRealisees = true };
                    break;
                case EtatDossier.Suivi:
                    options = new OptionsListeDossiers() { EtapesRealisees = true, EtapeEnCours = true, EtapesSuivantes = true, EtatDossier = true, Pes = true };
                    break;
                default:
                    options = new OptionsListeDossiers();
                    break;
            }

            return options;
        }
        public override async Task<DialogResult> OuvrirDialogRechercheAvanceeModule(string titre, DialogParameters parametres, DialogOptions options)
        {
            return await DialogService.Show<RechercheAvancee>(PartageResources.RechercheAvancee, parametres, options).Result;
        }
        public override IRecherche ConvertDynamicRecherche()
        {
            // Uses the same JSON round trip as ChargerDossiers, producing a new Modeles.Recherche
            // instead of returning the base object.
            var serializeOptions = Newtonsoft.Json.JsonConvert.SerializeObject(RechercheAvanceeBase);
            return Newtonsoft.Json.JsonConvert.DeserializeObject<Modeles.Recherche>(serializeOptions);
        }

        public void ActualiserDossier()
        {
            // Replaces Dossiers with a new list holding the same items, then re-renders the page.
            Dossiers = new List<Dossier>(Dossiers);
            this.StateHasChanged();
        }

        public override async Task GestionProfilsPredefinis()
        {
            // Passes the current state as an int to the profile client.
            await ClientProfil.GestionProfilsPredefinis(Etat);
        }
        private RenderFragment RenderBarreOutils()
        {
            // Wraps the toolbar in a CascadingValue of this page with IsFixed, so descendants
            // receive the page without change tracking. DossiersChanged writes the toolbar's list
            // back into Dossiers, which gives a two-way binding.
            return __builder =>
            {
                __builder.OpenComponent<CascadingValue<PageBase>>(0);
                __builder.AddComponentParameter(1, "Value", this);
                __builder.AddComponentParameter(2, "IsFixed", true);
                __builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<BarreOutils>(4);
                    __builder2.AddComponentParameter(5, "Etat", EtatEnum);
                    __builder2.AddComponentParameter(6, "Dossiers", Dossiers);
                    __builder2.AddComponentParameter(7, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, (List<Dossier> dossiers) => Dossiers = dossiers));
                    __builder2.AddComponentReferenceCapture(8, composant => BarreOutils = (BarreOutils)composant);
                    __builder2.CloseComponent();
                }));
                __builder.CloseComponent();
            };
        }
        private RenderFragment RenderTableau()
        {
            return __builder =>
            {
                __builder.OpenComponent<CascadingValue<PageBase>>(9);
                __builder.AddComponentParameter(10, "Value", this);
                __builder.AddComponentParameter(11, "IsFixed", true);
                __builder.AddComponentParameter(12, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<Tableaux.TableauDossiers<Dossier>>(13);
                    // A click in the table calls AfficherMessage with that row's folder; the
                    // captured component becomes TableauDossiers, which AfficherMessage and
                    // ChargerDossiers use in table mode.
                    __builder2.AddComponentParameter(14, "MessageClick", EventCallback.Factory.Create<Dossier>(this, async (Dossier d) => await AfficherMessage(d)));
                    __builder2.AddComponentReferenceCapture(15, composant => TableauDossiers = (Tableaux.TableauDossiers<Dossier>)composant);
                    __builder2.CloseComponent();
                }));
                __builder.CloseComponent();
            };
        }
        private RenderFragment RenderListe()
        {
            return __builder =>
            {
                __builder.OpenComponent<CascadingValue<PageBase>>(16);
                __builder.AddComponentParameter(17, "Value", this);
                __builder.AddComponentParameter(18, "IsFixed", true);
                __builder.AddComponentParameter(19, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<ListeBase>(20);
                    // Only the reference is captured here; ListeBase is then used for list
                    // initialization, first-folder selection and the dialog's folder list.
                    __builder2.AddComponentReferenceCapture(21, composant => ListeBase = (ListeBase)composant);
                    __builder2.CloseComponent();
                }));
                __builder.CloseComponent();
            };
        }
    }
}
