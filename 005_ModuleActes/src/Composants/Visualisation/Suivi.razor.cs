/*
 * Backs a Blazor component that shows the follow-up of an acts document. It lets the user download
 * return documents and upload response documents, and it adapts its layout on mobile. Uploads are
 * checked against the response documents already held in Document.Suivi and sent one by one
 * through ClientSuivi. Each accepted file is appended to that list, then the parent is notified
 * through DocumentChanged and then ActualiserDocumentActes. The chargement flag is raised for the
 * whole upload loop.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using Module.Actes.ClientApi;
using Module.Actes.Helpers;
using Module.Actes.Historique.Actions;
using Module.Actes.Modeles;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Module.Actes.Composants.Visualisation
{
    public partial class Suivi : ComponentBase
    {
        [Parameter] public DocumentActes Document { get; set; } = new();
        [Parameter] public EventCallback<DocumentActes> DocumentChanged { get; set; }
        [Parameter] public EventCallback<DocumentActes> ActualiserDocumentActes { get; set; }
        [Parameter] public Dossier DossierCourant { get; set; } = new();
        [Inject] private Module.Actes.ClientApi.Suivi ClientSuivi { get; set; }
        [Inject] private IDialogService DialogService { get; set; }
        [Parameter] public List<Dossier> Dossiers { get; set; } = [];
        [Inject] private HttpClient HttpClient { get; set; }
        [Inject] private ISnackbar Snackbar { get; set; }
        [Inject] private IJSRuntime JsRuntime { get; set; }
        [Parameter] public EventCallback<List<Dossier>> DossiersChanged { get; set; }

        [Inject] private ResourcesHelper ResourcesHelper { get; set; }
        [Parameter] public bool EstMenuElementsRecus { get; set; } = false;

        private bool chargement = false;

        /// <summary>
        /// On mobile the grid fills its container; otherwise it takes 83% of the viewport height.
        /// </summary>
        string HeightGridSuivi()
        {
            return Ui.EstMobile() ? "100%" : "83vh";
        }

        /// <summary>
        /// On mobile this always returns the mobile class and ignores cssClass; otherwise it
        /// returns cssClass, which is empty by default.
        /// </summary>
        string ClassChampInfo(string cssClass = "")
        {
            return Ui.EstMobile() ? "champ-info-mobile" : cssClass;
        }

        private async Task TelechargerDocumentRetour(int idMessage, string nomFichier)
        {
            await ClientSuivi.TelechargerDocumentRetour(idMessage, nomFichier);
        }

        /// <summary>
        /// Names are compared with case-sensitive string equality. The method returns true at the
        /// first match and false when the list is empty.
        /// </summary>
        private bool VerifierPresenceFichier(string nomFichier)
        {
            foreach (var documentMesDocuments in Document.Suivi.DocumentsReponse)
            {
                if (documentMesDocuments.Nom == nomFichier)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Uploads one or multiple files as response documents
        /// </summary>
        /// <param name="e">file dropped or selected</param>
        private async Task NewOnInputFileChanged(InputFileChangeEventArgs e)
        {
            // This check runs before chargement is set, so a drop of 12 files shows a warning and
            // uploads nothing. It also keeps GetMultipleFiles(10) within its limit, which would
            // otherwise throw.
            if (e.FileCount > 10)
            {
                Snackbar.Add("Vous ne pouvez pas importer plus de 10 documents à la fois.", Severity.Warning);
                return;
            }

            chargement = true;
            var imageFiles = e.GetMultipleFiles(10);

            foreach (var imageFile in imageFiles)
            {

                // Each successful upload is appended below, so a second file with the same name in
                // the same drop is skipped too.
                if (VerifierPresenceFichier(imageFile.Name))
                {
                    Snackbar.Add($"Le document {imageFile.Name} existe déjà", Severity.Warning);
                    continue;
                }
                var fichier = new FichierMesDocuments
                {
                    Nom = imageFile.Name,
                    Taille = imageFile.Size,
                    UploadEnCours = true
                };

                // A result of zero or less counts as a failure, and the file is then neither given
                // an identifier nor added.
                var idFichier = await ClientSuivi.EnvoyerDocumentReponse(Document.Identifiant, imageFile, fichier);

                if (idFichier <= 0)
                {
                    Snackbar.Add($"Une erreur est survenu lors de l'import du document : {fichier.Nom}.", Severity.Error);
                    continue;
                }

                fichier.Identifiant = idFichier;
                Document.Suivi.DocumentsReponse.Add(fichier);
                Snackbar.Add($"Le document {fichier.Nom} a été imorté avec succès.", Severity.Success);
            }

            // Both callbacks run once, after the loop, even when every file was skipped or failed.
            await DocumentChanged.InvokeAsync(Document);
            await ActualiserDocumentActes.InvokeAsync(Document);

            chargement = false;
        }
    }
}
