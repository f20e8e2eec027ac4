/*
 * Fetches the dashboard's folder counts from the server and returns them as lists, turning every
 * failure into an empty list instead of an exception. Each reply is wrapped in RetourApi: when
 * Error is set, its Message is written to the console and an empty list is returned. The three
 * grouped views are sorted by Total descending, then LibelleCategorie ascending, while the
 * issued-folders list keeps the server order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Module.Parapheur.TableauDeBord.Modeles;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Module.Core.Modeles;
using Module.Core;

namespace Module.Parapheur.ClientApi
{
    public class TableauDeBord : ClientApiBase
    {
        public TableauDeBord(HttpClient httpClient) : base(httpClient)
        {

        }

        public async Task<List<DossierParEtat>> ObtenirDossiersEmis()
        {
            var contenu = await HttpClient.GetAsync($"ParapheurTableauDeBord/ObtenirDossiersEmis");

            // A non-success status gives an empty list without reading the body, so callers cannot
            // tell an error from an empty dashboard.
            if (!contenu.IsSuccessStatusCode)
            {
                return new List<DossierParEtat>();
            }

            var resultat = JsonConvert.DeserializeObject<RetourApi<List<DossierParEtat>>>(await contenu.Content.ReadAsStringAsync());

            // When there is no error, Payload is returned as is, so a reply whose Payload is null
            // yields null here, unlike the other three methods.
            if (resultat != null && !resultat.Error)
            {
                return resultat.Payload;
            }

            // When the whole reply is null, resultat?.Message is null, so an empty line is
            // written.
            Console.WriteLine(resultat?.Message);

            return new List<DossierParEtat>();
        }

        public async Task<List<DossierTableauDeBord>> ObtenirDossiersParNature()
        {
            var contenu = await HttpClient.GetAsync($"ParapheurTableauDeBord/ObtenirDossiersParNature");

            if (!contenu.IsSuccessStatusCode)
            {
                return new List<DossierTableauDeBord>();
            }

            var resultat = JsonConvert.DeserializeObject<RetourApi<List<DossierTableauDeBord>>>(await contenu.Content.ReadAsStringAsync());

            if (resultat != null && resultat.Error)
            {
                Console.WriteLine(resultat.Message);
                return new List<DossierTableauDeBord>();
            }

            // A null Payload becomes an empty list before sorting. For example, totals 5 "B", 9
            // "C", 5 "A" come out as C(9), A(5), B(5).
            return (resultat?.Payload ?? new List<DossierTableauDeBord>()).OrderByDescending(m => m.Total).ThenBy(m => m.LibelleCategorie).ToList();
        }

        public async Task<List<DossierTableauDeBord>> ObtenirDossiersParOrganisation()
        {
            var contenu = await HttpClient.GetAsync($"ParapheurTableauDeBord/ObtenirDossiersParOrganisation");

            if (!contenu.IsSuccessStatusCode)
            {
                return new List<DossierTableauDeBord>();
            }

            // The payload is read as DossierParOrganisation items, which are later cast to the
            // shared dashboard type.
            var resultat = JsonConvert.DeserializeObject<RetourApi<List<DossierParOrganisation>>>(await contenu.Content.ReadAsStringAsync());

            if (resultat != null && resultat.Error)
            {
                Console.WriteLine(resultat.Message);
                return new List<DossierTableauDeBord>();
            }

            var retour = resultat?.Payload;

            if(retour is null)
            {
                return new();
            }

            // The items are sorted first and cast afterwards. The final ToList forces the cast, so
            // an item that is not a DossierTableauDeBord would throw InvalidCastException here.
            return retour.OrderByDescending(m => m.Total).ThenBy(m => m.LibelleCategorie).ToList().Cast<DossierTableauDeBord>().ToList();
        }
        
        public async Task<List<DossierTableauDeBord>> ObtenirDossiersParService()
        {
            var contenu = await HttpClient.GetAsync($"ParapheurTableauDeBord/ObtenirDossiersParService");

            if (!contenu.IsSuccessStatusCode)
            {
                return new List<DossierTableauDeBord>();
            }

            var resultat = JsonConvert.DeserializeObject<RetourApi<List<DossierTableauDeBord>>>(await contenu.Content.ReadAsStringAsync());

            if (resultat != null && resultat.Error)
            {
                Console.WriteLine(resultat.Message);
                return new List<DossierTableauDeBord>();
            }

            var retour = resultat?.Payload;

            if (retour is null)
            {
                return new();
            }

            // Same ordering as the other grouped views: higher Total first, ties broken
            // alphabetically by LibelleCategorie.
            return retour.OrderByDescending(m => m.Total).ThenBy(m => m.LibelleCategorie).ToList();
        }
    }
}
