/*
 * Registers this module's client services in the container, and returns the same collection so
 * calls can be chained. Each API client is scoped. The compatibility gateway is added with
 * TryAddScoped.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Module.Formulaire.Extensions;

/// <summary>
/// Services du module, ajoutés par l'Intranet au démarrage.
/// </summary>
public static class ModuleDependencies
{
    public static IServiceCollection AjouterModuleFormulaire(this IServiceCollection services)
    {
        services.AddScoped<ClientApi.Association>();
        services.AddScoped<ClientApi.Consultation>();
        services.AddScoped<ClientApi.FormulaireUtilisateur>();
        services.AddScoped<ClientApi.ModeleFormulaire>();
        services.AddScoped<ClientApi.Nature>();
        services.AddScoped<ClientApi.Preparer>();
        services.AddScoped<ClientApi.Recherche>();
        services.AddScoped<ClientApi.Utilisateur>();
        services.AddScoped<ClientApi.Visualisation>();
        // TryAddScoped adds V4 only if no registration for it exists yet, so another module
        // registering it as well does not create a duplicate.
        services.TryAddScoped<Compatibilite.V4>();
        return services;
    }
}
