using Microsoft.Extensions.Configuration;

namespace Partage.Helpers.Services;

/// <summary>
/// Crée les connexions à l'agent local de signature : ws(s)://{adresse de l'agent (UrlAgent), sinon de l'API}agent/{route}.
/// </summary>
public class WebsocketFactory
{
    private readonly IConfiguration configuration;
    private readonly HttpClient httpClient;

    public WebsocketFactory(IConfiguration configuration, HttpClient httpClient)
    {
        this.configuration = configuration;
        this.httpClient = httpClient;
    }

    public Websocket CreerWebsocket(string route)
    {
        var agent = configuration["UrlAgent"] is { } url ? new Uri(url) : httpClient.BaseAddress ?? new Uri(configuration["UrlApi"]);
        var adresse = new UriBuilder(new Uri(agent, $"agent/{route}"));
        adresse.Scheme = adresse.Scheme == "https" ? "wss" : "ws";
        return new Websocket(adresse.Uri);
    }

    /// <summary>
    /// Jeton de la session ouverte (celui que l'API reçoit), pour l'agent local.
    /// </summary>
    public string ObtenirSessionToken() => httpClient.DefaultRequestHeaders.Authorization?.Parameter;
}
