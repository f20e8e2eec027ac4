using Microsoft.Extensions.Configuration;

namespace Partage.Helpers.Services;

/// <summary>
/// Crée les connexions à l'agent local de signature, à l'adresse du réglage « UrlAgentSignature »
/// (à défaut, le chemin « agent/ » du socle web).
/// </summary>
public class WebsocketFactory
{
    private readonly IConfiguration configuration;

    public WebsocketFactory(IConfiguration configuration)
    {
        this.configuration = configuration;
    }

    public Websocket CreerWebsocket(string chemin)
    {
        string racine = configuration["UrlAgentSignature"] ?? $"{configuration["UrlSocleWeb"]?.Replace("http", "ws")}agent/";
        return new Websocket(new Uri(new Uri(racine.EndsWith('/') ? racine : racine + "/"), chemin));
    }
}
