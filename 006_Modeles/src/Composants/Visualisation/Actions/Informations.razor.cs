/*
 * Sets up this action when the component initializes, taking its label from the Information
 * resource and its icon from inline SVG path markup, and switching off VerifierPresenceDossiers
 * before base initialization.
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
    public partial class Informations
    {
        protected override void OnInitialized()
        {
            Libelle = Resources.Information;
            Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm1 15h-2v-6h2v6zm0-8h-2V7h2v2z\"/>";
            VerifierPresenceDossiers = false;
            // Runs after the assignments, so the label, icon and flag are already in place during
            // base initialization.
            base.OnInitialized();
        }

        public override bool EstDesactive()
        {
            // Returns false unconditionally, so the action is always enabled.
            return false;
        }

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }
    }
}
