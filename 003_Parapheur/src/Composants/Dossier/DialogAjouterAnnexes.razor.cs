/*
 * Shows a modal dialog for choosing extra files to attach to a Parapheur. The dialog hosts a
 * MesDocuments component in add mode and gives it this component's Fichiers list along with the
 * Parapheur. When MesDocuments raises FichiersChanged, the dialog re-renders. Confirming closes
 * the dialog with the Fichiers list as an Ok result, but only if it holds at least one file;
 * cancelling, from the button or the title's close control, closes it with no result. A separate
 * path reads an InputFile selection into Fichier objects with their bytes in memory and appends
 * them to the same list.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Authentification.Store;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;
using Fluxor;
using Module.Parapheur.Modeles;
using Module.Parapheur.Preparer.Composants;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace Module.Parapheur.Composants.Dossier;

public class DialogAjouterAnnexes : ComponentBase
{
     #region Paramètres
    
    [CascadingParameter]
    private MudDialogInstance MudDialog { get; set; } = null!;
    
    [Parameter]
    public Modeles.Parapheur? Parapheur { get; set; }

    #endregion
    
    #region variables

    /// <summary>
    /// Upper bound on files per selection, checked in TraitementFichier and also passed to
    /// GetMultipleFiles.
    /// </summary>
    private const int maxAllowedFiles = 10;

    /// <summary>
    /// Per-file stream limit given to OpenReadStream; it is int.MaxValue widened to long.
    /// </summary>
    private const long maxFileSize = int.MaxValue;

    /// <summary>
    /// The same list instance is handed to MesDocuments and is returned by Submit, so files added
    /// from either side end up in the dialog result.
    /// </summary>
    private List<Modeles.Fichier> Fichiers { get; } = new List<Modeles.Fichier>();
    

    #endregion

    #region Rendu

    /// <summary>
    /// Builds the dialog in three parts: a custom title with a close action, the document picker,
    /// and the confirm and cancel buttons.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudDialog>(0);
        builder.AddComponentParameter(1, "TitleContent", (RenderFragment)(titre =>
        {
            titre.OpenComponent<CustomDialogTitle>(2);
            titre.AddComponentParameter(3, "MudDialog", MudDialog);
            // The title's close control runs the same Cancel as the cancel button.
            titre.AddComponentParameter(4, "OnClickCloseButton", EventCallback.Factory.Create(this, Cancel));
            titre.CloseComponent();
        }));
        builder.AddComponentParameter(5, "DialogContent", (RenderFragment)(contenu =>
        {
            contenu.OpenComponent<MudItem>(6);
            contenu.AddComponentParameter(7, "xs", 12);
            contenu.AddComponentParameter(8, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MesDocuments>(9);
                item.AddComponentParameter(10, "Fichiers", Fichiers);
                item.AddComponentParameter(11, "Parapheur", Parapheur);
                // The callback only triggers StateHasChanged, so the dialog redraws with the
                // current contents of Fichiers; it does not copy the list it receives.
                item.AddComponentParameter(12, "FichiersChanged", EventCallback.Factory.Create<List<Modeles.Fichier>>(this, StateHasChanged));
                item.AddComponentParameter(13, "ModeAjout", true);
                item.CloseComponent();
            }));
            contenu.CloseComponent();
        }));
        // Sequence 20 is skipped between the two buttons; the ranges still do not collide.
        builder.AddComponentParameter(14, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<IconBouton>(15);
            actions.AddComponentParameter(16, "Libelle", Resources.PreparerTerminerActeurExterne);
            actions.AddComponentParameter(17, "Type", IconBouton.TypeBouton.Valider);
            actions.AddComponentParameter(18, "Variant", Variant.Filled);
            actions.AddComponentParameter(19, "OnClick", EventCallback.Factory.Create(this, Submit));
            actions.CloseComponent();

            actions.OpenComponent<IconBouton>(21);
            actions.AddComponentParameter(22, "Libelle", Resources.PreparerRetourActeurExterne);
            actions.AddComponentParameter(23, "Icon", Icons.Material.Filled.Close);
            actions.AddComponentParameter(24, "Type", IconBouton.TypeBouton.Annuler);
            actions.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create(this, Cancel));
            actions.CloseComponent();
        }));
        builder.CloseComponent();
    }

    #endregion

    #region functions

    /// <summary>
    /// Appends the files that were read to Fichiers. A null result means the selection was already
    /// rejected with a warning, so no second message is shown; an empty result shows an error
    /// instead.
    /// </summary>
    private async Task OnInputFileChanged(InputFileChangeEventArgs e)
    {
        List<Modeles.Fichier> fichiers = await TraitementFichier(e);

        // Reached when more than maxAllowedFiles were chosen, because TraitementFichier returns
        // null in that case.
        if (fichiers == null)
        {
            return;
        }

        if (fichiers.Any())
        {
            Fichiers.AddRange(fichiers);
        }
        else
        {
            Snackbar.Add(Resources.FichierPasCharge, Severity.Error);
        }
    }
    /// <summary>
    /// Reads each selected file fully into memory as a Fichier carrying its name, size and bytes,
    /// and returns them in selection order.
    /// </summary>
    private async Task<List<Modeles.Fichier>> TraitementFichier(InputFileChangeEventArgs e)
    {
        // With 12 files chosen, the warning is formatted with 10 and 12, and null is returned
        // without reading any file.
        if (e.FileCount > maxAllowedFiles)
        {
            Snackbar.Add(string.Format(Resources.MesDocumentsNombreLimiteImport, maxAllowedFiles, e.FileCount), MudBlazor.Severity.Warning);
            return null;
        }
        
        // The count was checked just above, so this call stays within the limit it is given.
        var files = e.GetMultipleFiles(maxAllowedFiles);

        List<Modeles.Fichier> listeFichiers = new List<Modeles.Fichier>();

        foreach (var f in files)
        {
            byte[]? bytes = null;

            // Empty files are not read, so their Contenu stays null while Taille is 0.
            if (f.Size > 0)
            {
                await using MemoryStream ms = new MemoryStream();

                await f.OpenReadStream(maxFileSize).CopyToAsync(ms);
                
                bytes = ms.ToArray();
            }
            
            // Taille comes from the reported size of the browser file, not from the length of the
            // bytes that were read.
            Modeles.Fichier fichier = new Modeles.Fichier()
            {
                Libelle = f.Name,
                Taille = f.Size,
                Contenu = bytes
            };

            listeFichiers.Add(fichier);

            bytes = null;
        }

        return listeFichiers;
    }

    /// <summary>
    /// Refuses to close with an empty list, so a caller that gets an Ok result always receives at
    /// least one file.
    /// </summary>
    private void Submit()
    {
        if (Fichiers.Any())
        {
            // The result carries the live Fichiers list itself, not a copy.
            MudDialog.Close(DialogResult.Ok(Fichiers));
        }
        else
        {
            Snackbar.Add(Resources.PasDeFichierSelect, MudBlazor.Severity.Error);
        }
    }

    /// <summary>
    /// Closes the dialog as cancelled; any files gathered so far are not returned.
    /// </summary>
    private void Cancel()
    {
        MudDialog.Cancel();
    }
    
    #endregion

    #region Injections
    
    [Inject]
    private IState<AuthentificationState> AuthentificationState { get; set; } = null!;
    
    [Inject]
    private HttpClient HttpClient { get; set; } = null!;
    
    [Inject]
    private ISnackbar Snackbar { get; set; } = null!;
    
    [Inject]
    private IDialogService DialogService { get; set; } = null!;
    
    [Inject]
    private IConfiguration Configuration { get; set; } = null!;
    
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = null!;
    
    #endregion
}
