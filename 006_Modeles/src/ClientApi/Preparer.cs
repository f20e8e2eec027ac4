/*
 * Client calls for preparing a Helios flux. Each method sends one request to the API through the
 * injected HttpClient and reduces the reply to a bool. A non-success status gives false. A success
 * gives true only when the lower-cased body equals "true", so "True" counts, but a quoted JSON
 * string or any other text gives false.
 */
using System.Text;
using Module.Core;
using Module.Helios.Modeles;
using Newtonsoft.Json;
using Partage.Composants.Modeles;

namespace Module.Helios.ClientApi;

public class Preparer : ClientApiBase
{
    public Preparer(HttpClient httpClient) : base(httpClient)
    {
    }

    /// <summary>
    /// Indique si l'action sur le flux demande l'authentification par certificat.
    /// </summary>
    public async Task<bool> VerifierCertificatRequis(int idMsg)
    {
        var retour = await HttpClient.GetAsync($"Helios/VerifierCertificatRequis?idMsg={idMsg}");

        if (retour.IsSuccessStatusCode is false)
            return false;

        return (await retour.Content.ReadAsStringAsync()).ToLower() == "true";
    }

    public async Task<bool> VerifierCertificat(Certificat certificat, int etat)
    {
        // A null certificate returns false without sending any request.
        if (certificat == null)
            return false;

        var contenu = new StringContent(JsonConvert.SerializeObject(certificat), Encoding.UTF8, "application/json");

        // The state goes in the query string and the certificate goes as the JSON body.
        var retour = await HttpClient.PostAsync($"Helios/VerifierCertificat?etat={etat}", contenu);

        if (retour.IsSuccessStatusCode is false)
            return false;

        return (await retour.Content.ReadAsStringAsync()).ToLower() == "true";
    }

    public async Task<bool> EnregistrerInformations(int idMsg, Informations informations)
    {
        var contenu = new StringContent(JsonConvert.SerializeObject(informations), Encoding.UTF8, "application/json");

        var retour = await HttpClient.PostAsync($"Helios/EnregistrerInformations?idMsg={idMsg}", contenu);

        if (retour.IsSuccessStatusCode is false)
            return false;

        return (await retour.Content.ReadAsStringAsync()).ToLower() == "true";
    }
}
