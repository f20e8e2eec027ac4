/*
 * Code-behind for a dialog that sends one contact request through the Preparer API client and
 * reports the outcome in a snackbar, closing the dialog only on success.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using System.ComponentModel.DataAnnotations;

namespace Module.Parapheur.Preparer
{
    public partial class DialogContact
    {
        /// <summary>
        /// Submit sends this single instance, so a retry after a failed send reuses the same
        /// object.
        /// </summary>
        Modeles.Contact contact = new Modeles.Contact();

        [Inject]
        private ISnackbar Snackbar { get; set; } = null!;
        [Inject]
        private ClientApi.Preparer ClientPreparer { get; set; } = null!;
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; } = null!;
        [CascadingParameter] private MudDialogInstance MudDialog { get; set; } = null!;

        private void Cancel()
        {
            MudDialog.Cancel();
        }

        private async Task Submit()
        {
            if (await ClientPreparer.EnvoyerContact(contact))
            {
                Snackbar.Add("Votre demande a bien été enregistrée, vous serez contacté dans les plus brefs délais.", Severity.Success);
                // The dialog closes through Cancel even after success, so callers awaiting its
                // result see a cancellation.
                MudDialog.Cancel();
            }
            else
            { 
                // The dialog stays open here, letting the user retry.
                Snackbar.Add("Une erreur est survenue lors de l'envoi de votre demande, veuillez contacter votre administrateur.", Severity.Error); 
            }
            
        }
    }
}
