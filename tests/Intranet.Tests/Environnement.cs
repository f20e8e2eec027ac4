using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using System.Collections.Concurrent;
using Bunit;
using Fluxor;
using Intranet;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;

// Les tests partagent le bouchon stubs/Api et son magasin en mémoire : ils passent l'un après l'autre.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Intranet.Tests;

/// <summary>
/// Contexte de rendu avec les services de l'Intranet, dont le HttpClient appelle le bouchon stubs/Api en mémoire.
/// </summary>
public class Environnement : BunitContext, IAsyncLifetime
{
    private static readonly WebApplicationFactory<Api.Donnees.Magasin> api = new();

    public Environnement()
    {
        DefaultWaitTimeout = TimeSpan.FromSeconds(30);
        // Portail en français, comme Program.cs le fixe : les dates que le serveur écrit en jj/MM/aaaa s'y lisent.
        System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = new("fr-FR");
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddScoped(_ => api.CreateDefaultClient(new Journal(Requetes)));
        // Réglages que le programme lit dans wwwroot/appsettings.json.
        Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
        {
            ["UrlApi"] = "http://localhost/", ["UrlSocleWeb"] = "http://localhost/"
        }).Build());
        Services.AjouterIntranet();
        HoteWebAssembly.Enregistrer(Services, new Module.Parapheur.Extensions.ModuleDependencies());
        Services.GetRequiredService<IStore>().InitializeAsync().GetAwaiter().GetResult();
    }

    /// <summary>
    /// Fournisseurs MudBlazor de la mise en page de l'Intranet : dialogues, info-bulles et messages s'y affichent.
    /// </summary>
    protected IRenderedComponent<MudPopoverProvider> Bulles { get; private set; }
    protected IRenderedComponent<MudDialogProvider> Dialogues { get; private set; }
    protected IRenderedComponent<MudSnackbarProvider> Messages { get; private set; }

    protected IRenderedComponent<T> Ouvrir<T>(Action<ComponentParameterCollectionBuilder<T>> parametres = null) where T : IComponent
    {
        Bulles = Render<MudPopoverProvider>();
        Dialogues = Render<MudDialogProvider>();
        Messages = Render<MudSnackbarProvider>();
        return Render(parametres);
    }

    /// <summary>
    /// Visualisation d'un dossier d'iXParapheur par sa route ; la fin du chargement de l'aperçu n'est signalée qu'au
    /// rendu suivant (dans le navigateur, il vient vite) : on redessine jusqu'à voir la colonne des acteurs.
    /// </summary>
    protected IRenderedComponent<Module.Parapheur.Composants.Dossier.Visualisation> OuvrirVisualisationParapheur(int identifiant, int etat)
    {
        var page = Render<Module.Parapheur.Composants.Dossier.Visualisation>(p => p.Add(v => v.Identifiant, identifiant).Add(v => v.EtatRoute, etat));
        for (int i = 0; i < 40 && !page.Markup.Contains("Acteurs"); i++)
        {
            Thread.Sleep(250);
            page.Render();
        }
        return page;
    }

    /// <summary>
    /// L'agent local de signature du poste (remplaçant de stubs/Api) sur sa propre adresse, que le client lit dans UrlAgent.
    /// </summary>
    protected async Task<WebApplication> DemarrerAgent(Action<WebApplication> points)
    {
        var agent = WebApplication.Create();
        agent.Urls.Add("http://127.0.0.1:0");
        agent.UseWebSockets();
        points(agent);
        await agent.StartAsync();
        Services.GetRequiredService<IConfiguration>()["UrlAgent"] = agent.Urls.First() + "/";
        return agent;
    }

    /// <summary>
    /// Adresses des requêtes que le programme a envoyées au bouchon, dans l'ordre.
    /// </summary>
    protected ConcurrentQueue<Uri> Requetes { get; } = [];

    private class Journal(ConcurrentQueue<Uri> requetes) : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage requete, CancellationToken annulation)
        {
            requetes.Enqueue(requete.RequestUri);
            return base.SendAsync(requete, annulation);
        }
    }

    public Task InitializeAsync() => Task.CompletedTask;

    Task IAsyncLifetime.DisposeAsync() => base.DisposeAsync().AsTask();
}
