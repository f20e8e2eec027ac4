using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Module.Actes.ClientApi;
using Module.Actes.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using System.Net.Http.Headers;


namespace Module.Actes.Composants.Actions
{
    /// <summary>
    /// Composant Telechargement Resume Pdf pour la liste des dossiers
    /// </summary>
    public class TelechargementResumePdf : BoutonAction<Dossier>
    {
        [Inject] private ResourcesHelper ResourcesHelper { get; set; }


        /// <summary>
        /// The action is never disabled, whatever the selection.
        /// </summary>
        public override bool EstDesactive()
        {
            return false;
        }
    
        protected override void OnInitialized()
        {
            // Libellé
            Libelle = "Rapport Pdf";

            //Icone
            Icone = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5,20h14v-2H5V20z M19,9h-4V3H9v6H5l7,7L19,9z\"/></g>";

            // Verifier que les dossiers sont présents pour activer cette action
            VerifierPresenceDossiers = false;
            base.OnInitialized();
        }

    }

}
