/*
 * Client for the server's search endpoints, which load users by nature, circuit models, a user's
 * first and last name, and dossier lists. Some calls go through GetJsonCacheAsync with the session
 * cache held by the instance, while the dossier searches read raw bytes and deserialize them with
 * SpanJson. User lists are fetched once and then filtered locally by right in
 * UtilisateursParDroit. Failures are handled per method: some return empty lists, the name lookup
 * can return null, and the dossier searches throw HttpRequestException on any status other than
 * 200.
 */
using System.Diagnostics;
using System.Net;
using System.Text;
using Module.Core;
using Module.Core.Modeles;
using Module.Parapheur.Modeles;
using Module.Parapheur.Preparer.Modeles;
using Newtonsoft.Json;
using Partage.Composants.Modeles;
using Partage.Helpers.Extensions;
using Partage.Helpers.Modeles;
using SpanJson;

namespace Module.Parapheur.ClientApi
{
	using System;
	using System.Collections.Generic;
	using System.Net.Http;
	using System.Net.Http.Json;
	using System.Threading.Tasks;

	public class Recherche : ClientApiBase
	{
		private readonly CacheSession cacheSession;

		public Recherche(HttpClient httpClient, CacheSession cacheSession) : base(httpClient)
		{
			this.cacheSession = cacheSession;
		}
		#region UtilisateursRecherche

		/// <summary>
		/// Permet de récupérer la liste des utilisateurs possédant l'un des droits en fonction des natures.
		/// </summary>
		/// <param name="natures">les natures</param>
		/// <param name="typeUtilisateur">si <see cref="TypeUtilisateur.Aucun"/> la liste est retournée sans fitrage des permissions</param>
		/// <returns></returns>
		public async Task<List<UtilisateurRecherche>> ChargerUtilisateursParNature(List<int> natures, TypeUtilisateur typeUtilisateur)
		{
			// Each level falls back on its own: a null RetourApi becomes an empty one, and a null
			// Payload becomes an empty list, so the filter always gets a list. Natures are joined
			// with commas, so [3, 7] gives idsNature=3,7.
			var utilisateurRecherches =
				(await HttpClient.GetJsonCacheAsync<RetourApi<List<UtilisateurRecherche>>>($"{nameof(Parapheur)}{nameof(Recherche)}/{nameof(ChargerUtilisateursParNature)}?idsNature=" + String.Join(',', natures), cacheSession) ?? new RetourApi<List<UtilisateurRecherche>>()).Payload ?? new List<UtilisateurRecherche>();
			return UtilisateursParDroit(utilisateurRecherches, typeUtilisateur);
		}

		#endregion

		#region Modeles

		/// <summary>
		/// Permet d'obtenir les modèles en fonction de la nature et de l'utilisateur
		/// </summary>
		/// <param name="identifiantNature"></param>
		/// <param name="identifiantOrganisation"></param>
		/// <returns>Liste de circuits</returns>
		public async Task<List<Modeles.Circuit>> ObtenirModeles(int identifiantNature, long identifiantOrganisation)
		{
			var modeles = new List<Modeles.Circuit>();

			var response = await HttpClient.GetAsync($"{nameof(Parapheur)}{nameof(Recherche)}/{nameof(ObtenirModeles)}?idNature={identifiantNature}&idOrg={identifiantOrganisation}");
			
			// A failed status returns the empty list created above rather than null.
			if (!response.IsSuccessStatusCode)
			{
				return modeles;

			}

			modeles = JsonConvert.DeserializeObject<List<Modeles.Circuit>>(await response.Content.ReadAsStringAsync());
			return modeles;
		}

		#endregion

		public async Task<List<IdLibelle>> ObtenirModelesCircuits(List<int> natures)
		{
			// Here natures go out as a repeated parameter: [3, 7] joins to "3&idsNature=7", so the
			// query reads idsNature=3&idsNature=7.
			var nature = String.Join("&idsNature=", natures);
			var circuits = await HttpClient.GetRetourApiAsync<List<IdLibelle>>($"Parapheur{nameof(Recherche)}/ObtenirModelesCircuits?idsNature={nature}");

			return circuits ?? new List<IdLibelle>();
		}

		#region PrenomNom

