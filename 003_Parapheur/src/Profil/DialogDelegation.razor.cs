/*
 * Blazor dialog that builds a delegation from the signed-in user to one chosen delegate, ready for
 * the caller to save. On start it fills the delegation from the authentication state and reads the
 * window size to choose a full-screen or stacked layout, then keeps that choice current through
 * viewport notifications. Picking a delegate opens a user list, takes one user, and posts both
 * user ids to load the natures on which signing or approving ("viser") rights exist. Valider
 * checks the inputs, widens the dates to whole days and closes the dialog with the selected grid
 * rows and the delegation.
 */
#nullable enable
using Delegation = Module.Parapheur.Modeles.Delegation;
using System.Net.Http.Json;
using System.Text;
using System.Threading.Tasks;
using Authentification.Store;
using Fluxor;
using Humanizer;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Module.Parapheur.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Partage.Helpers.Modeles;
using Partage.Helpers.Services;
using static Partage.Composants.PartageResources;
using Syncfusion.Blazor.Grids;
using Module.Parapheur.ClientApi;
using Partage.Composants.Dialog;
using Microsoft.JSInterop;
using SpanJson;

namespace Module.Parapheur.Profil;

public partial class DialogDelegation : ComponentBase, IAsyncDisposable, IBrowserViewportObserver
{
    [Inject]
    public IBrowserViewportService BrowserViewportService { get; set; }
    [Inject]
    public BrowserService BrowserService { get; set; }
    [Parameter]
    public bool Permanente { get; set; }
    [CascadingParameter]
    private MudDialogInstance MudDialog { get; set; }
    /// <summary>
    /// Grid whose SelectedRecords Valider reads; it lists the natures loaded into liste.
    /// </summary>
    private SfGrid<DelegationNature> defaultGrid;
    private Delegation delegation;
    private int idAvatar;
    private bool chargement;
    private RowDirection rowDirection = RowDirection.Horizontal;
    /// <summary>
    /// Drives both the full-screen choice of the user selection dialog and rowDirection.
    /// </summary>
    private bool isMdAndDown = false;

    protected override void OnInitialized()
    {
        // Both dates start at the current moment, so the date-order check in Valider passes until
        // the user edits them; Permanente becomes LectureSeule.
        delegation = new()
        {
            NomDelegant = AuthentificationState.Value.Authentification.Utilisateur.ToString(),
            Delegant = (int)AuthentificationState.Value.Authentification.Utilisateur.Identifiant,
            LectureSeule = Permanente,
            DateDebut = DateTime.Now,
            DateFin = DateTime.Now
        };

        base.OnInitialized();
    }

    private void Cancel() => MudDialog.Cancel();

    private async Task ChargerNatureDroits()
    {
        chargement = true;
        var res = new List<DelegationNature>();
        var idTab = new List<long> { AuthentificationState.Value.Authentification.Utilisateur.Identifiant, delegation.Delegue };
        // JSON text built by hand: ids 12 and 34 give {idUsr:[ 12,34]}.
        string formJson = $"{{idUsr:[ {string.Join(',', idTab)}]}}";
        var content = new StringContent(formJson, Encoding.UTF8, "application/json");
        string url = $"ParapheurNatures/ObtenirNaturesDroits?idOrg={AuthentificationState.Value.Authentification.Organisation.Identifiant}";
        byte[] bytes = await (await HttpClient.PostAsync(url, content)).Content.ReadAsByteArrayAsync();
        // The response body is read as UTF-8 bytes and parsed with SpanJson into one DroitsNature
        // per nature.
        List<DroitsNature> droits = JsonSerializer.Generic.Utf8.Deserialize<List<DroitsNature>>(bytes);

        foreach (var d in droits)
        {
            var nature = new DelegationNature() { 
                IdentifiantNature = d.Nature.Identifiant, 
                LibelleNature = d.Nature.Libelle
            };
            foreach (var item in d.Droits)
            {
                // ToLower makes the match ignore case, so a right labelled "Signer" also sets
                // Signer; if a label repeats, the last value wins.
                if (item.Libelle.ToLower() == "signer")
                    nature.Signer = item.Valeur;
                if (item.Libelle.ToLower() == "viser")
                    nature.Viser = item.Valeur;
            }
            // Natures where neither right is granted are left out of the grid.
            if (nature.Signer || nature.Viser)
            {
                res.Add(nature);
            }
        }
        // The grid list is swapped whole once every nature is processed; chargement marks the load
        // for the markup.
        liste = res;
        chargement = false;
    }

    [Inject]
    public Utilisateurs UtilisateursClient { get; set; }

