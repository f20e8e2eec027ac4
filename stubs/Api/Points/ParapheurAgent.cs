using System.Net.WebSockets;
using System.Text;
using System.Text.Json;

namespace Api.Points;

/// <summary>
/// iXParapheur, actions du circuit : l'agent local du poste (remplaçant simple) qui répond, présente ses certificats
/// et ouvre un document dans l'éditeur du poste (sa signature PAdES est dans ParapheurActions).
/// </summary>
public static class ParapheurAgent
{
    public static void MapParapheurAgent(this WebApplication app)
    {
        // L'agent répond : il est lancé.
        app.MapGet("agent/Version", () => Results.Text("1.0.0"));

        // Certificats du magasin du poste.
        app.MapGet("agent/Certificats", () => Results.Ok(new[]
        {
            new { Identifiant = "CERT-LOCAL-POSTE", Libelle = "Certificat local du poste (agent)", ElementLabel = "CERT-LOCAL-POSTE" }
        }));

        // Éditeur du poste : le document, puis son nom ; rend le document enregistré par l'éditeur.
        app.Map("agent/Document/Modifier", (HttpContext contexte) => Echanger(contexte, (document, options) =>
            Ajouter(document, $"% {(options.TryGetProperty("NomFichier", out var n) ? n.GetString() : "Document")} modifié dans l'éditeur du poste le {DateTime.Now:dd/MM/yyyy HH:mm:ss}")));
    }

    /// <summary>
    /// Reçoit le document (accusé « true »), puis les options JSON, et renvoie ce que le traitement en fait.
    /// </summary>
    private static async Task<IResult> Echanger(HttpContext contexte, Func<byte[], JsonElement, byte[]> traitement)
    {
        if (!contexte.WebSockets.IsWebSocketRequest)
            return Results.BadRequest();
        using var socket = await contexte.WebSockets.AcceptWebSocketAsync();
        var document = await Recevoir(socket);
        await socket.SendAsync(Encoding.UTF8.GetBytes(document?.Length > 0 ? "true" : "false"), WebSocketMessageType.Text, true, CancellationToken.None);
        var options = await Recevoir(socket);
        if (document?.Length > 0 && options != null)
        {
            var reponse = traitement(document, JsonDocument.Parse(options).RootElement);
            await socket.SendAsync(reponse, WebSocketMessageType.Binary, true, CancellationToken.None);
        }
        await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
        return Results.Empty;
    }

    private static async Task<byte[]> Recevoir(WebSocket socket)
    {
        using var memoire = new MemoryStream();
        var tampon = new byte[65536];
        WebSocketReceiveResult recu;
        do
        {
            recu = await socket.ReceiveAsync(tampon, CancellationToken.None);
            if (recu.MessageType == WebSocketMessageType.Close)
                return null;
            memoire.Write(tampon, 0, recu.Count);
        } while (!recu.EndOfMessage);
        return memoire.ToArray();
    }

    /// <summary>
    /// Le document suivi d'une ligne de commentaire PDF (après %%EOF, que les lecteurs ignorent).
    /// </summary>
    private static byte[] Ajouter(byte[] document, string commentaire) =>
        document.Concat(Encoding.UTF8.GetBytes("\n" + commentaire + "\n")).ToArray();
}
