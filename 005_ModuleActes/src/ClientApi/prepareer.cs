/*
 * Calls a remote API over HTTP for act messages: it creates or copies a message, saves the act,
 * adds, locates and deletes annexes, checks certificates and budget documents, and reads or
 * changes the message state. The message identifier returned by ObtenirNouvelIdentifiant or
 * CopierMessage is what the other calls take, and Enregistrer refuses the -1 those two return on
 * failure. The only shared state is the HttpClient, and every path is relative, so its base
 * address decides the server. A non-success status becomes a sentinel (-1, null, false, an empty
 * list or "Erreur"); only AjouterAnnexe also returns a message text.
 */
using Module.Actes.Modeles;
using Module.Core.Modeles;
using Authentification.Modeles;
using Partage.Composants;
using Partage.Composants.Modeles;
using Module.Core;
using Newtonsoft.Json;
using System.Data;
using System.Net.Http.Headers;
using System.Text;
using Partage.Helpers.Extensions;
using Partage.Helpers;
using Module.Actes.Composants;
using System.Transactions;
using System.Net.Http.Json;

namespace Module.Actes.ClientApi;
/// <summary>
/// The HttpClient given to the constructor is passed to ClientApiBase, and every method uses it
/// through the inherited HttpClient member.
/// </summary>
public class Preparer(HttpClient httpClient) : ClientApiBase(httpClient)
{

	public async Task<(ReponseCreationAnnexe?, string)> AjouterAnnexe(int msgId, string fichierLibelle, byte[] contenu)
	{
		try
		{
			// The extension check ignores case because the name is lowercased first, so
			// "Rapport.PDF" matches ".pdf"; a name with no dot, such as "pdf", matches nothing and
			// is rejected before any request is sent.
			bool extensionValide = false;
			var extensionsValide = new List<string>() { ".txt", ".jpg", ".jpeg", ".png", ".xml", ".pdf", ".doc", ".docx", ".odt", ".ods", ".xls", ".xlsx" };
			foreach (var extension in extensionsValide)
			{
				if (fichierLibelle.ToLower().EndsWith(extension))
				{
					extensionValide = true;
					break;
				}
			}
			if (!extensionValide)
			{
				return (null, "Impossible d'envoyer le document, seules les extensions \"txt\", \"jpg\", \"jpeg\", \"png\", \"xml\", \"pdf\", \"doc\", \"docx\", \".odt\", \".ods\", \"xls\", \"xlsx\" sont autorisées");
			}
			var streamContent = new StreamContent(new MemoryStream(contenu));
			using var content = new MultipartFormDataContent();
			// Each UTF-8 byte of the header value becomes one char, so the header text carries the
			// file name's raw UTF-8 bytes; "é" (bytes C3 A9) turns into two chars.
			string test = new string(Encoding.UTF8.GetBytes("form-data; name=\"files\"; filename=\"" + fichierLibelle + "\"").Select(b => (char)b).ToArray());
			streamContent.Headers.Add("Content-Disposition", test);
			content.Add(streamContent);
			var url = $"api/Annexes/{msgId}/i";
			// Files other than PDF or XML get the conv=pdf query, so "note.docx" for message 12 is
			// posted to api/Annexes/12/i?conv=pdf.
			if (!fichierLibelle.ToLower().EndsWith(".pdf") && !fichierLibelle.ToLower().EndsWith(".xml"))
			{
				url += "?conv=pdf";
			}
			var response = await HttpClient.PostAsync(url, content);
			if (!response.IsSuccessStatusCode)
			{
				Console.WriteLine(PartageResources.ErreurServeur);
				return (null, PartageResources.ErreurServeur);
			}
			// The API answers with a list, and only its first element is returned; an empty list
			// gives (null, "Ok").
			var resultat = JsonConvert.DeserializeObject<List<ReponseCreationAnnexe>>(await response.Content.ReadAsStringAsync());
			return (resultat.FirstOrDefault(), "Ok");
		}
		catch (Exception ex)
		{
			Console.WriteLine(ex.Message);
			return (null, "Une erreur est survenue lors de l'ajout du document : " + ex.Message);
		}
	}

