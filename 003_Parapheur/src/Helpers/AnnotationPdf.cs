/*
 * Moves PDF annotations between the Syncfusion viewer and the annotation API. Loading fetches
 * every stored annotation for a document and imports only one of them into the viewer as XFDF.
 * Saving exports the viewer's annotations as an XFDF stream and posts them with the document,
 * preview and page. The two ImporterAnnotations overloads push JSON annotations into the viewer,
 * and the model overload serializes its input and calls the string one.
 */
using Module.Parapheur.ClientApi;
using Module.Parapheur.Modeles;

using Newtonsoft.Json;

using Partage.Composants.Modeles.SF_PDF;

using Syncfusion.Blazor.PdfViewer;

namespace Module.Parapheur.Helpers
{
    public static class AnnotationPdf
    {
        public static async Task<WebAnnotation> ChargerAnnotation(HttpClient httpClient, int idDocument, SfPdfViewer pdfViewer)
        {
            try
            {
                var clientAnnotation = new ClientApi.AnnotationPdf(httpClient);
                var annotations = await clientAnnotation.ChargerAnnotations(idDocument);

                // An empty list gives null, the same result as a failure below, so a caller cannot
                // tell "nothing stored" from "load error".
                if (!annotations.Any())
                    return null;

                // Only the annotation with the highest identifier is imported: with stored ids 3,
                // 7 and 5, only 7 reaches the viewer and the others are ignored.
                var idMax = annotations.Max(a => a.Identifiant);
                var annotation = annotations.First(a => a.Identifiant == idMax);
                using Stream stream = new MemoryStream(annotation.Contenu);

                await pdfViewer.ImportAnnotationAsync(stream, AnnotationDataFormat.Xfdf);

                return annotation;
            }
            catch (Exception ex)
            {
                // Any exception, from the API call or the import, is only written to the console,
                // and null is returned.
                Console.WriteLine(ex.Message);
                return null;
            }
        }

        public static async Task<int?> SauvegarderAnnotation(HttpClient httpClient, int idDocument, int idApercu, SfPdfViewer pdfViewer)
        {
            var stream = await pdfViewer.ExportAnnotationAsStreamAsync(AnnotationDataFormat.Xfdf);

            var clientAnnotation = new ClientApi.AnnotationPdf(httpClient);
            // The page sent is the viewer's current page number minus one, so page 1 is sent as 0.
            var idAnnotation = await clientAnnotation.SauvegarderAnnotationsXfdf(
                stream,
                idDocument,
                idApercu,
                pdfViewer.CurrentPageNumber - 1);

            return idAnnotation;
        }

        public static Task ImporterAnnotations(SfPdfViewer pdfViewer, SF_PdfAnnotation annotations)
        {
            // Newtonsoft serializes the model, and the string overload then imports it in JSON
            // format.
            var content = JsonConvert.SerializeObject(annotations);
            return ImporterAnnotations(pdfViewer, content);
        }

        public static Task ImporterAnnotations(SfPdfViewer pdfViewer, string json)
        {
            return pdfViewer.ImportAnnotationAsync(json, AnnotationDataFormat.Json);
        }
    }
}
