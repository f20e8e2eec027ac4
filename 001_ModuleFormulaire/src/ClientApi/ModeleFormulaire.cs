/*
 * Client-side wrapper over a backend HTTP API for form models: listing, loading, saving, copying,
 * importing, exporting and deleting them, saving their nature associations, managing their XSLT
 * style sheets and requesting a token. Each method builds a relative URL on the HttpClient from
 * ClientApiBase, sends the request and, on a success status, reads the body as a JSON RetourApi
 * envelope whose Error, Message and Payload fields decide the result. Failed calls mostly turn
 * into a neutral value such as an empty list, a new model, -1, false or null instead of an
 * exception. Server error messages are written to the console. Export also uses the injected
 * IJSRuntime to pass the downloaded JSON to a browser-side download function.
 */
using Microsoft.JSInterop;
using Module.Core;
using Module.Core.Modeles;
using Module.Formulaire.Modeles;
using Newtonsoft.Json;
using Partage.Helpers;
using Partage.Helpers.Extensions;
using System.Net.Http.Headers;
using System.Text;

namespace Module.Formulaire.ClientApi
{
    /// <summary>
    /// Every URL below is relative, so each call resolves against the base address of the
    /// HttpClient handed to ClientApiBase.
    /// </summary>
    public class ModeleFormulaire : ClientApiBase
    {
        /// <summary>
        /// Only ExporterModele uses this, to start the browser download of the exported file.
        /// </summary>
        protected readonly IJSRuntime JsRuntime;
        public ModeleFormulaire(HttpClient httpClient, IJSRuntime jsRuntime)
            : base(httpClient) => JsRuntime = jsRuntime;

        /// <summary>
        /// Takes the management branch of ChargerModelesBase, where the consultation flag is never
        /// added to the query.
        /// </summary>
        public async Task<List<Modeles.ModeleFormulaire>> ChargerModelesGestion()
        {
            return await ChargerModelesBase(true);
        }

        public async Task<List<Modeles.ModeleFormulaire>> ChargerModeles(bool isConsultation)
        {
            return await ChargerModelesBase(false, isConsultation);
        }

        /// <summary>
        /// Builds the URL from both flags. For example, isGestionModeles false and isConsultation
        /// true give "Formulaire/RecupererModelesFormulaires?isConsultation=True", because
        /// interpolating a bool writes True or False. With isGestionModeles true the result is
        /// "Formulaire/RecupererModelesFormulairesGestion" and isConsultation is ignored.
        /// </summary>
        private async Task<List<Modeles.ModeleFormulaire>> ChargerModelesBase(bool isGestionModeles, bool isConsultation = false)
        {
            var suite = isGestionModeles ? "RecupererModelesFormulairesGestion" : "RecupererModelesFormulaires";
            suite = $"Formulaire/{suite}";
            if (isGestionModeles == false)
                suite = $"{suite}?isConsultation={isConsultation}";
            var response = await HttpClient.GetAsync(suite);
            // A failing status code returns an empty list, so callers cannot tell a server error
            // from a model set that is really empty.
            if (response.IsSuccessStatusCode == false)
                return new List<Modeles.ModeleFormulaire>();
            var content = await response.Content.ReadAsStringAsync();
            if (string.IsNullOrEmpty(content))
                return new List<Modeles.ModeleFormulaire>();
            var retourApi = JsonConvert.DeserializeObject<RetourApi<List<Modeles.ModeleFormulaire>>>(content);
            // The property pattern is false for a null envelope, so this only logs. The payload is
            // still returned below even when Error is set.
            if (retourApi is { Error: true })
                Console.WriteLine(retourApi.Message);
            // Falls back to an empty list for a null envelope or a null payload, so this method
            // never returns null.
            return retourApi?.Payload ?? new List<Modeles.ModeleFormulaire>();
        }

