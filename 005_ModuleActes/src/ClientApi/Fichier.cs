using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Module.Actes.ClientApi;
using Module.Actes.Modeles;
using MudBlazor;
using System.Net.Http.Headers;
using Partage.Helpers.Extensions;
using Partage.Helpers;
using Module.Core;
using Module.Core.Modeles;
using SpanJson;

namespace Module.Actes.ClientApi
{
    public class Fichier : ClientApiBase
    {
        /// <summary>
        /// Runtime JS
        /// </summary>
        protected readonly IJSRuntime JsRuntime;

        public Fichier(HttpClient httpClient, IJSRuntime jsRuntime) : base(httpClient)
        {
            JsRuntime = jsRuntime;
        }

        /// <summary>
        /// Telechargement des fichiers
        /// </summary>
        /// <param name="url"></param>
        /// <param name="nomFichier"></param>
        /// <returns></returns>
        public async Task Telecharger(string url, string nomFichier)
        {
            var response = await HttpClient.GetAsync(url);

            // A failed status returns without any download and without raising an error.
            if (!response.IsSuccessStatusCode)
            {
                return;
            }

            // Récupération des bytes
            var contentBytes = await response.Content.ReadAsByteArrayAsync();

            RetourApi<string> retourErreur = null;
            // The body is first read as an API error envelope. A real file will usually fail to
            // parse, and that failure is ignored so the download goes on.
            try
            {
                retourErreur = JsonSerializer.Generic.Utf8.Deserialize<RetourApi<string>>(contentBytes);
            }
            catch (Exception)
            {
                // Ignorer
            }

            // Only an envelope with Error set stops the download, raising its message.
            if (retourErreur != null && retourErreur.Error)
            {
                throw new Exception(retourErreur.Message);
            }

            // Only a .pdf extension, in any case, gets the force-download type; every other file
            // is sent as octet-stream.
            string mimeType = Path.GetExtension(nomFichier).ToLower() == ".pdf"
                ? "application/force-download"
                : "application/octet-stream";

            // On mobile or tablet the JS helper gets an extra "_blank" target argument.
            if (Ui.EstMobileOuTablette())
            {
                await JsRuntime.InvokeVoidAsync("telechargerFichier", nomFichier, mimeType, contentBytes, "_blank");
            }
            else
            {
                await JsRuntime.InvokeVoidAsync("telechargerFichier", nomFichier, mimeType, contentBytes);
            }
        }
    }
}
