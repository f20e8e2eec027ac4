/*
 * Renders a dialog that uploads PES files one at a time. Each file gets an Etape in a progress
 * list and, on success, a Dossier in the Importe state. File selection drives ImporterFichier for
 * each file. The chargement flag hides the actions and blocks Cancel while uploads run. The dialog
 * closes itself with the collected dossiers when every step succeeded. Otherwise the user closes
 * it with Valider or Cancel.
 */
using System.Data;
using System.Text;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Module.Helios.Modeles;
using Module.Helios.Preparer.Actions;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using static Partage.Composants.ProgressionEtape;
using Partage.Helpers.Extensions;
using Partage.Helpers.Services;

namespace Module.Helios.Preparer.Dialogs
{
    public class DialogImporter : ComponentBase
    {
        /// <summary>
        /// Dossiers created from the current selection's successful uploads. This list becomes the
        /// dialog's result data.
        /// </summary>
        readonly List<Dossier> dossiers = new();
        /// <summary>
        /// One step per uploaded file, shown by ProgressionEtape. The closing and button rules read
        /// these steps.
        /// </summary>
        readonly List<Etape> etapes = new();

        /// <summary>
        /// True while a selection is being uploaded. It disables the upload button, hides the
        /// action buttons and blocks Cancel.
        /// </summary>
        bool chargement;

        [CascadingParameter]
        MudDialogInstance MudDialog { get; set; }

        [Inject]
        IConfiguration Configuration { get; set; }

        [Inject]
        BrowserService BrowserService { get; set; }

        [Inject]
        ISnackbar Snackbar { get; set; }

        [Inject]
        HttpClient HttpClient { get; set; }
        [Inject]
        ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// Adds the step first and re-renders, so the file appears before the upload finishes. The
        /// file is posted to "Helios/Importer" under the form field "fichierImport". Every
        /// exception is caught here and marks the step as Error with the exception's message.
        /// </summary>
        async Task ImporterFichier(IBrowserFile fichier)
        {
            Etape etape = new(fichier.Name, Severity.Normal, true);
            etapes.Add(etape);
            StateHasChanged();
            try
            {
                System.Net.Http.HttpResponseMessage reponse = await HttpClient.UploadFile(fichier, "Helios/Importer", "fichierImport");

                // A failed status shows an error and returns early. The step then keeps its Normal
                // severity, which is neither Success nor Error, so the dialog will not close by
                // itself.
                if (!reponse.IsSuccessStatusCode)
                {
                    Snackbar.Add(String.Format(Resources.ErreurEnvoiFichier, fichier.Name), Severity.Error);
                    return;
                }
                string messageReponse = await reponse.Content.ReadAsStringAsync();

                // The exception is thrown after the snackbar so the catch block marks this step as
                // Error.
                if (String.IsNullOrEmpty(messageReponse))
                {
                    Snackbar.Add(String.Format(Resources.ErreurEnvoiFichier, fichier.Name), Severity.Error);
                    throw new DataException(String.Format(Resources.ErreurEnvoiFichier, fichier.Name));
                }
                if (messageReponse.ToLower() != "true")
                {
                    if (messageReponse.StartsWith('"'))
                    {
                        byte[] contenuMessage = await reponse.Content.ReadAsByteArrayAsync();
                        string message = Encoding.UTF8.GetString(contenuMessage).Replace("\"", "");
                        message = (fichier.Name + " : " + message);
                        message = message.Replace("\\u0027", "'");
                        etape.Details = message;
                        throw new DataException(message);
                    }
                }
                // Ajout a la liste 
                Dossier dossier = new() { Libelle = etape.Libelle, Etat = (int)EtatDossier.Importe };
                dossiers.Add(dossier);

                etape.Severite = Severity.Success;
                Snackbar.Add("Document importé avec succès.", Severity.Success);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                etape.Details = e.Message;
                etape.Severite = Severity.Error;
            }
            StateHasChanged();

        }