	/// <summary>
	/// Récupère l'url de l'annexe
	/// <summary/>
	/// <param name="identifiantMessage">identifiant du message</param>
	/// <returns><string/></returns>
	public async Task<string?> ObtenirUrlAnnexe(int identifiantMessage, int idAnnexe)
	{
		// An empty annex list for the message gives an empty string before any URL lookup.
		var listeAnnexes = await HttpClient.GetJsonAsync<List<dynamic>>($"api/annexes/{identifiantMessage}/i");

		if (!listeAnnexes.Any())
		{
			return string.Empty;
		}

		// The dynamic items are matched on their identifiant field, and the hashFichier of the
		// match is passed with idAnnexe, which is given twice, to Annexes.GetUrlAnnexe.
		var annexe = listeAnnexes.FirstOrDefault(d => (int)d.identifiant == idAnnexe);
		var url = new Partage.Helpers.Annexes(HttpClient);

		var path = await url.GetUrlAnnexe(idAnnexe, (string)annexe.hashFichier, idAnnexe);
		if (string.IsNullOrEmpty(path))
		{
			return string.Empty;
		}

		return path;
	}

	/// <summary>
	/// Copier le message idMsg
	/// <summary/>
	/// <param name="idMsg">l'identifiant du message à copier</param>
	/// <returns><int/><paramref name="idMsg"/> : identifiant du nouveau message, -1 en cas d'echec</returns>
	public async Task<int> CopierMessage(int idMsg)
	{
		// The copy is a PUT with an empty JSON object as its body; a failed status or a body that
		// deserializes to null both give -1.
		var jsonContent = new StringContent("{}", Encoding.UTF8, "application/json");
		var response = await HttpClient.PutAsync($"api/message/{idMsg}/copier", jsonContent);

		if (!response.IsSuccessStatusCode)
		{
			return -1;
		}

		var jsonResult = JsonConvert.DeserializeObject<CopieMessageReponse>(await response.Content.ReadAsStringAsync());
		if (jsonResult == null)
		{
			return -1;
		}

		return jsonResult.IdentifiantNouveauMessage;
	}

	/// <summary>
	/// envoyé une liste d'identifiant à l'api pour un prépositionné fonctionnalité
	/// </summary>
	/// <param name="idMsg"></param>
	/// <param name="donneesACopier"></param>
	/// <returns></returns>
	public async Task<int> CopierSpecial(int idMsg, List<string> donneesACopier)
	{
		// The list is sent as a JSON array, e.g. ["a","b"], with the message id in the query
		// string; the response body is read as the new integer identifier.
		var jsonIdentifiantContenu = new StringContent(JsonConvert.SerializeObject(donneesACopier), Encoding.UTF8, "application/json");

		var reponse = await HttpClient.PostAsync($"ControleLegalite/CopieSpeciale?idMsg={idMsg}", jsonIdentifiantContenu);

		if (!reponse.IsSuccessStatusCode)
		{
			return -1;
		}

		return JsonConvert.DeserializeObject<int>(await reponse.Content.ReadAsStringAsync());
	}

	public async Task<DocumentActes> Enregistrer(DocumentActes acte)
	{
		// -1 is the failure value of ObtenirNouvelIdentifiant and CopierMessage, so an act with no
		// valid message is not sent.
		if (acte.Identifiant == -1)
		{
			return null;
		}
		var jsonContent = new StringContent(JsonConvert.SerializeObject(acte), Encoding.UTF8, "application/json");
		var reponse = await HttpClient.PostAsync($"Actes/Enregistrer?idMsg={acte.Identifiant}", jsonContent);
		if (!reponse.IsSuccessStatusCode)
		{
			return null;
		}
		var jsonSettings = new JsonSerializerSettings
		{
			DateFormatHandling = DateFormatHandling.MicrosoftDateFormat,
		};

		try
		{
			// A body that is not a RetourApi envelope, or a null envelope, throws here and is
			// caught below, so the caller only sees null.
			var acteRetour = JsonConvert.DeserializeObject<RetourApi<DocumentActes>>(await reponse.Content.ReadAsStringAsync(), jsonSettings);
			if (acteRetour.IsSucces == false)
			{
				Console.WriteLine($"Erreur sauvegarde : {acteRetour.Error}");
				return null;
			}
			var acteRetourPaylodad = acteRetour.Payload;
			// The payload's Identifiant is replaced with the sent one, so the returned act keeps
			// the caller's message id whatever the server put there.
			acteRetourPaylodad.Identifiant = acte.Identifiant;
			return acteRetourPaylodad;
		}
		catch (Exception ex)
		{
			Console.WriteLine("Erreur sauvegarde : {0}", ex);
			return null;
		}
	}

