/*
 * Client calls for signature locations of a document or folder: each method sends one HTTP request
 * and reads a RetourApi envelope whose Error, Message and Payload fields decide the outcome. The
 * methods share only the inherited HttpClient and keep no state between calls. Each method reports
 * failure in its own way: by writing to the console and returning null, false or an empty list, by
 * returning an envelope, or by throwing.
 */
using System.Text;
using Newtonsoft.Json;
using Partage.Helpers.Extensions;

namespace Module.Parapheur.ClientApi;

public class Emplacement(HttpClient httpClient) : Module.Core.ClientApiBase(httpClient)
{
    public async Task<List<Modeles.Emplacement>?> RecupererEmplacement(int idDocument)
    {
        // Posts an empty body, so the document id travels only in the query string.
        var response = await HttpClient.PostAsync($"ParapheurAnnotation/RecupererEmplacementsSignatures?idDocument={idDocument}", new StringContent(""));

        if (!response.IsSuccessStatusCode)
        {
            Console.WriteLine(Resources.ErreurServeur);
            return null;
        }

        var erreur = JsonConvert.DeserializeObject<Module.Core.Modeles.RetourApi<List<Modeles.Emplacement>>>(await response.Content.ReadAsStringAsync());

        // On success, each location's Page is reduced by one before returning, so an entry the
        // server sends with Page 3 reaches the caller with Page 2; ChargerEmplacements does no
        // such shift.
        if (erreur is not null and { Error: false })
        {
            foreach (var item in erreur.Payload)
            {
                item.Page -= 1;
            }

            return erreur.Payload;
        }

        // An error envelope has its message logged, while a body that deserializes to null falls
        // through silently; both cases return null.
        if (erreur is not null)
        {
            Console.WriteLine(erreur.Message);
        }

        return null;
    }

    public async Task<bool> SauvegarderEmplacement(int idDossier, Modeles.Emplacement emplacement)
    {
        // Wraps the location and the folder id in one anonymous object, so the JSON body has
        // IdDossier and Emplacement properties.
        var json = JsonConvert.SerializeObject(new { IdDossier = idDossier, Emplacement = emplacement });
        var content = new StringContent(json, Encoding.UTF8, "application/json");

        var response = await HttpClient.PostAsync("ParapheurAnnotation/SauvegarderEmplacement", content);

        if (!response.IsSuccessStatusCode)
        {
            Console.WriteLine(Resources.ErreurServeur);
            return false;
        }

        var erreur = JsonConvert.DeserializeObject<Module.Core.Modeles.RetourApi<int>>(await response.Content.ReadAsStringAsync());

        if (erreur is not null and { Error: true })
        {
            Console.WriteLine(erreur.Message);
            return false;
        }

        // The int payload is written into the caller's own emplacement as its Code, so the object
        // passed in is changed; a null envelope still returns true without setting Code.
        if (erreur is not null)
        {
            emplacement.Code = erreur.Payload;
        }

        return true;
    }

    public async Task<bool> SupprimerEmplacement(int idDossier, Modeles.Emplacement emplacement)
    {
        var json = JsonConvert.SerializeObject(new { IdDossier = idDossier, Emplacement = emplacement });
        var content = new StringContent(json, Encoding.UTF8, "application/json");

        var response = await HttpClient.PostAsync("ParapheurAnnotation/SupprimerEmplacement", content);

        if (!response.IsSuccessStatusCode)
        {
            Console.WriteLine(Resources.ErreurServeur);
            return false;
        }

        var erreur = JsonConvert.DeserializeObject<Core.Modeles.RetourApi<string>>(await response.Content.ReadAsStringAsync());

        // Unlike SauvegarderEmplacement, a body that deserializes to null counts as failure here.
        if (erreur is null)
        {
            return false;
        }

        if (erreur is { Error: false })
        {
            return true;
        }

        Console.WriteLine(erreur.Message);

        return false;
    }

    public async Task<Module.Core.Modeles.RetourApi<int?>> VerifierEtCreerEmplacementsSignature(int idDossier, long idEtapeEnCours)
    {
        var json = JsonConvert.SerializeObject(new { IdDossier = idDossier, IdEtape = idEtapeEnCours });

        var response = await HttpClient.PostAsync("ParapheurEmplacement/VerifierEtCreerEmplacementsSignature", new StringContent(json, Encoding.UTF8, "application/json"));
        if (!response.IsSuccessStatusCode)
        {
            // A non-success status yields a locally built envelope carrying the server-error text
            // instead of null; otherwise the server's envelope is passed straight through for the
            // caller to inspect.
            return new Module.Core.Modeles.RetourApi<int?>(false, Resources.ErreurServeur);
        }


        return JsonConvert.DeserializeObject<Module.Core.Modeles.RetourApi<int?>>(await response.Content.ReadAsStringAsync());
    }

    public async Task DetectionTags(int idDossier)
    {
        // PostJsonAsync, an extension from Partage.Helpers.Extensions, serializes the anonymous
        // object and returns the deserialized envelope; an Error flag becomes an exception with
        // the generic server-error text, not the server's message.
        var reponse = await HttpClient.PostJsonAsync<Core.Modeles.RetourApi<string>>("ParapheurEmplacement/DetectionTags", new { IdDossier = idDossier });

        if (reponse.Error)
        {
            throw new Exception(Resources.ErreurServeur);
        }
    }

    public async Task<List<Modeles.Emplacement>?> ChargerEmplacements(int idDossier)
    {
        var response = await HttpClient.GetAsync($"ParapheurEmplacement/ChargerEmplacements?idDossier={idDossier}");

        if (!response.IsSuccessStatusCode)
        {
            Console.WriteLine(Resources.ErreurServeur);
            // Failures return an empty list rather than null, so callers can enumerate the result
            // without a null check.
            return [];
        }

        var erreur = JsonConvert.DeserializeObject<Module.Core.Modeles.RetourApi<List<Modeles.Emplacement>>>(await response.Content.ReadAsStringAsync());

        if (erreur is not null and { Error: false })
        {
            return erreur.Payload;
        }

        if (erreur is not null)
        {
            Console.WriteLine(erreur.Message);
        }

        return [];
    }

    public async Task SupprimerEmplacementPreparation(int idDossier)
    {
        // Only the status code is checked; the response body is never read.
        var response = await HttpClient.DeleteAsync($"ParapheurEmplacement/SupprimerEmplacementPreparation?idDossier={idDossier}");

        if (!response.IsSuccessStatusCode)
        {
            throw new Exception(Resources.ErreurServeur);
        }
    }
}
