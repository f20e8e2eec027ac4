/*
 * Cancellation action for the selected dossiers. It first asks for confirmation, then opens a
 * dialog to collect a reason. It then checks and cancels each dossier one by one, reporting every
 * outcome in a snackbar. When at least one cancellation succeeds, it refreshes the dossiers a
 * single time.
 */
using Microsoft.AspNetCore.Components;
using Module.Actes.ClientApi;
using Module.Actes.Historique.Dialogs;
using Module.Actes.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using System.Net.Http;

namespace Module.Actes.Historique.Actions
{
    public class Annuler : BoutonAction<Dossier>
    {
        [Inject]
        private IDialogService DialogService { get; set; } = default!;

        [Inject]
        private HttpClient HttpClient { get; set; } = default!;

        [Inject]
        private ClientApi.Historique ClientHistorique { get; set; } = default!;

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; } = default!;

        public override async Task<bool> Executer()
        {
            if (!await DemanderValidation(Resources.TitrePopUpAnnuler, ResourcesHelper.AdapterEtesVousSur(Resources.MessageConfirmationAnnulation)))
            {
                return false;
            }

            DialogParameters parameters = new DialogParameters();
            // The dialog's Data is cast straight to string and becomes the reason used for every
            // selected dossier.
            DialogResult? result = await DialogService.Show<Dialogs.Annuler>(Resources.AnnulationMotif, parameters).Result;

            // Cancelling the reason dialog leaves every dossier untouched.
            if (result.Canceled)
            {
                return false;
            }

            string motif = (string)result.Data;
            bool actualiserUi = false;

            foreach (var dossier in DossiersSelectionnes)
            {
                // Sends a one-item list, so any natures that are not allowed are reported against
                // this dossier's own label under the action name "Annuler".
                List<string>? etatsNonAutorises = await ClientHistorique.ObtenirNatureNonAutorisees(new List<int>() { dossier.Identifiant }, "Annuler");

                // A null result means the check itself failed, so this dossier is skipped without
                // being cancelled.
                if (etatsNonAutorises == null)
                {
                    Snackbar.Add(string.Format(Resources.ErreurNaturesNonAutorisees, dossier.Libelle), Severity.Error);
                }
                else if (etatsNonAutorises.Count > 0)
                {
                    // Example: if the check returns ["A", "B"], the message lists them as "A, B"
                    // and the dossier is not cancelled.
                    Snackbar.Add(string.Format(Resources.AnnulerErreurDroit, dossier.Libelle, string.Join(", ", etatsNonAutorises)), Severity.Error);
                }
                else
                {
                    bool response = await ClientHistorique.Annuler(dossier.Identifiant, motif);
                    if (!response)
                    {
                        Snackbar.Add(string.Format(Resources.AnnulerErreur, dossier.Libelle), Severity.Error);
                    }
                    else
                    {
                        // Updates the local dossier to match the server: Etat becomes 8 and the
                        // reason is stored in Commentaire.
                        dossier.Etat = 8;
                        dossier.Commentaire = motif;
                        actualiserUi = true;
                        Snackbar.Add(string.Format(Resources.AnnulerSucces, dossier.Libelle), Severity.Success);
                    }
                }
            }
            // The refresh runs only once, after the loop, and only if at least one dossier was
            // actually cancelled.
            if (actualiserUi)
            {
                await ActualiserDossiers();
            }
            // Returns true once both dialogs were accepted, even if every dossier failed.
            return true;
        }


        protected override void OnInitialized()
        {
            Libelle = PartageResources.Annuler;
            Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>";
            Color = MudBlazor.Color.Default;
            Type = IconBouton.TypeBouton.DialogConfirmation;
            VerifierPresenceDossiers = true;

            base.OnInitialized();
        }
    }
}
