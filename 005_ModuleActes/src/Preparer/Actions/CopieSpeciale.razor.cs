/*
 * Runs a special copy: a dialog lets the user choose which data to keep, then each selected folder
 * is copied through the preparation API with that choice. A cancelled dialog stops before any
 * call. For each successful copy a local clone gets the new identifier, has the fields that were
 * not chosen reset to match, and is inserted at the top of the list. Failures are reported one by
 * one.
 */
using Microsoft.AspNetCore.Components;
using Module.Actes.Modeles;
using Module.Actes.Preparer.Dialogs;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace Module.Actes.Preparer.Actions
{
    public class CopieSpeciale : BoutonAction<Dossier>
    {
        [Inject]
        private IDialogService DialogService { get; set; }

        [Inject]
        Module.Actes.ClientApi.Preparer ClientPreparer { get; set; }

        /// <summary>
        /// Inject ResourceHelper
        /// </summary>
        [Inject]
        ResourcesHelper ResourcesHelper { get; set; }

        public override async Task<bool> Executer()
        {
            var options = await DialogService.Show<DialogCopierSpecial>(Resources.CopieSpecialeActeTitreDialog).Result;

            if (options.Canceled)
            {
                return false;
            }
            // If the dialog returns data of another type, no folder is copied, yet the method
            // still re-renders and returns true.
            if (options.Data is CopieSpecialDialogResult copieSpecialeDialogResult)
            {
                // Built once and sent unchanged for every selected folder.
                var donneesACopier = copieSpecialeDialogResult.RecupererListDonnees();
                foreach (Dossier dossier in DossiersSelectionnes)
                {
                    var nouvelIdentifiant = await ClientPreparer.CopierSpecial(dossier.Identifiant, donneesACopier);
                    // -1 from the API marks a failed copy; that folder gets no local clone.
                    if (nouvelIdentifiant == -1)
                    {
                        Snackbar.Add(string.Format("Une erreur est survenue lors de la copie spéciale."), Severity.Error);
                    }
                    else
                    {
                        Snackbar.Add(string.Format(Resources.SuccesCopie, dossier.Libelle), Severity.Success);
                        Dossier nouveauDossier = dossier.Clone();
                        nouveauDossier.Identifiant = nouvelIdentifiant;
                        // Each false flag means that field was not copied, so the local clone is
                        // aligned with it: the decision date becomes now, the nature and both act
                        // nature labels are emptied, the matiere label is emptied, and the object
                        // gets a fixed text.
                        if (!copieSpecialeDialogResult.DateDecision)
                        {
                            nouveauDossier.DateDecision = DateTime.Now;
                        }
                        if (!copieSpecialeDialogResult.Nature)
                        {
                            nouveauDossier.Nature = string.Empty;
                            nouveauDossier.Actes.NatureActeLong = string.Empty;
                            nouveauDossier.Actes.NatureActeCourt = string.Empty;
                        }
                        if (!copieSpecialeDialogResult.Matiere)
                        {
                            nouveauDossier.LibelleMatiere = string.Empty;
                        }
                        if (!copieSpecialeDialogResult.Objet)
                        {
                            nouveauDossier.Objet = "Copie spéciale";
                        }
                        // The reception date is set to now in every case, whatever the dialog
                        // choices.
                        nouveauDossier.DateReception = DateTime.Now;
                        Dossiers.Insert(0, nouveauDossier);

                    }
                }
            }
            StateHasChanged();
            return true;

        }

        protected override void OnInitialized()
        {
            Libelle = "Copie spéciale";
            Icone = @"<rect fill=""none"" height=""24"" width=""24""/><path d=""M18,2H9C7.9,2,7,2.9,7,4v12c0,1.1,0.9,2,2,2h9c1.1,0,2-0.9,2-2V4C20,2.9,19.1,2,18,2z M18,16H9V4h9V16z M3,15v-2h2v2H3z M3,9.5h2v2H3V9.5z M10,20h2v2h-2V20z M3,18.5v-2h2v2H3z M5,22c-1.1,0-2-0.9-2-2h2V22z M8.5,22h-2v-2h2V22z M13.5,22L13.5,22l0-2h2 v0C15.5,21.1,14.6,22,13.5,22z M5,6L5,6l0,2H3v0C3,6.9,3.9,6,5,6z""/>";
            Color = MudBlazor.Color.Default;
            Type = Partage.Composants.IconBouton.TypeBouton.Basic;
            base.OnInitialized();
        }
    }

}
