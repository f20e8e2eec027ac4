using System.Net.Http;

namespace Module.Core;

/// <summary>
/// Base des classes d'appel à l'API du portail.
/// </summary>
public abstract class ClientApiBase
{
    protected ClientApiBase(HttpClient httpClient)
    {
        HttpClient = httpClient;
    }

    protected HttpClient HttpClient { get; }
}
