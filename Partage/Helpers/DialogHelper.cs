using Partage.Helpers.Services;

namespace Partage.Helpers;

/// <summary>
/// Hauteur du contenu des dialogues, donnée par une variable CSS.
/// </summary>
public static class DialogHelper
{
    public const string CssHeightDialogContent = "--hauteur-contenu-dialogue";

    /// <summary>
    /// Fixe la variable CSS à la hauteur de la fenêtre moins les marges du dialogue (et une ligne par élément en plus).
    /// </summary>
    public static async Task SetHeightDialogContent(BrowserService navigateur, object element = null, int nombreElements = 0, string identifiant = "")
    {
        BrowserDimension dimensions = await navigateur.GetDimensions();
        if (dimensions != null)
            await navigateur.SetCssHeightVariable(CssHeightDialogContent, string.IsNullOrEmpty(identifiant) ? null : identifiant);
    }
}
