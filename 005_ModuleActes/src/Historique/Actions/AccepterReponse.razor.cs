/*
 * Button action that, once the user confirms, accepts the response attached to a document through
 * the tracking API. On success it sets the document's Suivi.DemandeAcceptee to true, passes the
 * document back to the parent through DocumentChanged, and sets EtatReponse on the matching base
 * dossier. EstDesactive decides whether the button is enabled and which tooltip it shows.
 * OnInitialized sets the label and look before the base initialization runs.
 */
using Microsoft.AspNetCore.Components;
using Module.Actes.Modeles;
using MudBlazor;
using Partage.Composants;

namespace Module.Actes.Historique.Actions
{
    public class AccepterReponse : BoutonAction<Dossier>
    {
        /// <summary>
        /// Must be non-null, with a non-null Suivi, whenever Executer runs, because both are
        /// dereferenced with the null-forgiving operator.
        /// </summary>
        [Parameter]
        public DocumentActes? Document { get; set; }

        [Inject()] private ClientApi.Suivi ClientSuivi { get; set; } = default!;

        [Inject()] private System.Net.Http.HttpClient HttpClient { get; set; } = default!;

        [Inject] private ISnackbar Snackbar { get; set; } = default!;

        [Inject] private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; } = default!;

        [Parameter] public EventCallback<DocumentActes> DocumentChanged { get; set; }
        /// <summary>
        /// Defaults to 0, which skips the dossier update at the end of Executer unless the parent
        /// supplies a positive identifier.
        /// </summary>
        [Parameter] public int IdentifiantDossierBase { get; set; }
        public override async Task<bool> Executer()
        {
            // If the user declines, nothing is sent to the server and the method returns at once.
            if (!await DemanderValidation(Resources.AccepterReponseActe,
                ResourcesHelper.AdapterEtesVousSur(Resources.ConfirmationAccepterReponseActe)))
            {
                return false;
            }

            if (! await ClientSuivi.AccepterRetour(Document!.Identifiant))
            {
                Snackbar.Add("Une erreur est survenu lors de l'acceptation de la réponse.", Severity.Error);

                return false;
            }

            Snackbar.Add("La réponse a été acceptée.", Severity.Success);

            // The local copy is set to match the server, so EstDesactive now sees a non-null
            // DemandeAcceptee and disables the button.
            Document.Suivi!.DemandeAcceptee = true;

            // Raised after the local change so the parent receives the document with its updated
            // state.
            await DocumentChanged.InvokeAsync(Document);

            // Example: if IdentifiantDossierBase is 12 and Dossiers holds a dossier with
            // Identifiant 12, only that dossier gets EtatReponse = true; if no identifier matches,
            // nothing changes.
            if(Dossiers != null && Dossiers.Any() && IdentifiantDossierBase > 0)
            {
                var dossierMisAJour = Dossiers.FirstOrDefault(d => d.Identifiant == IdentifiantDossierBase);
                if (dossierMisAJour != null)
                {
                    dossierMisAJour.EtatReponse = true;
                }
            }

            return false;
        }

        /// <summary>
        /// The checks run in order and the first match wins. With no Suivi, only the presence of
        /// dossiers and of a selection counts. The EstDTA branch returns without touching Tooltip,
        /// so the last tooltip set stays in place.
        /// </summary>
        public override bool EstDesactive()
        {
            if (Dossiers == null || ! Dossiers.Any())
            {
                return true;
            }

            if (!DossiersSelectionnes.Any())
            {
                return true;
            }

            if (Document?.Suivi != null)
            {
                if (Document.Suivi.DemandeAcceptee != null)
                {
                    Tooltip = Resources.ToolTipRepondreDesactiveOk;
                    return true;
                }
                if (Document.Suivi.EstDTA)
                {
                    return true;
                }
                if (Document.Suivi.DocumentsReponse == null || !Document.Suivi.DocumentsReponse.Any())
                {
                    Tooltip = Resources.ToolTipRepondreDesactive;
                    return true;
                }
            }
            // Clears any reason left from an earlier evaluation once the button becomes enabled.
            Tooltip = string.Empty;
            return false;
        }

        protected override void OnInitialized()
        {
            Libelle = Resources.Repondre;
            Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 16.17L4.83 12l-1.42 1.41L9 19 21 7l-1.41-1.41z\"/>";
            Color = MudBlazor.Color.Primary;
            Variant = MudBlazor.Variant.Filled;
            Type = IconBouton.TypeBouton.ToolTip;
            VerifierPresenceDossiers = true;

            base.OnInitialized();
        }
    }
}
