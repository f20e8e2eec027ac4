using MudBlazor;
using Module.Actes.Modeles;
using Module.Core;
using Module.Core.Modeles;
using Newtonsoft.Json;
using Syncfusion.Drawing;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace Module.Actes.ClientApi;

/// <summary>
/// Classe <see cref="Tampon"/>
/// </summary>
/// <remarks>
/// Constructeur de la classe <see cref="Tampon"/>
/// </remarks>
public class Tampon(HttpClient httpClient, ISnackbar snackbar) : ClientApiBase(httpClient)
{
    /// <summary>Obtenir le fichier en base64 avec tampon inséré</summary>
    /// <param name="idDossier">Identifiant du message</param>
    /// <param name="dataTampon">Les informations de la position du tampon sur la page et la page selectionnée</param>
    /// <returns>Un Tuple contenant le fichier généré en base64, la hauteur en total et la largueur en total</returns>
    /// <remarks>Pour le calcul de la position du tampon, passer par %, ex : 80%</remarks>
    public async Task<(string base64, int hauteur, int largeur)> ObtenirFichierTamponBase64(int idDossier, DataTamponDto dataTampon)
    {
        // The id and the position data are sent as one JSON object with the properties idDossier
        // and dataTampon.
        StringContent content = new StringContent(JsonConvert.SerializeObject(new { idDossier, dataTampon }), Encoding.UTF8, "application/json");

        HttpResponseMessage httpRep = await HttpClient.PostAsync("ControleLegaliteTampon/ObtenirFichierTampon", content);

        // On failure the tuple is default: a null base64 string, and zero height and width.
        if (!httpRep.IsSuccessStatusCode)
            return new();

        byte[] fichier = await httpRep.Content.ReadAsByteArrayAsync();

        // The bytes are copied into a stream that is rewound to position 0, so Image.FromStream
        // reads from the start.
        MemoryStream stream = new MemoryStream();

        stream.Write(fichier, 0, fichier.Length);
        stream.Position = 0;

        Image image = Image.FromStream(stream);

        // Returns the raw response bytes as base64. The image is decoded only to read its height
        // and width.
        return new(Convert.ToBase64String(fichier), image.Height, image.Width);
    }

    public async Task<bool> EnregistrerCoordonneesTampon(double xPourcent, double yPourcent, int page, bool tamponPaysage, double xPourcentFront = 0, double yPourcentFront = 0)
    {
        // Each coordinate is sent as one string joining two percentages, e.g. x 80 with front 12.5
        // gives "80%_12.5%". The numbers are formatted with the current culture.
        StringContent content = new StringContent(JsonConvert.SerializeObject(new { page, coordonneesX = $"{xPourcent}%_{xPourcentFront}%", coordonneesY = $"{yPourcent}%_{yPourcentFront}%", tamponPaysage }), Encoding.UTF8, "application/json");

        HttpResponseMessage httpRep = await HttpClient.PostAsync("ControleLegaliteTampon/EnregistrerTampon", content);

        if (!httpRep.IsSuccessStatusCode)
            return false;

        // The response body is read as a JSON boolean.
        return JsonConvert.DeserializeObject<bool>(await httpRep.Content.ReadAsStringAsync());
    }

    /// <summary>Obtenir les détails du Tampon préalablement persisté</summary>
    /// <param name="idDossier">Identifiant du message</param>
    /// <returns>Retourne les informations du tampon</returns>
    public async Task<InformationTampon> ObtenirInformationsTamponnage(int idDossier)
    {
        HttpResponseMessage httpRep = await HttpClient.GetAsync($"ControleLegalite/ObtenirInformationsTamponnage?idMsg={idDossier}");

        // On failure an empty InformationTampon is returned instead of null.
        if (!httpRep.IsSuccessStatusCode)
            return new();

        return JsonConvert.DeserializeObject<InformationTampon>(await httpRep.Content.ReadAsStringAsync());
    }

