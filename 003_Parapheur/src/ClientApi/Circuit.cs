/*
 * Wraps the ParapheurCircuits endpoints (plus one ParapheurPreparer call) of the backing HTTP API
 * for circuit steps. Each method builds a relative URL or JSON body, sends it through the
 * inherited HttpClient and unwraps the JSON answer, most of them via the RetourApi envelope whose
 * Error flag decides between Payload and a fallback. Failures are mostly turned into null, false
 * or an empty list rather than surfaced. ObtenirUnCircuit reuses ObtenirCircuitComplet, and the
 * two static ObtenirParamUrl helpers feed ObtenirParamUrlAvatar.
 */
using Module.Core;
using Module.Core.Modeles;
using Module.Parapheur.Modeles;
using Newtonsoft.Json;
using Partage.Helpers.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Module.Parapheur.ClientApi
{
    public class Circuit : ClientApiBase
    {
        /// <summary>
        /// Only used by ObtenirDetailsCircuitPourDroit, which hands it to the
        /// GetRetourApiCacheAsync extension.
        /// </summary>
        private readonly CacheSession cacheSession;

        public Circuit(HttpClient httpClient, CacheSession cacheSession) : base(httpClient)
        {
            this.cacheSession = cacheSession;
        }

        /// <summary>
        /// Produces a bare query fragment with no leading separator, e.g. 42 gives "idUsr=42".
        /// </summary>
        public static string ObtenirParamUrl(int idUtilisateur)
        {
            return $"idUsr={idUtilisateur}";
        }

        public static string ObtenirParamUrl(string texte)
        {
            // The text is concatenated as is, so "Ser Vice" yields "texte=Ser Vice".
            return "texte=" + texte;
        }

        public async Task<List<Modeles.Circuit>> CalculerCircuitHierarchique(Modeles.Circuit circuit, int idReferent, int idService, int idDossier)
        {
            try
            {
                // The circuit goes out under the property name circuitEditable, next to the three
                // identifiers named after the parameters.
                var contenu = JsonConvert.SerializeObject(new { circuitEditable = circuit, idReferent, idService, idDossier });
                var contentSerializejson = new StringContent(contenu, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await HttpClient.PostAsync("ParapheurCircuits/CalculerCircuitHierarchique", contentSerializejson);

                // A non-success status is raised as a WebException only to reach the catch below,
                // so it ends in an empty list like any other failure.
                if (!response.IsSuccessStatusCode)
                {
                    var reasonPhrase = response.StatusCode.ToString();
                    throw new WebException(reasonPhrase);
                }

                var retourApi = JsonConvert.DeserializeObject<RetourApi<List<Modeles.Circuit>>>(await response.Content.ReadAsStringAsync());
                // If the body deserializes to null, null != true holds and retourApi?.Payload
                // returns null; only an explicit Error of true yields the empty list.
                return retourApi?.Error != true ? retourApi?.Payload : new List<Modeles.Circuit>();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return new List<Modeles.Circuit>();
            }
        }

        public async Task<bool> Enregistrer(int identifiant, List<Modeles.Circuit> circuits)
        {
            var json = new { parapheurId = identifiant, Circuit = circuits };
            var contenu = JsonConvert.SerializeObject(json);
            var contentSerializeJson = new StringContent(contenu, Encoding.UTF8, "application/json");
            HttpResponseMessage response = await HttpClient.PostAsync("ParapheurCircuits/Enregistrer", contentSerializeJson);
            // The response body is ignored; success means only a 2xx status code.
            var enregistrerCircuit = response.IsSuccessStatusCode;
            return enregistrerCircuit;
        }

        public async Task<List<Modeles.Circuit>> ObtenirCircuitComplet(int idDossier)
        {
            var response = await HttpClient.GetAsync($"ParapheurCircuits/ObtenirCircuit?idDossier={idDossier}");
            // Unlike the envelope Error case below, an HTTP failure returns null; ObtenirUnCircuit
            // relies on that null.
            if (!response.IsSuccessStatusCode)
            {
                Console.WriteLine(Resources.ErreurServeur);
                return null;
            }

            var retourApi = JsonConvert.DeserializeObject<RetourApi<List<Modeles.Circuit>>>(await response.Content.ReadAsStringAsync());

            return retourApi?.Error != true ? retourApi?.Payload : new List<Modeles.Circuit>();
        }

        public async Task<Modeles.Circuit> ObtenirUnCircuit(int idDossier, int idEtape)
        {
            var circuits = await ObtenirCircuitComplet(idDossier);

            if (circuits == null)
                return null;

            // Picks the first step whose Identifiant equals idEtape, or null when none matches.
            return circuits.FirstOrDefault(c => c.Identifiant == idEtape);
        }

        /// <summary>
        /// This endpoint answers with a bare Parapheur object, not a RetourApi envelope, so it is
        /// deserialized directly.
        /// </summary>
        public async Task<Modeles.Parapheur> ObtenirModeleCircuit(int idModele)
        {
            var response = await HttpClient.GetAsync($"ParapheurPreparer/ObtenirModeleViaId?idModele={idModele}");
            if (!response.IsSuccessStatusCode)
            {
                return null!;
            }

            var contenu = await response.Content.ReadAsStringAsync();

            if (string.IsNullOrEmpty(contenu))
            {
                return null;
            }

            var obj2 = JsonConvert.DeserializeObject<Modeles.Parapheur>(contenu);
            return obj2!;
        }

        /// <summary>
        /// Individual recipients are keyed by the step's Identifiant as idUsr; the other known
        /// categories map to fixed texte values, and any other category falls back to the step's
        /// Libelle.
        /// </summary>
        public string ObtenirParamUrlAvatar(Modeles.Circuit etape)
        {
            if (etape.Destinataire == Modeles.Circuit.CategorieDestinataire.Individu)
            {
                return ObtenirParamUrl(etape.Identifiant);
            }
            else if (etape.Destinataire == Modeles.Circuit.CategorieDestinataire.ActeurExterne)
            {
                return ObtenirParamUrl("Web Signature");
            }
            else if (etape.Destinataire == Modeles.Circuit.CategorieDestinataire.Fonction)
            {
                return ObtenirParamUrl("Fonc Tion");
            }
            else if (etape.Destinataire == Modeles.Circuit.CategorieDestinataire.Service)
            {
                return ObtenirParamUrl("Ser Vice");
            }
            else if (etape.Destinataire == Modeles.Circuit.CategorieDestinataire.SignatureCachet)
            {
                return ObtenirParamUrl("Signature Cachet");
            }
            else
            {
                return ObtenirParamUrl(etape.Libelle);
            }
        }

        public async Task<List<DetailCircuitPourDroit>> ObtenirDetailsCircuitPourDroit(int idNature)
        {
            var latestsDossiers = await HttpClient.GetRetourApiCacheAsync<List<DetailCircuitPourDroit>>($"ParapheurCircuits/ObtenirDetailsCircuitPourDroit?idNature={idNature}", cacheSession);
            // A null from the extension becomes an empty list, so callers never receive null here.
            return latestsDossiers ?? new List<DetailCircuitPourDroit>();
        }

        public async Task<bool> VerifierDroitsEtape(long idEtape)
        {
            var retourApi = await HttpClient.GetJsonAsync<RetourApi<bool>>($"ParapheurCircuits/VerifierDroitsEtape?idEtape={idEtape}");

            // An envelope with Error set always yields false, whatever its Payload holds.
            if (retourApi.Error)
            {
                Console.WriteLine(retourApi.Error);
                return false;
            }

            return retourApi.Payload;
        }
    }
}
