/*
 * Confirms with the user, then closes each selected folder through the preparation client. After
 * confirmation, each folder is handled in turn. A failure shows an error message and leaves that
 * folder in place. A success removes the folder and shows a success message. Executer returns
 * false only when the user declines. Otherwise it returns true, even if some closures failed.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Module.Facture.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace Module.Facture.Composants.Actions
{
    public class Cloturer : BoutonAction<Dossier>
    {
        [Inject] private ClientApi.Preparer ClientPreparer { get; set; }
        [Inject] private ResourcesHelper ResourcesHelper { get; set; }

        public override async Task<bool> Executer()
        {
            // Nothing is sent unless the confirmation dialog comes back positive, so declining
            // leaves every selected folder untouched.
            if (!await DemanderValidation(Resources.ClotureDossier,
                    ResourcesHelper.AdapterEtesVousSur(Resources.ClotureDossierConfirmation)))
            {
                return false;
            }
            
            foreach (var dossierSelectionne in DossiersSelectionnes)
            {
                // The folder's current state travels with its identifier, so the server call gets
                // both values.
                var succes = await ClientPreparer.Cloturer(dossierSelectionne.Identifiant, dossierSelectionne.Etat);

                if (!succes)
                {
                    Snackbar.Add(string.Format(Resources.ClotureDossierErreur, dossierSelectionne.Nom),
                        Severity.Error);
                    // Skipping SupprimerDossier here keeps a folder that failed to close in the
                    // list, so only closed folders leave the view.
                    continue;
                }

                await SupprimerDossier(dossierSelectionne);
                Snackbar.Add(string.Format(Resources.ClotureDossierSucces, dossierSelectionne.Nom), Severity.Success);
            }

            return true;
        }

        protected override void OnInitialized()
        {
            // Label, icon and colour are set before base.OnInitialized runs, so the base component
            // already has them when its own initialization executes.
            Libelle = Resources.Cloturer;
            Icone = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M14.5 14.2l2.9 1.7-.8 1.3L13 15v-5h1.5v4.2zM22 14c0 4.41-3.59 8-8 8-2.02 0-3.86-.76-5.27-2H4c-1.15 0-2-.85-2-2V9c0-1.12.89-1.96 2-2v-.5C4 4.01 6.01 2 8.5 2c2.34 0 4.24 1.79 4.46 4.08.34-.05.69-.08 1.04-.08 4.41 0 8 3.59 8 8zM6 7h5v-.74C10.88 4.99 9.8 4 8.5 4 7.12 4 6 5.12 6 6.5V7zm14 7c0-3.31-2.69-6-6-6s-6 2.69-6 6 2.69 6 6 6 6-2.69 6-6z\"/>";
            Color = MudBlazor.Color.Default;

            base.OnInitialized();
        }
    }
}
