using Microsoft.Extensions.DependencyInjection;

namespace Module.Sae.Extensions;

/// <summary>
/// Services du module, ajoutés par l'Intranet au démarrage.
/// </summary>
public static class ModuleDependencies
{
    /// <summary>
    /// Registers the API clients as scoped services. Returns the same collection so registrations
    /// can be chained.
    /// </summary>
    public static IServiceCollection AjouterModuleSae(this IServiceCollection services)
    {
        services.AddScoped<ClientApi.Administration>();
        services.AddScoped<ClientApi.Profil>();
        services.AddScoped<ClientApi.Suivi>();
        services.AddScoped<ClientApi.TableauDeBord>();
        return services;
    }
}
