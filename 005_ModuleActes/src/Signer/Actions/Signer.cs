/*
 * Signs the selected dossiers as a list action: after the user confirms, it opens DialogSigner
 * with the selection and removes each dossier the dialog hands back. The confirmation message is
 * built from the selection count.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using Module.Actes.Modeles;
using Module.Actes.Signer.Dialogs;
using Partage.Helpers;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Module.Actes.Signer.Actions
{
    public class Signer : BoutonAction<Dossier>
    {
        [Inject]
        public IDialogService DialogService { get; set; }

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// Returns false if the user declines, cancels the dialog or the dialog data is not a
        /// HashSet&lt;Dossier&gt;; otherwise true, even when the set is empty.
        /// </summary>
        public override async Task<bool> Executer()
        {
            var message = ResourcesHelper.MessageDossiersASigner(DossiersSelectionnes.Count);

            if (await DemanderValidation("Signer", message) is false)
                return false;

            // Full screen on mobile; elsewhere wide, and a backdrop click does not close it.
            var options = !Ui.EstMobile()
                ? new DialogOptions() { MaxWidth = MaxWidth.Large, BackdropClick = false }
                : new DialogOptions() { FullScreen = true };

            var parametres = new DialogParameters
            {
                { "Dossiers", DossiersSelectionnes }
            };

            var retour = await DialogService.Show<DialogSigner>("Signature", parametres, options).Result;
            if (retour.Canceled)
                return false;

            if (retour.Data is not HashSet<Dossier> dossiers)
                return false;

            // Removals are awaited one after another, not in parallel.
            foreach (var dossier in dossiers)
            {
                await SupprimerDossier(dossier);
            }

            return true;
        }

        protected override void OnInitialized()
        {
            // Sets the button's look before base.OnInitialized runs.
            Libelle = Resources.Signer;
            Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M18.41 5.8L17.2 4.59c-.78-.78-2.05-.78-2.83 0l-2.68 2.68L3 15.96V20h4.04l8.74-8.74 2.63-2.63c.79-.78.79-2.05 0-2.83zM6.21 18H5v-1.21l8.66-8.66 1.21 1.21L6.21 18zM11 20l4-4h6v4H11z\"/>";
            Type = IconBouton.TypeBouton.Double;
            Variant = MudBlazor.Variant.Filled;
            Color = MudBlazor.Color.Primary;

            base.OnInitialized();
        }
    }
}
