/*
 * Stamping action. It is enabled only when every selected dossier has Etat 4 or 6. A single
 * selection opens the single-dossier stamping dialog with that dossier's identifier and label. A
 * multiple selection opens the batch dialog with all the identifiers. A boolean returned by either
 * dialog is stored in IsDossiersTamponnes.
 */
using Microsoft.AspNetCore.Components;
using Module.Actes.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using System.Net.Http;

namespace Module.Actes.Historique.Actions
{
    public class Tamponner : BoutonAction<Dossier>
    {
        [Inject]
        private IDialogService DialogService { get; set; } = default!;

        [Inject]
        private ClientApi.Preparer ClientPreparer { get; set; } = default!;

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; } = default!;

        /// <summary>
        /// Set only from a boolean in the dialog result; it keeps its previous value when the
        /// dialog is cancelled or returns other data.
        /// </summary>
        public bool IsDossiersTamponnes { get; set; }

        public override bool EstDesactive()
        {
            if (Dossiers == null || !Dossiers.Any())
            {
                return true;
            }

            if (!DossiersSelectionnes.Any())
            {
                return true;
            }

            // One selected dossier in any other state disables the button. For example, selected
            // states {4, 6} enable it, while {4, 5} disable it.
            if (DossiersSelectionnes.Any(d => d.Etat != 4 && d.Etat != 6))
            {
                return true;
            }
            return false;
        }

        public override async Task<bool> Executer()
        {
            IDialogReference? dialog;

            // Both dialogs open full screen, and clicking the backdrop does not close them.
            DialogOptions options = new DialogOptions()
            {
                FullScreen = true,
                FullWidth = true,
                BackdropClick = false
            };

            // Exactly one dossier goes to the single dialog. Any other count, including zero,
            // falls through to the batch dialog.
            if (DossiersSelectionnes.Count == 1)
            {
                DialogParameters<Composants.Dialogs.DialogTamponner> parameters = new()
                {
                    { x => x.IdDossier, DossiersSelectionnes.First().Identifiant },
                    { x => x.NomDossier, DossiersSelectionnes.First().Libelle },
                };

                dialog = DialogService.Show<Composants.Dialogs.DialogTamponner>(Resources.Tamponner, parameters, options);
            }
            else
            {
                DialogParameters<Composants.Tampon.Dialogs.MultiTamponnages> parameters = new()
                {
                    { x => x.IdsDossier, DossiersSelectionnes.Select(d => d.Identifiant).ToList() },
                };

                dialog = DialogService.Show<Composants.Tampon.Dialogs.MultiTamponnages>("Tamponnage multiples", parameters, options);
            }

            // Both branches share this wait, so cancellation and result handling are the same for
            // either dialog.
            DialogResult? result = await dialog.Result;

            if (result.Canceled)
            {
                return false;
            }

            object? resultData = result.Data;

            // The pattern match ignores null or non-boolean data, so IsDossiersTamponnes changes
            // only when the dialog returns a bool.
            if (resultData is bool enModeAnalyse)
            {
                IsDossiersTamponnes = enModeAnalyse;
            }

            return true;
        }

        protected override void OnInitialized()
        {
            Libelle = Resources.Tamponner;
            Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M4 16v6h16v-6c0-1.1-.9-2-2-2H6c-1.1 0-2 .9-2 2zm14 2H6v-2h12v2zM12 2C9.24 2 7 4.24 7 7l5 7 5-7c0-2.76-2.24-5-5-5zm0 9L9 7c0-1.66 1.34-3 3-3s3 1.34 3 3l-3 4z\"/>";
            Color = MudBlazor.Color.Primary;
            Variant = MudBlazor.Variant.Filled;
            Type = IconBouton.TypeBouton.ToolTip;

            base.OnInitialized();
        }
    }
}
