/*
 * Posts a browser-picked file to a URL as one multipart/form-data part named nomChamp, with the
 * file name and its type, or application/octet-stream when the browser gives none.
 */
using System.Net.Http.Headers;
using Microsoft.AspNetCore.Components.Forms;

namespace Partage.Helpers.Extensions;

/// <summary>
/// Envoi d'un fichier choisi dans le navigateur, en multipart/form-data.
/// </summary>
public static class FichierNavigateurExtensions
{
    public static Task<HttpResponseMessage> UploadFile(this HttpClient httpClient, IBrowserFile fichier, string url, string nomChamp)
    {
        // The file's own size is passed as the read limit, so larger files pass; OpenReadStream's
        // default limit would make them throw.
        var contenu = new StreamContent(fichier.OpenReadStream(fichier.Size));
        contenu.Headers.ContentType = new MediaTypeHeaderValue(string.IsNullOrEmpty(fichier.ContentType) ? "application/octet-stream" : fichier.ContentType);
        var formulaire = new MultipartFormDataContent { { contenu, nomChamp, fichier.Name } };
        return httpClient.PostAsync(url, formulaire);
    }
}
