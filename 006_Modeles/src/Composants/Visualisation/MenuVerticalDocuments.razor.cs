/*
 * Renders a small menu with a single download item. When Principal is true, the item calls
 * Telecharger, which fetches the dossier's server copy by its Identifiant. Otherwise it calls
 * TelechargerPj, which fetches DocumentPj's content. Both read the response as bytes and pass them
 * to the JavaScript function telechargerFichier with a generic octet-stream type. A failed HTTP
 * status ends either download without a message.
 */
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using Module.Helios.Modeles;
using MudBlazor;
using Partage.Composants.Helpers;
using Partage.Helpers.Extensions;

namespace Module.Helios.Composants.Visualisation;

public class MenuVerticalDocuments : ComponentBase
{
    private const string IconeMenu = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 8c1.1 0 2-.9 2-2s-.9-2-2-2-2 .9-2 2 .9 2 2 2zm0 2c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm0 6c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z\"/>";

    [Inject] private IJSRuntime JsRuntime { get; set; }
    [Inject] private HttpClient HttpClient { get; set; }
    [Inject] private ISnackbar Snackbar { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private IConfiguration Configuration { get; set; }
    [Inject] private ResourcesHelper ResourcesHelper { get; set; }

    [Parameter]
    public PieceJointe DocumentPj { get; set; }

    [Parameter]
    public Dossier Dossier { get; set; }

    [Parameter]
    public bool Principal { get; set; }

    [Parameter]
    public string? LibelleDocPrincipal { get; set; }

    /// <summary>
    /// Returns false without a download when Dossier is null or the server answers with a failure
    /// status. The file name is Dossier.Libelle with the extension of LibelleDocPrincipal added
    /// when it does not already end with it. For example, "Flux123" with "ABC.xml" gives
    /// "Flux123.xml". With an empty LibelleDocPrincipal the extension is "", so "Flux.pdf" is left
    /// as it is.
    /// </summary>
    public async Task<bool> Telecharger()
    {
        string url;

        // On récupère le document tel que sur le serveur
        int? idMsg = Dossier?.Identifiant;
        if (idMsg is null)
            return false;

        // The URL is relative, so it resolves against the injected HttpClient's BaseAddress.
        url = $"Helios/TelechargerApercu?idMsg={idMsg}";

        var response = await HttpClient.GetAsync(url);
        if (!response.IsSuccessStatusCode)
        {
            return false;
        }

        var apercu = await response.Content.ReadAsByteArrayAsync();

        string extPrincipal = string.Empty;

        if (!string.IsNullOrEmpty(LibelleDocPrincipal))
        {
            extPrincipal = Path.GetExtension(LibelleDocPrincipal).ToLower();
        }

        var nomFichier = Dossier.Libelle;

        if (Path.GetExtension(Dossier.Libelle) != extPrincipal)
        {
            nomFichier += extPrincipal;
        }

        await JsRuntime.InvokeVoidAsync("telechargerFichier", nomFichier, "application/octet-stream", apercu);
        return true;
    }

    /// <summary>
    /// The URL joins the configured base and Fichier.Contenu by plain string concatenation, so any
    /// separator between them must come from one of the two strings. The downloaded file keeps the
    /// attachment's own label as its name.
    /// </summary>
    private async Task TelechargerPj()
    {
        string url = Configuration.ObtenirUrlSocleWeb() + DocumentPj.Fichier.Contenu;
        var nomFichier = DocumentPj.Fichier.Libelle;

        var response = await HttpClient.GetAsync(url);
        if (!response.IsSuccessStatusCode)
        {
            return;
        }

        var apercu = await response.Content.ReadAsByteArrayAsync();
        await JsRuntime.InvokeVoidAsync("telechargerFichier", nomFichier, "application/octet-stream", apercu);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudMenu>(0);
        builder.AddComponentParameter(1, "Size", Size.Small);
        builder.AddComponentParameter(2, "Icon", IconeMenu);
        builder.AddComponentParameter(3, "AnchorOrigin", Origin.BottomRight);
        builder.AddComponentParameter(4, "TransformOrigin", Origin.TopRight);
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(menu =>
        {
            if (Principal)
            {
                menu.OpenComponent<MudMenuItem>(6);
                menu.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Telecharger()));
                menu.AddComponentParameter(8, "ChildContent", (RenderFragment)(element => element.AddContent(9, Resources.TelechargerDocument)));
                menu.CloseComponent();
                // Returning here keeps the menu to the main document's single item; the attachment
                // item below has its own sequence numbers.
                return;
            }

            menu.OpenComponent<MudMenuItem>(10);
            menu.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await TelechargerPj()));
            menu.AddComponentParameter(12, "ChildContent", (RenderFragment)(element => element.AddContent(13, Resources.TelechargerDocument)));
            menu.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
