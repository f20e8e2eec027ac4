/*
 * Fetches function data for the parapheur from the server over the shared HttpClient and keeps
 * each result in the injected session cache. Every method follows the same order: build a key from
 * its arguments, return the cached value on a hit, otherwise call the endpoint, deserialize, store
 * and return. In the methods that check the HTTP status, a failure result is returned without
 * being stored, so a later call asks the server again.
 */
using CsvHelper;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Module.Core.Modeles;
using Module.Parapheur.Modeles;
using static Module.Parapheur.Modeles.Circuit;
using Newtonsoft.Json;
using Partage.Helpers.Extensions;
using Syncfusion.Blazor.Spinner;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Web;
using Module.Core;
using MudBlazor;
using SpanJson;
using System;
using Partage.Composants;
using Microsoft.AspNetCore.Components.Forms;
using File = System.IO.File;
using Microsoft.JSInterop;

namespace Module.Parapheur.ClientApi
{
    /// <summary>Api permettant de récupérer les différentes informations liées aux fonctions</summary>
    public class Fonction(HttpClient httpClient, CacheSession cacheSession) : ClientApiBase(httpClient)
    {
        /// <summary>
        /// Obtenir les utilisateurs de la fonction et retourner la chaîne de caractère "{Fonction} - {Utilisateur}"
        /// </summary>
        public async Task<String> ObtenirChaineDescription(int idFonction, int idNature, int typeEtape)
        {
            // The key covers all three arguments, since the description depends on the function,
            // the nature and the step type.
            var cleCache = $"chaineDescriptionFonction{idFonction}{idNature}{typeEtape}";
            var chaineDescription = cacheSession.Obtenir<String>(cleCache);

            // A null from the cache means a miss; an empty string stored earlier counts as a hit
            // and is returned as is.
            if (chaineDescription != null)
            {
                return chaineDescription;
            }

            var reponse = await HttpClient.GetAsync($"ParapheurFonctions/ObtenirChaineDescription?typeEtape={typeEtape}&idFonction={idFonction}&idNature={idNature}");

            // On failure an empty string is returned and nothing is cached, so the next call
            // retries the request.
            if (!reponse.IsSuccessStatusCode)
            {
                return String.Empty;
            }

            var resultat = JsonConvert.DeserializeObject<RetourApi<String>>(await reponse.Content.ReadAsStringAsync());

            // A missing body or payload is stored as an empty string, so later calls get it from
            // the cache instead of asking the server again.
            chaineDescription = resultat?.Payload ?? String.Empty;
            cacheSession.Ajouter(cleCache, chaineDescription);
            return chaineDescription;
        }

        /// <summary>
        /// Obtenir le nombre d'utilisateurs en fonction
        /// </summary>
        public async Task<int> ObtenirNombreUtilisateurs(int idFonction, int idNature, int typeEtape)
        {
            var cleCache = $"nombreUtilisateursFonction{idFonction}{idNature}{typeEtape}";
            var nombreUtilisateurs = cacheSession.Obtenir<int>(cleCache);

            // Only a positive count counts as a hit, so a stored 0 or -1 is fetched again on every
            // call.
            if (nombreUtilisateurs > 0)
            {
                return nombreUtilisateurs;
            }

            var reponse = await HttpClient.GetAsync($"ParapheurFonctions/ObtenirNombreUtilisateurs?typeEtape={typeEtape}&idFonction={idFonction}&idNature={idNature}");

            if (!reponse.IsSuccessStatusCode)
            {
                // -1 marks a failed request and stays distinct from a real count of 0.
                return -1;
            }

            var resultat = JsonConvert.DeserializeObject<RetourApi<int>>(await reponse.Content.ReadAsStringAsync());

            // -1 also stands for an unreadable body; it is cached but is never served from the
            // cache because it is not positive.
            nombreUtilisateurs = resultat?.Payload ?? -1;
            cacheSession.Ajouter(cleCache, nombreUtilisateurs);
            return nombreUtilisateurs;
        }