    /// <summary>
    /// Ajouter le tampon aux pages des messages à envoyer, si identifiant du message dossier inférieur à 0, alors utiliser la dernière information de positionnement du tampon
    /// </summary>
    /// <param name="page">Le numéro de la page</param>
    /// <param name="image">L'image en base64 du tampon</param>
    /// <param name="imageParDefautPortrait">L'image en base64 du tampon à utiliser si le fichier document à la page indiquée est en mode portrait</param>
    /// <param name="imageParDefautPaysage">L'image en base64 du tampon à utiliser si le fichier document à la page indiquée est en mode paysage</param>
    /// <param name="idDossier">Identifiant du message</param>
    /// <param name="tamponnerAnnexes">Cocher si l'on souhaite tamponner les annexes</param>
    /// <returns>Retourne la valeur positive si tout s'est bien passé</returns>
    public async Task<RetourTampon?> AjouterTamponListe(int page, string image, string imageParDefautPortrait, string imageParDefautPaysage, int idDossier, bool tamponnerAnnexes)
    {
        // Property names of this anonymous object become the JSON names page, image,
        // imageParDefautPortrait and imageParDefautPaysage.
        var dataTampon = new
        {
            page,
            image,
            imageParDefautPortrait,
            imageParDefautPaysage,
        };

        // The list holds one entry, the stamp data above, and is serialised under the name
        // idDossiers.
        List<dynamic> idDossiers = [];

        idDossiers.Add(dataTampon);

        StringContent content = new StringContent(JsonConvert.SerializeObject(new { idDossiers, idDossier, tamponnerAnnexes }), Encoding.UTF8, "application/json");

        HttpResponseMessage httpRep = await HttpClient.PostAsync("ControleLegalite/AjouterTamponListe", content);

        // Null on HTTP failure, the same result as a body that deserializes to null.
        if (!httpRep.IsSuccessStatusCode)
            return null;

        return JsonConvert.DeserializeObject<RetourTampon>(await httpRep.Content.ReadAsStringAsync());
    }

    /// <summary>Télécharger le document principal et annexe(s) si tamponnées, sinon uniquement le document principal, et récupère les messages envoyés</summary>
    /// <param name="idsMsg">Identifiant(s) des messages à dépoter, ils seront tamponnés en amont de l'envoi puis des messages seront créés lors de l'envoi</param>
    /// <param name="dataTamponDto">Les informations de la position du tampon sur la page et la page selectionnée</param>
    /// <param name="tamponnerAnnexes">Cocher si l'on souhaite tamponner les annexes</param>
    /// <returns>Retourne un Zip</returns>
    public async Task<byte[]?> TelechargerZip(List<int> idsMsg, DataTamponDto dataTamponDto, bool tamponnerAnnexes)
    {
        // The variable names become the JSON field names, so renaming a variable changes the
        // request.
        var content = new StringContent(JsonConvert.SerializeObject(new { idsMsg, dataTamponDto, tamponnerAnnexes }), Encoding.UTF8, "application/json");

        HttpResponseMessage httpRep = await HttpClient.PostAsync("api/actes/v1/dossier/documents/principalsEtAnnexesZip/tampon", content);

        if (!httpRep.IsSuccessStatusCode)
            return null;

        // 204 counts as a success status, so it has to be checked after IsSuccessStatusCode. Both
        // cases return null.
        if (httpRep.StatusCode == HttpStatusCode.NoContent)
            return null;

        return await httpRep.Content.ReadAsByteArrayAsync();
    }

    /// <summary>Télécharger le document principal et annexe(s) si tamponnées, sinon uniquement le document principal, et récupère les messages envoyés</summary>
    /// <param name="destinataires">Email des destinataires</param>
    /// <param name="idsMsg">Identifiant(s) des messages à dépoter, ils seront tamponnés en amont de l'envoi puis des messages seront créés lors de l'envoi</param>
    /// <param name="tamponnerAnnexes">Cocher si l'on souhaite tamponner les annexes</param>
    /// <param name="dataTamponDto">Les informations de la position du tampon sur la page et la page selectionnée</param>
    /// <returns>Retourne info transfert si le contenu envoyé est valide / trasnfert a été effectué</returns>
    public async Task<bool> TransfererDocumentsParEmail(List<string> destinataires, List<int> idsMsg, bool tamponnerAnnexes, DataTamponDto dataTamponDto)
    {
        var content = new StringContent(JsonConvert.SerializeObject(new { idsMsg, destinataires, tamponnerAnnexes, dataTamponDto }), Encoding.UTF8, "application/json");

        HttpResponseMessage httpRep = await HttpClient.PostAsync("ControleLegalite/TransfererDocumentsParEmail", content);

        if (!httpRep.IsSuccessStatusCode)
            return false;

        // True requires both a success status and IsSucces in the body. Otherwise Message is
        // written to the console and false is returned.
        var retour = JsonConvert.DeserializeObject<RetourApi<bool>>(await httpRep.Content.ReadAsStringAsync());

        if (retour.IsSucces)
            return true;

        Console.WriteLine(retour.Message);
        
        return false;
    }

