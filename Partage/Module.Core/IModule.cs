using System.Net.Http;

namespace Module.Core;

/// <summary>
/// Contrat d'un module du portail : son identité et son menu.
/// </summary>
public interface IModule
{
    int Identifiant { get; }
    string ImageUrl { get; }
    string Libelle { get; }

    /// <summary>
    /// Obtention du menu du module pour l'utilisateur connecté.
    /// </summary>
    Task<IEnumerable<ElementMenu>> ObtenirNavigation(HttpClient httpClient, Authentification.Modeles.Authentification authentification);
}
