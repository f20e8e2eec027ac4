/*
 * Action button labelled Dossier that opens the export options dialog for the selected dossiers
 * and waits until that dialog is closed or cancelled.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System.Net.Http;
using MudBlazor;
using Partage.Composants;

namespace Module.Parapheur.Exports.Dossier
{
    public class Exporter : BoutonAction<Modeles.Dossier>
    {
        [Inject] private IDialogService DialogService { get; set; }
        [Inject] private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }

        protected override void OnInitialized()
        {
            Libelle = "Dossier";
            Icone = Icons.Material.Filled.Folder;
            Affichage = ModeAffichage.MenuEtBarre;

            base.OnInitialized();
        }

        private bool AutoriseAction(Modeles.Dossier dossier)
        {
            return true;
        }

        /// <summary>
        /// Clicking outside the dialog does not close it. The selection is passed under the name
        /// DossiersSelectionnes, which matches the dialog's parameter. The dialog result is
        /// awaited, but Executer returns false whatever that result was.
        /// </summary>
        public override async Task<bool> Executer()
        {
            DialogOptions options = new()
            {
                MaxWidth = MaxWidth.Medium,
                FullWidth = false,
                BackdropClick = false
            };

            DialogParameters parametres = new();
            parametres.Add(nameof(DossiersSelectionnes), DossiersSelectionnes);

            IDialogReference reference = DialogService.Show<Dialog>(Libelle, parametres, options);

            await reference.Result;
            return false;
        }
    }
}
