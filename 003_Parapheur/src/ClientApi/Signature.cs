/*
 * Wraps the server's signature and approval endpoints as typed async calls, each building a
 * relative URL that the shared HttpClient from ClientApiBase resolves. Most calls follow one
 * pattern: send the request, throw HttpRequestException with a resource message on a non-success
 * status, then read the body as a boolean, raw bytes, a string or a dynamic JSON object.
 * ActionServeurSiPossibleViser differs by reporting the outcome through the injected snackbar and
 * returning false instead of throwing. No state is shared between calls apart from the HttpClient
 * and the snackbar, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;
using Module.Core;
using Module.Parapheur.Helpers;
using Module.Parapheur.Modeles;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Partage.Composants.Modeles;
using Partage.Helpers.Extensions;
using SpanJson;
using Certificat = Partage.Composants.Modeles.Certificat;

namespace Module.Parapheur.ClientApi
{
    public class Signature : ClientApiBase
    {
        /// <summary>
        /// The snackbar is used only by ActionServeurSiPossibleViser, while HttpClient is handed to
        /// the base class.
        /// </summary>
        public Signature(HttpClient httpClient, ISnackbar snackbar) : base(httpClient)
        {
            this.snackbar = snackbar;
        }
        ISnackbar snackbar;

        /// <summary>
        /// Posts the folder id as the array form field idMsgs[] and the certificate password, with
        /// the certificate and folder state in the query string, and returns the Valide field of
        /// the JSON reply.
        /// </summary>
        public async Task<bool> ActionServeurPossible(Modeles.Dossier dossier, Certificat certificat)
        {
            // A null password is sent as an empty value so the form always carries a MotDePasse
            // field.
            var content = new FormUrlEncodedContent(new[] {
                new KeyValuePair<string, string>("idMsgs[]", dossier.Identifiant.ToString()),
                new KeyValuePair<string, string>("MotDePasse", certificat.MotdePasse ?? string.Empty)
            });

            var httpResponse = await HttpClient.PostAsync($"ParapheurSignature/ActionServeurSiPossible?Certificat={certificat.Identifiant}&Etat={dossier.Etat}", content);

            if (!httpResponse.IsSuccessStatusCode)
            {
                throw new HttpRequestException(Resources.ErreurServeur);
            }

            // SpanJson reads the UTF-8 bytes into a dynamic object, so Valide is resolved at run
            // time and its value becomes the bool result.
            var obj = SpanJson.JsonSerializer.Generic.Utf8.Deserialize<dynamic>(await httpResponse.Content.ReadAsByteArrayAsync());

            return obj.Valide;
        }

        public async Task<bool> AjouterSignature(string signature, int identifiantAnnexe)
        {
            // The signature string is inserted without quotes, so it must already be a valid JSON
            // value. For example, "abc" (with its quotes) yields {"Signature":"abc"}.
            var content = new StringContent($"{{\"Signature\":{signature}}}", Encoding.UTF8, "application/json");
            var httpResponse = await HttpClient.PostAsync($"ParapheurSignature/AjouterSignature?idAnnexe={identifiantAnnexe}", content);

            if (!httpResponse.IsSuccessStatusCode)
            {
                throw new HttpRequestException(Resources.ErreurServeur);
            }

            var reponse = await httpResponse.Content.ReadAsStringAsync();
            // Only the exact body text true counts as success; any other body, including True or
            // "true" with quotes, gives false.
            return reponse == "true";
        }

        /// <summary>
        /// Uploads the bytes through the UploadFile extension as a multipart part named Fichier,
        /// then returns the Valide field of the reply, as ActionServeurPossible does.
        /// </summary>
        public async Task<bool> DefinirFichier(byte[] contenu, int identifiantAnnexe)
        {
            var httpResponse = await HttpClient.UploadFile(contenu, $"ParapheurSignature/DefinirFichier?idAnnexe={identifiantAnnexe}", "signature", "Fichier");

            if (!httpResponse.IsSuccessStatusCode)
            {
                throw new HttpRequestException(Resources.ErreurServeur);
            }

            var obj = SpanJson.JsonSerializer.Generic.Utf8.Deserialize<dynamic>(await httpResponse.Content.ReadAsByteArrayAsync());

            return obj.Valide;
        }

        /// <summary>
        /// These endpoints answer with a boolean, which GetBoolAsync parses; their error handling
        /// is that of the extension, not the throw pattern used elsewhere.
        /// </summary>
        public Task<bool> DossierManqueAnnotationPubliqueSignature(int identifiantDossier)
        {
            return HttpClient.GetBoolAsync($"ParapheurSignature/DossierManqueAnnotationPubliqueSignature?idMsg={identifiantDossier}");
        }

        public Task<bool> FinaliserSignature(int identifiantDossier)
        {
            return HttpClient.GetBoolAsync($"ParapheurSignature/FinaliserSignature?idMsg={identifiantDossier}");
        }

        /// <summary>
        /// Regenere l'aperçu du dossier
        /// </summary>
        /// <param name="identifiantDossier">Identifiant du dossier à regénérer l'aperçu</param>
        public Task<string> GenererApercu(int identifiantDossier)
        {
            return HttpClient.GetStringAsync($"ParapheurDossier/RegenererApercu?idDossier={identifiantDossier}");
        }

        /// <summary>
        /// Returns the raw response body as the file content, so an empty body gives an empty
        /// array.
        /// </summary>
        public async Task<byte[]> ObtenirFichier(int identifiantAnnexe)
        {
            var httpResponse = await HttpClient.GetAsync($"ParapheurSignature/ObtenirFichier?idAnnexe={identifiantAnnexe}");

            if (!httpResponse.IsSuccessStatusCode)
            {
                throw new HttpRequestException(Resources.ErreurServeur);
            }

            return await httpResponse.Content.ReadAsByteArrayAsync();
        }

        /// <summary>
        /// Returns the parsed reply as dynamic without checking its shape, so callers must know
        /// which fields the server sends.
        /// </summary>
        public async Task<dynamic> ObtenirFichiersASigner(Modeles.Dossier dossier)
        {
            var httpResponse = await HttpClient.GetAsync($"ParapheurSignature/ObtenirFichiersASigner?idMsg={dossier.Identifiant}&etat={dossier.Etat}");

            if (!httpResponse.IsSuccessStatusCode)
            {
                throw new HttpRequestException(Resources.ErreurServeur);
            }

            return SpanJson.JsonSerializer.Generic.Utf8.Deserialize<dynamic>(await httpResponse.Content.ReadAsByteArrayAsync());
        }

        /// <summary>
        /// GetStringAsync throws on a non-success status, so this call and the other GetStringAsync
        /// calls fail like the explicit checks.
        /// </summary>
        public Task<string> ObtenirHash(int identifiantAnnexe)
        {
            return HttpClient.GetStringAsync($"ParapheurSignature/ObtenirHash?idAnnexe={identifiantAnnexe}");
        }

        public async Task<string> ObtenirImageSignatureBase64(Modeles.Dossier dossier)
        {
            var response = await HttpClient.GetStringAsync($"ParapheurSignature/ObtenirImageSignatureBase64?idMsg={dossier.Identifiant}&etat={dossier.Etat}");

            // The server replies with a JSON string literal, so every double quote is removed. For
            // example, "iVBOR..." becomes iVBOR... and can be used directly as Base64.
            return response.Replace("\"", "");
        }

        public Task<string> ObtenirMethodeSignatureDocPrincipal(int identifiantDossier)
        {
            return HttpClient.GetStringAsync($"ParapheurSignature/ObtenirMethodeSignatureDocPrincipal?idMsg={identifiantDossier}");
        }

        /// <summary>
        /// Newtonsoft turns the JSON object into an ExpandoObject, whose keys callers read as a
        /// dictionary or through dynamic.
        /// </summary>
        public async Task<ExpandoObject> ObtenirOptions(int identifiantDossier, int identifiantAnnexe)
        {
            var httpResponse = await HttpClient.GetAsync($"ParapheurSignature/ObtenirOptions?idMsg={identifiantDossier}&idAnnexe={identifiantAnnexe}");

            if (!httpResponse.IsSuccessStatusCode)
            {
                throw new HttpRequestException(Resources.ErreurServeur);
            }

            return JsonConvert.DeserializeObject<ExpandoObject>(await httpResponse.Content.ReadAsStringAsync());
        }

        public async Task<ExpandoObject> ObtenirOptionsSignature(int identifiantAnnexe)
        {
            var httpResponse = await HttpClient.GetAsync($"ParapheurSignature/ObtenirOptionsSignature?idAnnexe={identifiantAnnexe}");

            if (!httpResponse.IsSuccessStatusCode)
            {
                throw new HttpRequestException(Resources.ErreurServeur);
            }

            return JsonConvert.DeserializeObject<ExpandoObject>(await httpResponse.Content.ReadAsStringAsync());
        }

        public Task<bool> ObtenirParametreAssistantDroitRefus(int identifiantDossier)
        {
            return HttpClient.GetBoolAsync($"ParapheurDelegation/ObtenirParametreAssistantDroitRefus?idMsg={identifiantDossier}");
        }
        /// <summary>
        /// The body text is read as it is and passed to the helper, which maps it to a
        /// TypeSignature value.
        /// </summary>
        public async Task<TypeSignature> ObtenirTypeSignature(int identifiantDossier)
        {
            var httpResponse = await HttpClient.GetAsync($"ParapheurSignature/ObtenirTypeSignature?idMsg={identifiantDossier}");

            if (!httpResponse.IsSuccessStatusCode)
            {
                throw new HttpRequestException(Resources.ErreurServeur);
            }

            var chaine = await httpResponse.Content.ReadAsStringAsync();

            return Helpers.Signature.ObtenirTypeSignature(chaine);
        }

        /// <summary>
        /// Runs the same server action as ActionServeurPossible, but without a certificate or
        /// password and with fixed query values. It shows a success or error message naming the
        /// folder's Libelle and returns whether the action succeeded.
        /// </summary>
        public async Task<bool> ActionServeurSiPossibleViser(Modeles.Dossier dossier)
        {
            var content = new FormUrlEncodedContent(new[] {
                    new KeyValuePair<string, string>("idMsgs[]", $"{dossier.Identifiant}")});

            var serveur = await HttpClient.PostAsync("ParapheurSignature/ActionServeurSiPossible?Certificat=-1&MotDePasse=&Etat=13", content);

            if (!serveur.IsSuccessStatusCode)
            {
                // A failed status is shown to the user and turned into false, so callers never see
                // an exception for it.
                snackbar.Add(string.Format(Resources.ViserErreur, dossier.Libelle), Severity.Error);

                return false;
            }

            var json = await serveur.Content.ReadAsStringAsync();

            // ExpandoObjectConverter makes nested objects expandos too, and the dynamic variable
            // lets Valide be read by name.
            dynamic actionServeur = JsonConvert.DeserializeObject<ExpandoObject>(json, new ExpandoObjectConverter());

            // A null result or a false Valide field both count as a failed approval and show the
            // same error message as an HTTP failure.
            if (actionServeur == null || !actionServeur.Valide)
            {
                snackbar.Add(string.Format(Resources.ViserErreur, dossier.Libelle), Severity.Error);

                return false;
            }

            snackbar.Add(string.Format(Resources.ViserSucces, dossier.Libelle), Severity.Success);
            return true;
        }

    }
}
