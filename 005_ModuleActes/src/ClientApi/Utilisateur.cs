using Module.Core;
using Module.Core.Modeles;
using Newtonsoft.Json;
using System.Net.Http;
using System.Text;

namespace Module.Actes.ClientApi;

/// <summary>
/// Classe <see cref="Utilisateur"/>
/// </summary>
/// <remarks>
/// Constructeur de la classe <see cref="Utilisateur"/>
/// </remarks>
public class Utilisateur(HttpClient httpClient) : ClientApiBase(httpClient)
{
    /// <summary>
    /// Obtenir la liste d'utilisateur ayant un ou plusieurs rôles en relation avec les libellé type(s) de message
    /// </summary>
    /// <param name="libellesNature">Les liste des libellés de natures associés à l'utilisateur</param>
    /// <returns>Retourne la liste d'utilisateurs</returns>
    public async Task<List<Partage.Helpers.Modeles.Utilisateur>> ObtenirRedacteurs(List<string> libellesNature)
    {
        // The list is wrapped in an object, so the body is {"libellesNature": [...]} rather than a
        // bare array, and that property name must match what the endpoint binds.
        var content = new StringContent(JsonConvert.SerializeObject(new { libellesNature }), Encoding.UTF8, "application/json");

        HttpResponseMessage httpRep = await HttpClient.PostAsync("ControleLegaliteUtilisateur/ObtenirRedacteurs", content);

        if (!httpRep.IsSuccessStatusCode)
            return [];

        // The users arrive inside a RetourApi envelope, so an HTTP success with IsSucces false
        // still returns an empty list.
        var reponse = JsonConvert.DeserializeObject<RetourApi<List<Partage.Helpers.Modeles.Utilisateur>>>(await httpRep.Content.ReadAsStringAsync());

        if (!reponse.IsSucces)
            return [];

        return reponse.Payload;
    }
}
