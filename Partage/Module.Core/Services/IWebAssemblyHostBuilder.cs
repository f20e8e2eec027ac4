using Microsoft.AspNetCore.Components.WebAssembly.Hosting;

namespace Module.Core.Services;

/// <summary>
/// Enregistrement des services d'un module dans l'hôte WebAssembly.
/// </summary>
public interface IWebAssemblyHostBuilder
{
    WebAssemblyHostBuilder InjecterDependances(WebAssemblyHostBuilder builder);
}
