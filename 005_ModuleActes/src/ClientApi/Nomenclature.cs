using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Module.Actes.Modeles;
using Partage.Helpers.Extensions;

using Module.Core;
using Newtonsoft.Json;
using Module.Actes.Nomenclature.Modeles;


namespace Module.Actes.ClientApi
{
    /// <summary>
    /// Classe des nomenclatures
    /// </summary>
    public class Nomenclature : ClientApiBase
    {
        public Nomenclature(HttpClient httpClient) : base(httpClient)
        {
        }

        /// <summary>
        /// Permet de charger les classifications
        /// </summary>
        /// <param name="creer"></param>
        /// <returns></returns>
        public async Task<List<Classification>> ChargerClassifications(bool creer = false)
        {
            // The flag reaches the query as "True" or "False". A null result is replaced by an
            // empty list.
            return await HttpClient.GetJsonAsync<List<Classification>>("ControleLegalite/ChargerMatieres?creer="+creer)??new List<Classification>();
        }
    }
}
