using Module.Core;
using Module.Core.Modeles;
using Module.Parapheur.Modeles;
using static Module.Parapheur.Modeles.Circuit;
using Partage.Helpers.Extensions;
using Partage.Helpers.Modeles;
using System.Net.Http.Json;

namespace Module.Parapheur.ClientApi
{
    public class Utilisateurs(HttpClient httpClient, CacheSession cacheSession) : ClientApiBase(httpClient)
    {
        private readonly CacheSession cacheSession = cacheSession;

        public async Task<List<Utilisateur>> ChargerUtilisateursDroitCreer(long idOrganisation, TypeEtape typeEtape, int idNature)
        {
            string avise = typeEtape == TypeEtape.Visa ? "true" : "false";
            string natures = string.Join(",", new List<int> { idNature });

            string apiParams = $"ParapheurNatures/ChargerUtilisateursDroitCreer?idOrg={idOrganisation}&estAViser={avise}&natures={natures}&obtenirChaineDescription=true";
            return await HttpClient.GetJsonCacheAsync<List<Utilisateur>>(apiParams, cacheSession) ?? [];
        }

        public async Task<List<Utilisateur>> ChargerUtilisateursOrganisation(int idOrganisation) => await HttpClient.GetJsonCacheAsync<List<Utilisateur>>($"ParapheurPreparer/ObtenirListeUtilisateursOrganisation?idOrganisation={idOrganisation}", cacheSession) ?? [];

        public async Task MettreEnCacheUtilisateursDroitsCreer(long idOrganisation, TypeEtape typeEtape, int idNature)
        {
            await ChargerUtilisateursDroitCreer(idOrganisation, typeEtape, idNature);
        }

        public async Task<List<Utilisateur>> ObtenirListeUtilisateursPartageDroitSurNature(long idOrganisation, long idUtilisateur) => await HttpClient.GetJsonCacheAsync<List<Utilisateur>>($"ParapheurPreparer/ObtenirListeUtilisateursPartageDroitSurNature?idOrg={idOrganisation}&idUtilisateur={idUtilisateur}", cacheSession) ?? [];

        public async Task<List<Utilisateur>> ObtenirUtilisateursDroitDelegation(long idOrganisation, long idUtilisateur, bool permanente)
        {
            var param = $"Parapheur/ObtenirUtilisateursDroitDelegation?idUtilisateurDelegant={idUtilisateur}&assistant=false&estAdministrateurFonctionnel=false&idOrg={idOrganisation}&idUtilisateurSession={idUtilisateur}&temporaire={(!permanente).ToString().ToLower()}&limit=999999";
            return ((await HttpClient.GetJsonCacheAsync<List<dynamic>>(param, cacheSession)) ?? [])
                .Select(item => new Utilisateur
                {
                    Identifiant = item.identifiant,
                    Email = item.email,
                    Nom = item.nom,
                    Prenom = item.prenom
                }).ToList().OrderBy(u => u.Nom).ToList();
        }

        public async Task<bool> ObtenirDroitsUtilisateur(int idOrg, int idUtilisateur)
        {
            var reponse = await HttpClient.GetAsync($"Parapheur/PossedeDroits?idOrg={idOrg}&idUtilisateur={idUtilisateur}");
            if (!reponse.IsSuccessStatusCode) { return false; }
            var contenu = await reponse.Content.ReadAsStringAsync();
            var retour = Newtonsoft.Json.JsonConvert.DeserializeObject<RetourApi<bool>>(contenu);
            if (retour is not null and { Error: true })
            {
                Console.WriteLine(retour.Message);
            }
            return retour?.Payload ?? false;
        }

    }
}
