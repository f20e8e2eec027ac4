/*
 * Exposes the user held in the Fluxor authentication state to Blazor authorisation as a claims
 * principal. It notifies Blazor each time that state changes.
 */
using System.Security.Claims;
using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Components.Authorization;

namespace Authentification.Service;

/// <summary>
/// Donne à l'autorisation de Blazor l'utilisateur de l'état Fluxor, avec ses rôles.
/// </summary>
public class AuthentificationStateProvider : AuthenticationStateProvider
{
    private readonly IState<AuthentificationState> etat;

    public AuthentificationStateProvider(IState<AuthentificationState> etat)
    {
        this.etat = etat;
        // Any state change, login or logout, raises a notification, so authorisation views
        // re-evaluate.
        etat.StateChanged += (_, _) => NotifyAuthenticationStateChanged(GetAuthenticationStateAsync());
    }

    public override Task<AuthenticationState> GetAuthenticationStateAsync()
    {
        var authentification = etat.Value.Authentification;
        // An invalid or missing authentication gives an identity with no authentication type,
        // which counts as not authenticated.
        if (authentification?.EstValide() != true)
            return Task.FromResult(new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity())));

        // A null user name becomes an empty Name claim.
        var revendications = new List<Claim> { new(ClaimTypes.Name, authentification.Utilisateur.NomUtilisateur ?? "") };
        // Each role becomes one Role claim.
        revendications.AddRange(authentification.Roles.Select(r => new Claim(ClaimTypes.Role, r)));
        // The non-empty authentication type "Intranet" is what marks the identity as
        // authenticated.
        return Task.FromResult(new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity(revendications, "Intranet"))));
    }
}
