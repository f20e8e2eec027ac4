/*
 * Fetches the association list from the form API and returns an empty list when the status is not
 * successful, the body is empty or the payload is missing.
 */
using Module.Core;
using Module.Core.Modeles;
using Module.Formulaire.Modeles;
using Newtonsoft.Json;

namespace Module.Formulaire.ClientApi
{
    public class Association : ClientApiBase
    {
        public Association(HttpClient httpClient) : base(httpClient)
        {
        }

        public async Task<List<Modeles.Association>> ChargerAssociations()
        {
            var responseHttp = await HttpClient.GetAsync($"api/formulaire/v1/natures/associations");
            if (!responseHttp.IsSuccessStatusCode) return new List<Modeles.Association>();

            var reponse = await responseHttp.Content.ReadAsStringAsync();

            if (string.IsNullOrEmpty(reponse)) return new List<Modeles.Association>();

            RetourApi<List<Modeles.Association>> retourApi = JsonConvert.DeserializeObject<RetourApi<List<Modeles.Association>>>(reponse);
            // An error flag is only written to the console; any payload that came with it is still
            // returned to the caller.
            if (retourApi != null && retourApi.Error) Console.WriteLine(retourApi.Message);
            return retourApi?.Payload ?? new List<Modeles.Association>();
        }
    }
}
