/*
 * Downloads Helios files and hands them to the browser. Both public methods build a URL and share
 * Telecharger, which fetches the content, picks a file name and calls the JavaScript function
 * telechargerFichier. They return false on a non-success status and true once that call completes.
 */
using Microsoft.JSInterop;
using Module.Core;

namespace Module.Helios.ClientApi;

public class Fichier : ClientApiBase
{
    private readonly IJSRuntime jsRuntime;

    public Fichier(HttpClient httpClient, IJSRuntime jsRuntime) : base(httpClient)
    {
        this.jsRuntime = jsRuntime;
    }

    /// <summary>
    /// Télécharge le fichier d'acquittement d'un flux.
    /// </summary>
    public Task<bool> TelechargerAcquittement(Modeles.Fichier fichier) =>
        Telecharger($"Helios/TelechargerFichier?idFichier={fichier?.Identifiant}", fichier?.Libelle);

    /// <summary>
    /// Télécharge la sortie d'un flux envoyé ou reçu (le fichier PES).
    /// </summary>
    public Task<bool> TelechargerSortie(int idMsg, string nomFichier) =>
        Telecharger($"Helios/TelechargerSortie?idMsg={idMsg}", nomFichier);

    private async Task<bool> Telecharger(string url, string nomFichier)
    {
        var retour = await HttpClient.GetAsync(url);

        if (retour.IsSuccessStatusCode is false)
            return false;

        // The whole response is buffered in memory.
        var contenu = await retour.Content.ReadAsByteArrayAsync();
        // The name comes from the filename* value of Content-Disposition, then from filename with
        // its quotes trimmed, then from the caller. For example, filename="a.xml" without
        // filename* gives a.xml.
        nomFichier = retour.Content.Headers.ContentDisposition?.FileNameStar ?? retour.Content.Headers.ContentDisposition?.FileName?.Trim('"') ?? nomFichier;

        // The file is always sent as generic binary, whatever content type the server returned.
        await jsRuntime.InvokeVoidAsync("telechargerFichier", nomFichier, "application/octet-stream", contenu);
        return true;
    }
}
