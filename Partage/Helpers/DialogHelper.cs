using Partage.Helpers.Services;

namespace Partage.Helpers;

/// <summary>
/// Hauteur du contenu des dialogues, d'après la hauteur de la fenêtre.
/// </summary>
public static class DialogHelper
{
    /// <summary>
    /// Hauteur retenue pour le contenu des dialogues, en pixels (0 : pas encore mesurée).
    /// </summary>
    public static int HauteurDialogContent { get; private set; }

    /// <summary>
    /// Règle CSS à rendre dans le dialogue pour appliquer la hauteur retenue.
    /// </summary>
    public static string CssHeightDialogContent => HauteurDialogContent > 0
        ? $".mud-dialog-content {{ max-height: {HauteurDialogContent}px; overflow-y: auto; }}"
        : string.Empty;

    /// <summary>
    /// Mesure la fenêtre et retient sa hauteur moins la marge (en pourcentage de la fenêtre).
    /// </summary>
    public static async Task SetHeightDialogContent(BrowserService browserService, object? dialogue, int margePourcentage, string classe = "")
    {
        BrowserDimension dimensions = await browserService.GetDimensions();
        HauteurDialogContent = dimensions.Height * (100 - margePourcentage) / 100;
    }
}