        /// <summary>
        /// Charge un formulaire en fonction de l'utilisateur
        /// </summary>
        /// <param name="identifiantFormulaire">identifiant du formulaire</param>
        /// <returns>Le formulaire</returns>
        public async Task<Modeles.ModeleFormulaire> ChargerModele(int identifiantFormulaire)
        {
            // On a failing status, an empty body or a null payload the result is a freshly
            // constructed model, never null, so callers must inspect its fields to detect failure.
            var response = await HttpClient.GetAsync($"Formulaire/RecupererLeFormulaire?identifiantFormulaire={identifiantFormulaire}");
            if (response.IsSuccessStatusCode == false)
                return new Modeles.ModeleFormulaire();
            var content = await response.Content.ReadAsStringAsync();
            if (string.IsNullOrEmpty(content))
                return new Modeles.ModeleFormulaire();
            var retourApi = JsonConvert.DeserializeObject<RetourApi<Modeles.ModeleFormulaire>>(content);
            if (retourApi is { Error: true })
                Console.WriteLine(retourApi.Message);
            return retourApi?.Payload ?? new Modeles.ModeleFormulaire();
        }

        /// <summary>
        /// Same flow as ChargerModele but on the management endpoint, which names its parameter
        /// idModeleFormulaire.
        /// </summary>
        public async Task<Modeles.ModeleFormulaire> ChargerModeleGestion(int identifiantFormulaire)
        {
            var response = await HttpClient.GetAsync($"Formulaire/RecupererModeleFormulaireGestion?idModeleFormulaire={identifiantFormulaire}");
            if (response.IsSuccessStatusCode == false)
                return new Modeles.ModeleFormulaire();
            var content = await response.Content.ReadAsStringAsync();
            if (string.IsNullOrEmpty(content))
                return new Modeles.ModeleFormulaire();
            var retourApi = JsonConvert.DeserializeObject<RetourApi<Modeles.ModeleFormulaire>>(content);
            if (retourApi is { Error: true })
                Console.WriteLine(retourApi.Message);
            return retourApi?.Payload ?? new Modeles.ModeleFormulaire();
        }

        /// <summary>
        /// The result is a tuple of the saved identifier and an optional message. -1 marks failure,
        /// and the message is filled only when the server flags Error.
        /// </summary>
        public async Task<(int Identifiant, string? Message)> Enregistrer(Modeles.ModeleFormulaire formulaire)
        {
            var content = new StringContent(JsonConvert.SerializeObject(formulaire), Encoding.UTF8, "application/json");
            var response = await HttpClient.PostAsync("Formulaire/Enregistrer", content);
            if (response.IsSuccessStatusCode == false)
                return (-1, null);
            var result = await response.Content.ReadAsStringAsync();
            if (string.IsNullOrEmpty(result))
                return (-1, null);
            var messages = JsonConvert.DeserializeObject<RetourApi<int?>>(result);
            if (messages is { Error: true })
            {
                Console.WriteLine(messages.Message);
                return (-1, messages.Message);
            }

            // A success envelope without a payload also yields -1, so any identifier other than -1
            // comes from the server.
            return (messages.Payload ?? -1, null);
        }

        public async Task<bool> SauvegarderAssociation(List<Modeles.Association> associations, int idFormulaire)
        {
            // The body is an object holding both the association list and the form id. The id is
            // also repeated in the route below.
            var content = new StringContent(JsonConvert.SerializeObject(new{associations, idFormulaire}), Encoding.UTF8,
                "application/json");

            var response = await HttpClient.PostAsync($"api/formulaire/v1/natures/associations/save/{idFormulaire}", content);
            if (response.IsSuccessStatusCode == false)
                return false;

            var result = await response.Content.ReadAsStringAsync();
            if (string.IsNullOrEmpty(result))
                return false;

            var retourApi = JsonConvert.DeserializeObject<RetourApi<bool>>(result);
            if (retourApi is { Error: true })
                Console.WriteLine(retourApi.Message);

            // When Error is set the message is only logged and the payload value is still
            // returned.
            return retourApi.Payload;
        }

        public async Task<List<Modeles.Transformation>> ObtenirTransformations(int idFormulaire)
        {
            // A failing status or an empty body yields an empty list, but a successful envelope
            // returns its payload as is.
            var response = await HttpClient.GetAsync($"Formulaire/RecupererLesFormulairesTransformations?identifiantFormulaire={idFormulaire}");
            if (response.IsSuccessStatusCode == false)
                return new List<Modeles.Transformation>();
            var result = await response.Content.ReadAsStringAsync();
            if (string.IsNullOrEmpty(result))
                return new List<Modeles.Transformation>();
            var retourApi = JsonConvert.DeserializeObject<RetourApi<List<Modeles.Transformation>>>(result);
            if (retourApi is { Error: true })
                Console.WriteLine(retourApi.Message);

            return retourApi.Payload;
        }

