/*
 * Refuses the selected flows. A refusal dialog receives the selection and returns the flows that
 * were actually refused. Each of those is then removed from the list through the base
 * SupprimerDossier, which notifies the page.
 */
using Microsoft.AspNetCore.Components;
using Module.Helios.Composants.Dialogs;
using Module.Helios.Modeles;
using MudBlazor;
using Partage.Composants;

namespace Module.Helios.Composants.Actions
{
    /// <summary>
    /// Refus des flux sélectionnés avec un motif (DialogRefuser) ; les flux refusés quittent la liste.
    /// </summary>
    public class Refuser : BoutonAction<Dossier>
    {
        [Inject] private IDialogService DialogService { get; set; }

        public override async Task<bool> Executer()
        {
            var parametres = new DialogParameters { { nameof(DialogRefuser.Dossiers), DossiersSelectionnes } };
            // A click outside the dialog does not close it, so the dialog can only end through its
            // own buttons.
            var options = new DialogOptions { BackdropClick = false };
            var resultat = await DialogService.Show<DialogRefuser>(Resources.TitreRefuserUnDossier, parametres, options).Result;
            // Cancelling the dialog, or getting data that is not a List<Dossier>, returns false.
            // In that case the base class does not raise OnActionTermine.
            if (resultat.Canceled || resultat.Data is not List<Dossier> dossiersRefuses)
                return false;

            // Each removal raises DossiersChanged and OnSupprimerDossier separately, once per
            // refused flow.
            foreach (Dossier dossier in dossiersRefuses)
                await SupprimerDossier(dossier);

            // An empty result still returns true, so OnActionTermine is raised, but no success
            // message is shown.
            if (dossiersRefuses.Count > 0)
                Snackbar.Add(Resources.DossierRefuseSucces, Severity.Success);
            return true;
        }

        protected override void OnInitialized()
        {
            Libelle = Resources.Refuser;
            Icone = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm5 11H7v-2h10v2z\"/>";
            Color = MudBlazor.Color.Default;
            Type = IconBouton.TypeBouton.Principal;
            // With no selection the button is disabled.
            VerifierPresenceDossiers = true;
            base.OnInitialized();
        }
    }
}
