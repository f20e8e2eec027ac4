/*
 * Sends annotation changes for a dossier to the server, covering both saving a new or existing
 * annotation and deleting one. SauvegarderAnnotation also updates the caller's annotation and
 * parapheur from the server's reply. It then saves the whole parapheur through the Dossier API,
 * which it builds with the same HttpClient and snackbar.
 */
using Module.Core;
using Module.Core.Modeles;
using Module.Parapheur.Modeles;
using MudBlazor;
using Newtonsoft.Json;
using SpanJson;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;
using File = System.IO.File;

namespace Module.Parapheur.ClientApi
{
    /// <summary>Api permettant d'enregistrer et de supprimer les annotations des dossiers</summary>
    public class MessageAnnotation(HttpClient httpClient, ISnackbar snackbar) : ClientApiBase(httpClient)
	{
        /// <summary>
        /// Enregistre un message annotation dans le parapheur
        /// </summary>
        public async Task<bool> Enregistrer(int idDossier, Modeles.Annotation annotation)
        {
            var objet = new { annotation, idDossier };
            // This method serializes with Newtonsoft and reports only the status code; the
            // response body is ignored.
            var content = new StringContent(JsonConvert.SerializeObject(objet), Encoding.UTF8, "application/json");

            var reponse = await HttpClient.PostAsync($"ParapheurDossiers/EnregistrerAnnotation", content);
            return reponse.IsSuccessStatusCode;
        }

        /// <summary>
        /// Returns the server's RetourApi, or a new one built from false and a resource message
        /// when the annotation is null, the request fails or the reply cannot be read.
        /// </summary>
        public async Task<RetourApi<Modeles.Annotation>> SauvegarderAnnotation(Annotation annotation, Modeles.Parapheur parapheur)
        {
            if (annotation == null)
            {
                return new RetourApi<Modeles.Annotation>(false, Resources.AucuneAnnotation);
            }

            // This is computed before the request because the code is overwritten from the reply
            // below; a code of zero or less means the annotation has not been created yet.
            var isCreation = annotation.Code <= 0;

            // SpanJson produces UTF-8 bytes, which are decoded back to a string for StringContent.
            var objSerialise = SpanJson.JsonSerializer.Generic.Utf8.Serialize<object>(new { annotation, idDossier = parapheur.Identifiant });
            var content = new StringContent(Encoding.UTF8.GetString(objSerialise), Encoding.UTF8, "application/json");

            var reponse = await HttpClient.PostAsync($"ParapheurDossiers/EnregistrerAnnotation", content);

            if (!reponse.IsSuccessStatusCode)
            {
                return new RetourApi<Modeles.Annotation>(false, Resources.ErreurServeur);
            }

            var retour = JsonConvert.DeserializeObject<RetourApi<Modeles.Annotation>>(await reponse.Content.ReadAsStringAsync());

            if (retour is null)
            {
                return new RetourApi<Modeles.Annotation>(false, Resources.ParapheurAnnotationMessageErreurCree);
            }

            if (retour.Error)
            {
                return retour;
            }

            // The server's code, date and author label are copied onto the caller's own object, so
            // the instance already held by the caller shows the saved values.
            annotation.Code = retour.Payload.Code;
            annotation.Date = retour.Payload.Date;
            annotation.RedacteurLibelle = retour.Payload.RedacteurLibelle;

            // Only a new annotation is added to the list, so saving an existing one does not add
            // it a second time.
            if (isCreation)
            {
                parapheur.Annotations.Add(annotation);
            }

            retour.Message = Resources.ParapheurAnnotationMessageConfirmCree;

            // After the list changes, the whole parapheur is saved through the Dossier API.
            var api = new Dossier(HttpClient, snackbar);
            api.EnregistrerParapheur(parapheur);

            return retour;
        }

        /// <summary>
        /// Supprimer une annotation libre du parapheur
        /// </summary>
        public async Task<bool> Supprimer(int idDossier, Modeles.Annotation annotation)
        {
            // The caller's annotation gets the current local time, with milliseconds, before it is
            // sent, so the object passed in is changed.
            annotation.Date = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fff");

            var objSerialise = SpanJson.JsonSerializer.Generic.Utf8.Serialize<object>(new { annotation, idDossier });
            var content = new StringContent(Encoding.UTF8.GetString(objSerialise), Encoding.UTF8, "application/json");

            var reponse = await HttpClient.PostAsync($"ParapheurDossiers/SupprimerAnnotation", content);
            return reponse.IsSuccessStatusCode;
        }
	}
}
