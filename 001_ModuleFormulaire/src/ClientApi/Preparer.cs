/*
 * Client operations on user form files in the preparation area: delete, copy, preview, download
 * and export to a parapheur. Delete and copy report their outcome through the MudBlazor snackbar
 * passed in and also return a flag. Download uses the IJSRuntime passed in to save the bytes in
 * the browser. Preview and download read raw bytes, while the other calls read a RetourApi JSON
 * envelope from a relative URL on the base HttpClient.
 */
using Microsoft.JSInterop;
using MudBlazor;
using Partage.Composants;
using System.Net.Http.Json;
using System.Net.Http.Headers;
using System.Text;
using Module.Core;
using Partage.Helpers;
using Newtonsoft.Json;
using Module.Formulaire.Modeles;
using Module.Core.Modeles;

namespace Module.Formulaire.ClientApi
{
    public class Preparer : ClientApiBase
    {
        public Preparer(HttpClient httpClient) : base(httpClient)
        {
        }

        /// <summary>
        /// Success needs an envelope with no Error and a payload of exactly true. Only then is the
        /// success snackbar shown, in its plural form when more than one id was sent.
        /// </summary>
        public async Task<bool> Supprimer(List<int> idsFormulaire, ISnackbar snackbar)
        {
            var content = new StringContent(JsonConvert.SerializeObject(new { identifiantFormulaire = idsFormulaire }), Encoding.UTF8, "application/json");
            var response = await HttpClient.PostAsync("FormulairePreparer/SupprimerLesFormulaires", content);
            if (response.IsSuccessStatusCode == false)
                return false;
            var result = await response.Content.ReadAsStringAsync();
            if (string.IsNullOrEmpty(result))
                return false;
            var retourApi = JsonConvert.DeserializeObject<RetourApi<bool?>>(result);
            // A null envelope, a set Error flag, a null payload and a false payload all take this
            // branch.
            if (retourApi is null or { Error: true } or { Payload: null } or { Payload: false })
            {
                snackbar.Add(retourApi.Message, Severity.Error);
                Console.WriteLine(retourApi.Message);
                return false;
            }

            snackbar.Add(idsFormulaire.Count > 1 ? PartageResources.DossiersSupprimesSucces : PartageResources.DossierSupprimeSucces, Severity.Success);
            return retourApi.Payload.Value;
        }

        /// <summary>
        /// Succeeds only when the server returns a non-empty list of ids. By the final line that
        /// list is known to be non-empty, so the method returns true there.
        /// </summary>
        public async Task<bool> Copier(List<int> identifiantsFormulaireUtilisateur, ISnackbar snackbar)
        {
            var content = new StringContent(JsonConvert.SerializeObject(new { identifiantFormulaire = identifiantsFormulaireUtilisateur }), Encoding.UTF8, "application/json");
            var response = await HttpClient.PostAsync("FormulairePreparer/DupliquerLesFormulaires", content);
            if (response.IsSuccessStatusCode == false)
                return false;
            var result = await response.Content.ReadAsStringAsync();
            if (string.IsNullOrEmpty(result))
                return false;
            var retourApi = JsonConvert.DeserializeObject<RetourApi<List<int>>>(result);
            if (retourApi is { Error: true } or { Payload: null } or { Payload.Count: 0 })
            {
                snackbar.Add(retourApi.Message, Severity.Error);
                Console.WriteLine(retourApi.Message);
                return false;
            }

            snackbar.Add(identifiantsFormulaireUtilisateur.Count > 1 ? PartageResources.DossiersCopies : PartageResources.DossierCopie, Severity.Success);
            return retourApi.Payload.Count > 0;
        }

        public async Task<byte[]?> GenererApercu(int identifiantFormulaire, string json)
        {
            var content = new StringContent(JsonConvert.SerializeObject(new { identifiantFormulaire = identifiantFormulaire, json = json}), Encoding.UTF8, "application/json");
            var response = await HttpClient.PostAsync("FormulairePreparer/GenererApercu", content);
            if (response.IsSuccessStatusCode == false)
                return null;

            // pour Vérif
            if (response.Content.Headers.ContentType?.MediaType != "application/octet-stream")
            {
                Console.WriteLine("GenererApercu contentType incorrect");
                return null;
            }

            return await response.Content.ReadAsByteArrayAsync();
        }

        public async Task<bool> Telecharger(int identifiantFormulaire, string json, string libelleDossier , IJSRuntime jsRuntime)
        {
            // The form data is spliced verbatim into a JSON string, so the json argument must
            // itself be valid JSON. For example, {"a":1} becomes {"form":{"data":{"a":1}}}, which
            // is then sent as the string value of the json field.
            var content = new StringContent(JsonConvert.SerializeObject(new { identifiantFormulaire = identifiantFormulaire, json = "{\"form\":{\"data\":" + json + "}}" }), Encoding.UTF8, "application/json");
            var response = await HttpClient.PostAsync("FormulairePreparer/Telecharger", content);
            if (response.IsSuccessStatusCode == false)
                return false;

            var bytes = await response.Content.ReadAsByteArrayAsync();
            // The extension follows the byte check, so a libelleDossier of "Dossier1" saves as
            // "Dossier1.pdf" or "Dossier1.json".
            var type = bytes.IsPdf() ? "pdf" : "json";

            await jsRuntime.InvokeVoidAsync("telechargerFichier", $"{libelleDossier}.{type}", "application/octet-stream", bytes);
            return true;           
        }

        /// <summary>
        /// An info snackbar is shown before the request. A failing status or an empty body then
        /// returns silently with no further snackbar.
        /// </summary>
        public async Task ExporterVersParapheur(List<int> identifiantsFormulaireUtilisateur, ISnackbar snackbar, int identifiantMessage = -1, string exportConfiguration = null)
        {
            var message = identifiantsFormulaireUtilisateur.Count == 1 ? "Début de l'export du formulaire ..." : "Début de l'export des formulaires ...";
            snackbar.Add(message, Severity.Info);

            // An empty or null configuration sends null. Otherwise the string is parsed into
            // ExportVersParapheurConfiguration, so it must be valid JSON for that type.
            var exportConfigObject = string.IsNullOrEmpty(exportConfiguration) ? null : JsonConvert.DeserializeObject<ExportVersParapheurConfiguration>(exportConfiguration);
            var content = new StringContent(JsonConvert.SerializeObject(new { identifiantFormulaire = identifiantsFormulaireUtilisateur, identifiantMessage = identifiantMessage, exportVersParapheurConfiguration = exportConfigObject }), Encoding.UTF8, "application/json");
            var response = await HttpClient.PostAsync("FormulairePreparer/ExporterVersParapheur", content);
            if (response.IsSuccessStatusCode == false)
                return;

            var result = await response.Content.ReadAsStringAsync();
            if (string.IsNullOrEmpty(result))
                return;

            var apiResponse = JsonConvert.DeserializeObject<RetourApi<object>>(result);
            if (apiResponse is { Error: true })
            {
                snackbar.Add($"Erreur lors de l'export : {apiResponse.Message}", Severity.Error);
                Console.WriteLine(apiResponse.Message);
                return;
            }

            // Reached only when the envelope is absent or has no Error flag. The message is
            // singular for exactly one id.
            message = identifiantsFormulaireUtilisateur.Count == 1 ? "Export du formulaire réalisé avec succès." : "Export des formulaires réalisé avec succès.";
            snackbar.Add(message, Severity.Success);
        }
    }
}
