/*
 * Receives a DocumentHelios from the parent component and builds a display label for one
 * Historique entry, picking the wording from its EtatMessage code.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Module.Helios.Modeles;
using MudBlazor;
using Newtonsoft.Json.Linq;
using Partage.Composants.Helpers;
using SpanJson;
using System.Security;

namespace Module.Helios.Composants.Visualisation
{
    public partial class VisualisationHistorique
    {
        [Parameter]
        public DocumentHelios VisualisationModel { get; set; }

        /// <summary>
        /// Codes 12 and 13 give fixed waiting phrases followed by the date, and code 9 returns
        /// DescriptionEtat alone with no date.
        /// </summary>
        private string ObtenirLibelle(Historique historique)
        {
            if (historique.EtatMessage == 12)
            {
                return "En attente de signature depuis le " + historique.Date;
            }
            else if (historique.EtatMessage == 13)
            {
                return "En attente d'envoi depuis le " + historique.Date;
            }
            else if (historique.EtatMessage == 9)
            {
                return historique.DescriptionEtat;
            }
            else
            {
                // Covers every other code. For example, EtatMessage 4 with Etat "Envoyé" gives
                // "Envoyé le " followed by the date's string form.
                return historique.Etat + " le " + historique.Date;
            }
        }

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }
    }
}
