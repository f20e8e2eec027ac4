/*
 * HTTP client for Helios folders, built on ClientApiBase's HttpClient. Two GET calls read a folder
 * as a DocumentHelios from JSON, and two POST calls send or delete one. Every call returns null or
 * false on a non-success status.
 */
using System.Text;
using Module.Core;
using Module.Helios.Modeles;
using Newtonsoft.Json;

namespace Module.Helios.ClientApi;

public class Dossier : ClientApiBase
{
    public Dossier(HttpClient httpClient) : base(httpClient)
    {
    }

    /// <summary>
    /// Document d'un flux (entête, pièces jointes, historique, transfert, acquittement).
    /// </summary>
    public async Task<DocumentHelios> ObtenirDossier(int idMsg)
    {
        // idMsg travels in the query string, and the base address comes from the injected
        // HttpClient.
        var retour = await HttpClient.GetAsync($"Helios/ObtenirDossier?idMsg={idMsg}");

        if (retour.IsSuccessStatusCode is false)
            return null;

        // A body of "null" also deserializes to null.
        return JsonConvert.DeserializeObject<DocumentHelios>(await retour.Content.ReadAsStringAsync());
    }

    /// <summary>
    /// Document d'un flux en préparation, tel qu'il sera envoyé.
    /// </summary>
    public async Task<DocumentHelios> ChargerDossier(int idMsg)
    {
        var retour = await HttpClient.GetAsync($"Helios/ChargerDossier?idMsg={idMsg}");

        if (retour.IsSuccessStatusCode is false)
            return null;

        return JsonConvert.DeserializeObject<DocumentHelios>(await retour.Content.ReadAsStringAsync());
    }

    public async Task<bool> EnvoyerDossier(int idMsg, DocumentHelios document)
    {
        // The whole document is serialized with Newtonsoft defaults.
        var contenu = new StringContent(JsonConvert.SerializeObject(document), Encoding.UTF8, "application/json");

        var retour = await HttpClient.PostAsync($"Helios/Envoyer?idMsg={idMsg}", contenu);

        if (retour.IsSuccessStatusCode is false)
            return false;

        // The body is compared after lowercasing, so "True" and "true" both succeed. Anything
        // else, including a quoted value, gives false.
        return (await retour.Content.ReadAsStringAsync()).ToLower() == "true";
    }

    public async Task<bool> SupprimerDossier(int idMsg)
    {
        // An empty JSON object is posted, and only idMsg in the query identifies the folder.
        var contenu = new StringContent("{}", Encoding.UTF8, "application/json");

        var retour = await HttpClient.PostAsync($"Helios/Supprimer?idMsg={idMsg}", contenu);

        if (retour.IsSuccessStatusCode is false)
            return false;

        return (await retour.Content.ReadAsStringAsync()).ToLower() == "true";
    }
}
