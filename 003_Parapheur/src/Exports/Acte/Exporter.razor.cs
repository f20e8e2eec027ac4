/*
 * Action button that opens an export dialog for the selected folders. Its label and icon come from
 * the cached module entry, or from built-in fallbacks when the module is absent. Executing it
 * passes DossiersSelectionnes to the dialog and waits for the result. A cancelled dialog returns
 * false; otherwise the folders are refreshed and true is returned.
 */
using Microsoft.AspNetCore.Components;
using Compatibilite;
using MudBlazor;
using Module.Parapheur.Modeles;
using Module.Core;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;

namespace Module.Parapheur.Exports.Acte;
using Dossier = Module.Parapheur.Modeles.Dossier;

public partial class Exporter : BoutonAction<Dossier>
{
    protected override void OnInitialized()
    {
        IModule? module = Cache.ObtenirModule((int)ModuleId.iXActes);
        if (module is not null)
        {
            Libelle = module.Libelle;
            Icone = module.ImageUrl;
        }
        else
        {
            Libelle = "iXActes";
            Icone = Resource.ico_iXActes_couleur;
        }
        Affichage = ModeAffichage.IconeEtTexte;
        // The label, icon and display mode are set before the base initialisation runs.
        base.OnInitialized();
    }

    private bool AutoriseAction(Dossier dossier)
    {
        // Allows the action for every folder.
        return true;
    }

    [Inject]
    private IDialogService DialogService { get; set; } = default!;

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = default!;

    public override async Task<bool> Executer()
    {
        // BackdropClick false keeps a click outside from closing the dialog.
        DialogOptions dialogOptions = new() { MaxWidth = MaxWidth.Medium, FullWidth = false, BackdropClick = false };

        DialogParameters dialogParameters = new();

        dialogParameters.Add("DossiersSelectionnes", DossiersSelectionnes);

        IDialogReference dialog = DialogService.Show<Dialog>(base.Libelle, dialogParameters, dialogOptions);

        DialogResult? result = await dialog.Result;

        // The null-forgiving operator assumes the dialog always yields a result.
        if (result!.Canceled)
        {
            return false;
        }
        // The folders are refreshed only after a non-cancelled dialog.
        await ActualiserDossiers();
        return true;
    }
}
