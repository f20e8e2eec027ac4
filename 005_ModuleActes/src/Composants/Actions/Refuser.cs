using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Module.Actes.Composants.Dialogs;
using Module.Actes.ClientApi;
using Module.Actes.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace Module.Actes.Composants.Actions
{
    public class Refuser : BoutonAction<Dossier>
    {
        [Inject] private IDialogService DialogService { get; set; }

        [Inject] private HttpClient HttpClient { get; set; }

        [Inject] private DossiersActes ClientDossiers { get; set; }

        [Inject] private ResourcesHelper ResourcesHelper { get; set; }

        public override async Task<bool> Executer()
        {
            DialogParameters param = new DialogParameters();
            // The motif is asked for once and applied to every selected dossier. Cancelling stops
            // before any call is made.
            var res= await DialogService.Show<Dialogs.Refuser>(Resources.RefuserMotif, param).Result;
            if (res.Canceled)
                return false;
            // The dialog is expected to return the motif as a string in Data.
            var motif=(string)res.Data;

            foreach (var dossier in DossiersSelectionnes)
            {
                // A failed refusal only shows an error and moves on, and that dossier stays in the
                // current list.
                if (!await ClientDossiers.Refuser(dossier.Identifiant, motif))
                {
                    Snackbar.Add(string.Format(Resources.RefusErreur, dossier.Libelle),Severity.Error);
                    continue;
                }
                // Suppression Dossier liste courante
                await SupprimerDossier(dossier);
                Snackbar.Add(string.Format(Resources.RefusSucces, dossier.Libelle),Severity.Success);
            }
            // Returns true once the dialog is confirmed, even if every refusal failed.
            return true;
            
        }

        protected override void OnInitialized()
        {
            // Libellé
            Libelle = Resources.Refuser;

            // Icone
            Icone = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm5 11H7v-2h10v2z\"/>";
            
            // Couleur
            Color = MudBlazor.Color.Default;


            Type = IconBouton.TypeBouton.Principal;

            // Verifier que les dossiers sont présents pour activer cette action
            VerifierPresenceDossiers = true;
            base.OnInitialized();
        }
 
    }
}
