/*
 * Dialog for editing a parapheur's circuit of steps. On start it reads the first nature's
 * identifier and, when it is non-zero, has the users client cache signature and visa creation
 * rights for the logged-in organisation. Valider takes the edited circuit from the embedded
 * Circuits component, makes the first unrealised step current and returns the circuits as an Ok
 * result. The passed Parapheur object is changed in place.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Fluxor;
using Module.Parapheur.Modeles;
using Authentification.Store;
using Partage.Composants;
using Partage.Composants.Helpers;
using System;
using System.Linq;
using System.Threading.Tasks;
using Module.Parapheur.ClientApi;
using Module.Parapheur.Preparer.Composants;

namespace Module.Parapheur.Composants.Dialog
{
    public partial class ModifierCircuit : ComponentBase
    {
        [Inject]
        private IState<AuthentificationState> AuthentificationState { get; set; }

        [Inject]
        private Utilisateurs UtilisateursClient { get; set; }

        [Inject]
        private ISnackbar Snackbar { get; set; }

        [Inject]
        ResourcesHelper ResourcesHelper { get; set; }

        [CascadingParameter]
        private MudDialogInstance MudDialog { get; set; }

        /// <summary>
        /// Reference to the embedded Circuits component; it must be set before Valider runs.
        /// </summary>
        Module.Parapheur.Preparer.Composants.Circuits composantCircuits;

        [Parameter]
        public Modeles.Parapheur Parapheur { get; set; }

        [Parameter]
        public bool DesactiverViseur { get; set; }

        protected override Task OnInitializedAsync()
        {
            // A missing parapheur, missing natures or an empty list all give 0, which skips the
            // caching below.
            var identifiantNature = Parapheur?.Natures?.FirstOrDefault()?.Identifiant ?? 0;
            if (identifiantNature == default)
            {
                return base.OnInitializedAsync();
            }

            UtilisateursClient.MettreEnCacheUtilisateursDroitsCreer(
                AuthentificationState.Value.Authentification.Organisation.Identifiant,
                Circuit.TypeEtape.Signature,
                (int)identifiantNature);

            UtilisateursClient.MettreEnCacheUtilisateursDroitsCreer(
                AuthentificationState.Value.Authentification.Organisation.Identifiant,
                Circuit.TypeEtape.Visa,
                (int)identifiantNature);

            return base.OnInitializedAsync();
        }

        private void Close()
        {
            MudDialog.Close(DialogResult.Cancel());
        }

        private void Valider()
        {
            Parapheur.Circuits = composantCircuits.ObtenirActeursCircuitModifie();
            // Pending steps lose their waiting date first, so only the step chosen next carries
            // one; e.g. with A done and B, C pending, B and C are cleared, then B becomes current.
            Parapheur.Circuits.Where(c => string.IsNullOrEmpty(c.DateRealisation))
                .ToList().ForEach(c => c.DateEnAttente = null);
            // First throws InvalidOperationException when every step already has a realisation
            // date.
            Parapheur.EtapeEnCours = Parapheur.Circuits.First(c => string.IsNullOrEmpty(c.DateRealisation));
            Parapheur.EtapeEnCours.DateEnAttente = DateTime.Now.ToString();

            MudDialog.Close(DialogResult.Ok(Parapheur.Circuits));
        }
    }
}
