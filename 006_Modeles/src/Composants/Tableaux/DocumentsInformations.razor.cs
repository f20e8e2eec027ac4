/*
 * Razor component code-behind that lists a case's attached documents and lets the user download
 * one. Domain and piece-type labels come from looking up identifiers in the Domaines parameter. A
 * download fetches the file over HTTP from a configured base URL, then passes its bytes to a
 * JavaScript function.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using Module.Helios.Modeles;
using Newtonsoft.Json;
using Partage.Composants.Helpers;
using Partage.Helpers.Extensions;
using System.Text.Json;

namespace Module.Helios.Composants.Tableaux
{
    public partial class DocumentsInformations
    {
        [Inject] private IConfiguration Configuration { get; set; }
        [Inject] private IJSRuntime JsRuntime { get; set; }
        [Inject] private HttpClient HttpClient { get; set; }
        [Inject] private ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// Evaluated once when the component is constructed, so a later change of orientation does
        /// not change the class.
        /// </summary>
        private readonly string cssClassMesDocuments = Partage.Helpers.Ui.EstMobileOuPortrait() ? "responsive-table responsive-document-table" : "mes-documents";

        [Parameter] public List<Domaine> Domaines { get; set; } = new List<Domaine>();

        [Parameter]
        public EtatDossier EtatDossier { get; set; }

        [Parameter]
        public List<PieceJointe> ListeFichiers { get; set; } = new List<PieceJointe>();

        /// <summary>
        /// If no domain matches, FirstOrDefault yields null and reading Libelle throws.
        /// </summary>
        private string ObtenirLibelleDomaine(string id) => Domaines.Where(d => d.Identifiant == id).FirstOrDefault()!.Libelle;

        /// <summary>
        /// Two-step lookup: first the domain, then the piece type within it. A miss at either step
        /// throws the same way.
        /// </summary>
        private string ObtenirLibelleTypePiece(string idDomaine, string idTypePiece) => Domaines.Where(d => d.Identifiant == idDomaine).FirstOrDefault()!.TypesDePiece.Where(p => p.Identifiant == idTypePiece).FirstOrDefault()!.Libelle;

        private async Task Telecharger(PieceJointe piece)
        {
            var urlSocle = Configuration.ObtenirUrlSocleWeb();
            // Contenu is appended directly to the base URL, so it is read as a path relative to
            // it.
            var lien = $"{urlSocle}{piece.Fichier.Contenu}";
            var nomFichier = piece.Fichier.Libelle;

            var response = await HttpClient.GetAsync(lien);
            // A failed response ends the download silently, with no message to the user.
            if (!response.IsSuccessStatusCode) return;

            var contenuFichier = await response.Content.ReadAsByteArrayAsync();
            // Sends the bytes to telechargerFichier along with the file name and a generic binary
            // MIME type.
            await JsRuntime.InvokeVoidAsync("telechargerFichier", nomFichier, "application/octet-stream", contenuFichier);
        }
    }
}
