using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using Module.Actes.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using System.Net.Http.Headers;


namespace Module.Actes.Composants.Actions
{
    /// <summary>
    /// Composant Survol Icon pour la liste des dossiers
    /// </summary>
    public class Informations : BoutonAction<Dossier>
    {
        /// <summary>
        /// Indique si l'affichage provient de "suivie envoi"
        /// </summary>
        [Parameter]
        public bool EstMenuElementsRecus { get; set; }


        /// <summary>
        /// The action is never disabled, whatever the selection.
        /// </summary>
        public override bool EstDesactive()
        {
            return false;
        }

        [Inject] private ResourcesHelper ResourcesHelper { get; set; }


        /// <summary>
        /// EstMenuElementsRecus is read only here, so a change after initialization does not update
        /// the label.
        /// </summary>
        protected override void OnInitialized()
        {
            // Libellé
            if (EstMenuElementsRecus)
            {
                Libelle = Resources.InformationsSuivi;
            }
            else
            {
                Libelle = Resources.Informations;
            }

            // Icone
            Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm1 15h-2v-6h2v6zm0-8h-2V7h2v2z\"/>";

            // Verifier que les dossiers sont présents pour activer cette action
            VerifierPresenceDossiers = false;
            base.OnInitialized();
        }

    }

}
