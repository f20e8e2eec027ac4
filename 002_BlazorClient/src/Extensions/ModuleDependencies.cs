/*
 * Registers the module's four API clients as scoped services, one instance per scope, and returns
 * the same collection so calls can be chained.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Module.Template.Extensions;

/// <summary>
/// Services du module, ajoutés par l'Intranet au démarrage.
/// </summary>
public static class ModuleDependencies
{
    public static IServiceCollection AjouterModuleTemplate(this IServiceCollection services)
    {
        services.AddScoped<ClientApi.Profil>();
        services.AddScoped<ClientApi.Recherche>();
        services.AddScoped<ClientApi.TableauDeBord>();
        services.AddScoped<ClientApi.Visualisation>();
        return services;
    }
}
