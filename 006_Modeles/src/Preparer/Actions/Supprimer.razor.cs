/*
 * Provides a toolbar action that deletes the selected dossiers on the server. After each server
 * deletion succeeds, it hands that dossier to the base class's SupprimerDossier.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Module.Helios.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace Module.Helios.Preparer.Actions
{
    public class Supprimer : BoutonAction<Dossier>
    {
        [Inject]
        ClientApi.Dossier ClientDossier { get; set; }
        [Inject]
        Module.Helios.ClientApi.Preparer ClientPreparer { get; set; }
        [Inject]
        ResourcesHelper ResourcesHelper { get; set; }


        public override async Task<bool> Executer()
        {
            // The confirmation text lists every selected dossier's Libelle, joined with ", ". For
            // example, dossiers "A" and "B" give "A, B".
            if (!await DemanderValidation(Resources.SuppressionDossier, ResourcesHelper.AdapterEtesVousSur(string.Format(Resources.ConfirmationSuppressionDossier, string.Join(", ", DossiersSelectionnes.Select(d => d.Libelle))))))
            {
                return false;
            }

            foreach (Dossier dossier in DossiersSelectionnes)
            {
                // If the server call fails, the dossier is not passed to SupprimerDossier. Only an
                // error message is shown.
                if (! await ClientDossier.SupprimerDossier(dossier.Identifiant))
                {
                    Snackbar.Add(String.Format(Resources.SuppressionDossierErreurLibelle, dossier.Libelle),
                    Severity.Error);
                    continue;
                }
                await SupprimerDossier(dossier);
                Snackbar.Add(String.Format(Resources.SuppressionDossierSuccesLibelle, dossier.Libelle),
                Severity.Success);
            }

            // Returns true even when some deletions failed, because failures only produce
            // messages.
            return true;
        }
        protected override void OnInitialized()
        {
            Libelle = Resources.Supprimer;
            Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>";
            Color = MudBlazor.Color.Default;
            Type = IconBouton.TypeBouton.Bouton;
            base.OnInitialized();
        }

        /// <summary>
        /// True only for a non-null dossier in the Importe state.
        /// </summary>
        private bool AutoriseAction(Dossier dossier)
        {
            List<int> etatPermis =
            [
                (int)EtatDossier.Importe,
            ];
            return dossier is not null && etatPermis.Contains(dossier.Etat);
        }
    }
}
