using Blazored.LocalStorage;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Partage.Composants.BarreOutils;
using Partage.Composants.Listes;
using Partage.Composants.Modeles;
using Partage.Composants.RechercheAvancee;
using Partage.Composants.Tableau;
using Partage.Helpers;
using Partage.Helpers.Modeles;

namespace Partage.Composants;

/// <summary>
/// Page d'une liste de dossiers : barre d'outils, tableau ou liste (mode retenu par page), recherche avancée,
/// profils de recherche et arrivée depuis le tableau de bord (états et période dans l'adresse).
/// </summary>
public partial class PageBase<TItem> : ComponentBase where TItem : class, IDossier
{
    [Inject] public IDialogService DialogService { get; set; }
    [Inject] public ISessionStorageService SessionStorage { get; set; }
    [Inject] public ISyncLocalStorageService LocalStorage { get; set; }
    [Inject] public NavigationManager Navigation { get; set; }
    [Inject] public ClientProfils ClientProfils { get; set; }

    [Parameter] public string Etats { get; set; }
    [Parameter] public string DateDebut { get; set; }
    [Parameter] public string DateFin { get; set; }
    [Parameter] public int IdentifiantDossier { get; set; }
    [Parameter] public string Recherche { get; set; }

    public virtual int Etat => 0;
    public int IdModule { get; set; }
    public List<TItem> Dossiers { get; set; } = new();
    protected List<TItem> tousLesDossiers = new();
    public bool ModeTableau { get; set; } = true;
    public bool Chargement { get; set; }
    public bool ChargerDossierInitialisation { get; set; } = true;
    public bool RechercheEffectuee { get; set; }

    /// <summary>
    /// Critères de la recherche avancée en cours, sérialisés puis relus par chaque module dans son modèle.
    /// </summary>
    public object RechercheAvanceeBase { get; set; } = new();

    public List<string> FiltreEtatsTextuels { get; set; } = new();
    public string FiltreNature { get; set; }
    [Parameter] public string NatureSuivi { get; set; }

    /// <summary>
    /// Nature de suivi venue de l'adresse (tableau de bord), appliquée au tableau.
    /// </summary>
    public string FiltreNatureSuivi { get; set; }

    public string NatureSuiviRecherches() => FiltreNatureSuivi?.Replace("%20", " ");

    public TableauDossiersBase<TItem> TableauDossiers { get; set; }
    public ListeBase<TItem> ListeBase { get; set; }
    public BarreOutilsBase<TItem> BarreOutilsBase { get; set; }

    public RenderFragment ComposantBarreOutils { get; set; }
    public RenderFragment ComposantTableau { get; set; }
    public RenderFragment ComposantListe { get; set; }

    /// <summary>
    /// Clé sous laquelle le mode tableau ou liste de la page est retenu.
    /// </summary>
    protected string cleModeTableau;

    /// <summary>
    /// Paramètres de route du dernier affichage : une autre adresse vers la même page recharge ses dossiers.
    /// </summary>
    private Dictionary<string, object> parametresRoute;
    private bool premierChargementFait;

    /// <summary>
    /// Only null, string, int, long and enum values are compared; fragments and objects are
    /// ignored. The first call never counts as a change. A change reloads only after the first
    /// load, so that load is not doubled.
    /// </summary>
    public override async Task SetParametersAsync(ParameterView parameters)
    {
        // Null values are kept, so a parameter going from a value to null counts as a change.
        var valeurs = parameters.ToDictionary().Where(p => p.Value is null or string or int or long or Enum).ToDictionary(p => p.Key, p => p.Value);
        bool changement = parametresRoute != null && (valeurs.Count != parametresRoute.Count
            || valeurs.Any(v => !parametresRoute.TryGetValue(v.Key, out object avant) || !Equals(avant, v.Value)));
        parametresRoute = valeurs;
        // Runs before Etats and NatureSuivi are read below, so their new values are already
        // assigned.
        await base.SetParametersAsync(parameters);
        if (changement && premierChargementFait)
        {
            // Unlike OnInitialized, an empty Etats clears the filter here. "A,,B" gives ["A",
            // "B"].
            FiltreEtatsTextuels = string.IsNullOrEmpty(Etats) ? new() : Etats.Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();
            FiltreNatureSuivi = string.IsNullOrEmpty(NatureSuivi) ? null : NatureSuivi;
            if (TableauDossiers?.DefaultGrid != null)
                await TableauDossiers.DefaultGrid.ClearFilteringAsync();
            await ChargerDossiers();
        }
    }

