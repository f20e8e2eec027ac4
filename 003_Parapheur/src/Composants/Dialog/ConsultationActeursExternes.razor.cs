/*
 * Code-behind for a MudBlazor dialog that gets a step, its external actors, its observers and its
 * actors to remind from the caller, and closes without returning data.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Module.Parapheur.Composants.Dossier;
using Module.Parapheur.ClientApi;
using Module.Parapheur.Modeles;
using Partage.Composants;
using Partage.Composants.Helpers;
using System.Collections.Generic;


namespace Module.Parapheur.Composants.Dialog
{
    public partial class ConsultationActeursExternes : ComponentBase
    {
        [Inject]
        public ISnackbar Snackbar { get; set; }

        [Inject]
        ResourcesHelper ResourcesHelper { get; set; }

        [Inject]
        public ClientApi.Dossier ClientDossiers { get; set; }

        /// <summary>
        /// Cascaded by the MudBlazor dialog host; it stays null if the component is rendered
        /// outside a dialog.
        /// </summary>
        [CascadingParameter]
        private MudDialogInstance MudDialog { get; set; }

        [Parameter]
        public List<EtapeActeurExterne> ActeursExternes { get; set; }

        [Parameter]
        public List<EtapeActeurExterne> Observateurs { get; set; }

        [Parameter]
        public List<EtapeActeurExterne> ActeursARelancer { get; set; }

        [Parameter]
        public Etape ComposantEtape { get; set; }

        /// <summary>
        /// Both Cancel and Close end the dialog with a cancelled result, so the caller cannot tell
        /// them apart.
        /// </summary>
        private void Cancel()
        {
            MudDialog.Cancel();
        }

        private void Close()
        {
            MudDialog.Close(DialogResult.Cancel());
        }
    }
}
