/*
 * Code-behind for a Blazor component that shows, in a Syncfusion grid, the functions of the
 * signed-in user's organisation for the chosen nature and step type, and lets the user select
 * them. On initialisation it loads the list from the Fonction API client using the organisation
 * held in the Fluxor authentication state. Row select and deselect events copy the grid's current
 * selection into FonctionsSelectionnes and then notify the parent. User counts and descriptions
 * are fetched per function on demand and stored on the model object.
 */
using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Modeles = Module.Parapheur.Modeles;
using Module.Parapheur.ClientApi;
using Module.Parapheur.Modeles;
using MudBlazor;
using Partage.Composants.Helpers;
using Syncfusion.Blazor.Grids;

namespace Module.Parapheur.Preparer.Composants
{
    using Modeles = Module.Parapheur.Modeles;
    public partial class ListeFonctions : ComponentBase
    {
        [Inject]
        private Services ServicesClient { get; set; } = default!;

        [Inject]
        private ClientApi.Fonction FonctionClient { get; set; } = default!;

        [Inject]
        private IConfiguration Configuration { get; set; } = default!;

        [Inject]
        private IState<AuthentificationState> AuthentificationState { get; set; } = default!;

        [Inject]
        private HttpClient HttpClient { get; set; } = default!;

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; } = default!;

        public List<Modeles.Fonction> Fonctions { get; set; } = new();

        public bool Chargement { get; set; }

        [Parameter]
        public List<int> FonctionsExclus { get; set; } = new();

        public HashSet<Modeles.Fonction> FonctionsSelectionnes { get; set; } = new();

        [Parameter]
        public Modeles.Nature NatureSelectionne { get; set; } = default!;

        [Parameter]
        public EventCallback OnSelectionChanged { get; set; }

        public SfGrid<Modeles.Fonction> DefaultGrid = default!;

        [Parameter]
        public bool SelectionMultiple { get; set; } = true;

        public string ValeurRecherche { get; set; } = "";

        [Parameter]
        public Modeles.Circuit.TypeEtape TypeEtape { get; set; }

        /// <summary>
        /// Builds the description lines: a loaded ChaineUtilisateurs is split on "&lt;br/&gt;" with
        /// empty pieces dropped, so "A&lt;br/&gt;B&lt;br/&gt;" gives ["A", "B"]. Without it, a
        /// single line with the label is returned.
        /// </summary>
        public string[] ChargerChaineDescription(Modeles.Fonction fonction)
        {
            if (!string.IsNullOrEmpty(fonction.ChaineUtilisateurs))
                return fonction.ChaineUtilisateurs.Split("<br/>", StringSplitOptions.RemoveEmptyEntries);

            return new[]
            {
                $"Fonction : {fonction.Libelle}"
            };
        }

        public async Task ObtenirNombreUtilisateurs(Modeles.Fonction fonction)
        {
            // Unlike the description, the count is not cached and is fetched again on every call.
            fonction.NombreUtilisateurs = await FonctionClient.ObtenirNombreUtilisateurs(fonction.Identifiant, NatureSelectionne.Identifiant, (int)TypeEtape);
        }

        public async Task ObtenirChaineDescription(Modeles.Fonction fonction)
        {
            // A non-empty string already stored on the function skips the call, so each function
            // is fetched only once.
            if (!string.IsNullOrEmpty(fonction.ChaineUtilisateurs))
                return;

            fonction.ChaineUtilisateurs = await FonctionClient.ObtenirChaineDescription(fonction.Identifiant, NatureSelectionne.Identifiant, (int)TypeEtape);
        }

        public Task DeselectionChanged(RowDeselectEventArgs<Modeles.Fonction> args)
        {
            // Takes the grid's whole selection rather than just the row in args, so the set
            // matches the grid in both single and multiple selection.
            FonctionsSelectionnes = DefaultGrid.SelectedRecords.ToHashSet();
            return OnSelectionChanged.InvokeAsync();
        }

        public Task SelectionChanged(RowSelectEventArgs<Modeles.Fonction> args)
        {
            FonctionsSelectionnes = DefaultGrid.SelectedRecords.ToHashSet();
            return OnSelectionChanged.InvokeAsync();
        }

        protected override async Task OnInitializedAsync()
        {
            // Stays true while the API call is awaited, so the view can show a loading state.
            Chargement = true;
            var authentification = AuthentificationState.Value.Authentification;

            Fonctions = await FonctionClient.ObtenirFonctionsDetailleesOrganisation(authentification.Organisation.Identifiant, NatureSelectionne.Identifiant, TypeEtape, false);                

            Chargement = false;

            await base.OnInitializedAsync();
        }

        private Task SearchKeyUp(string text)
        {
            // Hands the search text and this grid to the shared Tableau helper.
            return Tableau.SearchKeyUp(text, DefaultGrid);
        }
    }
}
