/*
 * Button action that, once the user confirms, refuses the response attached to a document through
 * the tracking API. On success it sets Suivi.DemandeAcceptee to false, returns the document to the
 * parent through DocumentChanged, and clears EtatReponse on the matching base dossier.
 * EstDesactive applies one more condition, EstCS, than the accept action does.
 */
using Microsoft.AspNetCore.Components;
using Module.Actes.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace Module.Actes.Historique.Actions
{
    public class RefuserReponse : BoutonAction<Dossier>
    {
        /// <summary>
        /// Must be non-null, with a non-null Suivi, when Executer runs, because both are
        /// dereferenced with the null-forgiving operator.
        /// </summary>
        [Parameter]
        public DocumentActes? Document { get; set; }

        [Inject()] private ClientApi.Suivi ClientSuivi { get; set; } = default!;

        [Inject()] private System.Net.Http.HttpClient HttpClient { get; set; } = default!;

        [Inject] private ISnackbar Snackbar { get; set; } = default!;

        [Inject] private ResourcesHelper ResourcesHelper { get; set; } = default!;

        [Parameter] public EventCallback<DocumentActes> DocumentChanged { get; set; }
        /// <summary>
        /// Defaults to -1, so the dossier update in Executer is skipped unless the parent passes a
        /// positive identifier.
        /// </summary>
        [Parameter] public int IdentifiantDossierBase { get; set; } = -1;

        public override async Task<bool> Executer()
        {
            // If the user declines the confirmation, the server is not called.
            if (!await DemanderValidation(Resources.RefuserReponseActe,
                ResourcesHelper.AdapterEtesVousSur(Resources.ConfirmationRefusReponseActe)))
            {
                return false;
            }

            if (!await ClientSuivi.RefuserRetour(Document!.Identifiant))
            {
                Snackbar.Add("Une erreur est survenu lors du refus de la réponse.", Severity.Error);

                return false;
            }

            Snackbar.Add("La réponse a été refusée.", Severity.Success);

            // False is not null, so after a refusal EstDesactive disables the button with the
            // "already answered" tooltip.
            Document.Suivi!.DemandeAcceptee = false;

            // Raised after the local change so the parent receives the refused state.
            await DocumentChanged.InvokeAsync(Document);

            // Example: with IdentifiantDossierBase 7 and a dossier whose Identifiant is 7, that
            // dossier's EtatReponse becomes false; other dossiers are left as they are.
            if (Dossiers != null && Dossiers.Any() && IdentifiantDossierBase > 0)
            {
                var dossierMisAJour = Dossiers.FirstOrDefault(d => d.Identifiant == IdentifiantDossierBase);
                if (dossierMisAJour != null)
                {
                    dossierMisAJour.EtatReponse = false;
                }
            }

            return false;
        }

        /// <summary>
        /// The first matching check wins. The EstCS and EstDTA branches disable the button without
        /// changing Tooltip, so the previous tooltip stays visible. With a null Suivi, the button
        /// is enabled as soon as a dossier is selected.
        /// </summary>
        public override bool EstDesactive()
        {
            if (Dossiers == null || !Dossiers.Any())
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
                if (Document.Suivi.EstCS )
                {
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
            // Clears any earlier reason once every check has passed.
            Tooltip = string.Empty;
            return false;
        }

        protected override void OnInitialized()
        {
            Libelle = "Refuser";
            Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>";
            Color = MudBlazor.Color.Default;
            Type = IconBouton.TypeBouton.DialogConfirmation;
            VerifierPresenceDossiers = true;

            base.OnInitialized();
        }
    }
}
