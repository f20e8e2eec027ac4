/*
 * Provides a toolbar action that duplicates each selected dossier on the server. It adds a local
 * clone of each copy to the front of the shared Dossiers list. It uses the base class's selection,
 * confirmation dialog and snackbar.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Module.Helios.Modeles;
using MudBlazor;
using System.Text;
using Partage.Composants.Helpers;
using Partage.Composants;
using Newtonsoft.Json;

namespace Module.Helios.Preparer.Actions
{
    public class Copier : BoutonAction<Dossier>
    {
        [Inject]
        IDialogService DialogService { get; set; }
        [Inject]
        HttpClient HttpClient { get; set; }
        [Inject]
        ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// Returns true only for a non-null dossier whose Etat equals EtatDossier.Importe.
        /// </summary>
        private bool AutoriseAction(Dossier dossier)
        {
            List<int> etatPermis =
            [
                (int)EtatDossier.Importe,
            ];
            return dossier is not null && etatPermis.Contains(dossier.Etat);
        }

        /// <summary>
        /// Stops with a warning when nothing is selected and stops on refusal of the confirmation.
        /// Otherwise it copies each dossier in turn. A failed copy only shows an error and moves
        /// on, so the method still returns true when some copies failed.
        /// </summary>
        public override async Task<bool> Executer()
        {
            if (DossiersSelectionnes == null || !DossiersSelectionnes.Any())
            {
                Snackbar.Add(Resources.AucunDossierSelectionne, Severity.Warning);
                return false;
            }

            if (!await DemanderValidation(Resources.CopieFlux, ResourcesHelper.AdapterEtesVousSur(Resources.MessageConfirmationCopie)))
            {
                return false;
            }

            foreach (Dossier dossier in DossiersSelectionnes)
            {
                // The PUT request carries an empty JSON object as its body.
                StringContent content = new("{}", Encoding.UTF8, "application/json");
                HttpResponseMessage response = await HttpClient.PutAsync($"api/message/{dossier.Identifiant}/copier", content);
                if (!response.IsSuccessStatusCode)
                {
                    Snackbar.Add(string.Format(Resources.ErreurCopie, dossier.Libelle), Severity.Error);
                    continue;
                }
                // A null deserialisation result adds nothing and shows no message for this
                // dossier.
                CopieMessageReponse response1 = JsonConvert.DeserializeObject<CopieMessageReponse>(await response.Content.ReadAsStringAsync());
                if (response1 != null)
                {
                    // The clone keeps the source's other fields but takes the server's new
                    // identifier and the current local time as its reception date.
                    Dossier nouveauDossier = dossier.Clone();
                    nouveauDossier.Identifiant = response1.IdentifiantNouveauMessage;
                    nouveauDossier.DateReception = DateTime.Now;
                    // Inserting at index 0 puts the copy at the head of the list rather than after
                    // the existing dossiers.
                    Dossiers.Insert(0, nouveauDossier);
                    Snackbar.Add(string.Format(Resources.SuccesCopie, dossier.Libelle), Severity.Success);
                }

            }
            return true;
        }

        protected override void OnInitialized()
        {
            Libelle = Resources.Copier;
            Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M16 1H4c-1.1 0-2 .9-2 2v14h2V3h12V1zm3 4H8c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h11c1.1 0 2-.9 2-2V7c0-1.1-.9-2-2-2zm0 16H8V7h11v14z\"/>";
            Type = IconBouton.TypeBouton.Bouton;
            base.OnInitialized();
        }
    }
}
