/*
 * Client for the ParapheurDelegation endpoint that returns temporary or permanent delegations.
 * Both methods call the same ObtenirDelegationsTemporairesOuPermanentes route, the second adding a
 * nature and a message identifier to the query. A response whose status is anything but 200 or
 * whose body is empty yields null, otherwise the Payload of the RetourApi envelope is returned.
 */
using Module.Core;
using Module.Core.Modeles;
using Module.Parapheur.Modeles;
using Newtonsoft.Json;
using Partage.Helpers.Extensions;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace Module.Parapheur.ClientApi
{
    public class Delegation : ClientApiBase
    {
        public Delegation(HttpClient httpClient) : base(httpClient)
        {
        }

        /// <summary>
        /// The permanent string is inserted into the query as is, e.g. "true" gives
        /// permanente=true; no other parameters are sent.
        /// </summary>
        public async Task<List<Modeles.Delegation>> ChargerDelegations(long idOrg, long idUsr, string permanent)
        {
            HttpResponseMessage response = await HttpClient.GetAsync($"ParapheurDelegation/ObtenirDelegationsTemporairesOuPermanentes?idOrg={idOrg}&idUsr={idUsr}&permanente={permanent}");
            // Only exactly 200 OK passes; other 2xx statuses also return null here.
            if (response.StatusCode != HttpStatusCode.OK)
            {
                return null;
            }

            string contenu = await response.Content.ReadAsStringAsync();
            if (string.IsNullOrEmpty(contenu))
            {
                return null;
            }

            // The settings set Microsoft date format handling and are passed to the deserializer
            // along with the body.
            JsonSerializerSettings serializer = new() { DateFormatHandling = DateFormatHandling.MicrosoftDateFormat };
            RetourApi<List<Modeles.Delegation>> obj2 = JsonConvert.DeserializeObject<RetourApi<List<Modeles.Delegation>>>(contenu, serializer);

            return obj2.Payload;
        }

        /// <summary>
        /// Charge les délégations correspondantes à l'organisation et l'utilisateur passées
        /// </summary>
        /// <param name="idOrg">L'identifiant de l'organisation</param>
        /// <param name="idUsr">L'identifiant de l'utilisateur</param>
        /// <param name="permanant">True => Charge les délégations permanantes. False => charge les délégations temporaires</param>
        /// <returns>Les délégations correspondantes à l'organisation et l'utilisateur passés. Null sinon.</returns>
        public async Task<List<Modeles.Delegation>> ChargerDelegationsCircuit(long idOrg, string nature, long idUsr, string permanant, int idMsgDansLequelDelegantDoitIntervenir)
        {
            // ParseQueryString on an empty string gives an empty, writable collection whose
            // ToString joins the added pairs with ampersands and URL-encodes the values, so a
            // nature containing spaces or ampersands stays a single parameter.
            var queryDictionnary = HttpUtility.ParseQueryString(string.Empty);
            queryDictionnary.Add("idOrg", idOrg.ToString());
            queryDictionnary.Add("nature", nature);
            queryDictionnary.Add("idUsr", idUsr.ToString());
            queryDictionnary.Add("permanente", permanant);
            queryDictionnary.Add("idMsgDansLequelDelegantDoitIntervenir", idMsgDansLequelDelegantDoitIntervenir.ToString());

            var query = queryDictionnary.ToString();

            // Same route as ChargerDelegations, with nature and
            // idMsgDansLequelDelegantDoitIntervenir as extra parameters.
            HttpResponseMessage response = await HttpClient.GetAsync($"ParapheurDelegation/ObtenirDelegationsTemporairesOuPermanentes?" + query);
            if (response.StatusCode != HttpStatusCode.OK)
            {
                return null;
            }

            string contenu = await response.Content.ReadAsStringAsync();
            if (string.IsNullOrEmpty(contenu))
            {
                return null;
            }

            JsonSerializerSettings serializer = new() { DateFormatHandling = DateFormatHandling.MicrosoftDateFormat };
            // The Error flag of the envelope is not checked; the Payload is returned as
            // deserialized.
            RetourApi<List<Modeles.Delegation>> retour = JsonConvert.DeserializeObject<RetourApi<List<Modeles.Delegation>>>(contenu, serializer);

            return retour.Payload;
        }
    }
}
