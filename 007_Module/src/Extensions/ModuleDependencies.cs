using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Partage.Helpers.Services;

namespace Module.Facture.Extensions;

/// <summary>
/// Services du module, ajoutés par l'Intranet au démarrage.
/// </summary>
public static class ModuleDependencies
{
    /// <summary>
    /// Each API client is registered as scoped, giving one instance per dependency-injection scope.
    /// </summary>
    public static IServiceCollection AjouterModuleFacture(this IServiceCollection services)
    {
        services.AddScoped<ClientApi.Export>();
        services.AddScoped<ClientApi.Preparer>();
        services.AddScoped<ClientApi.Profil>();
        services.AddScoped<ClientApi.Reception>();
        services.AddScoped<ClientApi.Recherche>();
        services.AddScoped<ClientApi.TableauDeBord>();
        // Services partagés que le module injecte
        services.TryAddScoped<BrowserService>();
        return services;
    }
}
