/*
 * Collects a free-text reason and returns it to the MudBlazor dialog that opened it. Valider
 * closes with an Ok result carrying the reason, and Cancel closes with a cancelled result.
 * VerifierTexte keeps the reason and an emptiness flag in step as the user types. CouleurLongueur
 * turns the reason's length into a display colour.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using System.Net.Http;

namespace Module.Actes.Historique.Dialogs
{
    /// <summary>
    /// Dialog pour l'annulation de la validation du dossier
    /// </summary>
    public partial class Annuler : ComponentBase
    {
        /// <summary>
        /// A reason of 251 or more characters is coloured Color.Error, while exactly 250 stays
        /// Default.
        /// </summary>
        private const int LongueurMax = 250;

        [Inject]
        private HttpClient HttpClient { get; set; }

        [CascadingParameter]
        private MudDialogInstance MudDialog { get; set; }

        private string motif = string.Empty;

        [Inject]
        private IJSRuntime JsRuntime { get; set; }

        [Inject]
        private Blazored.SessionStorage.ISessionStorageService SessionStorage { get; set; }

        [Inject]
        private ISnackbar Snackbar { get; set; }

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// Starts true, so an untouched dialog counts as empty; typing "abc" sets it false, and
        /// clearing the text sets it back to true.
        /// </summary>
        private bool verificationText = true;

        private void Cancel()
        {
            MudDialog.Cancel();
        }

        private void Valider()
        {
            MudDialog.Close(DialogResult.Ok(motif));
        }

        private Color CouleurLongueur()
        {
            if (string.IsNullOrEmpty(motif))
            {
                return Color.Default;
            }

            if (motif.Length <= LongueurMax)
            {
                return Color.Default;
            }

            return Color.Error;
        }

        private void VerifierTexte(string value)
        {
            motif = value;
            verificationText = string.IsNullOrEmpty(motif);
        }
    }
}
