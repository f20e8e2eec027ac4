/*
 * Loads the services the signed-in user's organisation may create a step with for the chosen
 * nature and step type, drops the excluded ones, sorts them by label and fetches each one's user
 * count before display. A Syncfusion grid holds the selection, and the select and deselect
 * handlers copy its selected rows into a set and notify the parent. Tooltips and descriptions use
 * a user string that is fetched lazily for each service, falling back to the service label.
 */
using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Module.Parapheur.ClientApi;
using Module.Parapheur.Modeles;
using Partage.Composants;
using Partage.Composants.Helpers;
using Syncfusion.Blazor.Grids;

namespace Module.Parapheur.Preparer.Composants;
using Modeles = Module.Parapheur.Modeles;

public partial class ListeServices : ComponentBase
{
    [Parameter] public bool SelectionMultiple { get; set; } = true;
    [Parameter] public Nature NatureSelectionne { get; set; }
    [Parameter] public EventCallback OnSelectionChanged { get; set; }
    [Parameter] public List<int> ServicesExclus { get; set; } = new();
    [Parameter] public Circuit.TypeEtape TypeEtape { get; set; }
    [Inject] private ClientApi.Services ServicesClient { get; set; }
    [Inject] private ClientApi.Natures NaturesClient { get; set; }
    [Inject] private IConfiguration Configuration { get; set; }
    [Inject] private IState<AuthentificationState> AuthentificationState { get; set; }
    [Inject] private HttpClient HttpClient { get; set; }
    public SfGrid<Modeles.Service> DefaultGrid;
    public string ValeurRecherche { get; set; } = "";
    public List<Modeles.Service> Services { get; set; } = new();
    public HashSet<Service> ServicesSelectionnes { get; set; } = new();
    [Inject] private ResourcesHelper ResourcesHelper { get; set; }
    public bool Chargement { get; set; } = false;

    protected override async Task OnInitializedAsync()
    {
        // Chargement stays true through the whole load, including the per-service count requests.
        Chargement = true;
        // NatureSelectionne must be set before initialization because its Identifiant is read
        // here.
        Services = await ServicesClient.ChargerServicesUtilisateurDroitCreer(TypeEtape, NatureSelectionne.Identifiant,
            AuthentificationState.Value.Authentification.Organisation.Identifiant);
        if (Services.Any())
        {
            // For example, with ServicesExclus [3], the service whose Identifiant is 3 is removed
            // before sorting.
            Services = Services.Where(s => !ServicesExclus.Contains(s.Identifiant)).OrderBy(s => s.Libelle).ToList();

            foreach (var service in Services)
            {
                // Counts are requested one service at a time, each awaited in turn.
                await ObtenirNombreUtilisateurs(service);
            }
        }

        Chargement = false;
        await base.OnInitializedAsync();
    }

    private Task SearchKeyUp(string text)
    {
        return Tableau.SearchKeyUp(text, DefaultGrid);
    }

    private string ServiceToolTip(Service service)
    {
        if (!string.IsNullOrEmpty(service.ChaineUtilisateurs))
            return service.ChaineUtilisateurs;

        return $"Service : {service.Libelle}";
    }

    public string[] ChargerChaineDescription(Service service)
    {
        // Splits on "<br/>" and drops empty pieces, so "A<br/><br/>B" gives ["A","B"].
        if (!string.IsNullOrEmpty(service.ChaineUtilisateurs))
            return service.ChaineUtilisateurs.Split(new string[] { "<br/>" },
                StringSplitOptions.RemoveEmptyEntries);

        return new[] { $"Service : {service.Libelle}" };
    }

    public Task DeselectionChanged(RowDeselectEventArgs<Service> args)
    {
        // The set is rebuilt from the grid's current selection rather than edited, so it always
        // matches the grid.
        ServicesSelectionnes = new HashSet<Service>(DefaultGrid.SelectedRecords);
        return OnSelectionChanged.InvokeAsync();
    }

    public async Task ObtenirChaineDescription(Service service)
    {
        // An already loaded string skips the request, but an empty result is requested again on
        // the next call.
        if (!string.IsNullOrEmpty(service.ChaineUtilisateurs))
            return;

        service.ChaineUtilisateurs =
            await ServicesClient.ObtenirChaineDescription(service.Identifiant, NatureSelectionne.Identifiant,
                (int)TypeEtape);
    }

    public async Task ObtenirNombreUtilisateurs(Service service)
    {
        if (service == null)
        {
            return;
        }

        service.NombreUtilisateurs =
            await ServicesClient.ObtenirNombreUtilisateurs(service.Identifiant, NatureSelectionne.Identifiant,
                (int)TypeEtape);
    }

    public Task SelectionChanged(RowSelectEventArgs<Service> args)
    {
        ServicesSelectionnes = new HashSet<Service>(DefaultGrid.SelectedRecords);
        return OnSelectionChanged.InvokeAsync();
    }
}
