using Syncfusion.Blazor.Grids;

namespace Partage.Composants.Helpers;

/// <summary>
/// Aides des grilles : recherche rapide saisie dans une barre au-dessus de la grille.
/// </summary>
public static class Tableau
{
    public static Task SearchKeyUp<T>(string texte, SfGrid<T> grille) =>
        grille == null ? Task.CompletedTask : grille.SearchAsync(texte ?? string.Empty);
}
