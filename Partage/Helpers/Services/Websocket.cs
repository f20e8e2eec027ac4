using System.Net.WebSockets;
using System.Text;

namespace Partage.Helpers.Services;

/// <summary>
/// Connexion à l'agent local de signature : envoie une demande et attend la réponse qui convient.
/// </summary>
public class Websocket : IDisposable
{
    private readonly ClientWebSocket client = new();
    private readonly Uri adresse;

    public Websocket(Uri adresse)
    {
        this.adresse = adresse;
    }

    /// <summary>
    /// Délai d'attente d'une réponse.
    /// </summary>
    public TimeSpan TimeoutReception { get; set; } = TimeSpan.FromMinutes(1);

    /// <summary>
    /// Envoie le texte puis lit les messages jusqu'à celui que estReponse accepte.
    /// </summary>
    public async Task<byte[]> Get(Func<string, bool> estReponse, string message)
    {
        await Ouvrir();
        await client.SendAsync(Encoding.UTF8.GetBytes(message ?? string.Empty), WebSocketMessageType.Text, true, CancellationToken.None);
        while (true)
        {
            byte[] reponse = await Lire();
            if (reponse == null || estReponse == null || estReponse(Encoding.UTF8.GetString(reponse)))
                return reponse;
        }
    }

    /// <summary>
    /// Envoie des données JSON et rend la réponse suivante.
    /// </summary>
    public Task<byte[]> GetJson(string donnees) => Get(null, donnees);

    public async Task<byte[]> SendBytes(byte[] contenu)
    {
        await Ouvrir();
        await client.SendAsync(contenu, WebSocketMessageType.Binary, true, CancellationToken.None);
        return await Lire();
    }

    private async Task Ouvrir()
    {
        if (client.State != WebSocketState.Open)
            await client.ConnectAsync(adresse, CancellationToken.None);
    }

    private async Task<byte[]> Lire()
    {
        using var memoire = new MemoryStream();
        byte[] tampon = new byte[8192];
        WebSocketReceiveResult resultat;
        do
        {
            using var annulation = new CancellationTokenSource(TimeoutReception);
            resultat = await client.ReceiveAsync(tampon, annulation.Token);
            if (resultat.MessageType == WebSocketMessageType.Close)
                return null;
            memoire.Write(tampon, 0, resultat.Count);
        } while (!resultat.EndOfMessage);
        return memoire.ToArray();
    }

    public void Dispose() => client.Dispose();
}
