/*
 * Toolbar action that emails the selected dossiers: it is disabled with no selection, opens
 * DialogEnvoiEmail to pick recipients, then passes the dossier identifiers and recipient addresses
 * to ClientHistorique.TransfererEmail and reports the outcome in a snackbar. Executer returns true
 * only when that call succeeds; a cancelled dialog, missing recipient data or a failed call all
 * return false.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Partage.Composants;
using Module.Actes.ClientApi;
using Module.Actes.Composants.Dialogs;
using Module.Actes.Modeles;
using Partage.Composants.Helpers;
using System.Net.Http;

namespace Module.Actes.Historique.Actions
{
    public class TransfererEmail : BoutonAction<Dossier>
    {
        #region Injections

        [Inject]
        private HttpClient HttpClient { get; set; } = default!;

        [Inject]
        private Module.Actes.ClientApi.Historique ClientHistorique { get; set; } = default!;

        [Inject]
        private IDialogService DialogService { get; set; } = default!;

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; } = default!;

        #endregion

        public override bool EstDesactive()
        {
            return !DossiersSelectionnes.Any();
        }


        public override async Task<bool> Executer()
        {

            // BackdropClick = false stops a click outside the dialog from dismissing it.
            var options = new DialogOptions() { MaxWidth = MaxWidth.ExtraExtraLarge, BackdropClick = false };
            var parameters = new DialogParameters();

            var dialog = await DialogService.Show<DialogEnvoiEmail>(Resources.Exporter, parameters, options).Result;
            if (dialog.Canceled)
            {
                return false;
            }
            // The dialog result is only used when its Data is a List<Destinataire>; any other type
            // or null makes the cast give null and the action stop without a message.
            var destinataires = dialog.Data as List<Destinataire>;
            if (destinataires == null)
            {
                return false;
            }

            List<int> dossierIds = new List<int>(DossiersSelectionnes
         .Select(item => item.Identifiant));

            List<string> emails = new List<string>();

            // Addresses are passed in recipient order, with no deduplication or validation at this
            // point.
            foreach (var dest in destinataires)
            {
                emails.Add(dest.Email);
            }

         

            if (!await ClientHistorique.TransfererEmail(dossierIds, emails))
            {
                Snackbar.Add("Une erreur est survenu, impossible de transferer les dossiers par email", Severity.Error);
                return false;
            }

            Snackbar.Add("Transfer par email a été effectué avec succés", Severity.Success);
            return true;
        }

        protected override void OnInitialized()
        {
            Libelle = Resources.TransfererMail;
            // Icone holds raw SVG path markup rather than an icon name.
            Icone = 
                $"<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 4H4c-1.1 0-1.99.9-1.99 2L2 18c0 1.1.9 2 2 2h16c1.1 0 2-.9 2-2V6c0-1.1-.9-2-2-2zm0 4l-8 5-8-5V6l8 5 8-5v2z\"/>";
            Color = MudBlazor.Color.Default;
            Type = Partage.Composants.IconBouton.TypeBouton.Secondaire;
            VerifierPresenceDossiers = true;
            base.OnInitialized();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            base.BuildRenderTree(builder);
        }
    }
}
