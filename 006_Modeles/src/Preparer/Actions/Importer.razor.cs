/*
 * Provides a toolbar action that opens the PES import dialog. It appends the imported dossiers to
 * the shared Dossiers list.
 */
using Microsoft.AspNetCore.Components;
using Module.Helios.Modeles;
using Module.Helios.Preparer.Dialogs;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace Module.Helios.Preparer.Actions
{
    public class Importer : BoutonAction<Dossier>
    {
        [Inject]
        IDialogService DialogService { get; set; }
        [Inject]
        ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// This override returns false in every case, so the action never reports itself as
        /// disabled.
        /// </summary>
        public override bool EstDesactive()
        {
            return false;
        }
        public override async Task<bool> Executer()
        {
            DialogParameters parametres = new();
            // With BackdropClick off, only the dialog's own buttons can close it.
            DialogOptions options = new() { BackdropClick = false };
            DialogResult resultat = await DialogService.Show<DialogImporter>(Resources.ImporterPes, parametres, options).Result;
            if (resultat.Canceled)
            {
                return false;
            }
            // Anything other than a non-empty List<Dossier> ends the action with false, and then
            // no re-render is requested.
            if (resultat.Data is not List<Dossier> nouvellesListes || !nouvellesListes.Any())
            {
                return false;
            }
            // Only dossiers whose Etat is Importe are kept from the dialog's result.
            Dossiers.AddRange(nouvellesListes.Where(d => d.Etat == (int)EtatDossier.Importe));
            StateHasChanged();
            return true;
        }
        protected override void OnInitialized()
        {
            Libelle = Resources.Importer;
            Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>";
            Color = MudBlazor.Color.Primary;
            Variant = MudBlazor.Variant.Filled;
            // Set to false, unlike the other actions, because importing needs no existing
            // dossiers.
            VerifierPresenceDossiers = false;
            base.OnInitialized();
        }
    }
}
