/*
 * Static helpers that the parapheur screens use to show, download, replace and delete a folder's
 * main document and its annexes, and to open MudBlazor dialogs about them. Each transfer builds a
 * ClientApi wrapper for that call from the HttpClient and IJSRuntime it is given. The information
 * and edit dialogs share one DialogOptions instance and hand results back through the dialog
 * result. ContientSignature detects signed content from the file name and its bytes, and the
 * EstModifiable methods decide editability from the parapheur configuration. Deleting asks for
 * confirmation before any API call, and replacing the main document regenerates the preview only
 * after the server accepts it.
 */
using MudBlazor;
using System.Xml;
using System.Net.Http.Json;
using Partage.Composants;
using Module.Parapheur.Modeles;
using Module.Parapheur.Composants.Dossier;
using Partage.Composants.Helpers;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using System.Text.RegularExpressions;

namespace Module.Parapheur.Helpers;

internal static class Fichiers
{
	/// <summary>
	/// A new list is built on each access, so a caller that changes it does not affect other
	/// callers.
	/// </summary>
	public static List<string> ExtensionsConvertiblePdf => new() { ".doc", ".docx", ".xls", ".xlsx", ".odt", ".rtf", ".ods", ".pdf" };

	public static Task Afficher(Fichier fichier, HttpClient httpClient, IJSRuntime jsRuntime, IConfiguration configuration)
	{
		var fichierClientApi = new ClientApi.Fichier(httpClient, jsRuntime);
		return fichierClientApi.Afficher(fichier, configuration);
	}

	/// <summary>
	/// Checks run in order: a .p7s name gives true, a listed binary or office extension gives false
	/// without reading the bytes, then a PEM PKCS7 header in the text gives true. Failing those,
	/// the content is parsed as XML. For example, "acte.xml" holding a ds:Signature element gives
	/// true.
	/// </summary>
	public static bool ContientSignature(string nomFichier, byte[] contenu)
	{
		try
		{
			if (nomFichier.ToLower().EndsWith(".p7s"))
				return true;
			else if (new List<string>() { ".pdf", ".zip", ".doc", ".docx", ".xls", ".xlsx" }.Contains(Path.GetExtension(nomFichier.ToLower())))
				return false;

			// The bytes are decoded once, so the PEM marker test and the XML parse work on the
			// same string.
			string contenuEnString = System.Text.Encoding.Default.GetString(contenu);
			if (contenuEnString.Contains("-----BEGIN PKCS7-----"))
				return true;

			XmlDocument xmlDocument = new XmlDocument();
			// Content that is not well-formed XML, such as plain text, throws here, and the catch
			// turns that into false.
			xmlDocument.LoadXml(contenuEnString);
			XmlNamespaceManager namespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
			namespaceManager.AddNamespace("ds", "http://www.w3.org/2000/09/xmldsig#");
			namespaceManager.AddNamespace("n", "http://www.minefi.gouv.fr/cp/helios/pes_v2/Rev0/aller");
			// The "//" path searches the whole document, so a Signature element at any depth in
			// the XML-DSig namespace counts.
			var signature = xmlDocument.SelectSingleNode("//ds:Signature", namespaceManager);
			return signature != null;
		}
		catch (Exception ex)
		{
			Console.WriteLine("Impossible de vérifier le fichier \"" + nomFichier + "\"");
			Console.WriteLine(ex.ToString());
		}
		// Reached only when a check above threw.
		return false;
	}

	public static async Task<bool> DemanderValidation(string titre, string question, IDialogService dialogService)
	{
		var parameters = new DialogParameters();
		parameters.Add("ContentText", question);

		var dialog = dialogService.Show<ConfirmationDialog>(titre, parameters);
		var dialogResult = await dialog.Result;

		// Any close other than a cancel counts as approval.
		return !dialogResult.Canceled;
	}

	public static bool EstModifiable(bool estPrincipal, Modeles.Parapheur parapheur)
	{
		// The main document follows DocumentModifiable, while annexes follow
		// AutoriserModificationAnnexes.
		return estPrincipal ? parapheur.Configuration.DocumentModifiable : parapheur.Configuration.AutoriserModificationAnnexes;
	}