		/// <summary>
		/// Permet de récupérer le prénom et le nom d'un utilisateur à partir de son identifiant crypté.
		/// </summary>
		/// <param name="idUtilisateur">identifiant</param>
		/// <returns><see cref="PrenomNom"/></returns>
		public async Task<PrenomNom> ObtenirPrenomNomUtilisateur(long idUtilisateur)
		{
			var contenu = await HttpClient.GetJsonCacheAsync<RetourApi<string>>($"{nameof(Parapheur)}{nameof(Recherche)}/{nameof(ObtenirPrenomNomUtilisateur)}?idUtilisateur={idUtilisateur}", cacheSession) ?? new RetourApi<string>();
			// The payload is itself a JSON string, so it is deserialized a second time into
			// PrenomNom; a missing payload returns null.
			var prenomNom = contenu?.Payload is null ? null : JsonConvert.DeserializeObject<PrenomNom>(contenu.Payload);
			return prenomNom;
		}

		#endregion



		public async Task<List<Modeles.Dossier>> RechercheDossiersRemords()
		{
			var response = await HttpClient.GetAsync($"{nameof(Parapheur)}{nameof(Recherche)}/RechercheDossiersRemords");
			// Only 200 is accepted, not every success status; any other code throws with the
			// server error resource message.
			if (response.StatusCode != HttpStatusCode.OK)
			{
				throw new HttpRequestException(Resources.ErreurServeur);
			}

			// SpanJson reads the UTF-8 bytes directly, with no intermediate string.
			var retourApi = SpanJson.JsonSerializer.Generic.Utf8.Deserialize<RetourApi<List<Modeles.Dossier>>>(await response.Content.ReadAsByteArrayAsync());

			return retourApi.Payload;
		}
		
		
		public async Task<List<Modeles.Dossier>> RechercherDossiers(int etat, Modeles.Recherche? recherche = null)
		{
			// A missing criteria object is replaced by a default one, so the body always carries a
			// recherche value.
			recherche ??= new Modeles.Recherche();

			// The anonymous object is serialized as {"etat": ..., "recherche": ...}, with property
			// names taken from the local variable names.
			var contenu = new StringContent(JsonConvert.SerializeObject(new { etat, recherche }), Encoding.UTF8, "application/json");
			var response = await HttpClient.PostAsync($"{nameof(Parapheur)}{nameof(Recherche)}/RechercherDossiers", contenu);
			if (response.StatusCode != HttpStatusCode.OK)
			{
				throw new HttpRequestException(Resources.ErreurServeur);
			}

			// The stopwatch times only deserialization, and the dossier count and elapsed
			// milliseconds are written to the console.
			var sw = new Stopwatch();
			sw.Start();
			var retourApi = SpanJson.JsonSerializer.Generic.Utf8.Deserialize<RetourApi<List<Modeles.Dossier>>>(await response.Content.ReadAsByteArrayAsync());
			sw.Stop();
			Console.WriteLine($"Deserialisation de {retourApi?.Payload?.Count ?? 0} dossiers en {sw.ElapsedMilliseconds} ms");
			return retourApi.Payload;
		}
		/// <summary>
		/// Redacteur keeps users whose Droits contains "Créer", Viseur keeps those with "Viser",
		/// and Signataire those with "Signer". Any other type, including Aucun, returns the input
		/// list itself unfiltered.
		/// </summary>
		private List<UtilisateurRecherche> UtilisateursParDroit(List<UtilisateurRecherche> utilisateurRecherches,
			TypeUtilisateur typeUtilisateur)
		{
			List<UtilisateurRecherche> resultat;
			switch (typeUtilisateur)
			{
				case TypeUtilisateur.Redacteur:
					resultat = utilisateurRecherches.Where(u => u.Droits.Contains("Créer")).ToList();
					break;
				case TypeUtilisateur.Viseur:
					resultat = utilisateurRecherches.Where(u => u.Droits.Contains("Viser")).ToList();
					break;
				case TypeUtilisateur.Signataire:
					resultat = utilisateurRecherches.Where(u => u.Droits.Contains("Signer")).ToList();
					break;
				default:
					resultat = utilisateurRecherches;
					break;
			}

			return resultat;
		}
	}
}
