/*
 * Code-behind for the Helios export confirmation dialog. Submit exports the selected folders
 * through HeliosExportService and closes the dialog with Ok, passing the selection back. If the
 * export throws, the dialog stays open and the error is logged and shown in a snackbar. Cancel
 * closes it as cancelled, which the caller treats as no export.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using Module.Parapheur.Modeles;
using Microsoft.Extensions.Logging;

namespace Module.Parapheur.Exports.Helios;
using Dossier = Module.Parapheur.Modeles.Dossier;

public partial class Dialog
{
    private bool exportEnCours;

    [Parameter]
    public List<Dossier>? DossiersSelectionnes { get; set; }

    [CascadingParameter]
    private MudDialogInstance MudDialog { get; set; } = null!;

    /// <summary>
    /// Declared async void so it can serve as a UI handler; the catch below must handle every
    /// exception, because none can reach a caller.
    /// </summary>
    private async void Submit()
    {
        try
        {
            exportEnCours = true;
            // The boolean result is not checked: per-folder failures are already reported by the
            // service, and the dialog still closes with Ok.
            await ExportService.ExporterHelios(DossiersSelectionnes!);
            exportEnCours = false;
            // Only reached when the export does not throw.
            MudDialog.Close(DialogResult.Ok(DossiersSelectionnes));
        }
        catch (Exception ex)
        {
            Logger.LogError(String.Format(Resources.ExportException, ex));
            Snackbar.Add(Resources.ExportAEchoueSansLibelleSnackbar, MudBlazor.Severity.Error);
        }
    }
    private void Cancel()
    {
        MudDialog.Cancel();
    }

    [Inject]
    private ILogger<HeliosExportService> Logger { get; set; } = null!;

    [Inject]
    private ISnackbar Snackbar { get; set; } = null!;

    [Inject]
    private HeliosExportService ExportService { get; set; } = null!;

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = null!;
}
