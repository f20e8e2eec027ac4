using System.Text;
using Module.Core;
using Module.Core.Modeles;
using Module.Parapheur.Modeles;
using Module.Parapheur.Preparer.Modeles;
using Newtonsoft.Json;
using Partage.Helpers.Extensions;

namespace Module.Parapheur.ClientApi;
using System.Collections.Generic;
using System.Threading.Tasks;

/// <summary>
/// Client for preparing dossiers; list reads are cached in the session cache.
/// </summary>
public class Preparer : ClientApiBase
{
    private readonly CacheSession cacheSession;

    public Preparer(HttpClient httpClient, CacheSession cacheSession) : base(httpClient)
    {
        this.cacheSession = cacheSession;
    }

	#region ConvertirAnnexePdf

	/// <summary>
	/// Permet de convertir un annexe en PDF coté serveur
	/// </summary>
	/// <returns></returns>
	public async Task<bool> ConvertirAnnexePdf(int identifiantAnnexe)
	{
		var contenu = await (await HttpClient.GetAsync($"{nameof(Parapheur)}{nameof(Dossier)}s/ConvertirAnnexePdf?idAnnexe={identifiantAnnexe}")).Content.ReadAsStringAsync();
		// Anything other than "false", including an empty body or an error page, counts as
		// success. Transmettre below is stricter.
		return contenu.ToLower().Trim() != "false";
	}

	#endregion

	#region Enregistrer et EnvoyerContacts

	/// <summary>
	/// Permet d'enregistrer un parapheur
	/// </summary>
	/// <param name="parapheur"></param>
	/// <returns></returns>
	public async Task<RetourApi<object>> Enregistrer(Modeles.Parapheur parapheur)
	{
		var contenu = new StringContent(JsonConvert.SerializeObject(parapheur), Encoding.UTF8, "application/json");
		var response = await HttpClient.PostAsync($"{nameof(Parapheur)}{nameof(Preparer)}/Enregistrer", contenu);

		if (!response.IsSuccessStatusCode)
		{
			// The HTTP status code is written into the error message.
			return new RetourApi<object>(false, String.Format(Resources.ErreurEnregistrement, response.StatusCode));
		}

		var retour = JsonConvert.DeserializeObject<RetourApi<object>>(await response.Content.ReadAsStringAsync());
		
		// A server-reported error is wrapped in the same message format as a transport failure.
		if (retour is { Error: true })
			retour.Message = String.Format(Resources.ErreurEnregistrement, retour.Message);
		
		return retour;
	}

	/// <summary>
	/// Permet d'envoyer les modifications effectuées sur des contacts pendant la préparation d'un dossier
	/// </summary>
	/// <param name="contact"></param>
	/// <returns></returns>
	public async Task<bool> EnvoyerContact(Contact contact)
	{
		var contenu = new StringContent(JsonConvert.SerializeObject(contact), Encoding.UTF8, "application/json");
		var response = await HttpClient.PostAsync($"{nameof(Parapheur)}{nameof(Preparer)}/EnvoyerContact", contenu);
		if (!response.IsSuccessStatusCode)
		{
			return false;
		}

		// The body must be a bare JSON boolean.
		var retour = JsonConvert.DeserializeObject<bool>(await response.Content.ReadAsStringAsync());
		return retour;
	}

	#endregion

	#region Listes

	/// <summary>
	/// Permet de récupérer les natures d'un utilisateur en fonction de ses permissions
	/// </summary>
	/// <param name="idUtilisateur"></param>
	/// <param name="idOrganisation"></param>
	/// <returns>Natures</returns>
	public async Task<List<Nature>> ObtenirListeNatures(long idUtilisateur, long idOrganisation)
	{
		var natures =
			await HttpClient.GetJsonCacheAsync<List<Nature>>($"{nameof(Parapheur)}{nameof(Preparer)}/ObtenirListeNatures?idOrg={idOrganisation}&idReferent={idUtilisateur}", cacheSession) ?? new List<Nature>();
		return ObtenirListeNatures(natures);
	}
	