    /// <summary>Avoir le document principal en pdf tamponné</summary>
    /// <param name="idMsg">L'identifiant du message</param>
    /// <param name="dataTamponDto">Les informations de la position du tampon sur la page et la page selectionnée</param>
    /// <returns>Retourne le document principal tamponné</returns>
    public async Task<byte[]?> TamponnageDocPrincipalPdf(int idMsg, DataTamponDto dataTamponDto)
    {
        // tamponnerAnnexes is forced to false, so only the main document is stamped.
        var content = new StringContent(JsonConvert.SerializeObject(new { dataTamponDto, tamponnerAnnexes = false }), Encoding.UTF8, "application/json");

        HttpResponseMessage httpRep = await HttpClient.PostAsync($"api/actes/v1/dossier/{idMsg}/documents/principalPdf/tampon", content);

        if (!httpRep.IsSuccessStatusCode)
            return null;

        return await httpRep.Content.ReadAsByteArrayAsync();
    }

    /// <summary>Avoir le document principal et les annexes en pdf tamponné</summary>
    /// <param name="idMsg">L'identifiant du message</param>
    /// <param name="dataTamponDto">Les informations de la position du tampon sur la page et la page selectionnée</param>
    /// <returns>Retourne le document principal et les annexes tamponnés</returns>
    public async Task<byte[]?> TamponnageDocPrincipalEtAnnexes(int idMsg, DataTamponDto dataTamponDto)
    {
        var content = new StringContent(JsonConvert.SerializeObject(new { dataTamponDto }), Encoding.UTF8, "application/json");

        HttpResponseMessage httpRep = await HttpClient.PostAsync($"api/actes/v1/dossier/{idMsg}/documents/principalEtAnnexes/tampon", content);

        if (!httpRep.IsSuccessStatusCode)
            return null;

        return await httpRep.Content.ReadAsByteArrayAsync();
    }

    /// <summary>Avoir le document d'une des annexes en pdf tamponné</summary>
    /// <param name="idMsg">L'identifiant du message</param>
    /// <param name="dataTamponDto">Les informations de la position du tampon sur la page et la page selectionnée</param>
    /// <param name="libelleAnnexe">Le libelle de l'annexe</param>
    /// <returns>Retourne le document d'une des annexes tamponnés</returns>
    public async Task<byte[]?> TamponnageAnnexePdf(int idMsg, DataTamponDto dataTamponDto, string libelleAnnexe)
    {
        // The annex is chosen by its label, and tamponnerAnnexes is forced to false.
        var content = new StringContent(JsonConvert.SerializeObject(new { dataTamponDto, libelleAnnexe, tamponnerAnnexes = false }), Encoding.UTF8, "application/json");

        HttpResponseMessage httpRep = await HttpClient.PostAsync($"api/actes/v1/dossier/{idMsg}/documents/annexePdf/tampon", content);

        if (!httpRep.IsSuccessStatusCode)
            return null;

        return await httpRep.Content.ReadAsByteArrayAsync();
    }

    /// <summary>
    /// Réinitialiser le tampon
    /// </summary>
    /// <returns>Retourner si la réinitialisation a été effectué</returns>
    public async Task<bool> ReinitialiserTampon()
    {
        HttpResponseMessage httpRep = await HttpClient.GetAsync("ControleLegaliteTampon/ReinitialiserTampon");

        if (!httpRep.IsSuccessStatusCode)
            return false;

        // Reads with System.Text.Json, whose property matching is case-sensitive by default,
        // unlike the Newtonsoft calls above.
        RetourApi<bool> retour = System.Text.Json.JsonSerializer.Deserialize<RetourApi<bool>>(await httpRep.Content.ReadAsByteArrayAsync());

        // An error shows a snackbar and writes to the console. Whenever Error is false the success
        // snackbar is shown, but IsSucces is what gets returned.
        if (retour.Error)
        {
            string messageError = $"Une erreur est survenue lors de la réinitialisation du tampon : {retour.Message}";
            Console.WriteLine(messageError);
            snackbar.Add(messageError, Severity.Error);

            return false;
        }

        snackbar.Add("Réinitialisation effectuée", Severity.Success);
        
        return retour.IsSucces;
    }
}
