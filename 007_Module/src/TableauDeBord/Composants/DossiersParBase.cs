/*
 * Shows a list of dashboard invoice counters, either as one pie chart or as one linked line per
 * entry. The parent supplies the entries, the date range, the option list and the option name.
 * CurrentOptions picks the option that matches that name, and its DiagrammeCirculaire flag decides
 * which form is rendered. In line form, each entry links to the list of received or sent invoices,
 * filtered by state and date range. After every render, the menu's HiddenOptions flag is kept in
 * step with whether the list is empty.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Facture.TableauDeBord.Modeles;
using Partage.Composants.Helpers;
using Partage.Composants.TableauDeBord;

namespace Module.Facture.TableauDeBord.Composants;

public class DossierParBase : ComponentBase
{
    [Inject] private ResourcesHelper ResourcesHelper { get; set; }

    protected MenuOptions MenuOptions;

    [Parameter] public List<FactureTableauDeBord> Dossiers { get; set; } = new();

    [Parameter] public bool Chargement { get; set; }

    /// <summary>
    /// Recomputed on every access as the first option whose NomOption matches, or null when none
    /// matches.
    /// </summary>
    public OptionTableauDeBord CurrentOptions
    {
        get { return Options.FirstOrDefault(o => o.NomOption == NomOption); }
    }

    [Parameter] public DateTime DateDebut { get; set; }

    [Parameter] public DateTime DateFin { get; set; }

    [Parameter] public string NomOption { get; set; } = string.Empty;

    [Parameter] public List<OptionTableauDeBord> Options { get; set; } = new();

    protected virtual string IconEmpty { get; set; }
    protected virtual string TexteEmpty { get; set; }

    /// <summary>
    /// Hook with no body here; OnInitializedAsync calls it once, before the first render, so a
    /// derived class can adjust options there.
    /// </summary>
    public virtual void SetHiddenOptionsValue()
    {
    }

    /// <summary>
    /// Runs after every render, so HiddenOptions follows the current Dossiers count; this class
    /// never assigns MenuOptions, so the step only takes effect when a derived class sets it.
    /// </summary>
    protected override void OnAfterRender(bool firstRender)
    {
        if (this.MenuOptions != null)
        {
            this.MenuOptions.HiddenOptions = !Dossiers.Any();
        }

        base.OnAfterRender(firstRender);
    }

    protected override Task OnInitializedAsync()
    {
        SetHiddenOptionsValue();
        return base.OnInitializedAsync();
    }

    /// <summary>
    /// Values are sorted ascending with the same key as GetChartLables, and LINQ ordering is
    /// stable, so index i of both arrays refers to the same entry. For example, A=5 and B=2 give
    /// data [2,5] and labels ["B : 2","A : 5"].
    /// </summary>
    private double[] GetChartData()
    {
        return Dossiers.OrderBy(m => m.Valeur).Select(a => a.Valeur).ToList().ConvertAll(Convert.ToDouble).ToArray();
    }

    private string[] GetChartLables()
    {
        return Dossiers.OrderBy(m => m.Valeur).Select(a => $"{a.Libelle} : {a.Valeur}").ToArray();
    }

    /// <summary>
    /// A received entry with Etat 1004 gives /facture/recues/etat/4/...; a sent entry with Etat
    /// 3002 gives /facture/envoyees/etat/2/.... Both dates are written as yyyy-MM-dd.
    /// </summary>
    private string ObtenirHref(FactureTableauDeBord facture, bool estReception)
    {
        if(facture == null)
            return "/facture/tableaudebord";

        /* Etat d'une facture réceptionnée est 1000 > à une facture emise 3000  */
        int etat = estReception ? facture.Etat - 1000 : facture.Etat - 3000;
        if(estReception)
            return $"/facture/recues/etat/{etat}/dateDebut/{DateDebut:yyyy-MM-dd}/dateFin/{DateFin:yyyy-MM-dd}";

        return $"/facture/envoyees/etat/{etat}/dateDebut/{DateDebut:yyyy-MM-dd}/dateFin/{DateFin:yyyy-MM-dd}";
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The pie branch returns early, so the per-entry lines are never rendered alongside the
        // chart.
        if (CurrentOptions.DiagrammeCirculaire)
        {
            builder.OpenComponent<MudBlazor.MudItem>(0);
            builder.AddAttribute(1, "xs", 12);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)delegate(RenderTreeBuilder builder2)
            {
                builder2.OpenComponent<MudBlazor.MudChart>(3);
                builder2.AddAttribute(4, "Width", "200px");
                builder2.AddAttribute(5, "Height", "200px");
                builder2.AddAttribute(6, "ChartType", MudBlazor.ChartType.Pie);
                builder2.AddAttribute(7, "InputData", GetChartData());
                builder2.AddAttribute(8, "InputLabels", GetChartLables());
                builder2.CloseComponent();
            });
            builder.CloseComponent();
            return;
        }

        foreach (FactureTableauDeBord dossier in Dossiers)
        {
            builder.OpenComponent<LigneBloc>(9);
            builder.AddAttribute(10, "Href", ObtenirHref(dossier, dossier.EstReception));
            builder.AddAttribute(11, "Libelle", dossier.Libelle);
            builder.AddAttribute(12, "Nombre", dossier.Valeur);
            // Compared by reference to the last element, so a divider separates the lines but none
            // follows the final one.
            builder.AddAttribute(13, "AfficherDivider", Dossiers != null && !ReferenceEquals(Dossiers.Last(), dossier));
            builder.CloseComponent();
        }
    }
}
