namespace Partage.Helpers;

/// <summary>
/// Adresse de téléchargement d'une annexe d'un message, servie par le socle.
/// </summary>
public class Annexes(HttpClient httpClient)
{
    public Task<string> GetUrlAnnexe(int identifiantAnnexe, string hashFichier, int index = 0) =>
        Task.FromResult(new Uri(httpClient.BaseAddress ?? new Uri("http://localhost/"), $"api/annexe/{identifiantAnnexe}/contenu?hash={Uri.EscapeDataString(hashFichier ?? string.Empty)}&index={index}").ToString());
}
