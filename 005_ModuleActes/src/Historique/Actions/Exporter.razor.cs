/*
 * Export action that collects the identifiers of the selected dossiers and opens the export dialog
 * with them. It returns whether the user completed or cancelled that dialog.
 */
using Microsoft.AspNetCore.Components;
using Module.Actes.Modeles;
using MudBlazor;
using Partage.Composants;
using System.Net.Http;

namespace Module.Actes.Historique.Actions
{
    public class Exporter : Partage.Composants.BoutonAction<Dossier>
    {
        [Inject]
        private IDialogService DialogService { get; set; } = default!;

        protected override void OnInitialized()
        {
            Libelle = "Exporter par texte";
            Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M2.01 21L23 12 2.01 3 2 10l15 2-15 2z\"/>";
            Color = MudBlazor.Color.Default;
            Type = IconBouton.TypeBouton.DialogConfirmation;
            VerifierPresenceDossiers = true;

            base.OnInitialized();
        }

        [Inject]
        private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; } = default!;

        public override async Task<bool> Executer()
        {
            // Copies the identifiers into a new list, so the dialog gets a snapshot of the
            // selection as it stands now.
            var idsDossiersSelectionnes = new List<int>(DossiersSelectionnes.Select(item => item.Identifiant));

            // The key has to match a parameter name on Dialogs.Exporter, because MudBlazor binds
            // dialog parameters by name.
            DialogParameters parameters = new DialogParameters()
            { { "IdsDossiersSelectionnes", idsDossiersSelectionnes }, };

            DialogResult? result = await DialogService.Show<Dialogs.Exporter>(Resources.Exporter, parameters).Result;

            // False when the dialog is cancelled and true otherwise; no other result data is read.
            if (result.Canceled)
            {
                return false;
            }
            return true;
        }
    }
}
