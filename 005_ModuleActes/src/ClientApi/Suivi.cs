/*
 * Wraps the server calls used to follow up a dossier: downloading its return and response
 * documents, deleting an annex, uploading a response file, and accepting or refusing the return.
 * The two download methods fetch bytes over the HttpClient. They pass the bytes, a file name and a
 * MIME type to the JavaScript function telechargerFichier through the injected IJSRuntime, adding
 * a "_blank" argument on mobile or tablet devices. The other methods report their outcome as a
 * bool, except the upload, which returns the new file's identifier, with 0 meaning failure.
 */
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using Module.Actes.Modeles;
using Module.Core;
using Newtonsoft.Json;
using Partage.Helpers;
using System.Net.Http.Headers;
using System.Text;

namespace Module.Actes.ClientApi;

public class Suivi(HttpClient httpClient, IJSRuntime jsRuntime) : ClientApiBase(httpClient)
{
    /// <summary>
    /// Held so the download methods can call into browser JavaScript.
    /// </summary>
    protected readonly IJSRuntime JsRuntime = jsRuntime;

    /// <summary>
    /// Télécharge le pdf retour du dossier s'il en existe un, sinon télécharge le document émit  
    /// </summary>
    /// <param name="idMessage">Identifiant du message</param> 
    /// <returns><void/></returns>
    public async Task TelechargerDocumentRetour(int idMessage, string nomFichier)
    {
        // A failed status ends the call without any result or exception, so the caller gets no
        // signal that nothing was downloaded.
        var response = await HttpClient.GetAsync($"ControleLegalite/TelechargerDocumentRetour?idMsg={idMessage}");

        if (!response.IsSuccessStatusCode)
        {
            return;
        }

        var fichier = await response.Content.ReadAsByteArrayAsync();
        // The variable holds a MIME type chosen from the file name. Because of ToLower, "Acte.PDF"
        // and "acte.pdf" both get application/force-download, while any other extension gets
        // application/octet-stream.
        var extension = Path.GetExtension(nomFichier).ToLower() == ".pdf" ? "application/force-download" : "application/octet-stream";
        // Mobile and tablet devices get an extra "_blank" argument, while other devices pass only
        // the name, type and bytes.
        if (Ui.EstMobileOuTablette())
        {
            await JsRuntime.InvokeVoidAsync("telechargerFichier", nomFichier, extension, fichier, "_blank");
        }
        else
        {
            await JsRuntime.InvokeVoidAsync("telechargerFichier", nomFichier, extension, fichier);
        }
    }

    /// <summary>
    /// Télécharge le document réponse du dossier
    /// </summary>
    /// <param name="idMessage">Identifiant du message</param> 
    /// <returns><void/></returns>
    public async Task TelechargerDocumentReponse(int idMessage, int idAnnexe, string nomFichier)
    {
        // Follows the same flow as TelechargerDocumentRetour, with the annex identifier added to
        // the query so that one response document is requested.
        var response = await HttpClient.GetAsync($"ControleLegalite/TelechargerDocumentReponse?idMsg={idMessage}&idAnx={idAnnexe}");

        if (!response.IsSuccessStatusCode)
        {
            return;
        }

        var fichier = await response.Content.ReadAsByteArrayAsync();
        var extension = Path.GetExtension(nomFichier).ToLower() == ".pdf" ? "application/force-download" : "application/octet-stream";

        if (Ui.EstMobileOuTablette())
        {
            await JsRuntime.InvokeVoidAsync("telechargerFichier", nomFichier, extension, fichier, "_blank");
        }
        else
        {
            await JsRuntime.InvokeVoidAsync("telechargerFichier", nomFichier, extension, fichier);
        }

    }

    /// <summary>
    /// Supprime une annexe
    /// </summary>
    /// <param name="annexeId">identifiant de l'annexe à supprimer</param> 
    /// <returns><bool/></returns>
    public async Task<bool> SupprimerAnnexe(int annexeId)
    {
        // Returns only whether the DELETE succeeded and ignores the response body.
        var response = await HttpClient.DeleteAsync($"api/Annexe/{annexeId}");
        return response.IsSuccessStatusCode;
    }

    /// <summary>
    /// Envoie un fichier réponse (AR|FAU) au controle de légalité
    /// </summary>
    /// <param name="idMessage">Identifiant du message</param>  
    /// <param name="browserFile">Occase d'un IBrowserFile</param>
    /// <param name="fichier">le fichier à envoyer sous forme de byte</param>
    /// <returns><int/></returns>
    public async Task<int> EnvoyerDocumentReponse(int idMessage, IBrowserFile browserFile, FichierMesDocuments fichier)
    {
        byte[]? contenu = null;
        if (browserFile.Size > 0)
        {
            using MemoryStream ms = new();
            // OpenReadStream is given int.MaxValue as its size limit, so large files are not
            // rejected by the default maximum. The whole file is then copied into memory.
            await browserFile.OpenReadStream(int.MaxValue).CopyToAsync(ms);
            contenu = ms.ToArray();
        }

        using var formData = new MultipartFormDataContent();
        var byteArrayContent = new ByteArrayContent(contenu);
        // The multipart part is named documentReponse and uses fichier.Nom as its file name, not
        // the browser file's own name.
        byteArrayContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment")
        {
            Name = "documentReponse",
            FileName = fichier.Nom
        };
        formData.Add(byteArrayContent);

        var response = await HttpClient.PostAsync($"ControleLegalite/AjouterFichierReponse?idMsg={idMessage}", formData);

        if (!response.IsSuccessStatusCode)
        {
            return 0;
        }
        // The body is parsed as a Modeles.Fichier. A null result, like a failed status, returns 0,
        // so callers must treat 0 as failure.
        var fichierAjoute = JsonConvert.DeserializeObject<Modeles.Fichier>(await response.Content.ReadAsStringAsync());

        if (fichierAjoute == null)
        {
            return 0;
        }

        return fichierAjoute.Identifiant;
    }

    /// <summary>
    /// Accepter le retour
    /// </summary>
    /// <param name="idMessage">Identifiant du message</param>  
    /// <returns><bool/></returns>
    public async Task<bool> AccepterRetour(int idMessage)
    {
        // An empty JSON object is posted as the body, so the message identifier in the query
        // string is the only data sent.
        var jsonIdentifiantContenu = new StringContent("{}", Encoding.UTF8, "application/json");

        var response = await HttpClient.PostAsync($"ControleLegalite/AccepterRetour?idMsg={idMessage}", jsonIdentifiantContenu);

        return response.IsSuccessStatusCode;
    }

    /// <summary>
    /// Refuser le retour
    /// </summary>
    /// <param name="idMessage">Identifiant du message</param>  
    /// <returns><bool/></returns>
    public async Task<bool> RefuserRetour(int idMessage)
    {
        // Mirrors AccepterRetour with the same empty body and differs only in the endpoint.
        var jsonIdentifiantContenu = new StringContent("{}", Encoding.UTF8, "application/json");

        var response = await HttpClient.PostAsync($"ControleLegalite/RefuserRetour?idMsg={idMessage}", jsonIdentifiantContenu);

        return response.IsSuccessStatusCode;
    }
}
