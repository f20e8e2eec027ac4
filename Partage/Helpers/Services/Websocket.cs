using System.Net.WebSockets;
using System.Text;

namespace Partage.Helpers.Services;

/// <summary>
/// Connexion à l'agent local : envoie un message texte, puis lit les réponses jusqu'à celle attendue.
/// </summary>
public class Websocket : IDisposable
{
    private readonly Uri adresse;
    private readonly ClientWebSocket socket = new();

    public Websocket(Uri adresse)
    {
        this.adresse = adresse;
    }

    public TimeSpan TimeoutReception { get; set; } = TimeSpan.FromMinutes(1);

    public async Task<byte[]> Get(Func<string, bool> estReponseAttendue, string message)
    {
        using var annulation = new CancellationTokenSource(TimeoutReception);
        if (socket.State != WebSocketState.Open)
            await socket.ConnectAsync(adresse, annulation.Token);

        await socket.SendAsync(Encoding.UTF8.GetBytes(message), WebSocketMessageType.Text, true, annulation.Token);

        while (true)
        {
            using var flux = new MemoryStream();
            var tampon = new byte[8192];
            WebSocketReceiveResult resultat;
            do
            {
                resultat = await socket.ReceiveAsync(tampon, annulation.Token);
                if (resultat.MessageType == WebSocketMessageType.Close)
                    return null;
                flux.Write(tampon, 0, resultat.Count);
            } while (!resultat.EndOfMessage);

            var reponse = flux.ToArray();
            if (estReponseAttendue(Encoding.UTF8.GetString(reponse)))
                return reponse;
        }
    }

    public void Dispose() => socket.Dispose();
}