    private async Task SelectionUtilisateur()
    {
        var auth = AuthentificationState.Value.Authentification;
        // The task is started here and handed unawaited to the list dialog as its
        // TaskChargerUtilisateurs parameter; Permanente is passed through to the query.
        var request = UtilisateursClient.ObtenirUtilisateursDroitDelegation(auth.Organisation.Identifiant, auth.Utilisateur.Identifiant, Permanente);
        // On medium or smaller windows the list dialog takes the full screen with no width cap.
        var options = new DialogOptions() { MaxWidth = isMdAndDown ? MaxWidth.False : MaxWidth.Medium, BackdropClick = false, FullWidth = true, FullScreen = isMdAndDown };
        var dialogParameters = new DialogParameters { { nameof(DialogListeUtilisateurs.TaskChargerUtilisateurs), request } };
        var dialog = DialogService.Show<DialogListeUtilisateurs>(Resources.SelectionDelegue, dialogParameters, options);
        var res = await dialog.Result;
        if (res.Canceled)
            return;
        // Only the first user in the returned set is used; break stops after it.
        foreach (Utilisateur item in res.Data as HashSet<Utilisateur>)
        {
            delegation.Delegue = item.Identifiant;
            delegation.NomDelegue = item.ToString();
            idAvatar = item.Identifiant;
            break;
        }
        // Rights are reloaded for each newly chosen delegate, replacing the previous grid content.
        await ChargerNatureDroits();
    }



    private void Valider()
    {
        // Rejects missing dates, no delegate (0), no selected nature row, or an end before the
        // start.
        if (delegation.DateDebut == null || delegation.DateFin == null || delegation.Delegue == 0 || !defaultGrid.SelectedRecords.Any() || delegation.DateFin.Value < delegation.DateDebut.Value)
        {
            Snackbar.Add("Veuillez saisir tous les champs", Severity.Error);
            return;
        }
        // Start is moved to 00:00:00 and end to 23:59:59 of their days, so start and end on the
        // same day cover that whole day.
        delegation.DateDebut = new DateTime(delegation.DateDebut.Value.Year, delegation.DateDebut.Value.Month, delegation.DateDebut.Value.Day, 0, 0, 0);
        delegation.DateFin = new DateTime(delegation.DateFin.Value.Year, delegation.DateFin.Value.Month, delegation.DateFin.Value.Day, 23, 59, 59);
        // The caller receives an anonymous object with Droits (selected rows) and Delegation.
        var result = new { Droits = defaultGrid.SelectedRecords.ToList(), Delegation = delegation };
        MudDialog.Close(DialogResult.Ok(result));
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Dialog content height is reset after every render, not just the first.
        await DialogHelper.SetHeightDialogContent(BrowserService);
        if (firstRender)
        {
            // Subscribed once; DisposeAsync removes the subscription.
            await BrowserViewportService.SubscribeAsync(this, true);
            await JsRuntime.InvokeVoidAsync("setDialogAriaLabel", MudDialog.Id.ToString(), "Dialog " + MudDialog.Title);
        }
        await base.OnAfterRenderAsync(firstRender);
    }

    protected override async Task OnInitializedAsync()
    {
        // Size is read once here; later changes arrive through NotifyBrowserViewportChangeAsync.
        var size = await BrowserViewportService.GetCurrentBrowserWindowSizeAsync();
        isMdAndDown = Ui.IsMdAndDown(size);
        rowDirection = isMdAndDown ? RowDirection.Vertical : RowDirection.Horizontal;
        await base.OnInitializedAsync();
    }

    public async ValueTask DisposeAsync()
    {
        await BrowserViewportService.UnsubscribeAsync(this);
    }

    /// <summary>
    /// Fixed per instance so the viewport service can tell this observer apart.
    /// </summary>
    Guid IBrowserViewportObserver.Id { get; } = Guid.NewGuid();

    Task IBrowserViewportObserver.NotifyBrowserViewportChangeAsync(BrowserViewportEventArgs browserViewportEventArgs)
    {
        isMdAndDown = Ui.IsMdAndDown(browserViewportEventArgs.BrowserWindowSize);
        rowDirection = Ui.IsMdAndDown(browserViewportEventArgs.BrowserWindowSize) ? RowDirection.Vertical : RowDirection.Horizontal;
        // InvokeAsync runs StateHasChanged through the component's dispatcher so the new layout
        // renders.
        return InvokeAsync(StateHasChanged);
    }

    [Inject]
    private IJSRuntime JsRuntime { get; set; }
    [Inject]
    private Partage.Helpers.Avatar Avatar { get; set; }
    [Inject]
    private IConfiguration Configuration { get; set; }
    [Inject]
    private ISnackbar Snackbar { get; set; }
    [Inject]
    private HttpClient HttpClient { get; set; }
    [Inject]
    private IState<AuthentificationState> AuthentificationState { get; set; }
    [Inject]
    private IDialogService DialogService { get; set; }
    [Inject]
    private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper{ get; set; }



    private List<DelegationNature> liste;
    private string idTableau;

    /// <summary>
    /// Full screen gives "dialog-content-delegations delegations-mobile d-flex flex-column";
    /// otherwise the mobile class is omitted.
    /// </summary>
    private string DialogContentClass()
    {
        string res = "dialog-content-delegations";
        if (MudDialog.Options.FullScreen.GetValueOrDefault())
        {
            res += " delegations-mobile";
        }
        res += " d-flex flex-column";
        return res;
    }

    private async Task SetAccessibilityTableau()
    {
        // Passes the table id and the Delegation resource label to the page script.
        await JsRuntime.InvokeVoidAsync("setAccessibilityTableau", idTableau, Resources.Delegation);
    }
}
