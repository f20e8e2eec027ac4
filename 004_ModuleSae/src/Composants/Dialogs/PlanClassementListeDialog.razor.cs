using Microsoft.AspNetCore.Components;
using Module.Sae.Composants.Administration.Modeles;
using Module.Sae.ClientApi;
using MudBlazor;
using Partage.Composants.Helpers;

namespace Module.Sae.Composants.Dialogs;

public partial class PlanClassementListeDialog
{
    private List<PlanClassementItemDto> ListePlanClassements { get; set; } = new();
    private bool chargement = true;
    [CascadingParameter]
    private MudDialogInstance MudDialog { get; set; }

    [Parameter]
    public string PlanClassementIdSelectionne { get; set; }

    [Inject]
    private ISnackbar Snackbar { get; set; }

    [Inject] 
    private ClientApi.Administration AdminApi { get; set; }
    private PlanClassementItemDto PlanClassementSelectionne { get; set; }
    
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }

    private void Submit()
    {
        MudDialog.Close(DialogResult.Ok(PlanClassementSelectionne));
    }

    private void Cancel() => MudDialog.Cancel();

    public string Search { get; set; }

    protected override async Task OnInitializedAsync()
    {
        ListePlanClassements = await AdminApi.ObtenirSparkArchivesPlanClassement();
        chargement = false;
        if (!string.IsNullOrEmpty(PlanClassementIdSelectionne) && ListePlanClassements != null)
        {
            PlanClassementSelectionne =
                ListePlanClassements.FirstOrDefault(p => p.ClassementId == PlanClassementIdSelectionne);
        }

        base.OnInitialized();
    }

    private bool FiltrePlanClassementLambda(PlanClassementItemDto plan)
    {
        if (string.IsNullOrEmpty(Search))
            return true;

        if (plan.Label.Contains(Search, StringComparison.CurrentCultureIgnoreCase) || plan.ClassementId.Contains(Search, StringComparison.CurrentCultureIgnoreCase))
            return true;

        return false;
    }

    protected async Task OnLigneSelectionne(PlanClassementItemDto ligne)
    {
        string erreurPlan = await AdminApi.VerifierPlanClassementValide(ligne.ClassementId);

        if (!string.IsNullOrEmpty(erreurPlan))
        {
            Snackbar.Add(erreurPlan, Severity.Error);
            return;
        }
        PlanClassementSelectionne = ligne;
        Submit();
    }
}
