using Newtonsoft.Json;
using Partage.Composants.Modeles;

namespace Partage.Composants.Certificats;

/// <summary>
/// Certificat de signature de l'utilisateur : celui qu'il a choisi, ou le premier certificat serveur que l'API propose.
/// </summary>
public class CertificatService
{
    private readonly HttpClient httpClient;

    public CertificatService(HttpClient httpClient)
    {
        this.httpClient = httpClient;
    }

    public Certificat CertificatSelectionne { get; set; }

    public async Task<Certificat> ChoisirCertificat()
    {
        if (CertificatSelectionne != null)
            return CertificatSelectionne;

        var reponse = await httpClient.GetAsync("api/certificats");
        if (!reponse.IsSuccessStatusCode)
            return null;

        var certificats = JsonConvert.DeserializeObject<List<Certificat>>(await reponse.Content.ReadAsStringAsync()) ?? new();
        return certificats.FirstOrDefault(c => !c.Local) ?? certificats.FirstOrDefault();
    }

    /// <summary>
    /// Certificats du poste, que présente l'agent local (aucun s'il ne répond pas).
    /// </summary>
    public async Task<List<Certificat>> ObtenirCertificatsLocaux()
    {
        try
        {
            var reponse = await httpClient.GetAsync("agent/Certificats");
            if (!reponse.IsSuccessStatusCode)
                return new();
            var certificats = JsonConvert.DeserializeObject<List<Certificat>>(await reponse.Content.ReadAsStringAsync()) ?? new();
            certificats.ForEach(c => c.Local = true);
            return certificats;
        }
        catch (HttpRequestException)
        {
            return new();
        }
    }
}
