/*
 * Extension methods over HttpClient, IConfiguration, strings and sequences. The HTTP readers build
 * on each other: GetJsonAsync fetches and deserializes, GetRetourApiAsync unwraps the Payload of a
 * RetourApi envelope, and the Cache variants go through GetStringCacheAsync. That method uses the
 * URL as the CacheSession key, so a later call for the same URL whose stored text is non-null
 * makes no request. SupprimerCacheUrlSession removes that entry, and the next call fetches again.
 */
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Microsoft.Extensions.Configuration;
using Module.Core;
using Module.Core.Modeles;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Partage.Helpers.Extensions;

/// <summary>
/// Extensions d'appel à l'API (JSON lu et écrit avec Newtonsoft), de configuration et de chaînes.
/// </summary>
public static class Extensions
{
    public static async Task<T> GetJsonAsync<T>(this HttpClient httpClient, string url)
    {
        var reponse = await httpClient.GetAsync(url);
        // A non-success status throws HttpRequestException here, before the body is read.
        reponse.EnsureSuccessStatusCode();
        return JsonConvert.DeserializeObject<T>(await reponse.Content.ReadAsStringAsync());
    }

    public static async Task<string> GetStringCacheAsync(this HttpClient httpClient, string url, CacheSession cacheSession)
    {
        // The URL string itself is the key, and a null read means there is no stored text yet.
        string contenu = cacheSession.Obtenir<string>(url);
        if (contenu == null)
        {
            // GetStringAsync throws on a failed status, so Ajouter is never reached and nothing is
            // stored for a failed request.
            contenu = await httpClient.GetStringAsync(url);
            cacheSession.Ajouter(url, contenu);
        }
        return contenu;
    }

    /// <summary>
    /// Only the raw text is cached, so every call deserializes again and returns a new object.
    /// </summary>
    public static async Task<T> GetJsonCacheAsync<T>(this HttpClient httpClient, string url, CacheSession cacheSession) =>
        JsonConvert.DeserializeObject<T>(await httpClient.GetStringCacheAsync(url, cacheSession));

    public static async Task<T> GetRetourApiAsync<T>(this HttpClient httpClient, string url)
    {
        var retour = await httpClient.GetJsonAsync<RetourApi<T>>(url);
        // A body of JSON null gives a null envelope, and default(T) is returned instead of
        // throwing.
        return retour == null ? default : retour.Payload;
    }

    public static async Task<T> GetRetourApiCacheAsync<T>(this HttpClient httpClient, string url, CacheSession cacheSession)
    {
        var retour = await httpClient.GetJsonCacheAsync<RetourApi<T>>(url, cacheSession);
        return retour == null ? default : retour.Payload;
    }

    /// <summary>
    /// Lecture d'un booléen, renvoyé seul ou dans un RetourApi.
    /// </summary>
    public static async Task<bool> GetBoolAsync(this HttpClient httpClient, string url)
    {
        var jeton = JToken.Parse(await httpClient.GetStringAsync(url));
        // Example: the body true gives true, and {"payload":true} gives true. An object with no
        // "payload" key, or with a null payload, gives false. The key is matched as written, in
        // lower case.
        return jeton.Type == JTokenType.Object ? jeton.Value<bool?>("payload") ?? false : jeton.Value<bool>();
    }

    public static async Task<T> PostJsonAsync<T>(this HttpClient httpClient, string url, object contenu)
    {
        // The object is serialized with Newtonsoft default settings and sent as UTF-8 JSON. As in
        // GetJsonAsync, a failed status throws.
        var corps = new StringContent(JsonConvert.SerializeObject(contenu), Encoding.UTF8, "application/json");
        var reponse = await httpClient.PostAsync(url, corps);
        reponse.EnsureSuccessStatusCode();
        return JsonConvert.DeserializeObject<T>(await reponse.Content.ReadAsStringAsync());
    }

    /// <summary>
    /// Envoi d'un fichier en multipart/form-data.
    /// </summary>
    public static Task<HttpResponseMessage> UploadFile(this HttpClient httpClient, byte[] contenu, string url, string nomFichier, string nomChamp = "file")
    {
        var fichier = new ByteArrayContent(contenu);
        fichier.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
        // The collection initializer calls Add(content, name, fileName), so the form part carries
        // the field name ("file" by default) and the file name that the server receives.
        var formulaire = new MultipartFormDataContent { { fichier, nomChamp, nomFichier } };
        return httpClient.PostAsync(url, formulaire);
    }

    public static void SupprimerCacheUrlSession(this HttpClient httpClient, string url, CacheSession cacheSession) => cacheSession.Supprimer(url);

    /// <summary>
    /// Adresse du socle web (documents, visionneuse, agent de signature).
    /// </summary>
    public static string ObtenirUrlSocleWeb(this IConfiguration configuration) => configuration["UrlSocleWeb"];

    /// <summary>
    /// Adresse absolue d'une adresse relative à l'API.
    /// </summary>
    public static string ObtenirUrlAbsolue(this IConfiguration configuration, string url) =>
        Uri.TryCreate(url, UriKind.Absolute, out Uri absolue) ? absolue.ToString() : new Uri(new Uri(configuration["UrlApi"]), url).ToString();

    public static string SansAccent(this string texte)
    {
        var resultat = new StringBuilder();
        // Example: in form D, "é" becomes "e" followed by a combining accent. That accent is a
        // non-spacing mark and is dropped, so "Élève" becomes "Eleve". The result is recomposed in
        // form C. A null texte throws.
        foreach (char c in texte.Normalize(NormalizationForm.FormD))
        {
            if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                resultat.Append(c);
        }
        return resultat.ToString().Normalize(NormalizationForm.FormC);
    }

    /// <summary>
    /// Vrai si les deux listes ont les mêmes éléments, dans n'importe quel ordre.
    /// </summary>
    public static bool ContentEquals<T>(this IEnumerable<T> premiere, IEnumerable<T> seconde)
    {
        // Two null sequences count as equal, and one null against a non-null gives false.
        if (premiere == null || seconde == null)
            return premiere == null && seconde == null;
        // This is a multiset comparison. Each element of the first sequence removes one equal
        // item, using default equality, from a copy of the second, so duplicates must match in
        // number. Example: for [1,1,2] against [1,2,2], the second 1 finds nothing to remove and
        // the result is false.
        var reste = seconde.ToList();
        foreach (T element in premiere)
        {
            if (!reste.Remove(element))
                return false;
        }
        // Items left over mean the second sequence had more elements. Example: [1] against [1,1]
        // gives false.
        return reste.Count == 0;
    }
}
