/*
 * Lets the user choose export settings for the parapheur and returns them to the caller. The
 * embedded ExportParapheur holds the selections, and its reference is captured during rendering.
 * Whenever it raises OnActualiserValider, this dialog recomputes estValiderDesactive from the
 * child's selected service, nature, circuit and referent, which enables or disables the Valider
 * button. Valider closes the dialog with the child's ExportVersParapheurConfiguration as result.
 * The title's close button and Annuler close it as cancelled.
 */
using Partage.Composants;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Fluxor;
using Authentification.Store;
using Module.Formulaire.Composants.GestionModeleFormulaire;
using Module.Formulaire.Modeles;
using Partage.Helpers;
using Partage.Composants.Helpers;

namespace Module.Formulaire.Composants.Dialogs;

/// <summary>
/// Composant DialogExportParapheur.
/// </summary>
public class DialogExportParapheur : ComponentBase
{
    #region Drawer & Inject
    [CascadingParameter] MudDialogInstance MudDialog { get; set; }
    [Parameter] public int IdReferentFormulaire { get; set; }
    [Parameter] public int IdReferentConfiguration { get; set; }
    [Inject] public IState<AuthentificationState> AuthentificationState { get; set; }
    [Inject] private Avatar Avatar { get; set; }
    [Inject] private ResourcesHelper ResourcesHelper { get; set; }
    [Inject] public IDialogService DialogService { get; set; }
    /// <summary>
    /// Filled by the reference capture once the child has been rendered, so it is null during the
    /// first render; code reading it must allow for that.
    /// </summary>
    private ExportParapheur exportParapheur;
    #endregion

    #region Méthodes du cycle de vie d'un composant
    /// <summary>
    /// Starts true so Valider stays disabled until the child reports a complete selection.
    /// </summary>
    private bool estValiderDesactive = true;

    /// <summary>
    /// Close.
    /// </summary>
    private void Close()
    {
        MudDialog.Close(DialogResult.Cancel());
    }

    /// <summary>
    /// Valider
    /// </summary>
    private void Valider()
    {
        // Only reachable while the button is enabled, and enabling requires exportParapheur to be
        // set, so it is non-null here.
        MudDialog.Close(exportParapheur.ExportVersParapheurConfiguration);
    }

    /// <summary>
    /// ActualiserBoutonValider.
    /// </summary>
    private void ActualiserBoutonValider()
    {
        // If no child reference is held yet, the flag keeps its previous value.
        if (exportParapheur != null)
        {
            // Valider is enabled only when all four selections exist, the service id is non-zero,
            // and the nature, circuit and referent ids are strictly positive; for example a nature
            // id of 0 keeps the button disabled. The callback is created with this component as
            // receiver, so Blazor re-renders it afterwards and the button gets the new flag.
            estValiderDesactive = exportParapheur.SelectedService == null || exportParapheur.SelectedService.Identifiant == 0
                || exportParapheur.SelectedNature == null || exportParapheur.SelectedNature.Identifiant <= 0
                 || exportParapheur.SelectedCircuit == null || exportParapheur.SelectedCircuit.Identifiant <= 0
                || exportParapheur.SelectedReferent == null || exportParapheur.SelectedReferent.Identifiant <= 0;
        }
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
            titre.AddComponentParameter(4, "TitreDialog", "Exporter vers parapheur");
            titre.AddComponentParameter(5, "MudDialog", MudDialog);
            titre.AddComponentParameter(6, "OnClickCloseButton", EventCallback.Factory.Create(this, Close));
            titre.CloseComponent();
        }));
        __builder.AddAttribute(7, "DialogContent", (RenderFragment)(contenu =>
        {
            contenu.OpenComponent<MudItem>(8);
            contenu.AddComponentParameter(9, "Class", "dialog-export-parapheur-content d-flex flex-column");
            contenu.AddAttribute(10, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<ExportParapheur>(11);
                item.AddComponentParameter(12, "OnActualiserValider", EventCallback.Factory.Create(this, ActualiserBoutonValider));
                item.AddComponentParameter(13, "IdReferentFormulaire", IdReferentFormulaire);
                item.AddComponentParameter(14, "IdReferentConfiguration", IdReferentConfiguration);
                // Stores the child instance so that Valider and ActualiserBoutonValider can read
                // its selections.
                item.AddComponentReferenceCapture(15, valeur => exportParapheur = (ExportParapheur)valeur);
                item.CloseComponent();

                item.OpenComponent<MudItem>(17);
                item.AddComponentParameter(18, "Class", "d-flex flex-grow-0 pt-4 pb-2 justify-content-center");
                item.AddAttribute(19, "ChildContent", (RenderFragment)(boutons =>
                {
                    boutons.OpenComponent<IconBouton>(20);
                    // Read at render time, so it reflects the last value computed by
                    // ActualiserBoutonValider.
                    boutons.AddComponentParameter(21, "Disabled", estValiderDesactive);
                    boutons.AddComponentParameter(22, "Color", Color.Primary);
                    boutons.AddComponentParameter(23, "Variant", Variant.Filled);
                    boutons.AddComponentParameter(24, "Libelle", PartageResources.Valider);
                    boutons.AddComponentParameter(25, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 16.2L4.8 12l-1.4 1.4L9 19 21 7l-1.4-1.4L9 16.2z\"/>");
                    boutons.AddComponentParameter(26, "OnClick", EventCallback.Factory.Create(this, Valider));
                    boutons.CloseComponent();

                    boutons.OpenComponent<IconBouton>(28);
                    boutons.AddComponentParameter(29, "Libelle", PartageResources.Annuler);
                    boutons.AddComponentParameter(30, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>");
                    // Behaves like Close: the caller receives a cancelled result.
                    boutons.AddComponentParameter(31, "OnClick", EventCallback.Factory.Create(this, () => MudDialog.Close(DialogResult.Cancel())));
                    boutons.CloseComponent();
                }));
                item.CloseComponent();
            }));
            contenu.CloseComponent();
        }));
        __builder.CloseComponent();
    }
    #endregion

}