    protected override void OnInitialized()
    {
        // The mode stored for the page wins; otherwise a mobile starts in list mode.
        // cleModeTableau needs its value before this method runs.
        if (!string.IsNullOrEmpty(cleModeTableau) && LocalStorage.ContainKey(cleModeTableau))
            ModeTableau = LocalStorage.GetItem<bool>(cleModeTableau);
        else if (Ui.EstMobile())
            ModeTableau = false;

        // An empty Etats leaves the existing filter untouched.
        if (!string.IsNullOrEmpty(Etats))
            FiltreEtatsTextuels = Etats.Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();

        if (!string.IsNullOrEmpty(NatureSuivi))
            FiltreNatureSuivi = NatureSuivi;
    }

    /// <summary>
    /// Une page sans liste (seulement un tableau) reste en mode tableau.
    /// </summary>
    protected override void OnParametersSet()
    {
        if (ComposantListe == null && ComposantTableau != null)
            ModeTableau = true;
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Loading waits for the first render, so component references captured while rendering are
        // set. The flag is raised only after that load, even when no load is requested.
        if (firstRender && ChargerDossierInitialisation)
            await ChargerDossiers();
        premierChargementFait |= firstRender;
    }

    public virtual Task ChargerDossiers() => Task.CompletedTask;

    /// <summary>
    /// Ouvre un dossier ; sans visualisation propre au module, ses informations.
    /// </summary>
    public virtual async Task AfficherMessage(TItem dossier)
    {
        if (dossier == null)
            return;
        var dialogue = await DialogService.ShowAsync<Dialog.DialogInformationsDossier>(dossier.Libelle,
            new DialogParameters { { nameof(Dialog.DialogInformationsDossier.Dossier), dossier } }, new DialogOptions { MaxWidth = MaxWidth.Small, FullWidth = true });
        await dialogue.Result;
    }

    public virtual IRecherche ConvertDynamicRecherche() => null;

    public virtual Task GestionProfilsPredefinis() => Task.CompletedTask;

    public virtual async Task<DialogResult> OuvrirDialogRechercheAvanceeModule(string titre, DialogParameters parametres, DialogOptions options)
    {
        var dialogue = await DialogService.ShowAsync<RechercheAvanceeBase<IRecherche>>(titre, parametres, options);
        return await dialogue.Result;
    }

    protected virtual string ConvertirEtatPourUrl(int etat) => etat.ToString();

    /// <summary>
    /// Any existing query string is dropped. ".../facture?x=1" with dossier 5 and state 12 gives
    /// ".../facture?dossier=5&amp;etat=12".
    /// </summary>
    protected virtual string ObtenirUrlDossierPourEtat(int identifiant, int etat) => $"{Navigation.Uri.Split('?')[0]}?dossier={identifiant}&etat={ConvertirEtatPourUrl(etat)}";

    /// <summary>
    /// Profils de recherche de la page, après que le module a synchronisé ses profils prédéfinis.
    /// </summary>
    public async Task<List<ProfilRecherche>> ChargerProfils()
    {
        // Predefined profiles are synchronised first, so the fetched list includes them.
        await GestionProfilsPredefinis();
        return await ClientProfils.ChargerProfils(IdModule, Etat);
    }

    public async Task OuvrirRechercheAvancee()
    {
        DialogParameters parametres = new()
        {
            { "Recherche", ConvertDynamicRecherche()?.Clone() },
            { "Profils", await ChargerProfils() }
        };
        DialogOptions options = new() { MaxWidth = MaxWidth.Medium, FullWidth = true, BackdropClick = false, FullScreen = Ui.EstMobile() };
        DialogResult resultat = await OuvrirDialogRechercheAvanceeModule(PartageResources.RechercheAvancee, parametres, options);
        // Only a confirmed result carrying an IRecherche is applied. Cancelling, or any other
        // data, leaves the page's search as it was.
        if (resultat is { Canceled: false, Data: IRecherche recherche })
            await AppliquerRecherche(recherche);
    }

