/*
 * Renders the block of sent folders either as a pie chart or as one linked row per entry. The
 * choice follows the DiagrammeCirculaire flag of the option whose NomOption matches the parameter.
 * Rows take their link, icon, title and count directly from each DossierEmis, with no delegation
 * handling.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Parapheur.TableauDeBord.Modeles;
using Partage.Composants.TableauDeBord;
namespace Module.Parapheur.TableauDeBord.Composants;
public class DossiersEmis : ComponentBase
{
    [Inject]
    private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper {
        get; set;
    } = default!;

    [Parameter]
    public List<DossierEmis> Dossiers {
        get; set;
    } = new List<DossierEmis>();

    [Parameter]
    public string NomOption {
        get; set;
    } = string.Empty;

    [Parameter]
    public List<OptionTableauDeBord> Options {
        get; set;
    } = new List<OptionTableauDeBord>();

    [Parameter]
    public bool Chargement {
        get; set;
    } = false;

    /// <summary>
    /// Looked up again on each access; the first option with a matching name wins.
    /// </summary>
    public OptionTableauDeBord CurrentOptions => Options.FirstOrDefault(o => o.NomOption == NomOption);

    public void Actualiser()
    {
        StateHasChanged();
    }

    /// <summary>
    /// Sorted ascending by NombreDossier in the same order as GetChartLables, so values and labels
    /// pair by index.
    /// </summary>
    private double[] GetChartData()
    {
        var query = Dossiers.OrderBy(m => m.NombreDossier).Select(a => a.NombreDossier);

        var listConvert = query.ToList().ConvertAll(Convert.ToDouble);

        var array = listConvert.ToArray();

        return array;
    }

    private string[] GetChartLables()
    {
        var query = Dossiers.OrderBy(m => m.NombreDossier).Select(a => $"{a.Titre} : {a.NombreDossier}");

        var array = query.ToArray();

        return array;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Chart mode returns early and no rows are rendered.
        if (CurrentOptions.DiagrammeCirculaire)
        {
            builder.OpenComponent<Diagramme>(0);
            builder.AddAttribute(1, "InputData", GetChartData());
            builder.AddAttribute(2, "InputLabels", GetChartLables());
            builder.CloseComponent();
            return;
        }

        foreach (var dossier in Dossiers)
        {
            builder.OpenComponent<LigneBloc>(3);
            builder.AddAttribute(4, "Href", dossier.Url);
            builder.AddAttribute(5, "IconeChip", dossier.Icone);
            builder.AddAttribute(6, "Libelle", dossier.Titre);
            builder.AddAttribute(7, "Nombre", dossier.NombreDossier);
            // Every row gets a divider except the one equal to the last element.
            builder.AddAttribute(8, "AfficherDivider", Dossiers != null && Dossiers.Last() != dossier);
            builder.CloseComponent();
        }
    }
}
