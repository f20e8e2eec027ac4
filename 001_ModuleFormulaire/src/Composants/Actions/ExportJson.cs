using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Module.Formulaire.ClientApi;
using Module.Formulaire.Modeles;
using MudBlazor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Partage.Composants;
using Partage.Composants.Helpers;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace Module.Formulaire.Composants.Actions
{
    public class ExportJson : BoutonAction<Dossier>
    {
        /// <summary>
        /// Initialisation du composant
        /// </summary>
        protected override void OnInitialized()
        {
            Libelle = "Export Json";
            Icone = PartageResources.JsonFile;
            base.OnInitialized();
        }

        [Inject]
        IJSRuntime JsRuntime { get; set; }

        [Inject]
        private ClientApi.Recherche ClientRecherche { get; set; }

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }
        /// <summary>
        /// Exporter les dossiers sélectionnés au format Json
        /// </summary>
        public override async Task<bool> Executer()
        {
            // Récupération des dossiers sélectionnés
            var dossiers = Dossiers.Where(d => d.Selectionne).ToList();

            // Traitements sur les dossiers sélectionnés
            if (dossiers.Any())
            {
                // Mise à jour des informations
                List<int> ids = new List<int>();

                foreach (var dossier in dossiers)
                {
                    ids.Add(dossier.Identifiant);
                }

                // Chargement des formulaires utilisateurs
                string formulaireUtilisateurString = await ClientRecherche.ChargerFormulairesUtilisateursSelectionne(ids);
                // The response must be a JSON array of objects, because the loop below casts each
                // element to JObject and a non-object element throws.
                JArray parsedArray = JArray.Parse(formulaireUtilisateurString);
                JArray mergedArray = new JArray();

                // Extraire la date de formulaireUtilisateurString et la convertir au format "yyyy-MM-ddTHH:mm:sszzz"
                // 04/02/2024 10:01:51

                foreach (JObject item in parsedArray)
                {
                    string inputDateFormat = "MM/dd/yyyy HH:mm:ss";
                    // ParseExact throws FormatException unless dateCreation is month first, with
                    // two-digit fields and a 24-hour clock.
                    DateTime parsedDate = DateTime.ParseExact((string)item["dateCreation"], inputDateFormat, CultureInfo.InvariantCulture);
                    // The parsed date has no time zone, so "zzz" writes the machine's local
                    // offset, such as "+01:00".
                    string transformedDate = parsedDate.ToString("yyyy-MM-ddTHH:mm:sszzz");
                    
                    // Mise à jour de la date au format attendu
                    JObject metadonnee = new JObject();
                    metadonnee["identifiant"] = (int)item["identifiant"];
                    metadonnee["dateCreation"] = transformedDate ?? "01/01/2000";
                    metadonnee["libelleModele"] = (string)item["libelleModele"] ?? "";

                    // "valeurs" holds JSON text rather than a nested object. It must parse to a
                    // JSON object, or this line throws.
                    var jsonValeur = JObject.Parse(item["valeurs"].Value<string>());
                    // Any "metadatas" key already present in the values is replaced by the
                    // metadata built above.
                    jsonValeur["metadatas"] = metadonnee;

                    mergedArray.Add(jsonValeur);
                }



                // Convertir JArray en string
                string jsonString = mergedArray.ToString();


                // Convertir jsonString en bytes
                var bytes = Encoding.UTF8.GetBytes(jsonString);
                // The page must define the JavaScript function telechargerFichier, which takes a
                // name, a MIME type and the bytes. The date in the name follows the current
                // culture.
                await JsRuntime.InvokeVoidAsync("telechargerFichier", "export_json_" + DateTime.Now.ToShortDateString() + ".json", "text/json", bytes);

                Snackbar.Add("Export Json effectué avec succès", Severity.Success);
                return await base.Executer();
            }
            else
            {
                Snackbar.Add("Un problème est survenu lors de l'export Json.", Severity.Error);
                return false;
            }
        }

        /// <summary>
        /// Détermine si le bouton doit être désactivé
        /// </summary>
        /// <returns>Vrai si le bouton doit être désactivé</returns>
        public override bool EstDesactive()
        {
            // The button is always enabled. An empty selection is reported by Executer with an
            // error message instead.
            return false;
        }
    }
}
