using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Module.Actes.Modeles;

using Module.Core;

using Newtonsoft.Json.Linq;


namespace Module.Actes.ClientApi
{
    /// <summary>
    /// Classe des circuits
    /// </summary>
    public class Circuits : ClientApiBase
    {
        public Circuits(HttpClient httpClient) : base(httpClient)
        {
        }

        /// <summary>
        /// Permet de trouver le circuit
        /// </summary>
        /// <returns></returns>
        public async Task<List<string>> ChargerCircuits(EtatDossier etatDossier)
        {
            // Each property of the returned object becomes one line "name : value". A failed
            // status or a null body gives an empty list, never null.
            List<string> circuits= new List<string>();
            var response = await HttpClient.GetAsync("ControleLegalite/ObtenirCircuitsActes");
            if (!response.IsSuccessStatusCode)
            {
                return circuits;
            }

            var jObject = Newtonsoft.Json.JsonConvert.DeserializeObject<JObject>(await response.Content.ReadAsStringAsync());

            if (jObject == null)
            {
                return circuits;
            }
          

            foreach (var prop in jObject.Properties())
            {
                // For a dossier in the Signer state, a step whose value is "Signature" is shown as
                // a Visa, e.g. {"Maire":"Signature"} gives "Maire : Visa".
                if (prop.Value.ToString() == "Signature" && etatDossier==EtatDossier.Signer)
                    circuits.Add(prop.Name + " : Visa");
                else
                {
                    circuits.Add($"{prop.Name} : {prop.Value}");
                }
            }
            return circuits;
        }

    }
}
