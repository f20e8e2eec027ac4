using Bunit;
using Fluxor;
using Intranet;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;

namespace Intranet.Tests;

/// <summary>
/// Contexte de rendu avec les services de l'Intranet, dont le HttpClient appelle le bouchon stubs/Api en mémoire.
/// </summary>
public class Environnement : BunitContext
{
    private static readonly WebApplicationFactory<Api.Donnees.Magasin> api = new();

    public Environnement()
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddScoped(_ => api.CreateClient());
        Services.AjouterIntranet();
        Services.GetRequiredService<IStore>().InitializeAsync().GetAwaiter().GetResult();
    }
}
