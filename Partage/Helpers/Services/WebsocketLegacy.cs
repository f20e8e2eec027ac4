namespace Partage.Helpers.Services;

/// <summary>
/// Ancienne forme d'appel de l'agent local (poste de l'utilisateur) : vérification qu'il répond, puis connexion
/// à une route et échanges par la même connexion que Websocket.
/// </summary>
public static class WebsocketLegacy
{
    /// <summary>
    /// Jeton de la session transmis à l'agent.
    /// </summary>
    public static string SessionToken { get; set; }

    private static Uri adresseAgent;

    /// <summary>
    /// Vrai si l'agent répond à l'adresse {urlSocle}agent/Version.
    /// </summary>
    public static async Task<bool> VersionValide(string urlSocle)
    {
        try
        {
            adresseAgent = new Uri(new Uri(urlSocle), "agent/");
            using var client = new HttpClient();
            var reponse = await client.GetAsync(new Uri(adresseAgent, "Version"));
            return reponse.IsSuccessStatusCode && !string.IsNullOrWhiteSpace(await reponse.Content.ReadAsStringAsync());
        }
        catch (Exception e) when (e is HttpRequestException or UriFormatException or ArgumentNullException)
        {
            return false;
        }
    }

    public static Task<Websocket> Connexion(string route)
    {
        var adresse = new UriBuilder(new Uri(adresseAgent, $"{route}?token={Uri.EscapeDataString(SessionToken ?? string.Empty)}"));
        adresse.Scheme = adresse.Scheme == "https" ? "wss" : "ws";
        return Task.FromResult(new Websocket(adresse.Uri));
    }

    public static Task<byte[]> SendBytes(Websocket websocket, byte[] contenu) => websocket.SendBytes(contenu);

    /// <summary>
    /// Envoie les données et attend la réponse au plus delaiSecondes.
    /// </summary>
    public static Task<byte[]> Get(Websocket websocket, string donnees, int delaiSecondes)
    {
        websocket.TimeoutReception = TimeSpan.FromSeconds(delaiSecondes);
        return websocket.GetJson(donnees);
    }
}
