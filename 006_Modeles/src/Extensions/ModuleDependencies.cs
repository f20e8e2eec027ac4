/*
 * Extension that registers the module's API clients and the shared services they use in the
 * dependency container, returning the same collection so registrations can chain.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Partage.Composants.Certificats;
using Partage.Helpers;
using Partage.Helpers.Services;

namespace Module.Helios.Extensions;

/// <summary>
/// Services du module, ajoutés par l'Intranet au démarrage.
/// </summary>
public static class ModuleDependencies
{
    public static IServiceCollection AjouterModuleHelios(this IServiceCollection services)
    {
        // Scoped registration: within one scope, every consumer gets the same client instance.
        services.AddScoped<ClientApi.Dossier>();
        services.AddScoped<ClientApi.Fichier>();
        services.AddScoped<ClientApi.Preparer>();
        services.AddScoped<ClientApi.Profil>();
        services.AddScoped<ClientApi.Recherche>();
        services.AddScoped<ClientApi.Signer>();
        services.AddScoped<ClientApi.TableauDeBord>();
        services.AddScoped<ClientApi.Viser>();
        services.AddScoped<ClientApi.Visualisation>();
        // Services partagés que le module injecte
        services.TryAddScoped<Avatar>();
        // TryAddScoped leaves any existing registration of the type untouched, so services another
        // module already added are not duplicated.
        services.TryAddScoped<BrowserService>();
        services.TryAddScoped<CertificatService>();
        services.TryAddScoped<WebsocketFactory>();
        return services;
    }
}
