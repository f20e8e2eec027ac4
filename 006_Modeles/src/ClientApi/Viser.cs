/*
 * Posts an approval or a refusal for a message identifier and turns the reply into a bool: false
 * for a failed status or an empty body, otherwise true only when the body reads "true" in any
 * letter case.
 */
using Module.Core;
using Newtonsoft.Json;

namespace Module.Helios.ClientApi;

public class Viser : ClientApiBase
{
    public Viser(HttpClient httpClient) : base(httpClient)
    {
    }

    public async Task<bool> RefuserDossier(int idMsg, string motifRefus)
    {
        // The refusal reason travels as a JSON object with a single Motif property.
        var contenu = new StringContent(JsonConvert.SerializeObject(new { Motif = motifRefus }), System.Text.Encoding.UTF8, "application/json");

        var retour = await HttpClient.PostAsync($"Helios/Refuser?idMsg={idMsg}", contenu);

        if (retour.IsSuccessStatusCode is false)
            return false;

        var json = await retour.Content.ReadAsStringAsync();

        if (string.IsNullOrEmpty(json))
            return false;

        // Lowercasing lets "True" or "TRUE" count as success; any other text, including a quoted
        // "\"true\"", gives false.
        return json.ToLower() == "true";
    }

    public async Task<bool> ViserDossier(int idMsg)
    {
        // contenu vide pour le POST
        var contenu = new StringContent("{}", System.Text.Encoding.UTF8, "application/json");

        var retour = await HttpClient.PostAsync($"Helios/Viser?idMsg={idMsg}", contenu);

        if (retour.IsSuccessStatusCode is false)
            return false;

        var json = await retour.Content.ReadAsStringAsync();

        if (string.IsNullOrEmpty(json))
            return false;

        return json.ToLower() == "true";
    }
}
