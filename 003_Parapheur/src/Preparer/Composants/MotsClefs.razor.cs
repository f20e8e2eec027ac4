/*
 * Code-behind for a Blazor keyword component that receives a list of MotClef, an option name, a
 * list of Options and an assistant-mode flag from its parent. It injects a snackbar, the Fluxor
 * authentication state, HttpClient, a dialog service and ResourcesHelper for the markup to use.
 * The only logic here builds the CSS class string, which changes when ModeAssistant is set.
 */
using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Module.Parapheur.Composants.Structures;
using Module.Parapheur.Modeles;
using Module.Parapheur.Options.Modeles;
using MudBlazor;
using Partage.Composants.Helpers;

namespace Module.Parapheur.Preparer.Composants;

public partial class MotsClefs : ComponentBase
{
    [Inject]
    private ISnackbar Snackbar { get; set; } = null!;


    [Inject]
    private IState<AuthentificationState> AuthentificationState { get; set; } = null!;

    [Inject] 
    private HttpClient HttpClient { get; set; } = null!;

    [Inject]
    private IDialogService DialogService { get; set; } = null!;

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = null!;

    /// <summary>
    /// Liste des Mots clefs en paramètre
    /// </summary>
    [Parameter]
    public List<MotClef> Liste { get; set; } = [];

    /// <summary>
    /// Nom de l'option à récupérer
    /// </summary>
    [Parameter]
    public string NomOption { get; set; } = string.Empty;

    /// <summary>
    /// Liste des options
    /// </summary>
    [Parameter]
    public List<Options.Modeles.Options> Options { get; set; } = [];

    [Parameter]
    public bool ModeAssistant { get; set; }

    /// <summary>
    /// OnInitializedAsync
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Requests a render before awaiting the base initialization, which on ComponentBase
        // completes without doing any work.
        StateHasChanged();
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Calcul classe css
    /// </summary>
    private string CssClass()
    {
        // These utility classes are always present, so the non-assistant result is exactly this
        // string.
        var resultat = "align-center justify-center mud-width-full pb-2";

        // Appends with a leading space so the classes stay separated, giving "... pb-2
        // mot-clefs-assistant" when ModeAssistant is true.
        if (ModeAssistant) {
            resultat += " mot-clefs-assistant";
        }

        return resultat;
    }
}