    public async Task AppliquerRecherche(object recherche)
    {
        RechercheAvanceeBase = recherche;
        RechercheEffectuee = true;
        await ChargerDossiers();
    }

    /// <summary>
    /// Période venue de l'adresse (tableau de bord) : elle devient la période de la date ; vrai si elle s'applique.
    /// </summary>
    public bool GestionParametresDate(RechercheConfigurationDate date)
    {
        // Returns false when there is no date or both bounds are empty. If only one bound is
        // given, the other keeps its previous value.
        if (date == null || (string.IsNullOrEmpty(DateDebut) && string.IsNullOrEmpty(DateFin)))
            return false;

        date.Code = CodeDate.Personnalisee;
        // An unparsable bound is left unchanged, yet the code stays Personnalisee and the method
        // still returns true.
        if (DateTime.TryParse(DateDebut, out DateTime debut))
            date.DateDebut = debut;
        if (DateTime.TryParse(DateFin, out DateTime fin))
            date.DateFin = fin.AddDays(1).AddSeconds(-1);
        return true;
    }

    /// <summary>
    /// Arrivée depuis le tableau de bord : la recherche restreinte devient la recherche avancée de la page.
    /// </summary>
    public Task GestionNavigationDepuisTableauDeBord(IRecherche recherche, bool rechercheDate)
    {
        if (rechercheDate && recherche != null)
        {
            RechercheAvanceeBase = recherche;
            RechercheEffectuee = true;
        }
        return Task.CompletedTask;
    }

    /// <summary>
    /// Decodes only "%20": "En%20cours" becomes "En cours".
    /// </summary>
    public List<string> EtatsRecherches() => FiltreEtatsTextuels.Select(e => e.Replace("%20", " ")).ToList();

    /// <summary>
    /// Fin d'un chargement : le tableau applique ses filtres (demandés, ou venus de l'adresse).
    /// </summary>
    public void OnChargerDossiers(bool appliquerFiltres = false)
    {
        Chargement = false;
        BarreOutilsBase?.Actualiser();
        TableauDossiers?.Rafraichir();
        // Filters run when asked or when states came from the address, and only in table mode with
        // a table present. The call is queued without being awaited.
        if ((appliquerFiltres || FiltreEtatsTextuels.Count > 0) && ModeTableau && TableauDossiers != null)
            _ = InvokeAsync(TableauDossiers.AppliquerLesFiltres);
        StateHasChanged();
    }

    public async Task Actualiser(bool forceChargement = false)
    {
        if (forceChargement)
        {
            await ChargerDossiers();
            return;
        }
        if (!ModeTableau && ListeBase?.ListeDossiers?.Liste != null)
            await ListeBase.ListeDossiers.Liste.Initialiser();
        TableauDossiers?.Rafraichir();
        StateHasChanged();
    }

    public void ActualiserDossierAffiche(int identifiant, TItem dossier)
    {
        // An unknown identifier replaces nothing but still re-renders.
        int index = Dossiers.FindIndex(d => d.Identifiant == identifiant);
        if (index >= 0)
            Dossiers[index] = dossier;
        StateHasChanged();
    }

    public void ActualiserDossiersAffiches(TItem dossier)
    {
        int index = Dossiers.FindIndex(d => d.Identifiant == dossier.Identifiant);
        if (index >= 0)
            Dossiers[index] = dossier;
        StateHasChanged();
    }

    /// <summary>
    /// Passe du tableau à la liste et inversement, et retient le choix.
    /// </summary>
    public async Task ChangerMode()
    {
        // The page renders the new mode and yields first, so the table or list component exists
        // before it is refreshed and filtered.
        ModeTableau = !ModeTableau;
        if (!string.IsNullOrEmpty(cleModeTableau))
            LocalStorage.SetItem(cleModeTableau, ModeTableau);
        StateHasChanged();
        await Task.Yield();
        await Actualiser();
        OnChargerDossiers(true);
    }
}
