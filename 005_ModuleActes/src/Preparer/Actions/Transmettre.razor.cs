/*
 * Sends the selected folders after confirmation, one by one through PreparerHelper, which is given
 * the preparation API, the certificate service and the websocket factory. Sending stops at the
 * first failure: the folders already sent are removed from the list and false is returned. When
 * all succeed, every selected folder is removed from the list and a single success message is
 * shown.
 */
using Microsoft.AspNetCore.Components;
using Module.Actes.Helpers;
using Module.Actes.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Certificats;
using Partage.Composants.Helpers;
using Partage.Helpers.Services;

namespace Module.Actes.Preparer.Actions
{
    public class Transmettre : BoutonAction<Dossier>
    {
        [Inject]
        public Module.Actes.ClientApi.Preparer ClientPreparer { get; set; }

        [Inject]
        public CertificatService CertificatService { get; set; }

        [Inject]
        WebsocketFactory WebsocketFactory { get; set; }


        /// <summary>
        /// Inject ResourceHelper
        /// </summary>
        [Inject]
        ResourcesHelper ResourcesHelper { get; set; }

        public override async Task<bool> Executer()
        {

            var resultat = await DemanderValidation(Resources.EnvoyerDossier, ResourcesHelper.AdapterEtesVousSur(Resources.ConfirmationEnvoiDossier));

            if (!resultat)
            {
                return false;
            }

            List<int> identifiants = DossiersSelectionnes.Select(dossier => dossier.Identifiant).ToList();

            // A new helper is built on each run with the injected services, and the inherited Etat
            // is passed with every folder.
            PreparerHelper preparerHelper = new(ClientPreparer, CertificatService, WebsocketFactory);
            List<Dossier> dossiersEnvoyes = new();

            foreach (Dossier dossierEnvoyer in DossiersSelectionnes)
            {
                var (Succes, Specifique) = await preparerHelper.EnvoyerDossier(dossierEnvoyer, Etat);
                if (Succes == false)
                {
                    // Specifique selects the certificate authentication error message instead of
                    // the generic sending error.
                    if(!Specifique)
                    {
                        Snackbar.Add(string.Format(Resources.EnvoiDossierErreurLibelle), Severity.Error);
                    }
                    else
                    {
                        Snackbar.Add(string.Format(PartageResources.ErreurAuthentificationParCertificat), Severity.Error);
                    }
                    // Folders sent before the failure are removed from the list; the failed folder
                    // and the rest stay listed, and the rest are not sent.
                    foreach (Dossier dossierEnvoye in dossiersEnvoyes)
                    {
                        await SupprimerDossier(dossierEnvoye);
                    }
                    return false;
                }
                dossiersEnvoyes.Add(dossierEnvoyer);
            }

            // Removal waits until every send has succeeded, so a run that fails midway leaves the
            // unsent folders in place.
            foreach (Dossier dossierEnvoyer in DossiersSelectionnes)
            {
                await SupprimerDossier(dossierEnvoyer);
            }

            Snackbar.Add(string.Format(Resources.EnvoiDossierSuccesLibelle), Severity.Success);
            return true;
        }

        protected override void OnInitialized()
        {
            Libelle = PartageResources.Transmettre;
            Icone = @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M12 8V4l8 8-8 8v-4H4V8z""/>";
            Color = MudBlazor.Color.Primary;
            base.OnInitialized();
        }
    }
}
