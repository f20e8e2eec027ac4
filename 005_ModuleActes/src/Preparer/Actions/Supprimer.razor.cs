/*
 * Deletes the selected folders after a confirmation prompt. Each folder is deleted through the
 * preparation API one by one. On success it is removed from the shown list through the inherited
 * SupprimerDossier and reported; on failure it stays listed with an error snackbar.
 */
using Microsoft.AspNetCore.Components;
using Module.Actes.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace Module.Actes.Preparer.Actions
{
    public class Supprimer : BoutonAction<Dossier>
    {
        [Inject]
        Module.Actes.ClientApi.Preparer ClientPreparer { get; set; }

        /// <summary>
        /// Inject ResourceHelper
        /// </summary>
        [Inject]
        ResourcesHelper ResourcesHelper { get; set; }

        public override async Task<bool> Executer()
        {
            var resultat = await DemanderValidation(Resources.SuppressionDossier, ResourcesHelper.AdapterEtesVousSur(Resources.ConfirmationSuppressionDossier));
            // Declining the prompt returns false before any API call.
            if (!resultat)
            {
                return false;
            }
            foreach (Dossier dossier in DossiersSelectionnes)
            {
                // A false result marks a failed deletion for that folder only; the loop goes on
                // with the next one.
                var estReussi = await ClientPreparer.SupprimerDossier(dossier.Identifiant);
                if (estReussi == false)
                {
                    Snackbar.Add(string.Format(Resources.SuppressionDossierErreurLibelle, dossier.Libelle), Severity.Error);
                }
                else
                {
                    await SupprimerDossier(dossier);
                    Snackbar.Add(string.Format(Resources.SuppressionDossierSuccesLibelle, dossier.Libelle), Severity.Success);
                }

            }
            // Returns true even if some deletions failed.
            return true;
        }

        protected override void OnInitialized()
        {
            Libelle = PartageResources.Supprimer;
            Icone = @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z""/>";
            Color = MudBlazor.Color.Default;
            Type = Partage.Composants.IconBouton.TypeBouton.Basic;
            base.OnInitialized();
        }
    }
}