	public static bool EstModifiableWebsocket(Fichier fichier, Modeles.Parapheur parapheur)
	{
		var extensionsConvertiblesUnoconv = new List<string>() { ".doc", ".docx", ".xls", ".xlsx", ".odt", ".rtf", ".ods", ".json" };
		// The extension is lower-cased first, so "rapport.DOCX" passes. ".pdf" is not in the list,
		// so PDFs always give false here.
		if (!extensionsConvertiblesUnoconv.Contains(Path.GetExtension(fichier.Libelle).ToLower()))
			return false;

		return EstModifiable(fichier.EstPrincipal, parapheur);
	}

	/// <summary>
	/// Clicking the backdrop does not close these dialogs, so they close only through their own
	/// actions.
	/// </summary>
	private static readonly DialogOptions DialogOptions = new()
	{
		MaxWidth = MaxWidth.ExtraExtraLarge,
		FullWidth = true,
		BackdropClick = false
	};

	public static void OuvrirDialogInformations(int idDossier, Fichier fichier, IDialogService dialogService)
	{
		var parameters = new DialogParameters();
		parameters.Add("FichierSelectionne", fichier);
		// The folder id is passed under the name "IdentifiantMessage".
		parameters.Add("IdentifiantMessage", idDossier);

		var title = Resources.DialogInformationDocumentTitre + " " + fichier.Libelle;
		dialogService.Show<DialogInformationDocument>(title, parameters, DialogOptions);
	}

	public static Task OuvrirDialogModification(Modeles.Parapheur parapheur, Fichier fichier, bool estAnnexe, IDialogService dialogService)
	{
		var parameters = new DialogParameters();
		parameters.Add("Parapheur", parapheur);
		parameters.Add("FichierSelectionne", fichier);
		parameters.Add("EstAnnexe", estAnnexe);

		var title = string.Format(Resources.ModificationFichier, fichier.Libelle);
		var dialog = dialogService.Show<DialogModificationDocument>(title, parameters, DialogOptions);
		// The caller awaits this task to learn when the dialog has closed.
		return dialog.Result;
	}

	public static async Task<List<Fichier>?> OuvrirDialogModificationFormulaire(Modeles.Parapheur parapheur, Fichier fichier, string tokenFormulaire, IDialogService dialogService)
	{
		var parameters = new DialogParameters();
		parameters.Add("IdMessage", parapheur.Identifiant);
		parameters.Add("TokenFormulaire", tokenFormulaire);

		var title = string.Format(Resources.ModificationFichier, fichier.Libelle);
		var dialog = dialogService.Show<DialogModificationFormulaire>(title, parameters, DialogOptions);
		var dialogResult = await dialog.Result;
		// A cancel gives null; otherwise the dialog's Data is cast to the updated file list.
		return dialogResult.Canceled ? null : (List<Fichier>)dialogResult.Data;
	}

	public static string RemoveIllegalFileNameChars(string input, string replacement = "")
	{
		var regexSearch = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
		// Invalid file-name and path characters are escaped inside one character class, so "a/b"
		// becomes "ab" with the default replacement.
		var regex = new Regex($"[{Regex.Escape(regexSearch)}]");
		return regex.Replace(input, replacement);
	}

