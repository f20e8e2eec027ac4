using System.Globalization;
using Intranet;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

// L'adresse de l'API vient de wwwroot/appsettings.json.
builder.Services.AddScoped(_ => new HttpClient { BaseAddress = new Uri(builder.Configuration["UrlApi"] ?? builder.HostEnvironment.BaseAddress) });
builder.Services.AjouterIntranet();
// Services d'export d'iXParapheur, enregistrés par l'hôte WebAssembly.
new Module.Parapheur.Extensions.ModuleDependencies().InjecterDependances(builder);

// Portail en français : dates, nombres et textes humanisés.
CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("fr-FR");
await builder.Build().RunAsync();
