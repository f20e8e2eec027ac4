// Remplaçant de la grille Syncfusion : un tableau HTML qui trie, filtre, recherche et pagine ses données.
using System.Globalization;
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace Syncfusion.Blazor.Grids;

/// <summary>Ce qu'une grille offre à ses colonnes et réglages, quel que soit son type de données.</summary>
public interface IGrille
{
    void AjouterColonne(GridColumn colonne);
    void Regler(object reglage);
}

/// <summary>Conteneur des colonnes.</summary>
public class GridColumns : ComponentBase
{
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
}

/// <summary>Colonne : elle s'inscrit dans sa grille et n'affiche rien elle-même.</summary>
public class GridColumn : ComponentBase
{
    [CascadingParameter] public IGrille Grille { get; set; }
    [Parameter] public string Field { get; set; }
    [Parameter] public string HeaderText { get; set; }
    [Parameter] public bool IsPrimaryKey { get; set; }
    [Parameter] public string Width { get; set; }
    [Parameter] public string Format { get; set; }
    [Parameter] public ColumnType Type { get; set; }
    [Parameter] public bool Visible { get; set; } = true;
    [Parameter] public bool AllowFiltering { get; set; } = true;
    [Parameter] public bool AllowSorting { get; set; } = true;
    [Parameter] public TextAlign TextAlign { get; set; }
    [Parameter] public RenderFragment<object> HeaderTemplate { get; set; }
    [Parameter] public RenderFragment<object> Template { get; set; }
    [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> Attributs { get; set; }

    protected override void OnInitialized() => Grille?.AjouterColonne(this);
}

/// <summary>Réglages acceptés et gardés par la grille.</summary>
public abstract class ReglageGrille : ComponentBase
{
    [CascadingParameter] public IGrille Grille { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void OnParametersSet() => Grille?.Regler(this);
}

public class GridFilterSettings : ReglageGrille { [Parameter] public FilterType Type { get; set; } }
public class GridPageSettings : ReglageGrille
{
    [Parameter] public int PageCount { get; set; } = 8;
    [Parameter] public int PageSize { get; set; } = 12;
    [Parameter] public object PageSizes { get; set; }
}
public class GridSelectionSettings : ReglageGrille
{
    [Parameter] public bool EnableToggle { get; set; }
    [Parameter] public bool CheckboxOnly { get; set; }
    [Parameter] public bool PersistSelection { get; set; }
    [Parameter] public SelectionType Type { get; set; }
}
public class GridSearchSettings : ReglageGrille
{
    [Parameter] public bool IgnoreCase { get; set; } = true;
    [Parameter] public bool IgnoreAccent { get; set; }
    [Parameter] public Operator Operator { get; set; }
}
public class GridTemplates : ReglageGrille
{
    [Parameter] public RenderFragment<EmptyRecordTemplateContext> EmptyRecordTemplate { get; set; }
}
public class GridEvents<TValue> : ReglageGrille
{
    [Parameter] public EventCallback<RowSelectEventArgs<TValue>> RowSelected { get; set; }
    [Parameter] public EventCallback<RowDeselectEventArgs<TValue>> RowDeselected { get; set; }
    [Parameter] public EventCallback<object> DataBound { get; set; }
}

/// <summary>Grille de données.</summary>
public partial class SfGrid<TValue> : ComponentBase, IGrille
{
    [Parameter] public string ID { get; set; }
    [Parameter] public IEnumerable<TValue> DataSource { get; set; }
    [Parameter] public bool AllowPaging { get; set; }
    [Parameter] public bool AllowSorting { get; set; }
    [Parameter] public bool AllowFiltering { get; set; }
    [Parameter] public bool AllowSelection { get; set; } = true;
    [Parameter] public bool AllowSearching { get; set; } = true;
    [Parameter] public string Height { get; set; }
    [Parameter] public string Width { get; set; }
    /// <summary>
    /// RowHeight is stored but never applied to the rendered rows, unlike Syncfusion's grid.
    /// </summary>
    [Parameter] public double RowHeight { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }
    [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> Attributs { get; set; }

    public List<GridColumn> Columns { get; } = new();
    public List<TValue> SelectedRecords { get; private set; } = new();
    public int TotalItemCount => Filtrer().Count;

    private readonly Dictionary<string, Func<object, bool>> filtres = new();
    private string recherche;
    private string champTri;
    private bool triDecroissant;
    private int page;
    private GridPageSettings pagination;
    private GridTemplates modeles;
    private GridSearchSettings reglageRecherche;
    private GridEvents<TValue> evenements;

    public void AjouterColonne(GridColumn colonne)
    {
        if (!Columns.Contains(colonne))
        {
            Columns.Add(colonne);
            StateHasChanged();
        }
    }

    /// <summary>
    /// Only paging, template, search and event settings are kept. GridFilterSettings and
    /// GridSelectionSettings are accepted and dropped here, whereas Syncfusion's grid applies them.
    /// </summary>
    public void Regler(object reglage)
    {
        switch (reglage)
        {
            case GridPageSettings p: pagination = p; break;
            case GridTemplates m: modeles = m; break;
            case GridSearchSettings r: reglageRecherche = r; break;
            case GridEvents<TValue> e: evenements = e; break;
        }
    }

    public Task Refresh()
    {
        StateHasChanged();
        return Task.CompletedTask;
    }

    public Task SearchAsync(string texte)
    {
        recherche = texte;
        page = 0;
        StateHasChanged();
        return Task.CompletedTask;
    }

    /// <summary>Décoche toutes les lignes.</summary>
    public Task ClearSelectionAsync()
    {
        SelectedRecords.Clear();
        StateHasChanged();
        return Task.CompletedTask;
    }

    public Task ClearFilteringAsync()
    {
        filtres.Clear();
        StateHasChanged();
        return Task.CompletedTask;
    }

    /// <summary>Filtre une colonne : « equal » ou « contains », sur une valeur ou une liste de valeurs jointes par « or ».</summary>
    public Task FilterByColumnAsync(string fieldName, string filterOperator, object filterValue, string predicate = "and", bool? matchCase = false, bool? ignoreAccent = false)
    {
        // predicate, matchCase and ignoreAccent are ignored, and any operator other than
        // "contains" is treated as equality, always without regard to case. Syncfusion's grid
        // honours these arguments and has more operators, such as startswith or greaterthan.
        var valeurs = filterValue is IEnumerable<object> liste && filterValue is not string
            ? liste.Select(v => v?.ToString()).ToList()
            : new List<string> { filterValue?.ToString() };
        filtres[fieldName] = valeur =>
        {
            var texte = Convert.ToString(valeur, CultureInfo.CurrentCulture) ?? string.Empty;
            return filterOperator == "contains"
                ? valeurs.Any(v => texte.Contains(v ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                : valeurs.Any(v => string.Equals(texte, v, StringComparison.OrdinalIgnoreCase));
        };
        page = 0;
        StateHasChanged();
        return Task.CompletedTask;
    }

    public Task<List<TValue>> GetSelectedRecordsAsync() => Task.FromResult(SelectedRecords.ToList());

    /// <summary>Les enregistrements filtrés et triés, toutes pages confondues.</summary>
    public Task<List<TValue>> GetFilteredRecordsAsync() => Task.FromResult(Filtrer());

    private static object Valeur(TValue element, string champ)
    {
        object valeur = element;
        foreach (var nom in (champ ?? string.Empty).Split('.', StringSplitOptions.RemoveEmptyEntries))
            valeur = valeur?.GetType().GetProperty(nom, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)?.GetValue(valeur);
        return valeur;
    }

    private List<TValue> Filtrer()
    {
        IEnumerable<TValue> donnees = DataSource ?? Enumerable.Empty<TValue>();
        foreach (var (champ, filtre) in filtres)
            donnees = donnees.Where(d => filtre(Valeur(d, champ)));
        if (!string.IsNullOrEmpty(recherche))
        {
            var champs = Columns.Where(c => !string.IsNullOrEmpty(c.Field)).Select(c => c.Field).ToList();
            // The search always matches by substring and ignores IgnoreAccent and the Operator of
            // GridSearchSettings, which Syncfusion's grid applies.
            donnees = donnees.Where(d => champs.Any(c => (Convert.ToString(Valeur(d, c) ?? ValeurDynamique(d, c)) ?? string.Empty)
                .Contains(recherche, reglageRecherche?.IgnoreCase == false ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase)));
        }
        if (champTri != null)
            donnees = triDecroissant ? donnees.OrderByDescending(d => Valeur(d, champTri)) : donnees.OrderBy(d => Valeur(d, champTri));
        return donnees.ToList();
    }

    private void Trier(GridColumn colonne)
    {
        if (!AllowSorting || !colonne.AllowSorting || string.IsNullOrEmpty(colonne.Field))
            return;
        triDecroissant = champTri == colonne.Field && !triDecroissant;
        champTri = colonne.Field;
    }

    /// <summary>
    /// A click toggles its row and leaves the others selected, whatever SelectionType says.
    /// Syncfusion's grid defaults to single selection, where selecting a row deselects the previous
    /// one.
    /// </summary>
    private async Task Selectionner(TValue element, int index)
    {
        if (!AllowSelection)
            return;
        if (SelectedRecords.Remove(element))
        {
            if (evenements != null)
                await evenements.RowDeselected.InvokeAsync(new RowDeselectEventArgs<TValue> { Data = element, RowIndex = index });
        }
        else
        {
            SelectedRecords.Add(element);
            if (evenements != null)
                await evenements.RowSelected.InvokeAsync(new RowSelectEventArgs<TValue> { Data = element, RowIndex = index });
        }
    }

    /// <summary>Comme la vraie grille : après un changement de données, la sélection ne garde que les lignes présentes.</summary>
    protected override void OnParametersSet() => SelectedRecords.RemoveAll(l => DataSource?.Contains(l) != true);

    /// <summary>DataBound est levé une fois par source de données affichée.</summary>
    private object sourceAnnoncee;

    /// <summary>
    /// DataBound fires here only when the DataSource reference changes. Syncfusion's grid also
    /// raises it after the data is bound again for paging, sorting or filtering.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (evenements != null && DataSource != null && !ReferenceEquals(DataSource, sourceAnnoncee))
        {
            sourceAnnoncee = DataSource;
            await evenements.DataBound.InvokeAsync(null);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<IGrille>>(0);
        builder.AddComponentParameter(1, "Value", this);
        builder.AddComponentParameter(2, "IsFixed", true);
        builder.AddComponentParameter(3, "ChildContent", ChildContent);
        builder.CloseComponent();

        var colonnes = Columns.Where(c => c.Visible).ToList();
        var donnees = Filtrer();
        var taille = AllowPaging ? pagination?.PageSize ?? 12 : int.MaxValue;
        var pages = Math.Max(1, (int)Math.Ceiling(donnees.Count / (double)Math.Max(1, taille)));
        page = Math.Min(page, pages - 1);

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "id", ID);
        builder.AddAttribute(6, "class", "e-grid");
        builder.AddAttribute(7, "style", $"height:{Height ?? "auto"};width:{Width ?? "100%"};overflow:auto");
        builder.OpenElement(8, "table");
        builder.AddAttribute(9, "class", "e-table");
        builder.AddAttribute(10, "style", "width:100%");
        builder.OpenElement(11, "thead");
        builder.OpenElement(12, "tr");
        foreach (var colonne in colonnes)
        {
            // Headers hold no filter bar and no select-all checkbox. Syncfusion's grid draws these
            // when filtering is allowed or a checkbox column is present.
            builder.OpenElement(13, "th");
            builder.AddAttribute(14, "style", colonne.Width == null ? null : $"width:{colonne.Width}px");
            builder.AddAttribute(15, "onclick", EventCallback.Factory.Create(this, () => Trier(colonne)));
            if (colonne.HeaderTemplate != null)
                builder.AddContent(16, colonne.HeaderTemplate(colonne));
            else
                builder.AddContent(17, colonne.HeaderText);
            if (champTri != null && champTri == colonne.Field)
                builder.AddContent(18, triDecroissant ? " ▼" : " ▲");
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(19, "tbody");
        if (donnees.Count == 0)
        {
            builder.OpenElement(20, "tr");
            builder.OpenElement(21, "td");
            builder.AddAttribute(22, "colspan", Math.Max(1, colonnes.Count));
            builder.AddAttribute(23, "class", "e-emptyrow");
            if (modeles?.EmptyRecordTemplate != null)
                builder.AddContent(24, modeles.EmptyRecordTemplate(new EmptyRecordTemplateContext()));
            else
                builder.AddContent(25, "Aucun enregistrement à afficher");
            builder.CloseElement();
            builder.CloseElement();
        }
        var indice = AllowPaging ? page * taille : 0;
        foreach (var element in donnees.Skip(indice).Take(taille))
        {
            var ligne = indice++;
            builder.OpenElement(26, "tr");
            builder.SetKey(element);
            builder.AddAttribute(27, "class", SelectedRecords.Contains(element) ? "e-row e-selected" : "e-row");
            builder.AddAttribute(28, "onclick", EventCallback.Factory.Create(this, () => Selectionner(element, ligne)));
            foreach (var colonne in colonnes)
            {
                builder.OpenElement(29, "td");
                if (colonne.Template != null)
                    builder.AddContent(30, colonne.Template(element));
                else if (colonne.Type == ColumnType.CheckBox)
                {
                    // Case de sélection de la ligne (le clic remonte à la ligne, qui la sélectionne ou la désélectionne)
                    builder.OpenElement(33, "input");
                    builder.AddAttribute(34, "type", "checkbox");
                    builder.AddAttribute(35, "checked", SelectedRecords.Contains(element));
                    builder.CloseElement();
                }
                else
                {
                    var valeur = Valeur(element, colonne.Field);
                    builder.AddContent(31, valeur is IFormattable f && colonne.Format != null ? f.ToString(colonne.Format, CultureInfo.CurrentCulture) : valeur);
                }
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        // One button is drawn per page, with no previous or next links, and PageCount and
        // PageSizes are ignored. Syncfusion's pager shows PageCount page numbers at a time.
        if (AllowPaging && pages > 1)
        {
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "e-pager");
            for (var numero = 0; numero < pages; numero++)
            {
                var cible = numero;
                builder.OpenElement(34, "button");
                builder.AddAttribute(35, "class", cible == page ? "e-currentitem" : "e-numericitem");
                builder.AddAttribute(36, "onclick", EventCallback.Factory.Create(this, () => page = cible));
                builder.AddContent(37, numero + 1);
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}
