using Newtonsoft.Json;
using Module.Core;
using System.Dynamic;

namespace Module.Actes.ClientApi;

public class Signer(HttpClient httpClient) : ClientApiBase(httpClient)
{
    /// <summary>
    /// Signe une enveloppe
    /// </summary>
    /// <param name="idMsg">Identifiant du message</param> 
    /// <returns><string/></returns>
    public async Task<string> AjouterSignature(int idMsg, string signature)
    {
        var jsonIdentifiantContenu = new StringContent("{\"Signature\":" + signature + "}", System.Text.Encoding.UTF8, "application/json");
        var response = await HttpClient.PostAsync($"ControleLegalite/AjouterSignature?idMsg={idMsg}", jsonIdentifiantContenu);

        if (!response.IsSuccessStatusCode)
        {
            throw new HttpRequestException("Une erreur serveur est survenu");
        }

        return await response.Content.ReadAsStringAsync();
    }

    /// <summary>
    /// Récupère le hash du dossier
    /// </summary>
    /// <param name="idMsg">Identifiant du message</param> 
    /// <returns><string/></returns>
    public async Task<string> ObtenirHash(int idMsg)
    {

        var response = await HttpClient.GetAsync($"ControleLegalite/ObtenirHash?idMsg={idMsg}");

        if (!response.IsSuccessStatusCode)
        {
            throw new HttpRequestException("Une erreur serveur est survenu");
        }

        return await response.Content.ReadAsStringAsync();
    }

    /// <summary>
    /// renvoie les options de la signature
    /// </summary>
    /// <param name="idMsg">Identifiant du message</param> 
    /// <returns><ExpandoObject/></returns>
    public async Task<ExpandoObject> ObtenirOptionsSignature(int idMsg)
    {
        var response = await HttpClient.GetAsync($"ControleLegalite/ObtenirOptionsSignature?idMsg={idMsg}");

        if (!response.IsSuccessStatusCode)
        {
            throw new HttpRequestException("Une erreur serveur est survenu");
        }

        var resultat = response.Content.ReadAsStringAsync();
        return JsonConvert.DeserializeObject<ExpandoObject>(resultat.Result);
    }

    /// <summary>
    /// Signe un dossier
    /// </summary>
    /// <param name="idMsg">Identifiant du message</param>
    /// <param name="certifIdentifiant">identifiant du certificat</param>
    /// <param name="motDePasse">mot de passe du certificat</param>
    /// <returns><bool/></returns>
    public async Task<bool> SignerDossier(int idMsg, string certifIdentifiant, string motDePasse)
    {
        var contenu = new StringContent(JsonConvert.SerializeObject(new { MotDePasse = motDePasse ?? string.Empty }), System.Text.Encoding.UTF8, "application/json");
        var response = await HttpClient.PostAsync($"ControleLegalite/Signer?idMsg={idMsg}&Certificat={certifIdentifiant}", contenu);

        if (!response.IsSuccessStatusCode)
        {
            throw new HttpRequestException("Une erreur serveur est survenu lors de la signature du document");
        }

        var resultat = response.Content.ReadAsStringAsync();
        return Convert.ToBoolean(resultat.Result.ToLower());
    }


    /// <summary>
    /// Récupère l'état du dossier
    /// </summary>
    /// <param name="idMsg">Identifiant du message</param> 
    /// <returns><int/></returns>
    public async Task<int> ObtenirEtat(int idMsg)
    {
        var response = await HttpClient.GetAsync($"ControleLegalite/ObtenirEtat?idMsg={idMsg}");

        if (!response.IsSuccessStatusCode)
        {
            throw new HttpRequestException("Une erreur serveur est survenu lors de l'optention de l'état");
        }

        var resultat = response.Content.ReadAsStringAsync();
        return Convert.ToInt32(resultat.Result.ToLower());
    }

    /// <summary>
    /// Récupère le document principale au format TarGz
    /// </summary>
    /// <param name="idMsg">Identifiant du message</param> 
    /// <returns><byte[]/></returns>
    public async Task<byte[]> ObtenirDocPrincipalTarGz(int idMsg)
    {
        var response = await HttpClient.GetAsync($"ControleLegalite/ObtenirDocPrincipalTarGz?idMsg={idMsg}");

        if (!response.IsSuccessStatusCode)
        {
            throw new HttpRequestException("Une erreur serveur est survenu lors de l'optention du document principal en TarGz");
        }

        return response.Content.ReadAsByteArrayAsync().Result;
    }

    /// <summary>
    /// Ajouter un signature à un enveloppe depuis un service web externe
    /// </summary>
    /// <param name="idMsg">Identifiant du message</param>
    /// <param name="fichier">Dossier signé</param>
    /// <returns><bool/></returns>
    public async Task<bool> AjouterSignatureWs(int idMsg, MultipartFormDataContent fichier)
    {
        var response = await HttpClient.PostAsync($"ControleLegalite/AjouterSignatureWs?idMsg={idMsg}", fichier);

        if (!response.IsSuccessStatusCode)
        {
            throw new HttpRequestException("Une erreur serveur est survenu lors de la signature WS");
        }

        var resultat = response.Content.ReadAsStringAsync();
        return Convert.ToBoolean(resultat.Result.ToLower());
    }
}
