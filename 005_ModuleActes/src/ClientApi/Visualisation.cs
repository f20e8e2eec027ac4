using Module.Actes.Modeles;
using Module.Core;
using Newtonsoft.Json;
using System.Net;
using System.Net.Http;
using System.Text;

namespace Module.Actes.ClientApi;

/// <summary>
/// Classe <see cref="Visualisation"/>
/// </summary>
/// <remarks>
/// Constructeur de la classe <see cref="Visualisation"/>
/// </remarks>
public class Visualisation(HttpClient httpClient) : ClientApiBase(httpClient)
{
    /// <summary>
    /// Charger le dossier par son identifiant. Si idMsg vaut -1, alors c'est un message à l'état "en cours de création"
    /// </summary>
    /// <param name="idMsg">Identifiant du message</param>
    /// <param name="pageCreer">Page de consultation et non d'envoi</param>
    /// <returns>Retourne le dossier</returns>
    public async Task<DocumentActes?> ChargerDossier(int idMsg, bool pageCreer = false)
    {
        // Negative ids, including the -1 used for a message still being created, have nothing to
        // load on the server, so no request is sent and null is returned.
        if (idMsg < 0) return null;

        // The flag is added only when true. Example: idMsg 12 with pageCreer gives
        // "Actes/Charger?idMsg=12&pageCreer=true", and without it "Actes/Charger?idMsg=12".
        string ppageCreer = pageCreer ? "&pageCreer=true" : string.Empty;

        HttpResponseMessage httpRep = await HttpClient.GetAsync($"Actes/Charger?idMsg={idMsg}{ppageCreer}");

        if (!httpRep.IsSuccessStatusCode)
            return null;

        string chaine = await httpRep.Content.ReadAsStringAsync();
        if (string.IsNullOrEmpty(chaine)) return null;

        // The document comes wrapped in a RetourApi envelope. A null envelope or a null Payload
        // both give null.
        DocumentActes? document = JsonConvert.DeserializeObject<Core.Modeles.RetourApi<DocumentActes>>(chaine)?.Payload;
        if (document == null) return null;
        // The returned document always carries the requested id, whatever the payload held.
        document.Identifiant = idMsg;

        return document;
    }

    /// <summary>Charger l'historique du courrier/de l'acte</summary>
    /// <param name="idMsg">Identifiant du message dossier</param>
    /// <returns>Retourne l'historique ou un tableau vide</returns>
    public async Task<List<Modeles.Historique>> ChargerHistorique(int idMsg)
    {
        // Negative ids give an empty list rather than null, so callers can enumerate the result
        // without a null check.
        if (idMsg < 0) return new();

        HttpResponseMessage httpRep = await HttpClient.GetAsync($"ControleLegalite/ChargerHistorique?idMsg={idMsg}");

        if (!httpRep.IsSuccessStatusCode)
            return new();

        string chaine = await httpRep.Content.ReadAsStringAsync();
        if (string.IsNullOrEmpty(chaine)) return new();

        return (JsonConvert.DeserializeObject<List<Modeles.Historique>>(chaine) ?? new());
    }

    /// <summary>Charger le résumé d'un message</summary>
    /// <param name="idMsg">Identifiant du message dossier</param>
    /// <returns>Retourne le contenu du PDF</returns>
    public async Task<byte[]?> GenererResumePDF(int idMsg)
    {
        HttpResponseMessage httpRep = await HttpClient.GetAsync($"ControleLegalite/GenererResumePDF?idMsg={idMsg}");

        if (!httpRep.IsSuccessStatusCode)
            return null;

        return await httpRep.Content.ReadAsByteArrayAsync();
    }

    /// <summary>Charger l'aperçu du parent(idMsgParent) ou d'une de ses annexes(idMsgParent et indexAnnexe)</summary>
    /// <param name="idMsgParent">Identifiant du message dossier</param>
    /// <param name="indexAnnexe">L'index en tant qu'annexe, de l'annexe souhaitée</param>
    /// <returns>Retourne le contenu du PDF</returns>
    public async Task<byte[]?> GenererApercu(int idMsgParent, int indexAnnexe)
    {
        var content = new StringContent(JsonConvert.SerializeObject(new
        {
            idMsgParent,
            indexAnnexe,
        }), Encoding.UTF8, "application/json");

        HttpResponseMessage httpRep = await HttpClient.PostAsync("ControleLegalite/ObtenirApercu", content);

        if (!httpRep.IsSuccessStatusCode)
            return null;

        // 204 counts as a success status, so it needs its own test. Without it the caller would
        // get an empty byte array instead of null.
        if (httpRep.StatusCode == HttpStatusCode.NoContent)
            return null;

        // A failure while reading the body is reported as null, like an HTTP error, so callers
        // only have to test for null.
        try
        {
            return await httpRep.Content.ReadAsByteArrayAsync();
        }
        catch
        {
            return null;
        }        
    }
}
