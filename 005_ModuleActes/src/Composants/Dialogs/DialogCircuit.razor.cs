/*
 * Code-behind for a MudBlazor dialog that, on initialization, asks the injected Circuits client
 * for the circuit names matching the EtatDossier parameter. Chargement flags the load while it
 * runs, and Cancel closes the dialog.
 */
using Blazored.LocalStorage;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using Module.Actes.ClientApi;
using Module.Actes.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using System.Net.Http.Json;

namespace Module.Actes.Composants.Dialogs
{
    public partial class DialogCircuit
    {
        [Inject] private Circuits ClientCircuits { get; set; }
        [Inject] private HttpClient HttpClient { get; set; }
        [Inject] private ISessionStorageService SessionStorage { get; set; }
        [Inject] private ISnackbar Snackbar { get; set; }
        [Inject] private ResourcesHelper ResourcesHelper { get; set; }

        [Parameter] public EtatDossier EtatDossier { get; set; }

        private bool Chargement { get; set; } = false;
        /// <summary>
        /// Null until the load in OnInitializedAsync completes.
        /// </summary>
        private List<string> Circuits { get; set; }

        [CascadingParameter]
        private MudDialogInstance MudDialog { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // Set before the awaited call so a render during the load sees the loading state.
            Chargement = true;
            Circuits = await ClientCircuits.ChargerCircuits(EtatDossier);
            Chargement = false;

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Closes through the cascaded dialog instance, so the opener receives a cancelled result.
        /// </summary>
        private void Cancel() => MudDialog.Cancel();
    }
}
