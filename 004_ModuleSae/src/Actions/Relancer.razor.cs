using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace Module.Sae.Actions;

public class Relancer : BoutonAction<Modeles.Dossier>
{
    [Inject]
    private ClientApi.Suivi SuiviClient { get; set; } = default!;

    [Inject]
    private IDialogService DialogService { get; set; } = default!;

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = default!;

    [Parameter]
    public Composants.Pages.PageBase Page { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        base.BuildRenderTree(__builder);
    }

    protected override void OnInitialized()
    {
        Libelle = "Relancer";
        Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17.65 6.35C16.2 4.9 14.21 4 12 4c-4.42 0-7.99 3.58-7.99 8s3.57 8 7.99 8c3.73 0 6.84-2.55 7.73-6h-2.08c-.82 2.33-3.04 4-5.65 4-3.31 0-6-2.69-6-6s2.69-6 6-6c1.66 0 3.14.69 4.22 1.78L13 11h7V4l-2.35 2.35z\"/>";
        VerifierPresenceDossiers = false;
        base.OnInitialized();
    }

    public override bool EstDesactive()
    {
        return Page.Dossiers != null && Page.Dossiers.Count(d => d.Selectionne) == 0;
    }

    public override async Task<bool> Executer()
    {
        DialogParameters parameters = new()
        {
            { nameof(ConfirmationDialog.ContentText), ResourcesHelper.AdapterEtesVousSur(Resources.RelancerArchivageConfirmationContent) }
        };

        IDialogReference dialog = DialogService.Show<ConfirmationDialog>(Resources.RelancerArchivageConfirmationTitre, parameters);
        DialogResult? result = await dialog.Result;
        if (result!.Canceled == false)
        {
            List<int> lstIdentifiantMessage = Page.Dossiers.Where(d => d.Selectionne).Select(d => d.IdentifiantMessage)
                .ToList();
            var retour = await SuiviClient.RelancerTransferts(lstIdentifiantMessage);
            if (retour == null || retour.Error || !retour.Payload)
                Snackbar.Add(retour?.Message is { Length: > 0 } message ? message : Partage.Composants.PartageResources.ErreurServeur, Severity.Error);
            else
                Snackbar.Add("Archivage relancé", Severity.Success);
            Page.ChargerDossiers();

            return true;
        }

        return false;
    }
}