	public static async Task<bool> RemplacerDocumentPrincipal(InputFileChangeEventArgs e, Modeles.Parapheur parapheur, HttpClient httpClient, ISnackbar snackbar)
	{
		try
		{
			var file = e.File;

			// Vérification du nom du fichier
			if (parapheur.Annexes.Any(a => a.Libelle == file.Name))
			{
				snackbar.Add(Resources.PreparerErreurUploadDocument, Severity.Warning);
				return false;
			}

			// Vérification de la taille du fichier
			if (file.Size <= 0)
			{
				snackbar.Add(string.Format(Resources.ErreurRemplacementDocument, file.Name), Severity.Error);
				return false;
			}

			await using var stream = new MemoryStream();

			// Passing int.MaxValue lifts the default size limit of OpenReadStream, and the whole
			// upload is buffered in memory.
			await file.OpenReadStream(int.MaxValue).CopyToAsync(stream);
			var documentBase64 = stream.ToArray();

			var documentTransfert = new Fichier
			{
				Libelle = file.Name,
				Taille = file.Size,
				Contenu = documentBase64
			};

			// Remplacer le document principal
			var annexeClientApi = new ClientApi.Annexe(httpClient);
			var result = await annexeClientApi.RemplacerDocumentPrincipal(parapheur, documentTransfert);

			// When the server refuses, the method returns false without a snackbar message of its
			// own.
			if (result == true)
			{
				await new ClientApi.Dossier(httpClient, snackbar).RegenererApercu(parapheur.Identifiant);
				snackbar.Add(Resources.DocumentPrincipalModifie, Severity.Success);
			}

			return result;
		}
		catch (Exception ex)
		{
			Console.WriteLine(ex.Message);
			// The exception is rethrown so the caller still sees the failure after it is logged.
			throw;
		}
	}

	public static Task<bool> SupprimerAnnexe(Modeles.Parapheur parapheur, int idAnnexe, HttpClient httpClient, IDialogService dialogService, ISnackbar snackbar, ResourcesHelper resourcesHelper)
	{
		// With one id in the list, the singular confirmation and success messages are chosen.
		return SupprimerAnnexes(parapheur, new List<int> { idAnnexe }, httpClient, dialogService, snackbar, resourcesHelper);
	}

	public static async Task<bool> SupprimerAnnexes(Modeles.Parapheur parapheur, List<int> idAnnexes, HttpClient httpClient, IDialogService dialogService, ISnackbar snackbar, ResourcesHelper resourcesHelper)
	{
		// Two or more ids select the plural texts, and one id selects the singular texts.
		var msg = idAnnexes.Count > 1 ? Resources.ConfirmationSuppressionsDocuments : Resources.ConfirmationSuppressionDocument;
		// If the user cancels, the method returns false and no API call is made.
		if (!await DemanderValidation(Resources.Suppression, resourcesHelper.AdapterEtesVousSur(msg), dialogService)) return false;

		var annexeClientApi = new ClientApi.Annexe(httpClient);
		if (!await annexeClientApi.ModifierAnnexes(parapheur, idAnnexes))
		{
			snackbar.Add(Resources.ErreurSuppressionAnnexes, Severity.Error);
			return false;
		}

		msg = idAnnexes.Count > 1 ? Resources.AnnexesSupprimees : Resources.AnnexesSupprimee;
		snackbar.Add(msg, Severity.Success);

		return true;
	}

	public static Task Telecharger(Fichier fichier, HttpClient httpClient, IJSRuntime jsRuntime, IConfiguration configuration)
	{
		var fichierClientApi = new ClientApi.Fichier(httpClient, jsRuntime);
		return fichierClientApi.Telecharger(fichier, configuration);
	}

	public static Task Telecharger(string url, string nomFichier, HttpClient httpClient, IJSRuntime jsRuntime)
	{
		var fichierClientApi = new ClientApi.Fichier(httpClient, jsRuntime);
		return fichierClientApi.Telecharger(url, nomFichier);
	}

	public static Task TelechargerDocumentPrincipalAvecQrCode(int idDossier, Fichier fichier, HttpClient httpClient, IJSRuntime jsRuntime)
	{
		var urlExportQrcode = $"ParapheurDossiers/ObtenirDocumentPrincipalAvecQRCode?idMsg={idDossier}";
		// When the file has an IdentifiantPdf, its extension is swapped for ".pdf", so
		// "contrat.docx" is saved as "contrat.pdf".
		var nomDocument = fichier.IdentifiantPdf != null ? fichier.Libelle.Replace(Path.GetExtension(fichier.Libelle), ".pdf") : fichier.Libelle;
		return Telecharger(urlExportQrcode, nomDocument, httpClient, jsRuntime);
	}
}