	/// <summary>
	/// Obtenir un nouveau identifiant de message
	/// </summary>
	/// <param name="auth">la classe Authentification contenant les informations de l'utilisateur & organisation</param>
	/// <returns><int/><paramref name="identifiant"/> du nouveau message, doit être supérieur à 0</returns>
	public async Task<int> ObtenirNouvelIdentifiant(Authentification.Modeles.Authentification auth)
	{
		// The organisation of the signed-in user is both sender and recipient, and the sender type
		// comes from the navigation state; the response body is parsed as the new message id.
		var params1 = new { TypeMessage = 98, EmetteurId = auth.Organisation.Identifiant, DestinataireId = auth.Organisation.Identifiant, DestinataireTypeId = 1, TypeExpediteur = auth.Navigation.TypeMessage, ExpediteurId = auth.Utilisateur.Identifiant, ModeNotificationId = string.Empty };
		var jsonContent = new StringContent(JsonConvert.SerializeObject(params1), Encoding.UTF8, "application/json");
		var response = await HttpClient.PostAsync($"api/Message", jsonContent);

		if (!response.IsSuccessStatusCode)
		{
			return -1;
		}
		return JsonConvert.DeserializeObject<int>(await response.Content.ReadAsStringAsync());
	}

	/// <summary>
	/// récupére le numéro d'acte d'un message
	/// </summary>
	/// <param name="idMsg">identifiant du message</param> 
	/// <returns><string></returns>
	public async Task<string> ObtenirNumeroActe(int idMsg)
	{
		var response = await HttpClient.GetAsync($"ControleLegalite/ObtenirNumeroActe?idMsg={idMsg}");
		if (!response.IsSuccessStatusCode)
		{
			return "Erreur";
		}

		var numeroActe = await response.Content.ReadAsStringAsync();
		// The API returns a JSON string, so the surrounding quotes are trimmed: a body of "A12" in
		// quotes gives A12, and a pair of quotes alone gives an empty string and then null, unlike
		// "Erreur" for a failed status.
		numeroActe = numeroActe.Trim('\"');

		if (string.IsNullOrEmpty(numeroActe))
		{
			return null;
		}

		return numeroActe;
	}

	/// <summary>
	/// Supprimer une annexe
	/// </summary>
	/// <param name="annexeId">identifiant de l'annexe à supprimer</param>
	/// <returns><bool/> true en cas de succès</returns>
	public async Task<bool> SupprimerAnnexe(int annexeId)
	{
		var response = await HttpClient.DeleteAsync($"api/Annexe/{annexeId}");
		return response.IsSuccessStatusCode;
	}

	/// <summary>
	/// Supprimer un dossier
	/// </summary>
	/// <param name="identifiant">identifiant du dossier à supprimer</param>
	/// <returns><bool/> true en cas de succès</returns>
	public async Task<bool> SupprimerDossier(int identifiant)
	{
		var response = await HttpClient.DeleteAsync($"api/Message/{identifiant}");
		// Success needs both a 2xx status and a body that parses as an integer; a 200 with an
		// empty body counts as failure.
		return response.IsSuccessStatusCode && int.TryParse(await response.Content.ReadAsStringAsync(), out _);
	}


