using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Partage.Helpers.Extensions;

namespace Compatibilite;

/// <summary>
/// Passerelle vers les pages de l'ancienne version (V4) du socle, affichées en iframe :
/// construit l'adresse complète d'une page à partir du socle web, avec le ticket de connexion de l'utilisateur :
/// le jeton de sa session, que seul le serveur a remis.
/// </summary>
public class V4(IConfiguration configuration, NavigationManager navigation, IState<AuthentificationState> authentification)
{
    /// <summary>
    /// Adresse complète de <paramref name="url"/> sur le socle web, munie du ticket de l'utilisateur.
    /// </summary>
    public Task<string> ConstruireUrlCompleteAvecTicket(string nomUtilisateur, string url)
    {
        var socle = configuration.ObtenirUrlSocleWeb() ?? string.Empty;
        var adresse = socle.TrimEnd('/') + "/" + url.TrimStart('/');
        var separateur = adresse.Contains('?') ? "&" : "?";
        return Task.FromResult($"{adresse}{separateur}ticket={Uri.EscapeDataString(authentification.Value.Authentification.Bearer ?? string.Empty)}");
    }

    /// <summary>
    /// Quitte le portail pour la page <paramref name="url"/> de l'ancienne version, munie du ticket de l'utilisateur.
    /// </summary>
    public void Redirection(string nomUtilisateur, string url)
    {
        navigation.NavigateTo(ConstruireUrlCompleteAvecTicket(nomUtilisateur, url).GetAwaiter().GetResult(), forceLoad: true);
    }
}
