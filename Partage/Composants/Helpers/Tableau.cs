using Syncfusion.Blazor.Grids;

namespace Partage.Composants.Helpers;

/// <summary>
/// Aides communes aux tableaux (grilles) des modules.
/// </summary>
public static class Tableau
{
    /// <summary>
    /// Recherche du texte saisi dans la grille, une fois la frappe terminée.
    /// </summary>
    public static async Task SearchKeyUp<T>(string text, SfGrid<T> grid)
    {
        if (grid is null)
            return;
        await Task.Delay(500);
        await grid.SearchAsync((text ?? string.Empty).ToLower());
    }
}
