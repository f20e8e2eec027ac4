/*
 * Registers the parapheur module's API clients as scoped services, then the shared services its
 * components inject, and returns the same collection for chaining. The clients use AddScoped,
 * which adds another registration each time it is called. The shared services use TryAddScoped,
 * which keeps any registration already made for the same type.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Compatibilite;
using Partage.Composants.Certificats;
using Partage.Helpers;
using Partage.Helpers.Services;

namespace Module.Parapheur.Extensions;

/// <summary>
/// Services du module, ajoutés par l'Intranet au démarrage. Les services d'export sont ajoutés par
/// <see cref="ModuleDependencies.InjecterDependances"/>, que le programme appelle aussi.
/// </summary>
public static class ServicesParapheur
{
    public static IServiceCollection AjouterModuleParapheur(this IServiceCollection services)
    {
        services.AddScoped<ClientApi.Annexe>();
        services.AddScoped<ClientApi.AnnotationPdf>();
        services.AddScoped<ClientApi.Circuit>();
        services.AddScoped<ClientApi.Delegation>();
        services.AddScoped<ClientApi.Dossier>();
        services.AddScoped<ClientApi.Emplacement>();
        services.AddScoped<ClientApi.Fichier>();
        services.AddScoped<ClientApi.Fonction>();
        services.AddScoped<ClientApi.Historique>();
        services.AddScoped<ClientApi.MessageAnnotation>();
        services.AddScoped<ClientApi.Natures>();
        services.AddScoped<ClientApi.Options>();
        services.AddScoped<ClientApi.Preparer>();
        services.AddScoped<ClientApi.Profil>();
        services.AddScoped<ClientApi.Recherche>();
        services.AddScoped<ClientApi.Sae>();
        services.AddScoped<ClientApi.Services>();
        services.AddScoped<ClientApi.Signature>();
        services.AddScoped<ClientApi.TableauDeBord>();
        services.AddScoped<ClientApi.Utilisateurs>();
        // Services partagés que le module injecte
        services.TryAddScoped<Avatar>();
        services.TryAddScoped<BrowserService>();
        services.TryAddScoped<CertificatService>();
        services.TryAddScoped<WebsocketFactory>();
        services.TryAddScoped<V4>();
        return services;
    }
}
