/*
 * Hosts GestionModeleFormulaire in a wide dialog to create or edit a form model. Natures,
 * Associations and ModeleFormulaire pass straight to the child. The child's OnEnregistrer closes
 * the dialog with the saved model as result; OnAnnuler or the title's close button close it as
 * cancelled. After each render DialogHelper adjusts the content height, and a style element sizes
 * the content class from a CSS variable named by DialogHelper.
 */
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Formulaire.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Partage.Helpers.Services;

namespace Module.Formulaire.Composants.Dialogs;

/// <summary>
/// Composant DialogModeleFormulaire.
/// </summary>
public class DialogModeleFormulaire : ComponentBase
{
    #region Drawer & Inject
    [CascadingParameter] MudDialogInstance MudDialog { get; set; }
    [Inject] public BrowserService BrowserService { get; set; }
    [Inject] private ResourcesHelper ResourcesHelper { get; set; }
    [Parameter] public List<Nature> Natures { get; set; }
    [Parameter] public List<Association> Associations { get; set; }
    /// <summary>
    /// Null means a new model is being created, which also selects the default title in
    /// OnInitialized.
    /// </summary>
    [Parameter] public ModeleFormulaire ModeleFormulaire { get; set; }
    #endregion

    #region Méthodes du cycle de vie d'un composant
    /// <summary>
    /// Close.
    /// </summary>
    private void Close()
    {
        MudDialog.Close(DialogResult.Cancel());
    }

    /// <summary>
    /// OnAfterRenderAsync.
    /// </summary>
    /// <param name="firstRender"></param>
    /// <returns></returns>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Runs after every render, not only the first, so the content height is refreshed whenever
        // the dialog re-renders.
        await DialogHelper.SetHeightDialogContent(BrowserService, null, 10);

        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// OnInitialized.
    /// </summary>
    protected override void OnInitialized()
    {
        // Uses the model's label as title, or "Création du modèle" when no model is passed or its
        // label is null.
        MudDialog.Title = ModeleFormulaire?.Libelle ?? "Création du modèle";
        base.OnInitialized();
    }

    /// <summary>
    /// BuildRenderTree.
    /// </summary>
    /// <param name="__builder"></param>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<MudBlazor.MudDialog>(0);
        __builder.AddComponentParameter(1, "Style", "width:90vw;");
        __builder.AddAttribute(2, "TitleContent", (RenderFragment)(titre =>
        {
            titre.OpenComponent<CustomDialogTitle>(3);
            titre.AddComponentParameter(4, "MudDialog", MudDialog);
            titre.AddComponentParameter(5, "OnClickCloseButton", EventCallback.Factory.Create(this, Close));
            titre.CloseComponent();
        }));
        __builder.AddAttribute(6, "DialogContent", (RenderFragment)(contenu =>
        {
            contenu.OpenComponent<MudItem>(7);
            contenu.AddComponentParameter(8, "Class", "dialog-modele-formulaire-content d-flex flex-column");
            contenu.AddAttribute(9, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<GestionModeleFormulaire.GestionModeleFormulaire>(10);
                item.AddComponentParameter(11, "Natures", Natures);
                item.AddComponentParameter(12, "Associations", Associations);
                item.AddComponentParameter(13, "ModeleFormulaire", ModeleFormulaire);
                item.AddComponentParameter(14, "OnAnnuler", EventCallback.Factory.Create(this, Annuler));
                // The typed callback hands back the model the child saved, and that model becomes
                // the dialog's result.
                item.AddComponentParameter(15, "OnEnregistrer", EventCallback.Factory.Create<ModeleFormulaire>(this, OnEnregistrer));
                item.CloseComponent();
            }));
            contenu.CloseComponent();
        }));
        __builder.CloseComponent();

        // Adds a style rule that gives the content class full width and the height held in the CSS
        // custom property named by DialogHelper.CssHeightDialogContent.
        __builder.OpenElement(17, "style");
        __builder.AddMarkupContent(18, "\r\n    .dialog-modele-formulaire-content {\r\n        height: var(");
        __builder.AddContent(19, DialogHelper.CssHeightDialogContent);
        __builder.AddMarkupContent(20, ");\r\n        width: 100%;\r\n    }\r\n");
        __builder.CloseElement();
    }
    #endregion

    #region Méthodes privées
    /// <summary>
    /// demande d'annulation.
    /// </summary>
    private void Annuler()
    {
        MudDialog.Close(DialogResult.Cancel());
    }

    /// <summary>
    /// demande d'enregistrement.
    /// </summary>
    /// <param name="modeleFormulaire"></param>
    private void OnEnregistrer(ModeleFormulaire modeleFormulaire)
    {
        // Closing with a plain value gives the caller an Ok result carrying the model.
        MudDialog.Close(modeleFormulaire);
    }
    #endregion
}
