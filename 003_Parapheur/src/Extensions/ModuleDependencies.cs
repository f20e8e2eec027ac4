/*
 * Registers the module's four export services on the WebAssembly host builder and returns the same
 * builder so calls can be chained.
 */
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Module.Core.Services;
using Module.Parapheur.Exports.Acte;
using Module.Parapheur.Exports.Courrier;
using Module.Parapheur.Exports.Dossier;
using Module.Parapheur.Exports.Helios;

namespace Module.Parapheur.Extensions
{
    public class ModuleDependencies : IWebAssemblyHostBuilder
    {
        public WebAssemblyHostBuilder InjecterDependances(WebAssemblyHostBuilder builder)
        {
            // Transient registration means each injection or resolution gets a new instance.
            builder.Services.AddTransient<CourrierExportService>();
            builder.Services.AddTransient<ActeExportService>();
            builder.Services.AddTransient<HeliosExportService>();
            builder.Services.AddTransient<DossierExportService>();

            return builder;
        }
    }
}
