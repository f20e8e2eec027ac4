using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Module.Core.Services;

namespace Intranet.Tests;

/// <summary>
/// Hôte WebAssembly des tests : Program.cs fait enregistrer des services par des IWebAssemblyHostBuilder de modules ;
/// hors du navigateur l'hôte ne se construit pas (il lit son adresse de base en JavaScript), alors on lui donne
/// la collection de services des tests et le module y enregistre ses services par le même appel que Program.cs.
/// </summary>
public static class HoteWebAssembly
{
    public static void Enregistrer(IServiceCollection services, IWebAssemblyHostBuilder module)
    {
        // GetUninitializedObject skips the constructor, which would read the base address through
        // JavaScript. Every other field of the builder stays at its default.
        var hote = (WebAssemblyHostBuilder)RuntimeHelpers.GetUninitializedObject(typeof(WebAssemblyHostBuilder));
        // Single throws unless the builder has exactly one IServiceCollection field.
        typeof(WebAssemblyHostBuilder).GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
            .Single(f => f.FieldType == typeof(IServiceCollection)).SetValue(hote, services);
        module.InjecterDependances(hote);
    }
}
