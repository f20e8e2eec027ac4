/*
 * Registers the module's API clients as scoped services. Shared portal services are added with
 * TryAddScoped, so a registration already made by the host or by another module is kept rather
 * than duplicated. The same collection is returned for chaining.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Partage.Composants.Certificats;
using Partage.Composants.Helpers;
using Partage.Helpers.Services;

namespace Module.Actes.Extensions;

/// <summary>
/// Services du module, ajoutés par l'Intranet au démarrage.
/// </summary>
public static class ModuleDependencies
{
    public static IServiceCollection AjouterModuleActes(this IServiceCollection services)
    {
        // AddScoped adds a new registration on each call, so calling this method twice registers
        // every client twice. A single resolution then returns the last registration.
        services.AddScoped<ClientApi.Circuits>();
        services.AddScoped<ClientApi.DossiersActes>();
        services.AddScoped<ClientApi.Fichier>();
        services.AddScoped<ClientApi.Historique>();
        services.AddScoped<ClientApi.Nomenclature>();
        services.AddScoped<ClientApi.Preparer>();
        services.AddScoped<ClientApi.Profil>();
        services.AddScoped<ClientApi.Rechercher>();
        services.AddScoped<ClientApi.Signer>();
        services.AddScoped<ClientApi.Suivi>();
        services.AddScoped<ClientApi.TableauDeBord>();
        services.AddScoped<ClientApi.Tampon>();
        services.AddScoped<ClientApi.Utilisateur>();
        services.AddScoped<ClientApi.Viser>();
        services.AddScoped<ClientApi.Visualisation>();

        // Services partagés du portail que le module utilise.
        services.TryAddScoped<BrowserService>();
        // TryAddScoped does nothing if any service of that type is already registered, whatever
        // its lifetime.
        services.TryAddScoped<WebsocketFactory>();
        services.TryAddScoped<CertificatService>();
        services.TryAddScoped<Partage.Helpers.Avatar>();
        return services;
    }
}
