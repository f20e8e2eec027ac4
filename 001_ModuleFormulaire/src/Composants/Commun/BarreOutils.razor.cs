/*
 * Toolbar component for a folder list page that exports the rows selected in the cascaded page's
 * grid to Excel or CSV and asks that page to refresh after an action. The parent supplies its data
 * through parameters.
 */
using Microsoft.AspNetCore.Components;
using Module.Formulaire.Composants.Pages;
using Module.Formulaire.Modeles;
using MudBlazor;
using Partage.Composants.Helpers;
using Syncfusion.Blazor.Grids;

namespace Module.Formulaire.Composants.Commun;

public partial class BarreOutils : ComponentBase
{
    [Inject]
    private ISnackbar Snackbar { get; set; }

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }

    [CascadingParameter]
    private PageBase Page { get; set; }

    [Parameter]
    public List<Dossier> Dossiers { get; set; }

    [Parameter]
    public IEnumerable<int> NaturesSelectionnees { get; set; }

    [Parameter]
    public EventCallback<List<Dossier>> DossiersChanged { get; set; }

    [Parameter, EditorRequired]
    public EtatDossier Etat { get; set; }

    [Parameter]
    public List<ModeleFormulaire> ModelesFormulaire { get; set; }

    /// <summary>
    /// Asks the cascaded page to refresh, passing true, once an action finishes.
    /// </summary>
    private async Task ActionTermine()
    {
        await Page.Actualiser(true);
    }

    private async Task ExporterVersExcelOuCsv(bool csv)
    {
        try
        {
            // Returns without exporting when the folder list is empty or when no grid row is
            // selected.
            if (!Dossiers.Any()) return;
            var selection = await Page.TableauDossiers.DefaultGrid.GetSelectedRecordsAsync();
            if (!selection.Any()) return;

            StateHasChanged();

            // The selected records become the export's data source, so only those rows are
            // written, without command or hidden columns.
            var options = new ExcelExportProperties
            {
                ExportType = ExportType.CurrentPage,
                IncludeCommandColumn = false,
                IncludeHiddenColumn = false,
                DataSource = selection,
                IncludeTemplateColumn = true,
                IncludeHeaderRow = true
            };

            if (!csv)
                await Page.TableauDossiers.DefaultGrid.ExportToExcelAsync(options);
            else
                await Page.TableauDossiers.DefaultGrid.ExportToCsvAsync(options);
        }
        catch (Exception exception)
        {
            Console.WriteLine(exception);
            Snackbar.Add("Une erreur est survenu lors de l'export csv.", Severity.Warning);
        }
        finally
        {
            // Rerenders after every path through the method, including the early returns and
            // caught failures.
            StateHasChanged();
        }
    }
}