        /// <summary>
        /// Chargerles fonctions d'une organisation notamment utilisé dans l'IHM de produire. (contrairement à "ObtenirFonctionsDetailleesOrganisation" qui n'affiche que les fonctions compatibles avec la nature + typeEtape)
        /// </summary>
        public async Task<List<Modeles.Fonction>> ObtenirFonctionsOrganisation(long identifiantOrganisation)
        {
            var cleCache = $"fonctionsOrganisation{identifiantOrganisation}";

            var fonctions = cacheSession.Obtenir<List<Modeles.Fonction>>(cleCache);
            if (fonctions is not null)
            {
                return fonctions;
            }

            // The body is read as raw bytes and deserialized with SpanJson straight into the list,
            // without the RetourApi wrapper the other endpoints use; a null result becomes an
            // empty list, which is cached like any other.
            var reponseParapheur = await HttpClient.GetAsync($"ParapheurPreparer/ObtenirListeFonctionsOrganisation?idOrganisation={identifiantOrganisation}");
            fonctions = SpanJson.JsonSerializer.Generic.Utf8.Deserialize<List<Modeles.Fonction>>(await reponseParapheur.Content.ReadAsByteArrayAsync()) ?? [];

            cacheSession.Ajouter(cleCache, fonctions);
            return fonctions;
        }

        /// <summary>
        /// Obtenir la fonction associée avec la structure d'entête associé
        /// </summary>
        public async Task<List<Modeles.Fonction>> ObtenirFonctionsDetailleesOrganisation(long identifiantOrganisation, int identifiantNature, TypeEtape typeEtape, bool afficherFonctionsSansUtilisateurs = false)
        {
            // The flag is part of the key because filtering happens after the request, so the
            // filtered and unfiltered lists built from the same server response are cached
            // separately.
            var cleCache = $"fonctionsOrganisation{identifiantOrganisation}_{identifiantNature}_{typeEtape}_{afficherFonctionsSansUtilisateurs}";

            var fonctions = cacheSession.Obtenir<List<Modeles.Fonction>>(cleCache);
            if (fonctions is not null)
            {
                return fonctions;
            }

            var reponseParapheur = await HttpClient.GetAsync($"ParapheurFonctions/ObtenirListeFonctionsDetailleesParOrganisation?idOrganisation={identifiantOrganisation}&idNature={identifiantNature}&typeEtape={typeEtape}");
            if (!reponseParapheur.IsSuccessStatusCode)
            {
                return [];
            }

            var resultat = JsonConvert.DeserializeObject<RetourApi<List<Modeles.Fonction>>>(await reponseParapheur.Content.ReadAsStringAsync());
            fonctions = resultat?.Payload ?? [];

            // Example: from functions with NombreUtilisateurs of 0 and 3, only the one with 3 is
            // kept and cached unless the caller asks for functions without users.
            if (!afficherFonctionsSansUtilisateurs)
            {
                fonctions = fonctions.Where(f => f.NombreUtilisateurs > 0).ToList();
            }

            cacheSession.Ajouter(cleCache, fonctions);
            return fonctions;
        }

        /// <summary>
        /// Chargement des fonctions associées à l'utilisateur selon le type d'étape
        /// </summary>
        public async Task<List<Modeles.Fonction>> ObtenirFonctionsUtilisateur(long identifiantOrganisation, long identifiantService, int identifiantNature, TypeEtape typeEtape)
        {
            var cleCache = $"fonctionsUtilisateurs{identifiantOrganisation}{identifiantService}{identifiantNature}{typeEtape}";

            var fonctions = cacheSession.Obtenir<List<Modeles.Fonction>>(cleCache);
            if (fonctions is not null)
            {
                return fonctions;
            }

            // The endpoint takes a boolean rather than the step type: true only for Visa, false
            // for every other type.
            bool estAViser = typeEtape == TypeEtape.Visa;

            // The single nature id is sent as the natures parameter.
            var reponseParapheur = await HttpClient.GetAsync($"ParapheurNatures/ChargerFonctionsUtilisateur?idOrg={identifiantOrganisation}&idService={identifiantService}&estAViser={estAViser}&natures={identifiantNature}");
            fonctions = SpanJson.JsonSerializer.Generic.Utf8.Deserialize<List<Modeles.Fonction>>(await reponseParapheur.Content.ReadAsByteArrayAsync()) ?? [];

            cacheSession.Ajouter(cleCache, fonctions);
            return fonctions;
        }
    }
}
