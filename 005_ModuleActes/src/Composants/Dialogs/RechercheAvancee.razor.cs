/*
 * Advanced-search dialog for acts. It loads the nature and matter classifications and the
 * organisation's services, then applies a saved search profile, or the current search when no
 * profile is selected. Applying a profile converts its stored search into a `Recherche`, maps its
 * nature and matter codes onto the loaded option objects, and replaces the edited search with a
 * clone. The `Selected*` properties connect the multi-selects to the lists of the edited search.
 * Choosing redactors opens a user-list dialog and caches display names in a static dictionary.
 */
#pragma warning disable S101
#pragma warning disable S6444
#pragma warning disable IDE0022
#pragma warning disable CS8618
#pragma warning disable MudBlazor036
#pragma warning disable S3267
using Authentification.Modeles;
using Authentification.Store;
using Blazored.SessionStorage;
using Fluxor;
using Humanizer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Module.Actes.ClientApi;
using Module.Actes.Helpers;
using Module.Actes.Modeles;
using Module.Actes.Nomenclature.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Dialog;
using Partage.Composants.Helpers;
using Partage.Composants.Modeles;
using Partage.Composants.RechercheAvancee;
using Partage.Helpers;
using Partage.Helpers.Modeles;

namespace Module.Actes.Composants.Dialogs
{
    public partial class RechercheAvancee : RechercheAvanceeBase<Recherche>
    {
        [Inject] private IState<AuthentificationState> AuthentificationState { get; set; }
        [Inject] private ISessionStorageService SessionStorage { get; set; }
        [Inject] private ClientApi.Utilisateur ClientUtilisateur { get; set; }
        [Inject] private Rechercher ClientRecherche { get; set; }
        [Inject] private ClientApi.Nomenclature ClientNomenclature { get; set; }
        [Inject] private Avatar Avatar { get; set; }
        [Inject] private ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// Declared `new`, so it hides the base member of the same name, and parameter binding
        /// targets this property.
        /// </summary>
        [Parameter] public new int Etat { get; set; }

        /// <summary>
        /// The helper class is fully qualified because, inside this class, `Etat` resolves to the
        /// int property above.
        /// </summary>
        private readonly Func<int, string> etatsDisplayConverter = (e) => Module.Actes.Helpers.Etat.ObtenirLibelle(e);
        /// <summary>
        /// A null service yields a null label instead of throwing.
        /// </summary>
        private readonly Func<Service, string> servicesDisplayConverter = (Service s) => s?.Libelle;

        private List<Classification> optionsNatures = new List<Classification>();
        private List<Classification> optionsMatieres = new List<Classification>();
        private List<Service> optionsServices = [];
        /// <summary>
        /// Static, so every instance of the dialog shares these names. Entries are only ever added,
        /// never removed.
        /// </summary>
        private static Dictionary<int, string> nomUtilisateurDictionnary = new();
        
        private IEnumerable<Classification> natures = new List<Classification>();
        private IEnumerable<Classification> matieres = new List<Classification>();
        
        /// <summary>
        /// Component references, used to clear the visible selections when another profile is
        /// applied.
        /// </summary>
        private MudSelect<Classification> composantNatures;
        private MudSelect<Classification> composantMatieres;
        
        private bool overlayActive;
        
