/*
 * Downloads a stamped PDF, either the main document or a named annex, by fetching its bytes from
 * ClientTampon and passing them to the browser function telechargerFichier. The principal flag
 * chooses the stamping call and the file name.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Module.Actes.Modeles;
using System.Diagnostics.CodeAnalysis;

namespace Module.Actes.Composants.Tampon.Composants
{
    public partial class TableauTelechargementTampon : ComponentBase
    {
        [Parameter]
        public bool Principal { get; set; }

        [Parameter]
        public DataTamponDto DataTamponDto { get; set; }

        [Parameter]
        public List<Document> Documents { get; set; } = new List<Document>();

        /// <summary>
        /// Both branches send the same MIME type and the "_blank" target to the script.
        /// </summary>
        private async Task Telecharger(DataTamponDto dataTamponDto, int idDossier, string libelleAnnexe, bool principal)
        {
            if (principal)
            {
                byte[] contenuPrincipal = await ClientTampon.TamponnageDocPrincipalPdf(idDossier, dataTamponDto);
                // The main document's download name comes from the first entry of Documents.
                await JsRuntime.InvokeVoidAsync("telechargerFichier", Documents.FirstOrDefault().Nom ?? "", "application/octet-stream", contenuPrincipal, "_blank");
            }
            else
            {
                byte[] contenuAnnexe = await ClientTampon.TamponnageAnnexePdf(idDossier, dataTamponDto, libelleAnnexe);
                // The annex label both selects the annex to stamp and names the file, falling back
                // to an empty string when null.
                await JsRuntime.InvokeVoidAsync("telechargerFichier", libelleAnnexe ?? "", "application/octet-stream", contenuAnnexe, "_blank");
            }

            // Requests a re-render once the awaited calls have finished.
            StateHasChanged();
        }
    }
}
