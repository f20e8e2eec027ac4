using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using System.Net.Http;
using Module.Actes.Modeles;
using MudBlazor;
using System;
using Module.Core;
using Module.Core.Modeles;
using System.Net.Http.Headers;
using System.Web;
using Partage.Helpers;
using Partage.Helpers.Extensions;
using Humanizer;
using static System.Net.WebRequestMethods;
using Module.Actes.Historique.Modeles;
using Dossier = Module.Actes.Modeles.Dossier;

namespace Module.Actes.ClientApi
{
    /// <summary>
    /// Classe des Historique
    /// </summary>
    public class Historique : Module.Core.ClientApiBase
    {
        private readonly ISnackbar snackbar;

        public Historique(HttpClient httpClient,ISnackbar snackbar) : base(httpClient)
        {
            this.snackbar = snackbar;
        }

        /// <summary>
        /// Annuler
        /// </summary>
        /// <param name="id"></param>
        /// <param name="motif"></param>
        /// <returns></returns>
        public async Task<bool> Annuler(int id, string motif)
        {
            var data = new
            {
                IdMessage = id,
                Motif = motif
            };

            var json = JsonConvert.SerializeObject(data);
            var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
            // The request body carries IdMessage and Motif as JSON.
            var response = await HttpClient.PostAsync("ControleLegalite/AnnulerActe", content);

            // Returns false on a failed status. Otherwise the body must be a JSON boolean, which
            // is the result.
            if (!response.IsSuccessStatusCode)
                return false;

            bool retour = JsonConvert.DeserializeObject<bool>(await response.Content.ReadAsStringAsync());
            return retour;
        }

        public async Task<int> Copier(string identifiantMessage, string copierPj)
        {
            var response = await HttpClient.GetAsync("ControleLegalite/Copier?idMsg="+identifiantMessage+"&copierPJ="+copierPj);
            // Returns 0 when the call fails. Otherwise the result is the integer parsed from the
            // body.
            if (!response.IsSuccessStatusCode)
                return 0;
            
            var retour=JsonConvert.DeserializeObject<int>(await response.Content.ReadAsStringAsync());
            return retour;
        }

        /// <summary>
        /// Permet d'obtenir les Natures Non Autorisees
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="libelleDroit"></param>
        /// <returns></returns>
        public async Task<List<string>> ObtenirNatureNonAutorisees(List<int> ids, string libelleDroit)
        {
            var data = new
            {
                Ids = ids,
                Droit=libelleDroit
            };

            var json = JsonConvert.SerializeObject(data);
            var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
            var response = await HttpClient.PostAsync("ControleLegalite/ObtenirNaturesNonAutoriseesActionMessages", content);

            // Unlike the user lookups, a failed call returns null rather than an empty list, so
            // callers must check for null.
            if (!response.IsSuccessStatusCode)
                return null;
            
            List<string> droits = JsonConvert.DeserializeObject<List<string>>(await response.Content.ReadAsStringAsync());
            return droits;
        }

        /// <summary>
        /// Permet de retourner tous les utilisteurs
        /// </summary>
        /// <param name="idOrganisation"></param>
        /// <param name="idService"></param>
        /// <returns></returns>
        public async Task<List<global::Module.Actes.Historique.Modeles.Utilisateur>> ObtenirUtilisateurs(long idOrganisation,long idService)
        {
            var response = await HttpClient.GetAsync($"api/utilisateurs/{idOrganisation}/service/{idService}");
            // A failed call yields an empty list. A body of "null" still deserializes to null.
            if (!response.IsSuccessStatusCode)
            {
                return new List<global::Module.Actes.Historique.Modeles.Utilisateur>();
            }

            string json = await response.Content.ReadAsStringAsync();
            var retour = JsonConvert.DeserializeObject<List<global::Module.Actes.Historique.Modeles.Utilisateur>>(json);
            return retour;
        }
        
        public async Task<List<Dossier>> RechercheAvancee(Recherche dto)
        {
            // The ISO date setting is only passed when reading the response. The request is
            // serialized with default settings.
            var convertOptions = new JsonSerializerSettings
            {
                DateFormatHandling = DateFormatHandling.IsoDateFormat
            };
            var json = JsonConvert.SerializeObject(dto);
            var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
            var response = await HttpClient.PostAsync($"ControleLegalite/RechercheAvance", content);

            // Only a failed status shows the error snackbar and returns null. An empty body gives
            // an empty list.
            if (!response.IsSuccessStatusCode)
            {
                snackbar.Add("La recherche a échoué", Severity.Error);
                return null;
            }

            var retourText = await response.Content.ReadAsStringAsync();
            if (string.IsNullOrEmpty(retourText))
            {
                return new List<Dossier>();
            }

            var retour = JsonConvert.DeserializeObject<RetourApi<List<Dossier>>>(retourText, convertOptions);
           // An error envelope is only written to the console. Its Payload, or an empty list when
           // there is none, is still returned.
           if (retour!=null && retour.Error)
                Console.WriteLine(retour.Message);

           return retour?.Payload ?? new List<Dossier>();
        }


        /// <summary>
        /// Permet de rechercher les utilisateurs
        /// </summary>
        /// <param name="idOrganisation"></param>
        /// <param name="recherche"></param>
        /// <returns></returns>
        public async Task<List<global::Module.Actes.Historique.Modeles.Utilisateur>> RechercheUtilisateurs(long idOrganisation, string recherche)
        {
            // The search term is escaped into a path segment, and a null term is sent as an empty
            // segment.
            var response = await HttpClient.GetAsync($"api/utilisateurs/{idOrganisation}/recherche/{Uri.EscapeDataString(recherche ?? string.Empty)}");
            if (!response.IsSuccessStatusCode)
            {
                return new List<global::Module.Actes.Historique.Modeles.Utilisateur>();
            }

            string json = await response.Content.ReadAsStringAsync();
            var retour = JsonConvert.DeserializeObject<List<global::Module.Actes.Historique.Modeles.Utilisateur>>(json);
            return retour;
        }
        
        public async Task<bool> TransfererEmail(List<int> ids, List<string> destinataires)
        {
            var data = new
            {
                Ids = ids,
                Destinataires = destinataires
            };

            var json = JsonConvert.SerializeObject(data);
            var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
            var response = await HttpClient.PostAsync("ControleLegalite/Transferer", content);

            // False when the call fails. Otherwise the result is the boolean in the body, so a
            // success status can still return false.
            bool retour = response.IsSuccessStatusCode;
            if (retour)
            {
                retour = JsonConvert.DeserializeObject<bool>(await response.Content.ReadAsStringAsync());
            }

            return retour;
        }
    }

}
