/*
 * Action that, after confirmation, asks the history API to copy each selected dossier and reports
 * success or failure for each one in a snackbar. The button is labelled "Relancer" and uses a
 * confirmation-dialog button type.
 */
using Microsoft.AspNetCore.Components;
using Module.Actes.ClientApi;
using Module.Actes.Modeles;
using MudBlazor;
using Partage.Composants;

namespace Module.Actes.Historique.Actions
{
    public class Copier : Partage.Composants.BoutonAction<Dossier>
    {
        [Inject()] private System.Net.Http.HttpClient HttpClient { get; set; } = default!;

        [Inject]
        private ClientApi.Historique ClientHistorique { get; set; } = default!;

        [Inject]
        private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; } = default!;

        public override async Task<bool> Executer()
        {
            if (!await DemanderValidation(Resources.TitrePopUpCopie, ResourcesHelper.AdapterEtesVousSur(Resources.MessageConfirmationCopie)))
            {
                return false;
            }

            // Each dossier is handled on its own, so one failure does not stop the copies that
            // follow.
            foreach (var dossier in DossiersSelectionnes)
            {
                    // The identifier is sent as a string, with the literal "true" as the second
                    // argument.
                    int reponseCopie = await ClientHistorique.Copier(dossier.Identifiant.ToString(), "true");

                    // si reponseCopie = 0, erreur
                    if (reponseCopie==0)
                    {
                        Snackbar.Add(string.Format(Resources.CopieErreur, dossier.Libelle), Severity.Error);
                    }
                    else
                    {
                        Snackbar.Add(string.Format(Resources.CopieSucces, dossier.Libelle), Severity.Success);
                    }
            }

            // Returns true after the loop, whatever the individual results.
            return true;
        }

        protected override void OnInitialized()
        {
            // A fixed label rather than a resource string.
            Libelle = "Relancer";
            Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 5V1L7 6l5 5V7c3.31 0 6 2.69 6 6s-2.69 6-6 6-6-2.69-6-6H4c0 4.42 3.58 8 8 8s8-3.58 8-8-3.58-8-8-8z\"/>";
            Color = MudBlazor.Color.Default;
            Type = IconBouton.TypeBouton.DialogConfirmation;
            VerifierPresenceDossiers = true;

            base.OnInitialized();
        }
    }
}
