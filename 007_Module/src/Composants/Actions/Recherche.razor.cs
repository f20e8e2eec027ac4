/*
 * Search action button that opens the advanced search dialog for the current state. When the
 * dialog returns a list of criteria, it stores them on the cascading page and reloads that page's
 * folders. Initialization sets the label and search icon and turns off the check for selected
 * folders, so the action runs with nothing selected. EstDesactive always returns false, so the
 * button is never disabled.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Module.Facture.Composants.Dialogs;
using Module.Facture.Composants.Pages;
using Module.Facture.Modeles;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace Module.Facture.Composants.Actions
{
    public partial class Recherche : BoutonAction<Modeles.Dossier>
    {
        /// Client API recherche
        [Inject]
        private Module.Facture.ClientApi.Recherche? ClientRecherche { get; set; }

        /// Dialog service
        [Inject]
        private IDialogService? DialogService { get; set; }

        /// Helper des ressources
        [Inject]
        private ResourcesHelper? ResourcesHelper { get; set; }

        /// Page, reçue en Cascading parameter
        [CascadingParameter]
        public PageBase? Page { get; set; }

        // Affichage du loader
        private bool chargementRecherche = false;

        /// <summary>
        /// Vérifie si l'Action doit être désactivée
        /// </summary>
        /// <returns></returns>
        public override bool EstDesactive() { return false; }

        /// <summary>
        /// Execute l'action
        /// </summary>
        /// <returns></returns>
        public override async Task<bool> Executer()
        {
            DialogParameters param = [];
            // The parameter key comes from nameof so that it matches the dialog's Etat property
            // name.
            param.Add(nameof(Etat), Etat);
            // Waits until the dialog closes and reads its result.
            var dialogRef = await DialogService!.Show<Dialogs.Recherche>(Resources.RechercheAvancee, param).Result;
            if (dialogRef.Canceled) { return false; }
            // A cancel, or data that is not a criteria list, ends the action with false and leaves
            // the page untouched.
            List<Modeles.Recherche>? recherches = dialogRef.Data as List<Modeles.Recherche>;
            if (recherches == null) { return false; }
            // The criteria are assigned before ChargerDossiers so that the reload uses them; Page
            // is expected to be provided as a cascading parameter.
            Page!.Recherches = recherches;
            await Page.ChargerDossiers();
            return true;
        }

        protected override void OnInitialized()
        {
            Libelle = Resources.Rechercher;
            Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";
            VerifierPresenceDossiers = false;
            base.OnInitialized();
        }
    }
}
