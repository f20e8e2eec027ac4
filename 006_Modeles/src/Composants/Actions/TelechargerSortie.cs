/*
 * Downloads the output file of each selected flow, one after another. It reports failures one by
 * one instead of stopping at the first one.
 */
using Microsoft.AspNetCore.Components;
using Module.Helios.Modeles;
using MudBlazor;
using Partage.Composants;

namespace Module.Helios.Composants.Actions
{
    /// <summary>
    /// Télécharge la sortie (le fichier PES) des flux envoyés ou reçus sélectionnés.
    /// </summary>
    public class TelechargerSortie : BoutonAction<Dossier>
    {
        [Inject] private ClientApi.Fichier ClientFichier { get; set; }

        public override async Task<bool> Executer()
        {
            // A failed download shows an error for that flow and the loop goes on with the next
            // one.
            foreach (Dossier dossier in DossiersSelectionnes)
            {
                // Each file is named after the flow's label with ".xml" appended.
                if (!await ClientFichier.TelechargerSortie(dossier.Identifiant, dossier.Libelle + ".xml"))
                    Snackbar.Add($"Erreur lors du téléchargement de la sortie de {dossier.Libelle}", Severity.Error);
            }
            // It returns true even if some downloads failed, so OnActionTermine still fires.
            return true;
        }

        protected override void OnInitialized()
        {
            Libelle = "Télécharger la sortie";
            Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 9h-4V3H9v6H5l7 7 7-7zM5 18v2h14v-2H5z\"/>";
            Color = MudBlazor.Color.Default;
            VerifierPresenceDossiers = true;
            base.OnInitialized();
        }
    }
}
