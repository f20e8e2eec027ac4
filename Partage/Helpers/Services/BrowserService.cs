using Microsoft.JSInterop;

namespace Partage.Helpers.Services;

/// <summary>
/// Dimensions de la fenêtre et des éléments de la page, lues dans le navigateur.
/// </summary>
public class BrowserService(IJSRuntime js)
{
    public Task<BrowserDimension> GetDimensions() => js.InvokeAsync<BrowserDimension>("partage.dimensionsFenetre").AsTask();

    /// <summary>
    /// Part de la hauteur de la fenêtre occupée par le premier élément de cette classe, en pourcentage.
    /// </summary>
    public Task<double> GetPourcentageElement(string classe) => js.InvokeAsync<double>("partage.pourcentageElement", classe).AsTask();

    /// <summary>
    /// Donne à la variable CSS la hauteur restante de la fenêtre sous l'élément d'identifiant donné.
    /// </summary>
    public Task SetCssHeightVariable(string variable, string identifiant) => js.InvokeVoidAsync("partage.hauteurCss", variable, identifiant).AsTask();

    /// <summary>Même variable, hauteur de la fenêtre moins celle des éléments des classes données (titre, actions d'un dialogue...).</summary>
    public Task SetCssHeightVariable(string variable, List<string> classes) => js.InvokeVoidAsync("partage.hauteurCssSans", variable, classes).AsTask();
}