	public async Task<List<Nature>> ObtenirListeNatures(long idOrganisation, bool chargerOptionNature = true, bool chargerMotCles = true, bool chargerMotifsRefus = true)
	{
		// Booleans are interpolated as True/False, for example chargerMotCles=True.
		var parametres = $"idOrg={idOrganisation}&chargerOptionNature={chargerOptionNature}&chargerMotCles={chargerMotCles}&chargerMotifsRefus={chargerMotifsRefus}";
		var natures =
			await HttpClient.GetJsonCacheAsync<List<Nature>>($"ParapheurNatures/ObtenirNatures?{parametres}", cacheSession) ?? new List<Nature>();
		return ObtenirListeNatures(natures);
	}

	/// <summary>
	/// Permet de récupérer les natures où l'utilisateur possède les droits de création
	/// </summary>
	/// <param name="idUtilisateur"></param>
	/// <param name="idOrganisation"></param>
	/// <returns>Natures</returns>
	public async Task<List<Nature>> ObtenirListeNaturesDroitCreation(long idUtilisateur, long idOrganisation)
	{
		var natures =
			await HttpClient.GetJsonCacheAsync<List<Nature>>($"ParapheurNatures/ObtenirNaturesDroitCreation?idOrg={idOrganisation}&idUtilisateur={idUtilisateur}", cacheSession) ?? new List<Nature>();
		return ObtenirListeNatures(natures);
	}

	/// <summary>
	/// Permet de deserialiser les natures.
	/// </summary>
	/// <param name="natures"></param>
	/// <returns></returns>
	private List<Nature> ObtenirListeNatures(List<Nature> natures)
	{
		// The JSON round trip creates new Nature instances, so changes made by callers do not
		// reach the list passed in.
		return JsonConvert.DeserializeObject<List<Nature>>(JsonConvert.SerializeObject(natures));
	}

	/// <summary>
	/// Permet de récupérer les services d'un utilisateur
	/// </summary>
	/// <param name="idUtilisateur"></param>
	/// <param name="idOrganisation"></param>
	/// <returns>Services</returns>
	public async Task<List<Modeles.Service>?> ObtenirListeServices(long idUtilisateur, long idOrganisation)
	{
		var services =
			await HttpClient.GetJsonCacheAsync<List<Modeles.Service>?>($"Parapheur{nameof(Preparer)}/ObtenirListeServices?idUtilisateur={idUtilisateur}&idOrg={idOrganisation}", cacheSession) ?? new List<Modeles.Service>();
		return services;
	}

	#endregion

	#region Modeles

	/// <summary>
	/// Permet de récupérer les modèles de circuits d'un utilisateur en fonction du service et de la nature
	/// </summary>
	/// <param name="identifiantService"></param>
	/// <param name="identifiantNature"></param>
	/// <param name="identifiantOrganisation"></param>
	/// <returns>Liste de Circuits</returns>
	public async Task<List<Modeles.Circuit>> ObtenirModeles(long identifiantService, int identifiantNature, long identifiantOrganisation)
	{
		var listeModele =
			await HttpClient.GetJsonCacheAsync<List<Modeles.Circuit>>($"{nameof(Parapheur)}{nameof(Preparer)}/ObtenirListeModeles?idService={identifiantService}&idNature={identifiantNature}&idOrg={identifiantOrganisation}", cacheSession) ?? new List<Modeles.Circuit>();
		if (listeModele.Any())
		{
			// Relabels the entry with identifier -1. First throws when a non-empty list has no
			// such entry.
			listeModele.First(m => m.Identifiant == -1).Libelle = Resources.LibelleModelePersonalise;
		}
		return listeModele;
	}

	#endregion

	#region FormulairesxIparapheur
    
