/*
 * Provides dossier search: a case-insensitive name filter, and a grid search that runs after a
 * short wait.
 */
using System.Linq.Expressions;

using Module.Facture.Modeles;

using MudBlazor;
using Syncfusion.Blazor.Grids;

namespace Module.Facture.Helpers;

public static class Tableau
{
    /// <summary>
    /// A null element never matches and a blank search matches everything; otherwise, for example,
    /// "fac" matches the Nom "Facture 12".
    /// </summary>
    public static bool Filtrer(Dossier element, string recherche)
    {
        if (element == null)
            return false;

        // search filter -> recherche null or fit
        if (string.IsNullOrWhiteSpace(recherche))
            return true;

        if (element.Nom.Contains(recherche, StringComparison.OrdinalIgnoreCase))
            return true;

        if (element.Nom.Contains(recherche, StringComparison.OrdinalIgnoreCase))
            return true;

        return false;
    }

    public static async Task SearchKeyUp<T>(string text, SfGrid<T> grid)
    {
        if (grid is null)
            return;
        // Each call waits 500 ms and then searches with the lower-cased text; earlier calls are
        // not cancelled.
        await Task.Delay(500);
        text = text.ToLower();
        await grid.SearchAsync(text);
    }
}
