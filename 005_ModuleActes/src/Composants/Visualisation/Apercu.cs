/*
 * Shows a preview of one file of a dossier. XML annexes are fetched as text over HttpClient, with
 * relative temp paths rewritten to absolute URLs. Other files are fetched only when
 * EstMenuElementsRecus is set: they come back as bytes from the visualisation client and are
 * turned into a PDF data URI. OnParametersSetAsync picks the path on each parameter change, keeps
 * chargementApercu true while loading, and uses idFichierApercu so the same PDF is not fetched
 * twice.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using MudBlazor;
using Module.Actes.ClientApi;
using Module.Actes.Modeles;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Partage.Helpers.Extensions;
using System.ComponentModel.DataAnnotations;
using Fichier = Module.Actes.Modeles.Fichier;

namespace Module.Actes.Composants.Visualisation
{
    public partial class Apercu : ComponentBase
    {
        [Parameter]
        public Fichier Fichier { get; set; }

        [Parameter]
        public int IdentifiantDossier { get; set; }

        [Parameter]
        public bool EstMenuElementsRecus { get; set; }

        [Parameter]
        public bool IsDialogVisualisation { get; set; }

        [Inject]
        private ClientApi.Visualisation ClientVisualisation { get; set; }

        [Inject]
        private HttpClient HttpClient { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        private string html;
        /// <summary>
        /// Stays empty until a PDF preview has loaded, and stays empty if the returned bytes are
        /// empty.
        /// </summary>
        private string contenuPdf = string.Empty;
        /// <summary>
        /// Identifier of the last file previewed as PDF; starting at -99 makes the first comparison
        /// fail unless a file has that identifier.
        /// </summary>
        private int idFichierApercu = -99;
        private bool chargementApercu = true;

        protected override async Task OnParametersSetAsync()
        {
            // The finally block clears this flag on every exit, including the early return and any
            // exception thrown while loading.
            chargementApercu = true;
            try
            {
                // The extension check ignores case through ToLower, so "acte.XML" takes this path;
                // XML is refetched on every parameter set, unlike PDFs.
                if (!string.IsNullOrEmpty(Fichier.Nom) && Fichier.Nom.ToLower().EndsWith(".xml"))
                {
                    await ChargerXml();
                }
                else if (EstMenuElementsRecus)
                {
                    // For the same file, the request is skipped and the current contenuPdf is
                    // kept; this return also skips base.OnParametersSetAsync.
                    if (idFichierApercu == Fichier.Identifiant)
                    {
                        return;
                    }
                    // Cleared before the request so the previous file's preview is not kept; the
                    // id is recorded before loading, so a failed load is not retried for the same
                    // file.
                    contenuPdf = string.Empty;
                    idFichierApercu = Fichier.Identifiant;
                    await ChargerApercu();
                }
                await base.OnParametersSetAsync();
            }
            finally
            {
                chargementApercu = false;
            }
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
        }

        public async Task ChargerApercu()
        {
            // Convert.ToBase64String throws on a null array, so a null result from the client ends
            // in an exception here.
            var apercu = await ClientVisualisation.GenererApercu(IdentifiantDossier, Fichier.Identifiant);
            string apercuB64 = System.Convert.ToBase64String(apercu);
            if (!string.IsNullOrEmpty(apercuB64))
            {
                // The result has the form data:application/pdf;base64, then the encoded bytes,
                // then #view=FitH, a fragment asking PDF viewers to fit the page width.
                contenuPdf = "data:application/pdf;base64,";
                contenuPdf += apercuB64;
                contenuPdf += "#view=FitH";
            }
        }

        /// <summary>
        /// Plain concatenation, so the relative path is appended to the base URL with no separator
        /// added or removed.
        /// </summary>
        private string GetUrl(string urlDoc)
        {
            var urlApiWeb = Configuration.ObtenirUrlSocleWeb();
            string url = urlApiWeb + urlDoc;
            return url;
        }

        /// <summary>
        /// Mobile and tablet always get the mobile class; on other devices IsDialogVisualisation
        /// chooses between the two desktop classes.
        /// </summary>
        private string ApercuDocumentClass()
        {
            if (Ui.EstMobileOuTablette())
            {
                return "apercu-document-dialog-mobile";
            }
            else
            {
                if (IsDialogVisualisation)
                {
                    return "apercu-document";
                }
                else
                {
                    return "apercu-document-dialog";
                }
            }
        }

        private async Task ChargerXml()
        {
            var actionResult = await this.HttpClient.GetAsync($"ParapheurDossiers/ObtenirAnnexeXml?idAnnexe={this.Fichier.Identifiant}");
            var xml = await actionResult.Content.ReadAsStringAsync();
            var urlSocleWeb = Configuration.ObtenirUrlSocleWeb();
            // Prefixes each occurrence of the relative temp path with the base web URL, so
            // resources referenced by the returned markup resolve against that server.
            this.html = xml.Replace("Modules/Temp/Utilisateurs/", urlSocleWeb + "Modules/Temp/Utilisateurs/");
        }
    }
}
