/*
 * Opens, links and downloads dossier files from the browser. Afficher, ObtenirUrlFichier and
 * Telecharger each pick a different identifier from the file model, then ask
 * Partage.Helpers.Annexes for a URL from that identifier, the file hash and the base Identifiant,
 * and make the URL absolute through the configuration. Downloads converge on Telecharger(url,
 * nomFichier), which fetches the bytes, rejects an error envelope and hands the bytes to the
 * JavaScript function telechargerFichier. TelechargerDocumentOrigine reaches it through a server
 * route built from the annex list, while TelechargerDocumentCsv calls the JavaScript side
 * directly.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using Module.Parapheur.Modeles;
using Partage.Helpers.Extensions;

namespace Module.Parapheur.ClientApi;

public class Fichier(HttpClient httpClient, IJSRuntime jsRuntime) : Module.Core.ClientApiBase(httpClient)
{
    /// <summary>
    /// JavaScript interop used to open documents in a new tab and to save downloaded bytes on the
    /// client.
    /// </summary>
    protected readonly IJSRuntime JsRuntime = jsRuntime;

    public async Task Afficher(Modeles.Fichier fichier, IConfiguration configuration)
    {
        var identifiant = fichier.IdentifiantPourAffichage;
        var idemec = fichier.Identifiant;
        var hash = fichier.HashFichier;

        // With no positive identifier or no hash, the method returns without opening anything.
        if (identifiant <= 0 || string.IsNullOrEmpty(hash))
        {
            return;
        }

        var urlFichier = await new Partage.Helpers.Annexes(HttpClient).GetUrlAnnexe(identifiant, hash, idemec);
        // Double quotes are removed from the URL returned by GetUrlAnnexe before ObtenirUrlAbsolue
        // turns it into an absolute address.
        urlFichier = configuration.ObtenirUrlAbsolue(urlFichier.Replace("\"", ""));

        await JsRuntime.InvokeVoidAsync("afficherDocumentDansNouvelOnglet", urlFichier, fichier.Libelle);
    }

    public async Task<string> ObtenirUrlFichier(Modeles.Fichier fichier, IConfiguration configuration)
    {
        var idemec = fichier.Identifiant;
        // Prefers the merged file, then the PDF version, then the base file: with
        // IdentifiantFusion null and IdentifiantPdf 42, the id 42 is used.
        var identifiant = fichier.IdentifiantFusion ?? fichier.IdentifiantPdf ?? fichier.Identifiant;
        var hash = fichier.HashFichier;

        if (identifiant <= 0 || string.IsNullOrEmpty(hash))
        {
            return string.Empty;
        }

        var urlFichier = await new Partage.Helpers.Annexes(HttpClient).GetUrlAnnexe(identifiant, hash, idemec);

        if (string.IsNullOrEmpty(urlFichier))
        {
            return string.Empty;
        }

        urlFichier = configuration.ObtenirUrlAbsolue(urlFichier.Replace("\"", ""));

        // The #view=FitH fragment asks a browser's PDF viewer to fit the page to the window width.
        return urlFichier + $"?#view=FitH";
    }

    public async Task Telecharger(Modeles.Fichier fichier, IConfiguration configuration)
    {
        var idemec = fichier.Identifiant;
        var identifiant = fichier.IdentifiantPourTelechargement;
        var hash = fichier.HashFichier;

        if (identifiant <= 0 || string.IsNullOrEmpty(hash))
        {
            return;
        }

        var urlFichier = await new Partage.Helpers.Annexes(HttpClient).GetUrlAnnexe(identifiant, hash, idemec);
        urlFichier = configuration.ObtenirUrlAbsolue(urlFichier.Replace("\"", ""));

        await Telecharger(urlFichier, fichier.Libelle);
    }

    public async Task Telecharger(string url, string nomFichier)
    {
        var httpResponse = await HttpClient.GetAsync(url);

        if (!httpResponse.IsSuccessStatusCode)
        {
            return;
        }

        var annexe = await httpResponse.Content.ReadAsByteArrayAsync();

        Module.Core.Modeles.RetourApi<string>? reponse = null;
        try
        {
            // Tries to read the bytes as a JSON envelope; a real file fails to parse, the
            // exception is swallowed and reponse stays null, so only a parsed envelope with Error
            // set stops the download.
            reponse = SpanJson.JsonSerializer.Generic.Utf8.Deserialize<Module.Core.Modeles.RetourApi<string>>(annexe);
        }
        catch (Exception) { }

        if (reponse is not null && reponse.Error)
        {
            throw new Exception(reponse.Message);
        }

        // The extension check ignores case, so report.pdf and REPORT.PDF both get
        // application/force-download, and every other file is sent as application/octet-stream.
        var typeFichier = Path.GetExtension(nomFichier).ToLower() == ".pdf" ? "application/force-download" : "application/octet-stream";

        // On a mobile or tablet an extra _blank argument is passed to the JavaScript function;
        // TelechargerDocumentCsv makes the same split.
        if (Partage.Helpers.Ui.EstMobileOuTablette())
        {
            await JsRuntime.InvokeVoidAsync("telechargerFichier", nomFichier, typeFichier, annexe, "_blank");
        }
        else
        {
            await JsRuntime.InvokeVoidAsync("telechargerFichier", nomFichier, typeFichier, annexe);
        }
    }

    public async Task TelechargerDocumentOrigine(int idDossier, Modeles.Fichier fichier)
    {
        // Loads the folder's annex list as dynamic objects whose nature, libelle and identifiant
        // members are read below.
        var info = await HttpClient.GetJsonAsync<dynamic>($"api/annexes/{idDossier}/e");

        string url;
        var nomFichier = "";

        if (fichier.EstPrincipal)
        {
            // For the main document, the download name is the libelle of the first entry with
            // nature 100, and the route needs only the folder id.
            foreach (var document in info)
            {
                if ((int)document.nature == 100)
                {
                    nomFichier = (string)document.libelle;
                    break;
                }
            }

            url = $"ParapheurDossiers/ObtenirDocumentPrincipalOrigine?idMsg={idDossier}";
        }
        else
        {
            var indice = -1;
            foreach (var document in info)
            {
                if ((int)document.nature == 101)
                {
                    // Matches an entry with nature 101 by file name without extension, ignoring
                    // case, so an entry named Contrat.docx matches a file labelled contrat.pdf;
                    // that entry's identifiant becomes idFichier.
                    if (Path.GetFileNameWithoutExtension((string)document.libelle).ToLower() == Path.GetFileNameWithoutExtension(fichier.Libelle).ToLower())
                    {
                        nomFichier = (string)document.libelle;
                        indice = (int)document.identifiant;
                        break;
                    }
                }
            }

            // With no match, indice stays -1 and nomFichier stays empty, and the request is still
            // sent with those values.
            url = $"ParapheurDossiers/ObtenirDocumentOrigine?idMsg={idDossier}&idFichier={indice}";
        }

        await Telecharger(url, nomFichier);
    }

    public async Task TelechargerDocumentCsv(byte[] contenu, string nomFichier)
    {
        // The bytes are passed on unchanged, and the charset in the MIME type declares them UTF-8.
        string typeFichier = "text/csv;charset=utf-8";

        if (Partage.Helpers.Ui.EstMobileOuTablette())
        {
            await JsRuntime.InvokeVoidAsync("telechargerFichier", nomFichier, typeFichier, contenu, "_blank");
            return;
        }

        await JsRuntime.InvokeVoidAsync("telechargerFichier", nomFichier, typeFichier, contenu);
    }
}
