using Module.Core;
using Newtonsoft.Json;
using System.Net;
using System.Net.Http;
using System.Text;

namespace Module.Actes.ClientApi;

/// <summary>
/// Classe <see cref="Viser"/>
/// </summary>
/// <remarks>
/// Constructeur de la classe <see cref="Viser"/>
/// </remarks>
public class Viser(HttpClient httpClient) : ClientApiBase(httpClient)
{
    /// <summary>
    /// Vérifier si le message doit obligatoirement posséder un certificat
    /// </summary>
    /// <param name="identifiantMessage">L'identifiant du message</param>
    /// <returns>Retourne si le message doit posséder ou non un certificat</returns>
    public async Task<List<string>> DoitPresenterCertificat(int identifiantMessage)
    {
        HttpResponseMessage httpRep = await HttpClient.GetAsync($"ControleLegalite/DoitPresenterCertificat?idMsg={identifiantMessage}");

        // Unlike the other calls here, an HTTP failure throws instead of returning a default, so
        // callers must handle WebException.
        if (!httpRep.IsSuccessStatusCode)
            throw new WebException();

        try
        {            
            return JsonConvert.DeserializeObject<List<string>>(await httpRep.Content.ReadAsStringAsync());
        }
        catch (Exception)
        {
            // A body that cannot be parsed as a list of strings gives an empty list, the same
            // result as a reply with no entries.
            return [];
        }
    }

    /// <summary>
    /// Modifier l'état du message à "viser"
    /// </summary>
    /// <param name="identifiantMessage">L'identifiant du message</param>
    /// <returns>Retourne l'état du message après la modification</returns>
    public async Task<int> ModifierEtat(int identifiantMessage)
    {
        // An empty JSON object is posted because the message id travels only in the query string.
        var content = new StringContent("{}", Encoding.UTF8, "application/json");

        HttpResponseMessage httpRep = await HttpClient.PostAsync($"ControleLegalite/ModifierEtat?idMsg={identifiantMessage}", content);

        // -1 marks an HTTP failure and matches no EtatMessage value, so check for it before
        // casting the result.
        if (!httpRep.IsSuccessStatusCode)
            return -1;

        return JsonConvert.DeserializeObject<int>(await httpRep.Content.ReadAsStringAsync());
    }

    /// <summary>
    /// Obtenir l'état du message
    /// </summary>
    /// <param name="identifiantMessage">L'identifiant du message</param>
    /// <returns>Retourner l'état du message</returns>
    public async Task<int> ObtenirEtat(int identifiantMessage)
    {
        HttpResponseMessage httpRep = await HttpClient.GetAsync($"ControleLegalite/ObtenirEtat?idMsg={identifiantMessage}");

        if (!httpRep.IsSuccessStatusCode)
            return -1;

        return JsonConvert.DeserializeObject<int>(await httpRep.Content.ReadAsStringAsync());
    }
}
