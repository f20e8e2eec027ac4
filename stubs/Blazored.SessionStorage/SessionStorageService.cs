// Remplacement de Blazored.SessionStorage, limité aux membres que le code appelle :
// les valeurs sont écrites en JSON dans le sessionStorage du navigateur.
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;

namespace Blazored.SessionStorage;

public interface ISessionStorageService
{
    ValueTask<T> GetItemAsync<T>(string key, CancellationToken cancellationToken = default);
    ValueTask SetItemAsync<T>(string key, T data, CancellationToken cancellationToken = default);
    ValueTask RemoveItemAsync(string key, CancellationToken cancellationToken = default);
}

public class SessionStorageService(IJSRuntime jsRuntime) : ISessionStorageService
{
    private static readonly JsonSerializerOptions options = new(JsonSerializerDefaults.Web);

    public async ValueTask<T> GetItemAsync<T>(string key, CancellationToken cancellationToken = default)
    {
        string json = await jsRuntime.InvokeAsync<string>("sessionStorage.getItem", cancellationToken, key);
        return string.IsNullOrEmpty(json) ? default : JsonSerializer.Deserialize<T>(json, options);
    }

    /// <summary>
    /// This stub raises no Changing or Changed events around the write, unlike
    /// Blazored.SessionStorage, whose service raises both.
    /// </summary>
    public ValueTask SetItemAsync<T>(string key, T data, CancellationToken cancellationToken = default) =>
        jsRuntime.InvokeVoidAsync("sessionStorage.setItem", cancellationToken, key, JsonSerializer.Serialize(data, options));

    public ValueTask RemoveItemAsync(string key, CancellationToken cancellationToken = default) =>
        jsRuntime.InvokeVoidAsync("sessionStorage.removeItem", cancellationToken, key);
}

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddBlazoredSessionStorage(this IServiceCollection services) =>
        services.AddScoped<ISessionStorageService, SessionStorageService>();
}
