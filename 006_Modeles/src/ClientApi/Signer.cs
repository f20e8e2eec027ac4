using System.Dynamic;
using System.Text;
using Module.Core;
using Newtonsoft.Json;

namespace Module.Helios.ClientApi;

public class Signer : ClientApiBase
{
    public Signer(HttpClient httpClient) : base(httpClient)
    {
    }

    /// <summary>
    /// Signature par le serveur avec son certificat : réponse { Valeur, Motif }.
    /// </summary>
    public async Task<ReponseSignature> SignerDossier(int idMsg, string identifiantCertificat, string motDePasse)
    {
        var contenu = new StringContent(JsonConvert.SerializeObject(new { IdentifiantCertificat = identifiantCertificat, MotDePasse = motDePasse }), Encoding.UTF8, "application/json");

        var retour = await HttpClient.PostAsync($"Helios/Signer?idMsg={idMsg}", contenu);

        if (retour.IsSuccessStatusCode is false)
            return new ReponseSignature { Valeur = false, Motif = retour.ReasonPhrase };

        return JsonConvert.DeserializeObject<ReponseSignature>(await retour.Content.ReadAsStringAsync());
    }

    /// <summary>
    /// Empreinte et options de la signature XAdES faite par l'agent local : { hash, optionsSignature, motif }.
    /// </summary>
    public async Task<ExpandoObject> ObtenirOptionsSignature(int idMsg)
    {
        var retour = await HttpClient.GetAsync($"Helios/ObtenirOptionsSignature?idMsg={idMsg}");

        if (retour.IsSuccessStatusCode is false)
            return null;

        return JsonConvert.DeserializeObject<ExpandoObject>(await retour.Content.ReadAsStringAsync());
    }

    /// <summary>
    /// Dépose la signature rendue par l'agent local.
    /// </summary>
    public async Task<bool> AjouterSignature(string signature, int idMsg)
    {
        var contenu = new StringContent(JsonConvert.SerializeObject(signature), Encoding.UTF8, "application/json");

        var retour = await HttpClient.PostAsync($"Helios/AjouterSignature?idMsg={idMsg}", contenu);

        if (retour.IsSuccessStatusCode is false)
            return false;

        return (await retour.Content.ReadAsStringAsync()).ToLower() == "true";
    }

    public class ReponseSignature
    {
        public bool Valeur { get; set; }
        public string Motif { get; set; }
    }
}
