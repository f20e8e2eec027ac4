/*
 * Fetches from the API the list of visa and signature circuits for one Helios state. It shows the
 * list in a message box as an HTML list. Errors are reported in a snackbar.
 */
using Microsoft.AspNetCore.Components;
using Module.Helios.Modeles;
using MudBlazor;
using Newtonsoft.Json;
using Partage.Composants;

namespace Module.Helios.Composants.Actions
{
    /// <summary>
    /// Affiche les circuits de visa et de signature des flux de l'état donné (Helios/ObtenirCircuits).
    /// </summary>
    public class VisionerCircuits : BoutonAction<Dossier>
    {
        [Parameter] public EtatHelios EtatHelios { get; set; }

        [Inject] private IDialogService DialogService { get; set; }

        [Inject] private HttpClient HttpClient { get; set; }

        /// <summary>
        /// The button is enabled whatever the selection or the Desactiver parameter.
        /// </summary>
        public override bool EstDesactive()
        {
            return false;
        }

        public override async Task<bool> Executer()
        {
            // The state goes into the query string as its integer value.
            var reponse = await HttpClient.GetAsync($"Helios/ObtenirCircuits?etat={(int)EtatHelios}");
            // On a non-success status, the reason phrase is shown and false is returned, so
            // OnActionTermine is not raised.
            if (!reponse.IsSuccessStatusCode)
            {
                Snackbar.Add(Resources.Circuits + " : " + reponse.ReasonPhrase, Severity.Error);
                return false;
            }
            // A JSON body of "null" deserialises to null, which is replaced by an empty list,
            // giving an empty message.
            var circuits = JsonConvert.DeserializeObject<List<string>>(await reponse.Content.ReadAsStringAsync()) ?? new();
            // Each circuit name is HTML-encoded because the result is rendered as a raw
            // MarkupString.
            var liste = string.Concat(circuits.Select(c => $"<li class=\"circuit\">{System.Net.WebUtility.HtmlEncode(c)}</li>"));
            await DialogService.ShowMessageBox(PartageResources.Circuits, (MarkupString)$"<ul>{liste}</ul>");
            return true;
        }

        protected override void OnInitialized()
        {
            Libelle = PartageResources.Circuits;
            Icone = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M9.78,11.16l-1.42,1.42c-0.68-0.69-1.34-1.58-1.79-2.94l1.94-0.49C8.83,10.04,9.28,10.65,9.78,11.16z M11,6L7,2L3,6h3.02 C6.04,6.81,6.1,7.54,6.21,8.17l1.94-0.49C8.08,7.2,8.03,6.63,8.02,6H11z M21,6l-4-4l-4,4h2.99c-0.1,3.68-1.28,4.75-2.54,5.88 c-0.5,0.44-1.01,0.92-1.45,1.55c-0.34-0.49-0.73-0.88-1.13-1.24L9.46,13.6C10.39,14.45,11,15.14,11,17c0,0,0,0,0,0h0v5h2v-5 c0,0,0,0,0,0c0-2.02,0.71-2.66,1.79-3.63c1.38-1.24,3.08-2.78,3.2-7.37H21z\"/></g>";
            Color = MudBlazor.Color.Default;
            // The circuits depend only on EtatHelios, so no selection is required.
            VerifierPresenceDossiers = false;
            base.OnInitialized();
        }
    }
}
