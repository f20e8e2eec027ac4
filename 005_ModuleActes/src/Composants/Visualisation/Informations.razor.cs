using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using MudBlazor;
using Module.Actes.ClientApi;
using Module.Actes.Helpers;
using Module.Actes.Modeles;
using Module.Actes.Nomenclature.Modeles;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Partage.Helpers.Extensions;
using System.Net.Http;

namespace Module.Actes.Composants.Visualisation
{
    public partial class Informations : ComponentBase
    {
        [Inject] private ISnackbar Snackbar { get; set; } = null!;
        [Inject] private HttpClient HttpClient { get; set; } = null!;
        [Inject] private ClientApi.Fichier ClientFichier { get; set; } = null!;
        [Inject] private ClientApi.Visualisation ClientVisualisation { get; set; } = null!;
        [Inject] private IConfiguration Configuration { get; set; } = null!;
        [Inject] private ResourcesHelper ResourcesHelper { get; set; } = null!;

        /// <summary>
        /// Le document actes courant.
        /// </summary>
        [Parameter]
        public DocumentActes Document { get; set; } = new();

        /// <summary>
        /// Indique si la grid informations est appélé depuis un menu éléments recus.
        /// </summary>
        [Parameter]
        public bool EstMenuElementsRecus { get; set; }

        /// <summary>
        /// L'historiqe des étapes réalisées.
        /// </summary>
        [Parameter]
        public List<Modeles.Historique> EtapeHistoriques { get; set; } = new();

        /// <summary>
        /// Appelé lors du changement des dossiers sélectionnés.
        /// </summary>
        [Parameter]
        public EventCallback<List<Dossier>> DossiersChanged { get; set; }

        /// <summary>
        /// Le dossier courant.
        /// </summary>
        [Parameter]
        public Dossier DossierCourant { get; set; } = new();

        /// <summary>
        /// Liste des dossiers sélectionnés.
        /// </summary>
        public List<Dossier> DossiersSelectionnes { get { return new(Dossiers.Where(d => d.Selectionne)); } }

        /// <summary>
        /// L'état du dossier actuel.
        /// </summary>
        [Parameter]
        public int EtatDossier { get; set; }

        /// <summary>
        /// La liste des documents attachés au dossier courant.
        /// </summary>
        [Parameter]
        public List<Modeles.Fichier> DocumentsList { get; set; } = new();

        /// <summary>
        /// La liste des dossiers.
        /// </summary>
        [Parameter]
        public List<Dossier> Dossiers { get; set; } = new();

        /// <summary>
        /// La liste de chaque matières enfants (matière enfant => matière parente => etc.).
        /// </summary>
        [Parameter]
        public List<Classification> MatieresEnfants { get; set; } = new();

        /// <summary>
        /// Appelé lors du changel de MatieresEnfants.
        /// </summary>
        [Parameter]
        public EventCallback<List<Classification>> MatieresEnfantsChanged { get; set; }

        /// <summary>
        /// La liste de chaque nature enfants (nature enfant => nature parente => etc.).
        /// </summary>
        [Parameter]
        public List<Classification> Natures { get; set; } = new();

        /// <summary>
        /// Appelé lors du changel de NaturesChanged.
        /// </summary>
        [Parameter]
        public EventCallback<List<Classification>> NaturesChanged { get; set; }

        protected override async Task OnParametersSetAsync()
        {
            // The parent can pass null despite the default instance. In that case the base call is
            // skipped.
            if (Document == null)
            {
                return;
            }

            await base.OnParametersSetAsync();
        }

        /// <summary>
        /// Récupère le css de mud item de la grid pour les icons.
        /// </summary>
        /// <returns>La css du mud item.</returns>
        private string ClassChampInfo(string cssClass = "")
        {
            // On mobile, the caller's class is ignored and the mobile field class is always used.
            if (!Ui.EstMobile())
            {
                return cssClass;
            }

            return "champ-info-mobile";
        }

        /// <summary>
        /// Permet de télécharger le fichier transmission sélectionné.
        /// </summary>
        private async Task TelechargerDocumentTransmission(Modeles.Fichier fichier)
        {
            // A null file is reported to the user instead of throwing.
            if (fichier == null)
            {
                Snackbar.Add("Impossible de télécharger un fichier vide.", Severity.Error);
                return;
            }

            // On récupère l'url du fichier a télécharger.
            string urlFichier = Configuration.ObtenirUrlSocleWeb() + fichier.Lien;
            if (string.IsNullOrEmpty(urlFichier))
            {
                Snackbar.Add("Impossible de localiser le fichier a télécharger.", Severity.Error);
                return;
            }

            // The file's name is passed so the download keeps it rather than taking a name from
            // the URL.
            await ClientFichier.Telecharger(urlFichier, fichier.Nom);
        }

        /// <summary>
        /// Récupère la hauteur de la grid informations.
        /// </summary>
        /// <returns>La hauteur de la grid informations.</returns>
        private string HeightGridInfo()
        {
            // On desktop, the grid is given a fixed share of the viewport height. On mobile, it
            // fills its container.
            if (!Ui.EstMobile())
            {
                return "83vh";
            }
            return "100%";
        }

        /// <summary>
        /// Permet de vérifier la présence'un accusé de reception.
        /// </summary>
        /// <returns>True si accusé de reception présent, false sinon.</returns>
        private bool VerifierPresenceAr()
        {
            // An acknowledgment counts as present only when all four conditions hold: the
            // transmission is accepted, it has a file, the file has content, and it has a date.
            if (!Document.Transmission.Accepte)
            {
                return false;
            }

            // An identifier of -1 is treated as no file attached.
            if (Document.Transmission.Fichier.Identifiant == -1)
            {
                return false;
            }

            if (string.IsNullOrEmpty(Document.Transmission.Fichier.Contenu))
            {
                return false;
            }

            if (string.IsNullOrEmpty(Document.Transmission.Date))
            {
                return false;
            }

            return true;
        }

        private string ObtenirNomNatureComplet()
        {
            // Both the name and the transaction nature are needed to build the label, so a missing
            // one yields an empty string instead of a half-built label.
            if (string.IsNullOrEmpty(Document.Nom) || string.IsNullOrEmpty(Document.Transaction.ActNature))
            {
                return string.Empty;
            }

            // Split always returns at least one element, so a name without '-' yields the whole
            // name here. For example, "ABC-DEF-12" gives the code "12".
            string[] natureComplete = Document.Nom.Split('-');
            string codeNatureActe = natureComplete[natureComplete.Length - 1];
            // Only two-character codes are looked up. Any other length, such as "123" or "1",
            // gives an empty label rather than a partial one.
            if (codeNatureActe.Length != 2)
            {
                return string.Empty;
            }

            string? natureActeLibele = ActeHelper.ObtenirNatureActeLibele(codeNatureActe);
            if (string.IsNullOrEmpty(natureActeLibele))
            {
                return string.Empty;
            }

            // The result has the form "<ActNature> - <label>", with the nature code first and the
            // looked-up label second.
            return Document.Transaction.ActNature + " - " + natureActeLibele;
        }
    }
}
