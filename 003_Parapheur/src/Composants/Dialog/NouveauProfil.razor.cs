using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace Module.Parapheur.Composants.Dialog
{
    public partial class NouveauProfil : ComponentBase
    {
        [CascadingParameter]
        private MudDialogInstance? MudDialog { get; set; }

        public string? NomProfil { get; set; }

        [Inject]
        private ISnackbar Snackbar { get; set; }

        [Inject]
        private HttpClient HttpClient { get; set; }
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        private void Close() => MudDialog!.Close(DialogResult.Cancel());


        private void Valider()
        {
            // A null or empty name keeps the dialog open with an error. A name of spaces passes
            // this check.
            if (string.IsNullOrEmpty(NomProfil))
            {
                Snackbar.Add(PartageResources.RechercheAvanceeSnackBarErreurNewProfil, Severity.Error);
                return;
            }
            MudDialog!.Close(DialogResult.Ok(NomProfil));
        }

        [Parameter]
        public string? NomActuelDuProfil { get; set; }

        protected override void OnInitialized()
        {
            // An existing name prefills the field, so renaming starts from the current value.
            if (!string.IsNullOrEmpty(NomActuelDuProfil))
            {
                NomProfil = NomActuelDuProfil;
            }

            base.OnInitialized();
        }

        public void OnKeyUp(KeyboardEventArgs e)
        {
            // Enter goes through the same check as the button, so an empty name never closes the
            // dialog.
            if (e.Key == "Enter")
            {
                Valider();
            }
        }
    }
}
