/*
 * Builds the Intranet service container. The same call serves startup and tests. The module list
 * fills the shared module cache. Fluxor scans the authentication assembly and every module
 * assembly. Authorisation, storage and helper services are then added, and each module registers
 * its own services.
 */
using Authentification.Service;
using Blazored.LocalStorage;
using Blazored.SessionStorage;
using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Module.Core;
using MudBlazor.Services;
using Module.Sae.Extensions;
using Module.Template.Extensions;
using Module.Actes.Extensions;
using Module.Helios.Extensions;
using Module.Facture.Extensions;
using Module.Formulaire.Extensions;
using Module.Parapheur.Extensions;
using Partage.Composants.Helpers;
using Partage.Composants.RechercheAvancee;

namespace Intranet;

/// <summary>
/// Services de l'Intranet, communs au démarrage et aux tests.
/// </summary>
public static class Services
{
    /// <summary>
    /// Modules chargés, dans l'ordre du menu.
    /// </summary>
    public static IReadOnlyList<IModule> Modules { get; } =
    [
        new Module.Formulaire.Formulaire(),
        new Module.Template.Template(),
        new Module.Parapheur.Parapheur(),
        new Module.Sae.Sae(),
        new Module.Actes.Actes(),
        new Module.Helios.Helios(),
        new Module.Facture.Facture(),
    ];

    /// <summary>
    /// The module cache is static, so it is filled only while empty. This way a second call, for
    /// example from tests, does not add the modules twice.
    /// </summary>
    public static IServiceCollection AjouterIntranet(this IServiceCollection services)
    {
        if (Cache.Modules.Count == 0)
            Cache.Modules.AddRange(Modules);

        services.AddMudServices();
        // Distinct scans each assembly once even if several modules live in the same assembly.
        services.AddFluxor(options => options.ScanAssemblies(typeof(AuthentificationState).Assembly,
            Modules.Select(m => m.GetType().Assembly).Distinct().ToArray()));
        services.AddAuthorizationCore();
        // Blazor authorisation reads the user through this provider, which draws on the Fluxor
        // authentication state.
        services.AddScoped<AuthenticationStateProvider, AuthentificationStateProvider>();
        services.AddScoped<IAuthService, AuthService>();
        services.AddBlazoredSessionStorage();
        services.AddScoped<CacheSession>();
        services.AddScoped<ResourcesHelper>();
        services.AddBlazoredLocalStorage();
        services.AddScoped<ClientProfils>();
        services.AddScoped<Partage.Helpers.Avatar>();
        services.AddScoped<Partage.Helpers.Services.BrowserService>();
        // Each module adds its own services here. The module list above only sets the menu order.
        services.AjouterModuleTemplate();
        services.AjouterModuleSae();
        services.AjouterModuleActes();
        services.AjouterModuleHelios();
        services.AjouterModuleFacture();
        services.AjouterModuleFormulaire();
        services.AjouterModuleParapheur();
        return services;
    }
}
