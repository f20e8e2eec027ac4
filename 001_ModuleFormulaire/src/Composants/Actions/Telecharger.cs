using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Module.Formulaire.ClientApi;
using Module.Formulaire.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace Module.Formulaire.Composants.Actions
{
    public class Telecharger : BoutonAction<Dossier>
    {
      [Inject]
      public ClientApi.Preparer ClientPreparer { get; set; }
      [Inject]
      public IJSRuntime JsRuntime { get; set; }

      /// <summary>
      /// Initialisation du composant
      /// </summary>
      protected override void OnInitialized()
        {
            Libelle = PartageResources.Telecharger;
            Icone = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5,20h14v-2H5V20z M19,9h-4V3H9v6H5l7,7L19,9z\"/></g>";

            // Ne pas vérifier la présence de dossiers sélectionnés (ce bouton peut aussi être appelé depuis les actions de masse, sans dossier sélectionné)
            VerifierPresenceDossiers = false;
            base.OnInitialized();
        }

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }
        /// <summary>
        /// Télécharger le formulaire du dossier
        /// </summary>
        public override async Task<bool> Executer()
        {
            // Récupération des dossiers sélectionnés ou sur la ligne du menu action
            var dossier = (DossiersSelectionnes.Any() ? DossiersSelectionnes : Dossiers).First();

            // Traitements sur le dossier
            if (await ClientPreparer.Telecharger(dossier.IdentifiantFormulaire, dossier.Valeurs, dossier.Libelle, JsRuntime))
            {
              Snackbar.Add("Le formulaire a été téléchargé avec succès.", Severity.Success);
            }
            else
            {
              Snackbar.Add("Un problème est survenu lors du téléchargement.", Severity.Error);
            }
            // This returns true even when the download failed. The outcome is shown only through
            // the snackbar.
            return true;
        }
    }
}