        /// <summary>
        /// Typed view of the base `Recherche`. It is null if the base holds another `IRecherche`
        /// type. Setting it also triggers a re-render.
        /// </summary>
        public Recherche ModuleRecherche
        {
            get => Recherche as Recherche;
            set
            {
                Recherche = value;
                Actualiser();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            // The options must be loaded before `OnChangeProfil` runs, because it matches codes
            // against `optionsNatures` and `optionsMatieres`.
            var classifications = await ClientNomenclature.ChargerClassifications();
            optionsMatieres = ClassificationHelper.ChargerMatieres(classifications);
            optionsNatures = ClassificationHelper.ChargerNatures(classifications);
            optionsServices = await ClientRecherche.RechercheServices(AuthentificationState.Value.Authentification.Organisation.Identifiant);
   // Base initialisation runs after the options are loaded and before the profile is applied,
   // which reads `ProfilSelectionne` and `Recherche`.
   await base.OnInitializedAsync();
            // Sans profil correspondant, la recherche en cours tient lieu de profil
            await OnChangeProfil(ProfilSelectionne ?? new ProfilRecherche { Identifiant = Recherche.IdProfil, Recherche = Recherche });
        }

        /// <summary>
        /// Rebuilds the dialog state from a profile. It matches the profile's natures and matters
        /// by `Code` against the loaded options, so the selects hold the option instances
        /// themselves rather than deserialized copies.
        /// </summary>
        public override Task OnChangeProfil(ProfilRecherche profil)
        {
            composantNatures?.Clear();
            composantMatieres?.Clear();
            // Mutates the profile that was passed in. This also keeps `ConvertirRecherche` from
            // receiving null.
            if (profil.Recherche == null)
            {
                profil.Recherche = new Recherche();
            }

            Recherche recherche = ConvertirRecherche(profil.Recherche);

            var codesNature = recherche.Natures.Select(n => n.Code);
            var codesMatiere = recherche.Matieres.Select(n => n.Code);

            SelectedNatures = optionsNatures.Where(n => codesNature.Contains(n.Code));

            SelectedMatieres = optionsMatieres.Where(m => codesMatiere.Contains(m.Code));
            
            // When the profile already holds a `Recherche`, `ConvertirRecherche` returns that same
            // object, so cloning keeps dialog edits out of the profile.
            Recherche = recherche.Clone();

            // An `IdProfil` of 0 counts as unset and takes the profile's identifier.
            if (Recherche.IdProfil == 0)
            {
                Recherche.IdProfil = profil.Identifiant;
            }

            StateHasChanged();

            return base.OnChangeProfil(profil);
        }

        private async Task SelectionRedacteurs()
        {
            // When only the user's own acts are shown, the picker is skipped, but the dialog still
            // re-renders.
            if (!ModuleRecherche.AfficherUniquementMesActes)
            {
                ModuleRecherche.Redacteurs = await SelectionUtilisateurs(ModuleRecherche.Redacteurs);
            }

            StateHasChanged();
        }

        private async Task<List<int>> SelectionUtilisateurs(List<int> idsUtilisateurs)
        {
            // The load is started before the dialog opens and handed over unawaited, so it runs
            // while the dialog appears. Redactors are filtered by the labels of the selected
            // natures.
            var taskChargerUtilisateurs = ClientUtilisateur.ObtenirRedacteurs([.. ModuleRecherche.Natures.Select(n => n.Libelle)]);
            var options = new DialogOptions { MaxWidth = MaxWidth.ExtraLarge, FullWidth = true };
            var parameters = new DialogParameters<DialogListeUtilisateurs>
            {
                { x => x.SelectionMultiple, true },
                { x => x.UtilisateursExclus, idsUtilisateurs},
                { x => x.Services, ModuleRecherche.Services.Select(s => (int)s) },
                {x => x.TaskChargerUtilisateurs, taskChargerUtilisateurs }
            };

            // Awaiting `Result` waits until the dialog closes.
            var dialogue = await DialogService.Show<DialogListeUtilisateurs>(PartageResources.Redacteurs, parameters, options).Result;

            if (dialogue.Canceled)
            {
                // Cancelling keeps the previous selection unchanged.
                return idsUtilisateurs;
            }

            if (dialogue.Data is not HashSet<Partage.Helpers.Modeles.Utilisateur> result)
            {
                // Data of any other type clears the selection.
                return [];
            }

            foreach (var utilisateur in result)
            {
                // Only the first name seen for an id is kept; later changes to that user's name
                // are not picked up.
                if (!nomUtilisateurDictionnary.ContainsKey(utilisateur.Identifiant))
                {
                    nomUtilisateurDictionnary.Add(utilisateur.Identifiant, $"{utilisateur.Prenom} {utilisateur.Nom}");
                }
            }

            return [.. result.Select(u => u.Identifiant)];
        }

        private string ObtenirNomUtilisateur(int idUtilisateur)
        {
            if (nomUtilisateurDictionnary.ContainsKey(idUtilisateur))
            {
                return nomUtilisateurDictionnary[idUtilisateur];
            }

            // Ids never chosen through the dialog display as an empty name.
            return string.Empty;
        }

        public IEnumerable<Classification> SelectedNatures
        {
            get => natures;
            set
            {
                natures = value;
                ModuleRecherche.Natures = natures.ToList();
            }
        }

        public IEnumerable<int> SelectedEtats
        {
            // Exposed as a set for the multi-select; the setter copies the values back into a
            // list.
            get => ModuleRecherche.Etats.ToHashSet();
            set
            {
                ModuleRecherche.Etats = [.. value];
            }
        }

        public IEnumerable<Classification> SelectedMatieres
        {
            get => matieres;
            set
            {
                matieres = value;
                ModuleRecherche.Matieres = matieres.ToList();
            }
        }

        public IEnumerable<Service> SelectedServices
        {
            // Recomputed on every read by filtering the loaded services. Stored ids that match no
            // loaded service simply drop out.
            get => optionsServices.Where(s => ModuleRecherche.Services.Contains(s.Identifiant)).ToHashSet();
            set
            {
                List<long> idsServices = [.. value.Select(s => s.Identifiant)];
                if (idsServices.Any())
                {
                    ModuleRecherche.Services = idsServices;
                }
                else
                {
                    // An empty selection is stored as the single id -1 rather than an empty list.
                    // Because the getter filters loaded services, this reads back as no selection.
                    ModuleRecherche.Services = [-1];
                }
            }
        }

        public void Actualiser()
        {
            StateHasChanged();
        }

        /// <summary>
        /// Compares a stored profile search with the current one after converting it to a
        /// `Recherche`.
        /// </summary>
        protected override bool IsEqualsRecherche(dynamic dynProfilRecherche, IRecherche recherche) => ((Recherche)ConvertirRecherche(dynProfilRecherche)).Equals(recherche);

        protected override IRecherche ConvertirRecherche(dynamic recherche)
        {
            // A `Recherche` passes through unchanged. Anything else has its string form
            // deserialized as JSON into a new `Recherche`.
            var dynRecherche = recherche is Recherche ? recherche : JsonUtils.Deserialize<Recherche>(recherche.ToString());
            return dynRecherche;
        }
    }
}
