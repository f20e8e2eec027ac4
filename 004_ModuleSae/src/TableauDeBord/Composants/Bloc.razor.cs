/*
 * Renders the content of one dashboard block. It first finds the option whose name matches this
 * block in the shared options list. If that option asks for a pie chart, the block draws the chart
 * from its lines. Otherwise it draws one row per line, and each row links to the tracking page
 * filtered by that line's state and by the date range taken from the cascaded dashboard.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Module.Sae.Helpers;
using Module.Sae.TableauDeBord.Modeles;
using Partage.Composants.Helpers;

namespace Module.Sae.TableauDeBord.Composants;

public class Bloc : ComponentBase
{
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = default!;

    [Parameter]
    public string NomOption { get; set; } = string.Empty;

    [Parameter]
    public List<OptionTableauDeBord> Options { get; set; } = new();

    [Parameter]
    public List<Ligne> Lignes { get; set; } = new();

    /// <summary>
    /// The parent dashboard cascades itself here so the block can read its current date search.
    /// </summary>
    [CascadingParameter]
    public TableauDeBord TableauDeBord { get; set; } = new();

    public OptionTableauDeBord CurrentOptions =>
        Options.FirstOrDefault(o => o.NomOption == NomOption);

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // When the pie chart is on, the rows are not drawn at all.
        if (CurrentOptions.DiagrammeCirculaire)
        {
            __builder.OpenComponent<Partage.Composants.TableauDeBord.Diagramme>(0);
            __builder.AddComponentParameter(1, "InputData", GetChartData());
            __builder.AddComponentParameter(2, "InputLabels", GetChartLables());
            __builder.CloseComponent();
            return;
        }

        foreach (Ligne ligne in Lignes)
        {
            __builder.OpenComponent<Partage.Composants.TableauDeBord.LigneBloc>(3);
            // Every row links to the tracking page with the same date range but its own state.
            __builder.AddComponentParameter(4, "Href", ObtenirHref(ligne));
            __builder.AddComponentParameter(5, "IconeChip", ligne.Icone);
            __builder.AddComponentParameter(6, "Libelle", ligne.Libelle);
            __builder.AddComponentParameter(7, "Nombre", ligne.Valeur);
            // Last() compares by reference, so only the final line gets no divider.
            __builder.AddComponentParameter(8, "AfficherDivider", Lignes != null && Lignes.Last() != ligne);
            __builder.CloseComponent();
        }
    }

    /// <summary>
    /// With no line, the link goes back to the dashboard instead.
    /// </summary>
    private string ObtenirHref(Ligne? ligne)
    {
        if (ligne == null) return "/sae/tableauDeBord";

        (string DateDebut, string DateFin) dates = ObtenirDates();
        string dateDebut = dates.DateDebut;
        string dateFin = dates.DateFin;

        return $"/sae/suivi/etats/{Etat.ObtenirLibelle(ligne.Etat)}/dateDebut/{dateDebut}/dateFin/{dateFin}";
    }

    private (string DateDebut, string DateFin) ObtenirDates()
    {
        (DateTime debut, DateTime fin) = TableauDeBord.RechercheDate.ObtenirDates();
        // Both dates use the yyyy-MM-dd form that the tracking page route expects.
        string dateDebut = debut.ToString("yyyy-MM-dd");
        string dateFin = fin.ToString("yyyy-MM-dd");
        return (dateDebut, dateFin);
    }

    private double[] GetChartData()
    {
        // Data and labels are sorted by the same key with a stable sort, so they stay aligned. For
        // example, lines A=5 and B=2 give data [2, 5] and labels ["B : 2", "A : 5"].
        return Lignes.OrderBy(m => m.Valeur).Select(a => a.Valeur).ToList().ConvertAll(Convert.ToDouble).ToArray();
    }

    private string[] GetChartLables()
    {
        return Lignes.OrderBy(m => m.Valeur).Select(a => $"{a.Libelle} : {a.Valeur}").ToArray();
    }
}
