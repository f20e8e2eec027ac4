/*
 * Sets up this action when the component initializes, taking its label from the Acquittement
 * resource and its icon from inline SVG path markup, and turning off VerifierPresenceDossiers.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Module.Helios.Modeles;
using MudBlazor;
using Newtonsoft.Json.Linq;
using Partage.Composants.Helpers;
using SpanJson;
using System.Security;

namespace Module.Helios.Composants.Visualisation.Actions
{
    public partial class Acquittement
    {
        protected override void OnInitialized()
        {
            Libelle = Resources.Acquittement;
            Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 16.17L4.83 12l-1.42 1.41L9 19 21 7l-1.41-1.41z\"/>";
            VerifierPresenceDossiers = false;
            // Runs after the assignments above, so the values are already set when the base
            // initialization executes.
            base.OnInitialized();
        }

        public override bool EstDesactive()
        {
            // Returns false whatever the state, so this action is never reported as disabled.
            return false;
        }

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }
    }
}