        public async Task<bool> SupprimerFeuilleDeStyle(int idTransformation)
        {
            // The transformation row is addressed by its own id, not by the form id.
            var response = await HttpClient.DeleteAsync($"Formulaire/SupprimerXslt?identifiantFormulaireTransformation={idTransformation}");
            if (response.IsSuccessStatusCode == false)
                return false;
            var messages = await response.Content.ReadAsStringAsync();
            if (string.IsNullOrEmpty(messages))
                return false;

            var reponse = JsonConvert.DeserializeObject<RetourApi<object?>>(messages);
            if (reponse is { Error: true })
            {
                Console.WriteLine(reponse.Message);
                return false;
            }

            // True requires a success status, a non-empty body and no Error flag. The payload
            // itself is ignored.
            return true;
        }

        /// <summary>
        /// Permet d'envoyer une feuille de style.
        /// </summary>
        /// <param name="idFormulaire">L'ID du formulaire</param>
        /// <param name="file">Le fichier</param>
        /// <param name="fileName">Le nom du fichier</param>
        /// <param name="isModele">Si type XSLT MODELE/EXPORTFORMULAIRE</param>
        /// <returns>L'ID de la feuille de style</returns>
        public async Task<int> AjouterFeuilleDeStyle(int idFormulaire, byte[] file, string fileName, bool isModele)
        {
            // The export type is the description text of the chosen TypeExportEnum value and
            // travels in the query string next to the form id.
            var typeExportXslt = isModele ? TypeExportEnum.Modele.ToDescription() : TypeExportEnum.Formulaire.ToDescription();
            // The upload goes through the UploadFile extension on HttpClient with the raw bytes
            // and the file name.
            var response = await HttpClient.UploadFile(file, $"Formulaire/AjouterXslt?identifiantFormulaire={idFormulaire}&typeExport={typeExportXslt}", fileName);
            if (response.IsSuccessStatusCode == false)
                return -1;
            var result = await response.Content.ReadAsStringAsync();
            if (string.IsNullOrEmpty(result))
                return -1;
            var retourApi = JsonConvert.DeserializeObject<RetourApi<int>>(result);
            if (retourApi is { Error: true })
                Console.WriteLine(retourApi.Message);
            // -1 is returned only for a failing status or an empty body. Otherwise the payload is
            // returned even when Error was logged.
            return retourApi.Payload;
        }

        /// <summary>
        /// Permet de générer un token
        /// </summary>
        /// <returns>Le token</returns>
        public async Task<string?> GenererToken()
        {
            // Every failure path, including a server-side Error, returns null, so null means no
            // usable token.
            var response = await HttpClient.GetAsync("Formulaire/GenererToken");
            if (response.IsSuccessStatusCode == false)
                return null;
            var result = await response.Content.ReadAsStringAsync();
            if (string.IsNullOrEmpty(result))
                return null;
            var retourApi = JsonConvert.DeserializeObject<RetourApi<string?>>(result);
            if (retourApi is { Error: true })
            {
                Console.WriteLine(retourApi.Message);
                return null;
            }
            return retourApi.Payload;
        }

        public async Task<bool> ExporterModele(int identifiantFormulaire)
        {
            // Posts an empty JSON body. The form id travels only in the query string.
            var content = new StringContent("", Encoding.UTF8, "application/json");
            var response = await HttpClient.PostAsync($"Formulaire/ExporterConfiguration?identifiantFormulaire={identifiantFormulaire}", content);
            if (response.IsSuccessStatusCode == false)
                return false;
            var result = await response.Content.ReadAsStringAsync();
            // The raw response text is the exported content. It is parsed dynamically only to read
            // formulaire.libelle for the file name, and the unparsed text is what gets downloaded.
            dynamic expData = JsonConvert.DeserializeObject(result);
            // Builds the file name from the label. For example, "Modèle été à jour" becomes
            // "Modele-ete-a-jour.json". Only spaces and the lower-case é, è, ê and à are replaced,
            // so other accented characters stay as they are.
            var nomFichier = string.Format("{0}.json", $"{expData.formulaire.libelle}").Replace(" ","-").Replace("é", "e").Replace("è", "e").Replace("ê", "e").Replace("à", "a");

            // Both branches call the same JavaScript function. On mobile or tablet a fourth
            // argument "_blank" is added.
            if (Ui.EstMobileOuTablette())
                await JsRuntime.InvokeVoidAsync("telechargerFichier", nomFichier, "application/octet-stream", result, "_blank");
            else
                await JsRuntime.InvokeVoidAsync("telechargerFichier", nomFichier, "application/octet-stream", result);
            // True only means the request succeeded and the JavaScript call finished. The body is
            // not checked for an Error envelope.
            return true;
        }

