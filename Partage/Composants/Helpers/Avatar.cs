namespace Partage.Composants.Helpers;

/// <summary>
/// Adresse de l'image d'un utilisateur (avatar), servie par l'API.
/// </summary>
public class Avatar
{
    private readonly HttpClient httpClient;

    public Avatar(HttpClient httpClient)
    {
        this.httpClient = httpClient;
    }

    public string ObtenirUrl(int identifiantUtilisateur, bool miniature) =>
        new Uri(httpClient.BaseAddress ?? new Uri("http://localhost/"),
            $"api/utilisateurs/{identifiantUtilisateur}/avatar?miniature={miniature.ToString().ToLowerInvariant()}").ToString();
}
