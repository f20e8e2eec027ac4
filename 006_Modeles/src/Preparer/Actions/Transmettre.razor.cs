/*
 * Provides a toolbar action that sends the selected dossiers, one after another. A certificate
 * check runs first where the server requires one. Sending stops at the first failure. The dossiers
 * already sent are then passed to SupprimerDossier and the action returns false. Only when every
 * dossier succeeds are all selected dossiers passed to SupprimerDossier.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Module.Helios.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Certificats;
using Partage.Composants.Helpers;

namespace Module.Helios.Preparer.Actions
{
    public class Transmettre : BoutonAction<Dossier>
    {
        [Inject]
        CertificatService CertificatService { get; set; }
        [Inject]
        IDialogService DialogService { get; set; }
        [Inject]
        ClientApi.Dossier ClientDossier { get; set; }
        [Inject]
        ClientApi.Preparer ClientPreparer { get; set; }
        [Inject]
        HttpClient HttpClient { get; set; }
        [Inject]
        ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// The first tuple value tells whether the dossier was sent. The second is true only when
        /// the certificate check failed. Then nothing was loaded or sent.
        /// </summary>
        public async Task<(bool, bool)> EnvoyerDossier(Dossier dossier)
        {
            // A certificate is chosen and verified against the current Etat only when the server
            // says this dossier needs one.
            if (await ClientPreparer.VerifierCertificatRequis(dossier.Identifiant))
            {
                Partage.Composants.Modeles.Certificat certificat = await CertificatService.ChoisirCertificat();

                if (!await ClientPreparer.VerifierCertificat(certificat, Etat))
                {
                    return (false, true);
                }
            }

            bool reussite = await ChargerEtEnvoyerDossier(dossier);
            return (reussite, false);
        }
        public override async Task<bool> Executer()
        {
            if (!await DemanderValidation(Resources.EnvoyerDossier, ResourcesHelper.AdapterEtesVousSur(Resources.ConfirmationEnvoiDossier)))
            {
                return false;
            }

            List<Dossier> dossiersEnvoyes = new List<Dossier>();
            // Example: with A, B and C selected, if B fails, then A goes to SupprimerDossier, C is
            // never attempted, and the method returns false.
            foreach (Dossier dossier in DossiersSelectionnes)
            {
                (bool reussite, bool certificat) = await EnvoyerDossier(dossier);
                if (!reussite)
                {
                    // The second tuple value picks the message: a certificate authentication error
                    // or a general send error.
                    if(!certificat)
                    {
                        Snackbar.Add(String.Format(Resources.EnvoiDossierErreurLibelle),
                        Severity.Error);
                    }
                    else
                    {
                        Snackbar.Add(String.Format(Partage.Composants.PartageResources.ErreurAuthentificationParCertificat),
                        Severity.Error);
                    }
                    
                    foreach (Dossier dossierEnvoye in dossiersEnvoyes)
                    {
                        await SupprimerDossier(dossierEnvoye);
                    }
                    return false;
                }
                dossiersEnvoyes.Add(dossier);
            }

            // Reached only when every dossier was sent. Every selected dossier is then passed to
            // SupprimerDossier.
            foreach (Dossier dossier in DossiersSelectionnes)
            {
                await SupprimerDossier(dossier);
            }
            Snackbar.Add(String.Format(Resources.EnvoiDossierSuccesLibelle), Severity.Success);

            return true;
        }

        protected override void OnInitialized()
        {
            Libelle = Partage.Composants.PartageResources.Transmettre;
            Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 8V4l8 8-8 8v-4H4V8z\"/>";
            Color = MudBlazor.Color.Primary;
            base.OnInitialized();
        }

        /// <summary>
        /// Loads the dossier's document from the API and sends it back under the same identifier.
        /// The result is the send call's success flag.
        /// </summary>
        async Task<bool> ChargerEtEnvoyerDossier(Dossier dossier)
        {

            DocumentHelios data = await ClientDossier.ChargerDossier(dossier.Identifiant);
            // A null document is replaced by an empty DocumentHelios, so a send is still
            // attempted.
            data ??= new DocumentHelios();

            return await ClientDossier.EnvoyerDossier(dossier.Identifiant, data);
        }
    }
}