        public async Task<bool> ImporterModele(string nom, byte[] contenu, int idNatureDefault = -1)
        {
            // Sends the file as a single multipart part named "fichier" with the given file name.
            var content = new MultipartFormDataContent();
            var fileContent = new ByteArrayContent(contenu);
            fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment")
            {
                Name = "fichier",
                FileName = nom
            };
            content.Add(fileContent);

            // The default nature id goes into the query as is, so the default -1 is sent
            // literally. Success depends only on the status code.
            var response = await HttpClient.PostAsync($"Formulaire/ImporterConfiguration?import=true&idNatureFormulaire={idNatureDefault}", content);
            if (response.IsSuccessStatusCode == false)
                return false;
            return true;
        }

        public async Task<List<int>?> CopierModele(List<int> identifiantsFormulaire)
        {
            // The ids are wrapped in an object under identifiantFormulaire. The payload returned
            // below is a list of integers, and null marks any failure.
            var content = new StringContent(JsonConvert.SerializeObject(new{identifiantFormulaire = identifiantsFormulaire}), Encoding.UTF8, "application/json");
            var response = await HttpClient.PostAsync("Formulaire/DupliquerLesFormulaires", content);
            if (response.IsSuccessStatusCode == false)
                return null;
            var result = await response.Content.ReadAsStringAsync();
            if (string.IsNullOrEmpty(result))
                return null;
            var retourApi = JsonConvert.DeserializeObject<RetourApi<List<int>>>(result);
            if (retourApi is { Error: true })
            {
                Console.WriteLine(retourApi.Message);
                return null;
            }
            return retourApi.Payload;
        }

        public async Task<bool> ApiSave(int idFormulaire, int idNatureDefault)
        {
            // Rejects zero or negative ids before any request is sent.
            if (idFormulaire <= 0)
                return false;

            // Association du formulaire avec la nature
            var _content = new StringContent(@"[{id: " + (-1) + ", identifiantFormulaire: " + idFormulaire + ", identifiantNature: "+ idNatureDefault + ", identifiantOrgantisation: "+ -1 + "}]", Encoding.UTF8, "application/json");
            var _response = await HttpClient.PostAsync($"api/formulaire/v1/natures/associations/save/{idFormulaire}", _content);
            if (_response.IsSuccessStatusCode == false)
                return false;
            var _result = JsonConvert.DeserializeObject<RetourApi<bool>>(await _response.Content.ReadAsStringAsync());

            if (_result is {Error: true} )
                return false;
            // True only when the server returns a payload of true with no Error flag.
            return _result.Payload;
        }

        public async Task<(bool, string?)> SupprimerModele(int idFormulaire)
        {
            // A non-positive id returns a fixed message without calling the server.
            if (idFormulaire <= 0)
                return (false, "Impossible de supprimer un modèle de formualire, aucun identifiant fourni.");

            var response = await HttpClient.DeleteAsync($"Formulaire/SupprimerModeleFormulaire?identifiantFormulaire={idFormulaire}");
            // A failing status returns its reason phrase, or an empty string when there is none,
            // as the message.
            if (response.IsSuccessStatusCode == false)
                return (false, response.ReasonPhrase ?? "");
            var content = await response.Content.ReadAsStringAsync();

            var retourApi = JsonConvert.DeserializeObject<RetourApi<bool?>>(content);
            if (retourApi is { Error: true })
                return (false, retourApi.Message ?? "");
            // Success needs only a success status and no Error flag. The boolean payload is not
            // read, and the message is always "Ok".
            return (true, "Ok");
        }
    }
}
