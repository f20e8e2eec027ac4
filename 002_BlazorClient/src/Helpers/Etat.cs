/*
 * Maps a state number from 1 to 4 to a label, a MudBlazor icon and a colour through three separate
 * switches; any other number gives an empty string or Color.Default.
 */
using MudBlazor;

namespace Module.Template.Helpers;

/// <summary>
/// Libellé, icône et couleur de chaque état de dossier.
/// </summary>
public static class Etat
{
    /// <summary>
    /// Bloc.ObtenirHref puts these labels into the list URL, so changing a label also changes the
    /// dashboard links.
    /// </summary>
    public static string ObtenirLibelle(int etat) => etat switch
    {
        1 => "Etat A",
        2 => "Etat B",
        3 => "Etat C",
        4 => "Etat D",
        _ => string.Empty
    };

    public static string ObtenirIcone(int etat) => etat switch
    {
        1 => Icons.Material.Filled.LooksOne,
        2 => Icons.Material.Filled.LooksTwo,
        3 => Icons.Material.Filled.Looks3,
        4 => Icons.Material.Filled.Looks4,
        _ => string.Empty
    };

    public static Color ObtenirCouleur(int etat) => etat switch
    {
        1 => Color.Info,
        2 => Color.Warning,
        3 => Color.Success,
        4 => Color.Secondary,
        _ => Color.Default
    };
}