	/// <summary>
	/// Permet de voir si l'utilisateur possède un token xIparapheur pour les formulaires
	/// </summary>
	/// <returns>bool</returns>
	public async Task<bool> PossedeFormulaire()
	{
		var reponse = await HttpClient.GetJsonAsync<RetourApi<bool?>>($"{nameof(Parapheur)}{nameof(Preparer)}/PossedeiXFormulaire");
		// Only the Error flag is read; the boolean payload is ignored.
		return !reponse.Error;
	}

	#endregion
    
	#region RecupererAnnexesFormulairesUtilisateur
    
	/// <summary>
	/// Permet de récupérer les annexes ajoutées aux formulaires par un utilisateur
	/// </summary>
	/// <param name="identifiantDossier"></param>
	/// <returns>Liste de fichiers</returns>
	public async Task<List<Modeles.Fichier>> RecupererAnnexesFormulairesUtilisateur(int identifiantDossier)
	{
		var listeFichiers = await HttpClient.GetJsonAsync<RetourApi<List<Modeles.Fichier>>>($"{nameof(Parapheur)}{nameof(Preparer)}/ObtenirAnnexesFormulairesUtilisateur?identifiantMessage={identifiantDossier}");
		// Returns the payload as sent, which can be null.
		return listeFichiers.Payload;
	}
	#endregion
    
	#region RecupererLesModelesDeFormulaire
    
	/// <summary>
	/// Permet de récupérer les modèles de formulaire xIparapheur
	/// </summary>
	/// <returns>Liste de ModeleFormulaire</returns>
	public async Task<List<ModeleFormulaire>> RecupererLesModelesDeFormulaire()
	{
		// Form templates with a null or empty Token are dropped.
		return (await HttpClient.GetJsonAsync<RetourApi<List<ModeleFormulaire>>>("Formulaire/RecupererLesFormulaires")).Payload
			.Where(f => !String.IsNullOrEmpty(f.Token)).ToList();
	}
    
	#endregion
	#region Transmettre

	/// <summary>
	/// Permet de transmettre un dossier en cours de préparation
	/// </summary>
	/// <param name="identifiantDossier"></param>
	/// <returns></returns>
	public async Task<bool> Transmettre(int identifiantDossier)
	{
		var contenu = await (await HttpClient.GetAsync($"{nameof(Parapheur)}{nameof(Dossier)}s/TraitementNouveau{nameof(Dossier)}?idMsg={identifiantDossier}")).Content.ReadAsStringAsync();
		// Only a body of "true" (case and surrounding spaces ignored) counts as success.
		return contenu.ToLower().Trim() == "true";
	}

	#endregion

	#region Acteurs externes

	public async Task<bool> SupprimerActeurExterneFavori(EtapeActeurExterne acteurExterne)
	{
		// The cached favourites list is dropped before the change, so the next
		// ObtenirActeursExternesFavoris fetches fresh data.
		HttpClient.SupprimerCacheUrlSession($"ParapheurPreparer/ObtenirListeActeursExternesFavoris", cacheSession);
		var retour = await HttpClient.PostJsonAsync<RetourApi<bool>>("ParapheurPreparer/SupprimerActeurExterneFavori", acteurExterne);
		// A missing response counts as failure.
		return retour != null && retour.Payload;
	}
	public async Task<bool> AjouterActeurExterneFavori(EtapeActeurExterne acteurExterne)
	{
		HttpClient.SupprimerCacheUrlSession($"ParapheurPreparer/ObtenirListeActeursExternesFavoris", cacheSession);
		var retour = await HttpClient.PostJsonAsync<RetourApi<bool>>("ParapheurPreparer/AjouterActeurExterneFavori", acteurExterne);
		return retour != null && retour.Payload;
	}
	public async Task<List<EtapeActeurExterne>> ObtenirActeursExternesFavoris()
	{
		// A missing response or payload gives an empty list rather than null.
		var retour = await HttpClient.GetJsonCacheAsync<RetourApi<List<EtapeActeurExterne>>>("ParapheurPreparer/ObtenirListeActeursExternesFavoris", cacheSession);
		if (retour?.Payload != null)
			return retour.Payload;
		return new List<EtapeActeurExterne>();
	}

	#endregion
}
