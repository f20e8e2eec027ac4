/*
 * Opens the folder creation dialog and adds the folders it returns to the top of the list. The
 * dialog receives the nature and matiere classifications passed in as parameters. Each returned
 * folder is removed from the list when its state is -1, skipped when its identifier is already
 * listed, or otherwise reloaded through the visualisation API and wrapped as a new folder with
 * state 15 and the signed-in user's identifier.
 */
using Fluxor;
using Microsoft.AspNetCore.Components;
using Module.Actes.Modeles;
using Module.Actes.Nomenclature.Modeles;
using Module.Actes.Preparer.Dialogs;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;

namespace Module.Actes.Preparer.Actions
{
    public class Creer : BoutonAction<Dossier>
    {
        [Parameter]
        public List<Classification> Natures { get; set; } = [];

        [Parameter]
        public List<Classification> MatieresEnfants { get; set; } = [];

        [Parameter]
        public List<Classification> CategorieMatieres { get; set; } = [];

        [Inject]
        private IDialogService DialogService { get; set; }

        [Inject]
        IState<Authentification.Store.AuthentificationState> AuthentificationState { get; set; }

        [Inject]
        Module.Actes.ClientApi.Visualisation ClientVisu { get; set; }

        /// <summary>
        /// Inject ResourceHelper
        /// </summary>
        [Inject]
        ResourcesHelper ResourcesHelper { get; set; }

        protected override void OnInitialized()
        {
            Libelle = "Préparer";
            Icone = @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z""/>";
            Color = MudBlazor.Color.Primary;
            Variant = MudBlazor.Variant.Filled;
            VerifierPresenceDossiers = false;

            base.OnInitialized();
        }

        /// <summary>
        /// The disabled state comes only from Desactiver, independent of any selection.
        /// </summary>
        public override bool EstDesactive()
        {
            return Desactiver;
        }

        /// <summary>
        /// True only for a non-null folder whose state is 15 or 16.
        /// </summary>
        private bool AutoriseAction(Dossier dossier)
        {
            if (dossier != null)
            {
                List<int> listEtatAutorisé = [15, 16];
                return listEtatAutorisé.Contains(dossier.Etat);
            }

            return false;
        }

        public override async Task<bool> Executer()
        {

            DialogOptions dialogOptions = new() { MaxWidth = MaxWidth.Medium, BackdropClick = false };

            // On mobile the options are replaced entirely, so the medium width and the
            // backdrop-click setting no longer apply there.
            if (Ui.EstMobile())
            {
                dialogOptions = new DialogOptions { FullScreen = true };
            }
            // Keys must match DialogCreer's parameter names, since MudBlazor sets dialog
            // parameters by name.
            DialogParameters parameters = new()
            {
                { "MatieresEnfants", MatieresEnfants },
                { "Natures", Natures },
                {"CategorieMatieres", CategorieMatieres }
            };
            var titreDialog = Resources.CreationDossierActes;

            var options = await DialogService.Show<DialogCreer>(titreDialog, parameters, dialogOptions).Result;

            if (options.Canceled)
            {
                return false;
            }
            // Anything but a non-empty folder list counts as nothing created.
            if (options.Data is not List<Dossier> dossiers || !dossiers.Any())
            {
                return false;
            }

            foreach (Dossier dossier in dossiers)
            {
                if (dossier.Etat == -1)
                {
                    Dossiers.Remove(dossier);
                    continue;
                }
                // Folders already listed with the same identifier are left as they are, so
                // repeated results do not create duplicates.
                if (Dossiers.Any(d => d.Identifiant == dossier.Identifiant))
                {
                    continue;
                }

                Authentification.Modeles.Authentification authentification = AuthentificationState.Value.Authentification;
                // The list entry is built from the loaded document, not from the folder the dialog
                // returned.
                DocumentActes documentActe = await ClientVisu.ChargerDossier(dossier.Identifiant, false);
                Dossier dossierSelectionner = new(documentActe, 15, authentification.Utilisateur.Identifiant);

                Dossiers.Insert(0, dossierSelectionner);
            }

            return true;
        }
    }
}
