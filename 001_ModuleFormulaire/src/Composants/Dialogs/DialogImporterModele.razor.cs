/*
 * Imports a form model from one JSON file chosen by the user. The file input's change event runs
 * NewOnInputFileChanged, which rejects empty or non-.json files. It then copies the file into
 * memory and sends its name and bytes, with IdNatureDefault, to ImporterModele on the injected
 * client. While this runs, the chargement flag swaps the dialog body for a loading indicator. Each
 * outcome is reported through the snackbar; only a successful import closes the dialog, with
 * Ok(true), while Annuler and the title's close button close it as cancelled.
 */
using Partage.Composants;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Formulaire.ClientApi;
using MudBlazor;
using Partage.Composants.Helpers;

namespace Module.Formulaire.Composants.Dialogs;

/// <summary>
/// Composant DialogImporter.
/// </summary>
public class DialogImporterModele : ComponentBase
{
    #region Drawer & Inject
    [CascadingParameter] MudDialogInstance MudDialog { get; set; }
    [Inject] private ModeleFormulaire ClientModeleFormulaire { get; set; }
    [Inject] private ISnackbar Snackbar { get; set; }
    [Inject] private ResourcesHelper ResourcesHelper { get; set; }
    /// <summary>
    /// Defaults to -1 when the caller gives no nature; the value is forwarded unchanged to
    /// ImporterModele.
    /// </summary>
    [Parameter] public int IdNatureDefault { get; set; } = -1;
    private bool chargement;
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
    /// NewOnInputFileChanged.
    /// </summary>
    /// <param name="e"></param>
    /// <returns></returns>
    private async Task NewOnInputFileChanged(InputFileChangeEventArgs e)
    {
        // Blazor re-renders when this handler first yields at an await, so the loading indicator
        // shows during the copy and upload.
        chargement = true;
        var fichier = e.File;

        // Covers both a missing file and a zero-byte file. Every exit path resets chargement so
        // the upload button returns.
        if (fichier == null || fichier.Size <= 0)
        {
            Snackbar.Add("Impossible d'importer le fichier fourni.", Severity.Error);
            chargement = false;
            return;
        }

        // Path.GetExtension keeps the dot and the comparison is case-sensitive, so "modele.json"
        // passes while "modele.JSON" or a name without an extension is rejected.
        if (Path.GetExtension(fichier.Name) != ".json")
        {
            Snackbar.Add("Impossible d'importer un fichier non JSON.", Severity.Error);
            chargement = false;
            return;
        }

        await using var ms = new MemoryStream();

        // OpenReadStream's default maxAllowedSize is 500 KB and would throw on larger files.
        // Raising it to Int32.MaxValue lets them through, and the whole file is then buffered in
        // memory.
        await fichier.OpenReadStream(maxAllowedSize: Int32.MaxValue).CopyToAsync(ms);
        var tampon = ms.ToArray();

        // A false result reports an import failure; the dialog stays open so another file can be
        // chosen.
        var response = await ClientModeleFormulaire.ImporterModele(fichier.Name, tampon, IdNatureDefault);

        if (!response)
        {
            Snackbar.Add("Une erreur est survenu lors de l'import du modele de formulaire.", Severity.Error);
            chargement = false;
            return;
        }
        Snackbar.Add("Import du modele de formulaire réalisé avec succès.", Severity.Success);
        chargement = false;
        // Ok(true) tells the caller that a model was imported.
        MudDialog.Close(DialogResult.Ok(true));
    }

    /// <summary>
    /// BuildRenderTree.
    /// </summary>
    /// <param name="__builder"></param>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<MudBlazor.MudDialog>(0);
        __builder.AddComponentParameter(1, "Style", "width:25vw;");
        __builder.AddAttribute(2, "TitleContent", (RenderFragment)(titre =>
        {
            titre.OpenComponent<CustomDialogTitle>(3);
            titre.AddComponentParameter(4, "MudDialog", MudDialog);
            titre.AddComponentParameter(5, "OnClickCloseButton", EventCallback.Factory.Create(this, Close));
            titre.CloseComponent();
        }));
        __builder.AddAttribute(6, "DialogContent", (RenderFragment)(contenu =>
        {
            // While loading, only the indicator is rendered. The early return skips the upload
            // button, so no second file can be picked during an import.
            if (chargement)
            {
                contenu.OpenComponent<Chargement>(7);
                contenu.CloseComponent();
                return;
            }

            contenu.OpenComponent<MudItem>(8);
            contenu.AddComponentParameter(9, "Style", "text-align:center;");
            contenu.AddAttribute(10, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<IconBouton>(11);
                item.AddComponentParameter(12, "Tooltip", PartageResources.LibelleDragAndDropMultiple);
                // Restricts the picker to a single file, matching the handler, which reads only
                // e.File.
                item.AddComponentParameter(13, "InputMultipleFile", false);
                item.AddComponentParameter(14, "IsInputFile", true);
                item.AddComponentParameter(15, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5,20h14v-2H5V20z M5,10h4v6h6v-6h4l-7-7L5,10z\"/></g>");
                item.AddComponentParameter(16, "Color", Color.Primary);
                item.AddComponentParameter(17, "Variant", Variant.Filled);
                item.AddComponentParameter(18, "Libelle", "Ajouter un fichier Json");
                item.AddComponentParameter(19, "OnInputFileChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, NewOnInputFileChanged));
                item.CloseComponent();
            }));
            contenu.CloseComponent();
        }));
        __builder.AddAttribute(20, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<IconBouton>(21);
            actions.AddComponentParameter(22, "Libelle", "Annuler");
            actions.AddComponentParameter(23, "Type", IconBouton.TypeBouton.Annuler);
            actions.AddComponentParameter(24, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>");
            actions.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create(this, Close));
            actions.CloseComponent();
        }));
        __builder.CloseComponent();
    }
    #endregion
}
