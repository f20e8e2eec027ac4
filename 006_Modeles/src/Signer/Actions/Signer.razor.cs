/*
 * Mass action on the selected folders: it asks for confirmation, opens a signing dialog with those
 * folders, and removes from the selection each folder the dialog sends back. OnInitialized sets
 * the button's label, icon, type and variant before the base initialisation runs. Executer returns
 * false on refusal, on cancel or when the dialog data is not a folder set, and true otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Module.Helios.Modeles;
using Module.Helios.Signer.Dialogs;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Partage.Helpers.Services;

namespace Module.Helios.Signer.Actions
{
    public class Signer : BoutonAction<Dossier>
    {
        [Inject]
        private Module.Helios.ClientApi.Signer ClientSigner { get; set; } = null!;

        [Inject]
        private BrowserService BrowserService { get; set; } = null!;

        [Inject]
        private IDialogService DialogService { get; set; } = null!;

        [Inject]
        private HttpClient HttpClient { get; set; } = null!;
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; } = null!;

        private List<int> etatAutorises = new()
        {
            12
        };
        protected override void OnInitialized()
        {
            Libelle = Resources.Signer;
            Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M18.41 5.8L17.2 4.59c-.78-.78-2.05-.78-2.83 0l-2.68 2.68L3 15.96V20h4.04l8.74-8.74 2.63-2.63c.79-.78.79-2.05 0-2.83zM6.21 18H5v-1.21l8.66-8.66 1.21 1.21L6.21 18zM11 20l4-4h6v4H11z\"/>";
            Type = IconBouton.TypeBouton.ActionMasse;
            Variant = MudBlazor.Variant.Filled;
            base.OnInitialized();
        }

        public override async Task<bool> Executer()
        {
            // The plural question holds the selection count. With exactly one folder it is
            // replaced by a question naming that folder's Libelle.
            var question = ResourcesHelper.AdapterEtesVousSur(string.Format(Resources.ConfirmationDossiersASigner, DossiersSelectionnes.Count));
            if (DossiersSelectionnes.Count == 1)
            {
                question = ResourcesHelper.AdapterEtesVousSur(string.Format(Resources.ConfirmationDossierASigner, DossiersSelectionnes.First().Libelle));
            }
            // Declining here returns false before any dialog is opened.
            if (!await DemanderValidation(Resources.Signature, question))
                return false;

            // On mobile the dialog fills the screen. Elsewhere it uses the widest size and
            // BackdropClick is false, so clicking outside does not close it.
            var options = Ui.EstMobile()
                ? new DialogOptions { FullScreen = true }
                : new DialogOptions { MaxWidth = MaxWidth.ExtraExtraLarge, BackdropClick = false };
            var parameters = new DialogParameters { { "Dossiers", DossiersSelectionnes } };

            var dlgVisu = await DialogService.Show<DialogSigner>(Resources.Signature, parameters, options).Result;
            if (dlgVisu.Canceled)
            {
                return false;
            }
            // Only a HashSet<Dossier> is accepted. Null data or any other type ends with false,
            // just like a cancel.
            var result = dlgVisu.Data as HashSet<Dossier>;
            if (result == null)
            {
                return false;
            }
            // Folders are removed one at a time, each awaited. Folders the dialog did not return
            // stay selected, and an empty set still returns true.
            foreach (var dossier in result)
            {
                await SupprimerDossier(dossier);
            }
            return true;
        }
    }
}
