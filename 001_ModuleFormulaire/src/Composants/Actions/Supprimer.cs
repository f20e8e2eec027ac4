using Microsoft.AspNetCore.Components;
using Module.Formulaire.ClientApi;
using Module.Formulaire.Modeles;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace Module.Formulaire.Composants.Actions
{
    public class Supprimer : BoutonAction<Dossier>
    {
        [Inject]
        public ClientApi.Preparer ClientPreparer { get; set; }

        /// <summary>
        /// Initialisation du composant
        /// </summary>
        protected override void OnInitialized()
        {
            Libelle = PartageResources.Supprimer;
            // This is inline SVG path markup for the icon, not a resource key.
            Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>";
            base.OnInitialized();
        }

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }
        /// <summary>
        /// Supprimer les dossiers sélectionnés
        /// </summary>
        public override async Task<bool> Executer()
        {
            // Mise à jour des informations
            List<int> ids = DossiersSelectionnes.Select(d => d.Identifiant).ToList();

            // Demande a l'utilisateur pour s'il veut supprimer les dossiers
            string question = ids.Count > 1 ? string.Format(PartageResources.SuppressionDossiersQuestion, ids.Count) : PartageResources.SuppressionDossierQuestion;
            // The && short-circuits, so nothing is deleted if the user declines, and the method
            // then returns false.
            return await DemanderValidation(PartageResources.SuppressionDossier, ResourcesHelper.AdapterEtesVousSur(question))
                && await ClientPreparer.Supprimer(ids, Snackbar);
        }

        /// <summary>
        /// Détermine si le bouton doit être désactivé
        /// </summary>
        /// <returns>Vrai si le bouton doit être désactivé</returns>
        public override bool EstDesactive()
        {
            // The base rules are checked first, so this method can only add reasons to disable the
            // button.
            if (base.EstDesactive())
            {
                return true;
            }
            // Désactiver le bouton si un dossier est exporté
            if (DossiersSelectionnes.Any(d => d.EstExporte))
            {
                return true;
            }
            return false;
        }
    }
}