	/// <summary>
	/// Vérifie l'annexe budgétaire
	/// </summary>
	/// <param name="annexeIdentifiant">identifiant de l'annexe</param>
	/// <returns><ControleDocumentBudgétaire/></returns>
	public async Task<ControleDocumentBudgetaire?> VerifierAnnexeControleBudgetaire(int annexeIdentifiant)
	{
		var response = await HttpClient.GetAsync($"ControleLegalite/ControleDocBudgetaire?idAnnexe={annexeIdentifiant}");

		if (!response.IsSuccessStatusCode)
		{
			return null;
		}


		var resultat = await response.Content.ReadAsStringAsync();
		// An empty body means no check result, so null is returned without deserializing.
		if (string.IsNullOrEmpty(resultat))
		{
			return null;
		}
		return JsonConvert.DeserializeObject<ControleDocumentBudgetaire>(resultat);

	}

	/// <summary>
	/// Vérifie la validité du certificat
	/// </summary>
	/// <param name="certificat">l'identifiant du certificat</param> 
	/// <returns><bool/></returns>
	public async Task<bool> VerifierCertificat(Certificat certificat)
	{
		// The password goes in the JSON body and defaults to an empty string when null, while the
		// serial number and certificate id go in the query string.
		var jsonIdentifiantContenu = new StringContent(JsonConvert.SerializeObject(new { MotDePasse = certificat.MotdePasse ?? string.Empty }), Encoding.UTF8, "application/json");

		var response = await HttpClient.PostAsync($"ControleLegalite/VerifierCertificat?numeroSerie={certificat.NumeroSerie}&idCert={certificat.Identifiant}", jsonIdentifiantContenu);

		if (!response.IsSuccessStatusCode)
		{
			return false;
		}

		var resultat = await response.Content.ReadAsStringAsync();
		if (string.IsNullOrEmpty(resultat))
		{
			return false;
		}
		// Only the text true, in any case, gives true: "True" passes, but a quoted "true" or any
		// other body gives false.
		return resultat.ToLower() == "true" ? true : false;
	}

	/// <summary>
	/// Vérifie si le certificat est requis
	/// </summary>
	/// <param name="idMsg">identifiant du message</param> 
	/// <returns><see cref="List{T}"/></returns>
	public async Task<List<string>> VerifierCertificatRequis(int idMsg)
	{
		var response = await HttpClient.GetAsync($"ControleLegalite/DoitPresenterCertificat?idMsg={idMsg}");

		if (!response.IsSuccessStatusCode)
		{
			return new List<string>();
		}

		var resultat = await response.Content.ReadAsStringAsync();


		// An empty body or the text false, in any case, means no certificate list; otherwise the
		// body is a JSON array of strings, so an empty list means either failure or nothing
		// required.
		if (string.IsNullOrEmpty(resultat) || resultat.ToLower() == "false")
		{
			return new List<string>();
		}

		return JsonConvert.DeserializeObject<List<string>>(resultat);
	}

	internal async Task<bool> ModifierEtat(int identifiant)
	{
		var jsonIdentifiantContenu = new StringContent("{}", Encoding.UTF8, "application/json");

		var response = await HttpClient.PostAsync("ControleLegalite/ModifierEtat?idMsg=" + identifiant, jsonIdentifiantContenu);

		if (!response.IsSuccessStatusCode)
		{
			return false;
		}

		var resultat = await response.Content.ReadAsStringAsync();
		// Only the exact body false counts as a refusal; "False", an empty body or any other text
		// after a 2xx status returns true.
		if (resultat == "false")
		{
			return false;
		}

		return true;
	}

	internal async Task<int?> ObtenirEtat(int identifiant)
	{

		var response = await HttpClient.GetAsync("ControleLegalite/ObtenirEtat?idMsg=" + identifiant);

		if (!response.IsSuccessStatusCode)
		{
			return null;
		}

		var resultat = await response.Content.ReadAsStringAsync();

		// The body must be a bare integer: "3" gives 3, while a quoted "3" or an empty body gives
		// null, the same as a failed status.
		return int.TryParse(resultat, out var val) ? val : null;
	}
}
