using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;
using System.Net.Http;
using Module.Actes.Modeles;
using MudBlazor;
using System;
using System.Net.Http.Headers;
using System.Web;
using Partage.Helpers;
using Partage.Helpers.Extensions;
using Humanizer;
using Module.Core;
using Module.Core.Modeles;

namespace Module.Actes.ClientApi
{
    /// <summary>
    /// Classe des dossiers Actes
    /// </summary>
    public class DossiersActes : ClientApiBase
    {
        public DossiersActes(HttpClient httpClient) : base(httpClient)
        {
        }

        /// <summary>
        /// Refuse le message avec le motif
        /// </summary>
        /// <param name="id">Id du message</param>
        /// <param name="motif">Motif</param>
        /// <returns></returns>
        public async Task<bool> Refuser(int id, string motif)
        {
            var content = new StringContent("{}", System.Text.Encoding.UTF8, "application/json");
            // The motif is sent escaped in the query string, and a null motif is sent as an empty
            // value. The body is only an empty JSON object, and any non-success status returns
            // false.
            var msg = await HttpClient.PostAsync($"ControleLegalite/Refuser?idMsg={id}&motif={Uri.EscapeDataString(motif ?? string.Empty)}", content);
            return msg.IsSuccessStatusCode;
        }

     
    }

}
