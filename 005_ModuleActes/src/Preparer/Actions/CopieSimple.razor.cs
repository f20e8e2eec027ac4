/*
 * Copies each selected folder through the preparation API and adds the copies to the shown list.
 * For each folder the API returns a new identifier; a local clone gets that identifier and the
 * current time as reception date and is inserted at the top, with a success or error snackbar per
 * folder.
 */
using Microsoft.AspNetCore.Components;
using Module.Actes.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace Module.Actes.Preparer.Actions
{
    public class CopieSimple : BoutonAction<Dossier>
    {
        [Inject]
        Module.Actes.ClientApi.Preparer ClientPreparer { get; set; }

        /// <summary>
        /// Inject ResourceHelper
        /// </summary>
        [Inject]
        ResourcesHelper ResourcesHelper { get; set; }

        public override async Task<bool> Executer()
        {

            foreach (Dossier dossier in DossiersSelectionnes)
            {
                var nouvelIdentifiant = await ClientPreparer.CopierMessage(dossier.Identifiant);

                // The API signals a failed copy with -1; the folder is skipped and only reported.
                if (nouvelIdentifiant == -1)
                {
                    Snackbar.Add(string.Format(Resources.ErreurCopie, dossier.Libelle), Severity.Error);

                }
                else
                {
                    Dossier dossierCopie = dossier.Clone();
                    dossierCopie.Identifiant = nouvelIdentifiant;
                    dossierCopie.DateReception = DateTime.Now;

                    Dossiers.Insert(0, dossierCopie);

                    Snackbar.Add(string.Format(Resources.CopieSucces, dossier.Libelle), Severity.Success);
                }
            }

            // Returns true even when some copies failed; failures are only reported by snackbar.
            return true;
        }

        protected override void OnInitialized()
        {
            Libelle = "Copie simple";
            Icone = @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M16 1H4c-1.1 0-2 .9-2 2v14h2V3h12V1zm3 4H8c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h11c1.1 0 2-.9 2-2V7c0-1.1-.9-2-2-2zm0 16H8V7h11v14z""/>";
            Color = MudBlazor.Color.Default;
            Type = IconBouton.TypeBouton.Basic;
            base.OnInitialized();
        }
    }
}
