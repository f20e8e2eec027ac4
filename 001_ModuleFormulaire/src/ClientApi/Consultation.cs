/*
 * Downloads generated PDFs by posting a JSON body, reading the response as bytes and passing them
 * to the browser's telechargerFichier script function. The file name is the label, a hyphen, the
 * current day as dd-MM-yyyy, then .pdf. A non-success status ends either method silently with no
 * download. Only the nature variant also treats a JSON content type as an error reply and throws
 * with its message.
 */
using System.Net.Http.Json;
using Module.Core;
using Module.Core.Modeles;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using System.Text;
using System.Text.Json;
using Module.Formulaire.Modeles;

namespace Module.Formulaire.ClientApi;

public class Consultation : ClientApiBase
{
    public Consultation(HttpClient httpClient) : base(httpClient)
    {
    }

    public async Task TelechargerParModele(string libelleModele, int identifiantFormulaire, List<int> idsFormulaireUtilisateur, bool isConsultation, IJSRuntime jsRuntime)
    {
        // The anonymous object's property names become the JSON keys, so renaming these parameters
        // changes what the endpoint receives.
        var content = new StringContent(JsonConvert.SerializeObject(new { identifiantFormulaire, idsFormulaireUtilisateur, isConsultation }), Encoding.UTF8, "application/json");

        var response = await HttpClient.PostAsync($"FormulaireConsultation/TelechargerParModele", content);

        if (!response.IsSuccessStatusCode) return;

        var fileStream = await response.Content.ReadAsByteArrayAsync();
        await jsRuntime.InvokeVoidAsync("telechargerFichier", $"{libelleModele}-{DateTime.Today:dd-MM-yyyy}.pdf", "application/octet-stream", fileStream);
    }

    public async Task TelechargerParNature(string libelleNature, int idNature, List<int> identifiantsFormulaireUtilisateur, IJSRuntime jsRuntime)
    {
        // Keys differ from the model variant: here the list is sent as
        // identifiantsFormulaireUtilisateur, and no consultation flag is included.
        var content = new StringContent(
        JsonConvert.SerializeObject(new { idNature, identifiantsFormulaireUtilisateur }),
        Encoding.UTF8,
        "application/json");

        var response = await HttpClient.PostAsync($"FormulaireConsultation/TelechargerParNature", content);

        if (!response.IsSuccessStatusCode) return;

        // Lire la réponse brute
        var fileStream = await response.Content.ReadAsByteArrayAsync();

        // Vérifie si c’est une vraie erreur JSON
        if (response.Content.Headers.ContentType?.MediaType?.Contains("application/json") == true)
        {
            // A successful status can still carry a JSON RetourApi error instead of file bytes;
            // its message is logged and raised as an exception.
            var error = await response.Content.ReadFromJsonAsync<RetourApi<object>>();
            Console.WriteLine("error : " + error.Message);
            throw new Exception(error.Message);
        }


        await jsRuntime.InvokeVoidAsync("telechargerFichier", $"{libelleNature}-{DateTime.Today:dd-MM-yyyy}.pdf", "application/octet-stream", fileStream);
    }

}
