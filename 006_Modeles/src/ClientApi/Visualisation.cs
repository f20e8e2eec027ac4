/*
 * Reads a message's HTML preview and the list of domains from the HTTP API, returning null on a
 * failed status. In the preview, relative paths under Modules/Temp/Utilisateurs/ get the web base
 * URL from configuration put in front of them.
 */
using System.Net.Http.Json;
using Microsoft.Extensions.Configuration;
using Module.Core;
using Module.Helios.Modeles;
using Newtonsoft.Json;
using Partage.Helpers.Extensions;

namespace Module.Helios.ClientApi;

public class Visualisation : ClientApiBase
{
    private readonly IConfiguration configuration;

    public Visualisation(HttpClient httpClient, IConfiguration configuration) : base(httpClient)
    {
        this.configuration = configuration;
    }

    public async Task<string?> ObtenirApercuHtml(int idMsg)
    {
        var retour = await HttpClient.GetAsync($"Helios/ObtenirApercuFlux?idMsg={idMsg}");

        if (retour.IsSuccessStatusCode is false)
            return null;

        string contenu = await (retour.Content.ReadAsStringAsync());
        // An empty body counts as a failure and returns null before any rewriting.
        if (string.IsNullOrEmpty(contenu))
            return null;

        var urlSocleWeb = configuration.ObtenirUrlSocleWeb();
        // Every occurrence is prefixed and no separator is added, so the configured URL needs its
        // own trailing slash to form a valid path.
        contenu = contenu.Replace($"Modules/Temp/Utilisateurs/", $"{urlSocleWeb}Modules/Temp/Utilisateurs/");

        return contenu;
    }

    public async Task<List<Domaine>?> ObtenirDomaines()
    {
        var retour = await HttpClient.GetAsync($"Helios/ObtenirDomaines");

        if (retour.IsSuccessStatusCode is false)
            return null;

        var contenu = await (retour.Content.ReadAsStringAsync());

        // Unlike the preview, this body is not checked for emptiness before it is deserialized.
        var liste = JsonConvert.DeserializeObject<List<Domaine>>(contenu);

        return liste;
    }
}
