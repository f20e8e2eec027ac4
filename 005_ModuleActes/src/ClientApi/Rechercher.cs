/*
 * Fetches lists of dossiers and services from the server through the HttpClient passed to
 * ClientApiBase. The two dossier searches share one pattern. They send the request and return an
 * empty list on a failed status or an empty body. Otherwise they deserialize a RetourApi wrapper
 * with Newtonsoft, print its Message when Error is set, and return its Payload. RechercheServices
 * instead reads the raw UTF-8 bytes and deserializes them with SpanJson.
 */
using Module.Actes.Modeles;
using Module.Core;
using Module.Core.Modeles;
using Authentification.Modeles;
using SpanJson;
using Newtonsoft.Json;

namespace Module.Actes.ClientApi;

internal class Rechercher(HttpClient httpClient) : ClientApiBase(httpClient)
{
    /// <summary>
    /// Recherche une liste de dossiers filtrés en fonction de l'etat du dossier
    /// </summary>
    /// <param name="etat">etat du dossier por la recherche</param>
    /// <returns><List<<Dossier>/></returns>
    public async Task<List<Dossier>> RechercherDossiers(EtatDossier etat)
    {
        // The enum is cast to int, so the query string carries its numeric value rather than its
        // member name.
        var response = await HttpClient.GetAsync($"ControleLegalite/ApiRechercher?etat={(int)etat}");
        if (!response.IsSuccessStatusCode)
        {
            return new List<Dossier>();
        }
        var resultat = await response.Content.ReadAsStringAsync();
        if (string.IsNullOrEmpty(resultat))
        {
            return new List<Dossier>();
        }
        var jsonSettings = new JsonSerializerSettings
        {
            DateFormatHandling = DateFormatHandling.MicrosoftDateFormat,
        };
        var dossiers = JsonConvert.DeserializeObject<RetourApi<List<Dossier>>>(resultat, jsonSettings);
        // An Error flag only causes the message to be printed. Whatever Payload came back is still
        // returned, and a null wrapper or null payload becomes a new empty list.
        if (dossiers != null && dossiers.Error)
        {
            Console.WriteLine(dossiers.Message);
        }
        return dossiers?.Payload ?? new List<Dossier>();
    }

    /// <summary>
    /// Recherche une liste de dossiers en fonction des critères rentrés dans le filtre avancé
    /// </summary>
    /// <param name="etatDossier">etat du dossier pour la recherche</param>
    /// <param name="recherche">la liste des critères de recherche</param>
    /// <returns><List<<Dossier>/></returns>
    public async Task<List<Dossier>> ChargerRecherche(EtatDossier etatDossier, Recherche recherche, bool estMenuElementsRecus = false)
    {
        // A null filter is replaced by an empty Recherche, so the body always holds a recherche
        // object.
        if (recherche == null)
        {
            recherche = new Recherche();
        }
        // The anonymous object puts the three arguments into one JSON body as properties named
        // recherche, etatDossier and estMenuElementsRecus.
        var jsonContent = new StringContent(JsonConvert.SerializeObject(new { recherche, etatDossier, estMenuElementsRecus }), System.Text.Encoding.UTF8, "application/json");
        var response = await HttpClient.PostAsync("ControleLegalite/Rechercher", jsonContent);

        if (!response.IsSuccessStatusCode)
        {
            return new List<Dossier>();
        }

        var resultat = await response.Content.ReadAsStringAsync();
        if (string.IsNullOrEmpty(resultat))
        {
            return new List<Dossier>();
        }

        var jsonSettings = new JsonSerializerSettings
        {
            DateFormatHandling = DateFormatHandling.MicrosoftDateFormat,
        };
        var dossiersResultat = JsonConvert.DeserializeObject<RetourApi<List<Dossier>>>(resultat, jsonSettings);
        if (dossiersResultat != null && dossiersResultat.Error)
        {
            Console.WriteLine(dossiersResultat.Message);
        }

        // A null wrapper and a null payload both end as a new empty list, so callers never receive
        // null from this method.
        var dossiers = dossiersResultat?.Payload;
        if (dossiers == null)
        {
            return new List<Dossier>();
        }

        return dossiers;
    }

    public async Task<List<Service>> RechercheServices(long idOrganisation)
    {
        var response = await HttpClient.GetAsync($"ActesRecherche/ObtenirListeServicesOrganisation?idOrganisation={idOrganisation}");
        // An empty body gives an empty list. Otherwise the UTF-8 bytes go straight to SpanJson
        // without first being turned into a string.
        var resultat = await response.Content.ReadAsByteArrayAsync();
        if (resultat.Length == 0)
        {
            return new List<Service>();
        }

        var services = SpanJson.JsonSerializer.Generic.Utf8.Deserialize<List<Service>>(resultat);
        return services;
    }
}
