/*
 * Logs the user in through the API, either with credentials or with an API key. A successful reply
 * sets the Bearer header on the shared HttpClient and stores the user in the Fluxor state.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using Authentification.Store;
using Fluxor;
using Module.Core.Modeles;
using Partage.Helpers.Extensions;

namespace Authentification.Service;

/// <summary>
/// Connexion de l'utilisateur au portail.
/// </summary>
public interface IAuthService
{
    /// <summary>
    /// Connexion par nom d'utilisateur et mot de passe.
    /// </summary>
    Task<RetourApi<Modeles.Authentification>> Login(string nomUtilisateur, string motDePasse);

    /// <summary>
    /// Connexion à une autre organisation de l'utilisateur, par sa clé d'API.
    /// </summary>
    Task<bool> LoginAvecApiKey(string apiKey, string identifiantSpecifique);
}

public class AuthService(HttpClient httpClient, IDispatcher dispatcher) : IAuthService
{
    public async Task<RetourApi<Modeles.Authentification>> Login(string nomUtilisateur, string motDePasse)
    {
        // The caller gets the raw reply, including an error reply, so it can show the failure. The
        // result of Connecter is not returned.
        var retour = await httpClient.PostJsonAsync<RetourApi<Modeles.Authentification>>("api/authentification/connexion",
            new { NomUtilisateur = nomUtilisateur, MotDePasse = motDePasse });
        Connecter(retour);
        return retour;
    }

    public async Task<bool> LoginAvecApiKey(string apiKey, string identifiantSpecifique)
    {
        var retour = await httpClient.PostJsonAsync<RetourApi<Modeles.Authentification>>("api/authentification/apikey",
            new { ApiKey = apiKey, IdentifiantSpecifique = identifiantSpecifique });
        // Here the caller learns only whether the reply led to a connection.
        return Connecter(retour);
    }

    private bool Connecter(RetourApi<Modeles.Authentification> retour)
    {
        // A null reply, an error flag or a missing payload changes nothing: no header is set and
        // no state is dispatched.
        if (retour == null || retour.Error || retour.Payload == null)
            return false;
        // The header goes on the HttpClient's default headers, so every later request made with
        // this same HttpClient carries the token.
        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", retour.Payload.Bearer);
        // The reducer replaces the whole authentication state with this payload.
        dispatcher.Dispatch(new ConnexionAction(retour.Payload));
        return true;
    }
}
