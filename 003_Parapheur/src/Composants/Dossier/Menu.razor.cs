/*
 * Code-behind for a Blazor menu of actions on a folder (Dossier), driven by parameters and
 * callbacks from the parent component. At initialisation it picks grid widths based on whether a
 * cascaded DialogVisualisation is present and whether the UI is a tablet. Clicking an action first
 * signals the parent to close the menu, then runs the action. The intermediate visa cancellation
 * check combines the current step with the signed-in user from the Fluxor authentication state.
 */
using Blazored.LocalStorage;
using Blazored.SessionStorage;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Authentification.Store;
using Module.Parapheur.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using System.Reflection;

namespace Module.Parapheur.Composants.Dossier;

public partial class MenuActions : ComponentBase
{
    [Inject]
    private IState<AuthentificationState> AuthentificationState { get; set; }

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }

    [Parameter]
    public bool AfficherBoutonsMessage { get; set; }

    [Parameter]
    public bool EstObservateur { get; set; }

    [Parameter]
    public Apercu Apercu { get; set; }

    [Parameter]
    public object BadgeDataMessage { get; set; }

    [Parameter]
    public EventCallback Close { get; set; }

    [CascadingParameter]
    public DialogVisualisation DiaVisualisation { get; set; }

    [Parameter]
    public Modeles.Dossier DossierCourant { get; set; }

    [Parameter]
    public List<Modeles.Dossier> Dossiers { get; set; }

    [Parameter]
    public List<Modeles.Dossier> DossiersSelectionnes { get; set; }

    [Parameter]
    public EventCallback<List<Modeles.Dossier>> DossiersSelectionnesChanged { get; set; }

    [Parameter, EditorRequired]
    public EtatDossier Etat { get; set; }

    [Parameter]
    public List<ListItemModel<Fichier>> ListItemFichiers { get; set; }

    [Parameter]
    public EventCallback OnActionTermine { get; set; }

    [Parameter]
    public EventCallback OnActualiserDossier { get; set; }

    [Parameter]
    public EventCallback OnClickCircuits { get; set; }

    [Parameter]
    public EventCallback OnClickInformations { get; set; }

    [Parameter]
    public EventCallback OnClickMessage { get; set; }

    [Parameter]
    public EventCallback OnClickMotsClefs { get; set; }

    [Parameter]
    public EventCallback OnCloseMenu { get; set; }

    [Parameter]
    public EventCallback<Modeles.Dossier> OnSupprimerDossier { get; set; }

    [Parameter]
    public Modeles.Parapheur Parapheur { get; set; }

    public object SelectedValue = 1;

    /// <summary>
    /// Overwritten in OnInitialized: 6 outside a dialog, 4 inside one.
    /// </summary>
    private int valeurLg = 12;
    /// <summary>
    /// Stays 6 unless the UI is a tablet, where it becomes 12 so each item fills the row.
    /// </summary>
    private int valeurXs = 6;

    private string GetClass()
    {
        // The CSS size class depends only on whether the menu is rendered inside a cascaded
        // DialogVisualisation.
        return DiaVisualisation == null ? "mt-2 taille-menu-action-liste" : "mt-2 taille-menu-action";
    }

    protected override void OnInitialized()
    {
        valeurLg = DiaVisualisation == null ? 6 : 4;
        if (Ui.EstTablette)
        {
            valeurXs = 12;
        }
        base.OnInitialized();
    }

    /// <summary>
    /// Raises OnCloseMenu without awaiting it, then awaits the action run through Task.Run on the
    /// thread pool.
    /// </summary>
    protected async Task OnClickAction(Action action)
    {
        OnCloseMenu.InvokeAsync();
        await Task.Run(action);
    }

    private bool AfficherAnnulationVisaIndermediaire()
    {
        // The `== true` makes a null current step count as false. Otherwise the result is true
        // only for an intermediate visa whose issuer is the signed-in user, or one delegated on
        // the current folder's step.
        return Parapheur.EtapeEnCours?.EstVisaIntermediaire == true
            && (Parapheur.EtapeEnCours?.IdentifiantUtilisateurEmetteur == AuthentificationState.Value.Authentification.Utilisateur.Identifiant
                || DossierCourant.EtapeEnCours.EstDelegueSurVisaIntermediaire);
    }
    /// <summary>
    /// Public so a parent holding a reference to this component can force a re-render.
    /// </summary>
    public void Actualiser()
    {
        StateHasChanged();
    }
}
