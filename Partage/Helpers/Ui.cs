/*
 * Keeps the browser's screen size and user-agent text in static fields, filled by Initialiser
 * through JavaScript calls, and derives layout tests from them. Until Initialiser has run, every
 * test answers as for a 1920×1080 screen with an empty agent. Widths of 600, 960 and 1280 pixels
 * separate phone, small tablet and larger screens, and the agent text can mark a device as mobile
 * or tablet whatever its width.
 */
using Microsoft.JSInterop;

namespace Partage.Helpers;

/// <summary>
/// Taille et type d'écran du navigateur, lus au démarrage de l'Intranet.
/// </summary>
public static class Ui
{
    private static int largeur = 1920;
    private static int hauteur = 1080;
    private static string agent = string.Empty;

    /// <summary>
    /// Appelé par la page pour rafraîchir les liens qui dépendent de l'écran.
    /// </summary>
    public static Func<Task> ActualiserLien { get; set; }

    public static async Task Initialiser(IJSRuntime js)
    {
        var ecran = await js.InvokeAsync<int[]>("partage.dimensions");
        // The size is taken only from a two-element reply, so any other reply keeps the previous
        // values.
        if (ecran is { Length: 2 })
            (largeur, hauteur) = (ecran[0], ecran[1]);
        agent = await js.InvokeAsync<string>("partage.agent") ?? string.Empty;
    }

    private static bool EstAgentMobile => agent.Contains("Mobi", StringComparison.OrdinalIgnoreCase);

    public static bool EstMobile() => largeur < 600 || EstAgentMobile;
    /// <summary>
    /// Example: width 1000 with an iPad agent is a tablet, while width 1000 with a desktop agent is
    /// not, since without an agent hint only widths under 960 count.
    /// </summary>
    public static bool EstTablette => !EstMobile() && largeur < 1280 && (agent.Contains("Tablet", StringComparison.OrdinalIgnoreCase) || agent.Contains("iPad", StringComparison.OrdinalIgnoreCase) || largeur < 960);
    public static bool EstTabletteHD() => EstTablette && largeur >= 960;
    public static bool EstMobileOuTablette() => EstMobile() || EstTablette;
    public static bool EstModePortrait() => hauteur > largeur;
    public static bool EstModePaysage() => !EstModePortrait();
    public static bool EstMobileOuPortrait() => EstMobile() || EstModePortrait();
    public static bool IsSmallerThanMd() => largeur < 960;
    public static bool IsMdAndDown() => largeur < 1280;
    public static bool IsMdAndDown(MudBlazor.Services.BrowserWindowSize taille) => taille.Width < 1280;
}
