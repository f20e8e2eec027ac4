using Newtonsoft.Json;
using Partage.Composants.Modeles;

namespace Partage.Composants.Certificats;

/// <summary>
/// Choix du certificat de l'utilisateur pour une action qui en demande un : les certificats viennent de l'API
/// (api/certificats) ; le premier du serveur est pris.
/// </summary>
public class CertificatService
{
    private readonly HttpClient httpClient;

    public CertificatService(HttpClient httpClient)
    {
        this.httpClient = httpClient;
    }

    public async Task<Certificat> ChoisirCertificat()
    {
        var reponse = await httpClient.GetAsync("api/certificats");
        if (!reponse.IsSuccessStatusCode)
            return null;

        var certificats = JsonConvert.DeserializeObject<List<Certificat>>(await reponse.Content.ReadAsStringAsync()) ?? new();
        return certificats.FirstOrDefault(c => !c.Local) ?? certificats.FirstOrDefault();
    }
}
