/*
 * Download action button that sends the identifiers of the selected folders and the current state
 * to the server. It receives a single file in return and passes its bytes to a JavaScript
 * function, which saves them as Dossiers.zip.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;
using Module.Facture.Modeles;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace Module.Facture.Composants.Actions
{
    public partial class Telecharger : BoutonAction<Modeles.Dossier>
    {
        /// <summary>
        /// Js Runtime
        /// </summary>
        [Inject]
        private IJSRuntime? JsRuntime { get; set; }

        /// <summary>
        /// Http Clien
        /// </summary>
        [Inject]
        private HttpClient? HttpClient { get; set; }

        /// Helper des ressources
        [Inject]
        private ResourcesHelper? ResourcesHelper { get; set; }

        // Affichage du loader
        private bool chargement = false;

        /// <summary>
        /// Execute l'Action
        /// </summary>
        /// <returns></returns>
        public override async Task<bool> Executer()
        {
            chargement = true;

            // Identifiers are joined with commas; for example, ids 4, 9 and 12 give
            // idListString=4,9,12.
            List<int> idsMessages = DossiersSelectionnes.Select(d => d.Identifiant).ToList();
            string url = "api/chorus/v1/obtenirfichiers" + "?etat=" + Etat + "&idListString=" + string.Join(',', idsMessages);
            
            // Envoi de la requête GET
            var response = await HttpClient!.GetAsync(url);

            // The loading flag is reset on failure too, otherwise the loader would stay visible.
            if(!response.IsSuccessStatusCode) { chargement= false; return false; }

            var fileContent = await response.Content.ReadAsByteArrayAsync();
            // telechargerFichier has to exist on the page's JavaScript side; it receives the file
            // name, the MIME type and the raw bytes.
            await JsRuntime!.InvokeVoidAsync("telechargerFichier", "Dossiers.zip", "application/octet-stream", fileContent);

            chargement = false;
            return true;
        }

        protected override void OnInitialized()
        {
            Libelle = Resources.Telecharger;
            Icone = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5,20h14v-2H5V20z M19,9h-4V3H9v6H5l7,7L19,9z\"/></g>";
            Color = MudBlazor.Color.Default;
            base.OnInitialized();
        }

        /// <summary>
        /// Returns true only for a folder in state Preparer; a null folder gives false.
        /// </summary>
        private bool AutoriseAction(Dossier dossier)
        {
            // Telecharger n'est accessble que dans l'etat en préparation
            return dossier?.Etat == (int)EtatDossier.Preparer;

        }
    }
}
