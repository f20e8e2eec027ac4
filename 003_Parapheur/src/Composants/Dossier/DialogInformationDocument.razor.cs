using Authentification.Store;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Configuration;
using Module.Parapheur.ClientApi;
using Module.Parapheur.Modeles;
using MudBlazor;
using System.Net.Http.Headers;
using System.Net.Http.Json;


namespace Module.Parapheur.Composants.Dossier
{
    public partial class DialogInformationDocument
    {

        /// <summary>
        /// Fichier selectionn pour afficher les informations
        /// </summary>
        [Parameter] public Fichier FichierSelectionne { get; set; }

        /// <summary>
        /// Identifiant message du fichier
        /// </summary>
        [Parameter] public int IdentifiantMessage { get; set; }

        /// <summary>
        /// Indique si on doit afficher le contenu ou le chargement de la fentre
        /// </summary>
        public bool Chargement { get; set; }

        /// <summary>
        /// Informations du document
        /// </summary>
        private readonly List<InformationDocument> informationsFichiers = new();

        /// <summary>
        /// Informations sur la signature du document
        /// </summary>
        private List<InformationsSignature> informationsSignature = [];

        /// <summary>
        /// Rfrence a la dialogue mere
        /// </summary>
        [CascadingParameter]
        private MudDialogInstance MudDialog { get; set; }

        /// <summary>
        /// Initialisation
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Chargement is set before the null check. With no selected file the method stops here
            // and Chargement stays true.
            Chargement = true;
            if (FichierSelectionne == null)
            {
                return;
            }
            // Both lists are emptied before filling, so only this file's information is shown.
            informationsFichiers.Clear();
            informationsSignature.Clear();
            informationsFichiers.Add(await DossiersClient.ObtenirInformationsAnnexe(FichierSelectionne.Identifiant));
            // Signature information is looked up by both the message identifier and the file
            // identifier.
            informationsSignature = await DossiersClient.ObtenirInformationsSignature(IdentifiantMessage, FichierSelectionne.Identifiant);
            // Cleared only after both calls have completed.
            Chargement = false;
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Ferme la fenetre
        /// </summary>
        void Cancel()
        {
            MudDialog.Cancel();
        }
    }
}