        /// <summary>
        /// Clears only dossiers, not etapes, so steps from earlier selections stay listed and still
        /// count in the closing check. Files are uploaded one at a time, in order.
        /// </summary>
        async Task OnInputFileChanged(InputFileChangeEventArgs e)
        {

            try
            {
                chargement = true;
                dossiers.Clear();
                // Zero-size files are skipped. GetMultipleFiles throws when more than 100 files
                // are selected; the catch below only logs that exception.
                foreach (IBrowserFile fichier in e.GetMultipleFiles(100).Where(f => f.Size > 0))
                {
                    await ImporterFichier(fichier);
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
            finally
            {
                chargement = false;
                // All returns true on an empty list. If a first selection holds only empty files,
                // the dialog closes at once with an empty list, and Importer then returns false.
                if (etapes.All(etape => etape.Severite == Severity.Success))
                {
                    MudDialog.Close(DialogResult.Ok(dossiers));
                }
            }

        }

        /// <summary>
        /// Closes with whatever has been collected, even when some steps failed.
        /// </summary>
        void Valider()
        {
            MudDialog.Close(DialogResult.Ok(dossiers));
        }


        /// <summary>
        /// Closing is refused while uploads are running, so results are not lost mid-import.
        /// </summary>
        void Cancel()
        {
            if (chargement)
            {
                Snackbar.Add("Veuillez attentre la fin du chargement", Severity.Warning);
                return;
            }
            MudDialog.Cancel();
        }

        /// <summary>
        /// The sequence numbers are fixed literals for each source position, because Blazor's
        /// diffing matches elements by them. Reusing or computing them would break incremental
        /// rendering. The title's close button goes through Cancel, and the footer is rendered by
        /// AfficherActions.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddAttribute(1, "Class", "dialog-importer");
            builder.AddAttribute(2, "TitleContent", (RenderFragment)(titre =>
            {
                titre.OpenComponent<CustomDialogTitle>(3);
                titre.AddAttribute(4, "MudDialog", MudDialog);
                titre.AddAttribute(5, "OnClickCloseButton", EventCallback.Factory.Create(this, Cancel));
                titre.CloseComponent();
            }));
            builder.AddAttribute(6, "DialogContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<MudGrid>(7);
                contenu.AddAttribute(8, "Class", "h-100");
                contenu.AddAttribute(9, "ChildContent", (RenderFragment)(grille =>
                {
                    grille.OpenComponent<MudItem>(10);
                    grille.AddAttribute(11, "Class", "h-100");
                    grille.AddAttribute(12, "xs", 12);
                    grille.AddAttribute(13, "ChildContent", (RenderFragment)(element =>
                    {
                        element.OpenComponent<IconBouton>(14);
                        element.AddAttribute(15, "Disabled", chargement);
                        element.AddAttribute(16, "RootClass", "w-100");
                        element.AddAttribute(17, "Class", "boutonImporter");
                        element.AddAttribute(18, "Tooltip", PartageResources.LibelleDragAndDropMultiple);
                        element.AddAttribute(19, "InputMultipleFile", true);
                        element.AddAttribute(20, "IsInputFile", true);
                        element.AddAttribute(21, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5,20h14v-2H5V20z M5,10h4v6h6v-6h4l-7-7L5,10z\"/></g>");
                        element.AddAttribute(22, "Color", Color.Primary);
                        element.AddAttribute(23, "Variant", Variant.Filled);
                        element.AddAttribute(24, "Libelle", "Import de flux PES");
                        element.AddAttribute(25, "OnInputFileChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, OnInputFileChanged));
                        element.CloseComponent();
                    }));
                    grille.CloseComponent();
                    grille.OpenComponent<ProgressionEtape>(26);
                    grille.AddAttribute(27, "Etapes", etapes);
                    grille.CloseComponent();
                }));
                contenu.CloseComponent();
            }));
            builder.AddAttribute(28, "DialogActions", (RenderFragment)AfficherActions);
            builder.CloseComponent();
            builder.AddMarkupContent(39, "<style>\r\n    .boutonImporter {\r\n        width: 100%;\r\n    }\r\n\r\n    .dialog-importer .mud-dialog-content {\r\n        width: 30vw;\r\n    }\r\n</style>");
        }

        /// <summary>
        /// Renders no buttons during loading. An Annuler button appears when every step is Error,
        /// including when there are no steps yet, since All is true on an empty list. A Valider
        /// button appears when any step is not Error. For example, one Error step and one Success
        /// step show only Valider.
        /// </summary>
        void AfficherActions(RenderTreeBuilder actions)
        {
            if (chargement)
            {
                return;
            }
            if (etapes.All(etape => etape.Severite == Severity.Error))
            {
                actions.OpenComponent<IconBouton>(29);
                actions.AddAttribute(30, "Libelle", PartageResources.Annuler);
                actions.AddAttribute(31, "Type", IconBouton.TypeBouton.Bouton);
                actions.AddAttribute(32, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>");
                actions.AddAttribute(33, "OnClick", EventCallback.Factory.Create(this, MudDialog.Cancel));
                actions.CloseComponent();
            }
            if (etapes.Any(etape => etape.Severite != Severity.Error))
            {
                actions.OpenComponent<IconBouton>(34);
                actions.AddAttribute(35, "Libelle", PartageResources.Valider);
                actions.AddAttribute(36, "Type", IconBouton.TypeBouton.Bouton);
                actions.AddAttribute(37, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 16.17L4.83 12l-1.42 1.41L9 19 21 7l-1.41-1.41z\"/>");
                actions.AddAttribute(38, "OnClick", EventCallback.Factory.Create(this, Valider));
                actions.CloseComponent();
            }
        }
    }
}
