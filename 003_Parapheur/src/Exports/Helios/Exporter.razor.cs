/*
 * Toolbar button that opens the Helios export dialog for the selected folders and, once the dialog
 * is confirmed, refreshes the folders. Its label and icon come from the cached Helios module when
 * present, otherwise from built-in fallbacks. The button is shown in the bar with a tooltip.
 */
using Microsoft.AspNetCore.Components;
using Compatibilite;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Module.Core;
using Module.Parapheur.Modeles;

namespace Module.Parapheur.Exports.Helios;
using Dossier = Module.Parapheur.Modeles.Dossier;

public partial class Exporter : BoutonAction<Dossier>
{
    protected override void OnInitialized()
    {
        // A null result means the module is not in the cache, so the fixed label and icon below
        // are used instead.
        var module = Cache.ObtenirModule((int)Modules.Module.Helios);
        if (module != null)
        {
            Libelle = module.Libelle;
            Icone = module.ImageUrl;
        }
        else
        {
            Libelle = "iXHelios";
            Icone = Resource.ico_iXHelios_couleur;
        }

        // Combined flags: the button shows in the bar and also gets a tooltip.
        Affichage = ModeAffichage.Barre | ModeAffichage.ToolTip;
        base.OnInitialized();
    }

    /// <summary>
    /// Lets the action run on any folder, including null.
    /// </summary>
    private bool AutoriseAction(Dossier? dossier) => true; 

    public override async Task<bool> Executer()
    {
        var dialogOptions = new DialogOptions() { MaxWidth = MaxWidth.ExtraLarge, FullWidth = false, BackdropClick = false };

        // The key must match the Dialog's DossiersSelectionnes parameter name, or the dialog
        // receives no folders.
        DialogParameters parameters = new() { { "DossiersSelectionnes", DossiersSelectionnes } };
        var result = await DialogService.Show<Dialog>(Libelle, parameters, dialogOptions).Result;

        // Cancel returns false and skips the refresh.
        if (result!.Canceled == true)
            return false;

        await ActualiserDossiers();
        return true;
    }

    [Inject]
    private IDialogService DialogService { get; set; } = null!;

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = null!;


}
