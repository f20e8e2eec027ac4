/*
 * Sends the selected dossiers on through the Preparer API client after a confirmation dialog. An
 * empty or null selection only shows a warning. Each dossier is transmitted separately: a failure
 * shows an error naming that dossier and leaves it in place, while a success removes it from the
 * list and shows a success message.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Partage.Composants;
using static Partage.Composants.IconBouton;
using Module.Parapheur.Composants.Pages;
using static System.Collections.Specialized.BitVector32;
using Partage.Composants.Helpers;

namespace Module.Parapheur.Composants.Actions
{
    public partial class Transmettre : BoutonAction<Modeles.Dossier>
    {
        protected override void OnInitialized()
        {
            Libelle = PartageResources.Transmettre;
            Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 8V4l8 8-8 8v-4H4V8z\"/>";
            Color = MudBlazor.Color.Primary;

            base.OnInitialized();
        }


        private bool AutoriseAction(Modeles.Dossier? dossier)
        {
            if (dossier == null)
            {
                return false;
            }

            return new List<int> { 15 }.Contains(dossier.Etat);
        }

        public override async Task<bool> Executer()
        {
            // Stops before the confirmation dialog when there is nothing to transmit, returning
            // false.
            if (DossiersSelectionnes == null || !DossiersSelectionnes.Any())
            {
                Snackbar.Add(Resources.AucunDossierSelectionne, Severity.Warning);

                return false;
            }

            if (!await DemanderValidation(Resources.TransmissionDossier, ResourcesHelper.AdapterEtesVousSur(Resources.TransmissionDossierValidation)))
            {
                return false;
            }

            foreach (var dossier in DossiersSelectionnes)
            {
                // The identifier alone is sent; on a false result the dossier stays in the list
                // and the remaining ones are still attempted.
                if (!await PreparerClient.Transmettre(dossier.Identifiant))
                {
                    Snackbar.Add(string.Format(Resources.TransmissionDossierErreurLibelle, dossier.Libelle), Severity.Error);
                    continue;
                }
                await SupprimerDossier(dossier);
                // Appends an extra CSS class to the snackbar's type class so transmission success
                // messages can be styled apart from others.
                Snackbar.Add(string.Format(Resources.TransmissionDossierSuccesLibelle, dossier.Libelle), Severity.Success, (config) => { config.SnackbarTypeClass += " snackbar-transmission"; });
            }

            // Returns true after confirmation regardless of how many transmissions failed.
            return true;
        }











        [Inject]
        Module.Parapheur.ClientApi.Preparer PreparerClient { get; set; }

        [Inject]
        IDialogService DialogService { get; set; }

        [Inject]
        HttpClient HttpClient { get; set; }

        [Inject]
        Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }
    }
}
