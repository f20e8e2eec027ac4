/*
 * Loads service data from the server and memoizes results in the session cache under keys built
 * from each call's arguments. Each method first looks up its key and returns a hit at once. On a
 * miss it calls the server, deserializes with SpanJson or Newtonsoft, stores what it got and
 * returns it. What counts as a hit differs: lists and strings need a non-null value, counts need a
 * positive one.
 */
using Module.Core;
using Module.Core.Modeles;
using Module.Parapheur.Modeles;
using Newtonsoft.Json;
using Partage.Helpers.Extensions;
using Partage.Helpers.Modeles;
using SpanJson;

namespace Module.Parapheur.ClientApi
{
	using System;
	using System.Threading.Tasks;

	public class Services : ClientApiBase
	{
		private readonly CacheSession cacheSession;

		public Services(HttpClient httpClient, CacheSession cacheSession) : base(httpClient)
		{
			this.cacheSession = cacheSession;
		}

		#region ChargerServicesUtilisateurDroitCreer

		public async Task<List<Service>> ChargerServicesUtilisateurDroitCreer(Modeles.Circuit.TypeEtape typeEtape, int identifiantNature, long identifiantOrganisation)
		{
			// Values are concatenated with no separator, so Visa, 12 and 3 give
			// servicesUtilisateursDroitCreerVisa123.
			var cleCache = $"servicesUtilisateursDroitCreer{typeEtape}{identifiantNature}{identifiantOrganisation}";
			var services = cacheSession.Obtenir<List<Service>>(cleCache);
			if (services != null)
				return services;
			// Only the Visa step type sends estAViser=true. Lower-casing turns bool.ToString()'s
			// "True"/"False" into "true"/"false".
			var estViseur = typeEtape == Modeles.Circuit.TypeEtape.Visa;
			var response = await HttpClient.GetAsync($"ParapheurNatures/ChargerServicesUtilisateurDroitCreer?" +
													 $"estAViser={estViseur.ToString().ToLower()}" +
													 $"&natures={identifiantNature}" +
													 $"&idOrg={identifiantOrganisation}" +
													 $"&isV5={true}");

			// The body is deserialized regardless of the status code. A null result becomes an
			// empty list, which is cached and reused by later calls.
			var bytesJson = await response.Content.ReadAsByteArrayAsync();
			services = SpanJson.JsonSerializer.Generic.Utf8.Deserialize<List<Service>>(bytesJson);
			services = services ?? new List<Service>();
			cacheSession.Ajouter(cleCache, services);
			return services;
		}

		#endregion
		#region ChaineDescriptionService


		public async Task<string> ObtenirChaineDescription(int idService, int idNature, int typeEtape)
		{
			var cleCache = $"chaineDescriptionService{idService}{idNature}{typeEtape}";
			var chaine = cacheSession.Obtenir<string>(cleCache);
			// An empty string cached earlier counts as a hit, since only null is a miss.
			if (chaine != null)
				return chaine;
			var response = await HttpClient.GetAsync($"Parapheur{nameof(Services)}/{nameof(this.ObtenirChaineDescription)}?" +
													 $"{nameof(typeEtape)}={typeEtape}" +
													 $"&{nameof(idService)}={idService}" +
													 $"&{nameof(idNature)}={idNature}");
			// A failed status returns an empty string without caching, so the next call asks the
			// server again.
			if (!response.IsSuccessStatusCode)
			{
				return String.Empty;
			}

			var retour = JsonConvert.DeserializeObject<RetourApi<string>>(await response.Content.ReadAsStringAsync());
			// A null RetourApi is cached as an empty string.
			chaine = retour != null ? retour.Payload : String.Empty;
			cacheSession.Ajouter(cleCache, chaine);
			return chaine;
		}

		public async Task<int> ObtenirNombreUtilisateurs(int idService, int idNature, int typeEtape)
		{
			var cleCache = $"nombreUtilisateursServices{idService}{idNature}{typeEtape}";
			var nb = cacheSession.Obtenir<int>(cleCache);
			// Only a positive cached count is a hit, so a cached 0 or -1 leads to another request.
			if (nb > 0)
				return nb;
			var response = await HttpClient.GetAsync($"Parapheur{nameof(Services)}/{nameof(ObtenirNombreUtilisateurs)}?" +
													 $"{nameof(typeEtape)}={typeEtape}" +
													 $"&{nameof(idService)}={idService}" +
													 $"&{nameof(idNature)}={idNature}");
			if (!response.IsSuccessStatusCode)
			{
				// -1 marks a failed request and is returned without caching.
				return -1;
			}

			var retour = JsonConvert.DeserializeObject<RetourApi<int>>(await response.Content.ReadAsStringAsync());
			// A null RetourApi gives -1. That value is cached, but because it is not positive it
			// is never served from the cache.
			nb = retour?.Payload ?? -1;
			cacheSession.Ajouter(cleCache, nb);
			return nb;
		}

		#endregion
		#region Services

		public async Task<List<Service>> ObtenirServices()
		{
			// The key has no arguments, so one list serves the whole session.
			var cleCache = $"services";
			var services = cacheSession.Obtenir<List<Service>>(cleCache);
			if (services != null)
				return services;
			var response = await HttpClient.GetAsync("Parapheur" + nameof(Services) + "/" + nameof(this.ObtenirServices));
			var retour = JsonConvert.DeserializeObject<RetourApi<List<Service>>>(await response.Content.ReadAsStringAsync());
			// A null RetourApi is stored as an empty list. A null Payload is stored as null, which
			// later reads treat as a miss.
			services = retour != null ? retour.Payload : new List<Service>();
			cacheSession.Ajouter(cleCache, services);
			return services;
		}
		public async Task<List<ServiceFonction>> ObtenirServicesFonctions(long identifiantOrganisation)
		{
			var cleCache = $"servicesFonctions{identifiantOrganisation}";
			var services = cacheSession.Obtenir<List<ServiceFonction>>(cleCache);
			if (services != null)
				return services;
			// This route sits under api/ rather than a Parapheur controller, and the status is not
			// checked before the bytes are read.
			var response = await HttpClient.GetAsync($"api/servicesfonction/{identifiantOrganisation}");
			var bytesJson = await response.Content.ReadAsByteArrayAsync();
			services = SpanJson.JsonSerializer.Generic.Utf8.Deserialize<List<Partage.Helpers.Modeles.ServiceFonction>>(bytesJson) ?? new List<ServiceFonction>();
			cacheSession.Ajouter(cleCache, services);
			return services;
		}


		#endregion
	}
}
