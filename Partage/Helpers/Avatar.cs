namespace Partage.Helpers;

/// <summary>
/// Adresse de l'avatar d'un utilisateur (ou d'un texte : fonction, service...), servi par l'API.
/// </summary>
public class Avatar(HttpClient httpClient)
{
    public string ObtenirUrl(long identifiant, bool miniature) =>
        ObtenirUrlViaParam($"idUsr={identifiant}") + (miniature ? "&taille=40" : string.Empty);

    /// <summary>Avatar aux initiales d'un nom qui n'est pas celui d'un utilisateur connu (signataire externe...).</summary>
    public string ObtenirUrl(string nomComplet) => ObtenirUrlViaParam("texte=" + Uri.EscapeDataString(nomComplet ?? string.Empty));

    public string ObtenirUrlViaParam(string paramUrl) =>
        new Uri(httpClient.BaseAddress ?? new Uri("http://localhost/"), $"api/avatar?{paramUrl}").ToString();
}
