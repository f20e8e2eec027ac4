using Microsoft.JSInterop;

namespace Partage.Helpers.Services;

/// <summary>
/// Accès à la fenêtre du navigateur (fonction partage.dimensions de partage.js).
/// </summary>
public class BrowserService
{
    private readonly IJSRuntime jsRuntime;

    public BrowserService(IJSRuntime jsRuntime)
    {
        this.jsRuntime = jsRuntime;
    }

    public async Task<BrowserDimension> GetDimensions()
    {
        int[] dimensions = await jsRuntime.InvokeAsync<int[]>("partage.dimensions");
        return dimensions?.Length == 2 ? new BrowserDimension { Width = dimensions[0], Height = dimensions[1] } : new BrowserDimension();
    }
}
