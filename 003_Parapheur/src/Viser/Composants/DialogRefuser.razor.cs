using Microsoft.AspNetCore.Components;
using Module.Core.Modeles;
using Module.Parapheur.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using System.Linq;
using static Partage.Composants.PartageResources;

namespace Module.Parapheur.Viser.Composants
{
    public partial class DialogRefuser
    {
        private const int LongueurMax = 250;
        private bool verificationText = true;
        public bool Chargement { get; set; } = false;
        [Parameter]
        public List<Dossier> Dossiers { get; set; } = [];
        public int Progression { get; set; }
        [CascadingParameter]
        private MudDialogInstance MudDialog { get; set; } = null!;
        [Inject] public ISnackbar Snackbar { get; set; } = null!;
        [Inject] public IDialogService DialogService { get; set; }
        [Inject] private ResourcesHelper ResourcesHelper { get; set; } = null!;
        [Inject] public ClientApi.Natures NaturesClient { get; set; } = null!;
        [Inject] public ClientApi.Dossier DossierClient { get; set; } = null!;
        public Motif Motif { get; set; } = new();
        public List<Motif> Motifs { get; set; } = [];

        private string motifRefus;

        private bool motifRefusActive;

        public async Task<bool> DemanderValidation(string titre, string question)
        {
            DialogParameters parameters = new();
            parameters.Add(nameof(ConfirmationDialog.ContentText), question);
            var dialogRef = await DialogService.Show<ConfirmationDialog>(titre, parameters).Result;
            return !dialogRef.Canceled;
        }
        public void MotifAutre()
        {
            Motif motif = new()
            {
                Libelle = "Autre",
                Editable = true,
                Contenu = string.Empty
            };
            Motifs.Add(motif);
            motifRefus = motif.Contenu;
        }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                Chargement = true;
                motifRefusActive = Parapheur.Configuration.ActiverMotifRefus;
                if (!motifRefusActive)
                {
                    Motif = Motifs.FirstOrDefault();
                    MotifAutre();
                    return;
                }
                //recuperer les motifs

                Motifs.AddRange(await NaturesClient.ObtenirMotifs(Dossiers));
                MotifAutre();
                Motif = Motifs.FirstOrDefault();

                if (Motifs.Any())
                {
                    motifRefus = Motifs.First().Contenu;
                }
                VerifText(motifRefus);
            }
            finally
            {
                Chargement = false;
                await base.OnInitializedAsync();
            }
        }
        void Cancel() => MudDialog.Cancel();



        Color CouleurLongueur()
        {
            if (motifRefus.Length > LongueurMax)
            {
                return Color.Error;
            }
            return Color.Default; ;

        }
        void OnChangeMotif(IEnumerable<Motif> motifChoisi)
        {
            VerifText(Motif.Contenu);
            StateHasChanged();
        }
        async Task<List<Dossier>> RefuserDossiers()
        {
            List<Dossier> dossiersRefuses = new List<Dossier>();
            foreach (var dossier in Dossiers)
            {
                Progression++;
                StateHasChanged();
                var result = await DossierClient.RefuserDossier(dossier.Identifiant, Motif.Contenu);
                if (!result.IsSucces)
                {
                    Snackbar.Add(result.Message, Severity.Error);
                }
                else
                {
                    dossier.Commentaire = motifRefus;
                    dossiersRefuses.Add(dossier);
                }
            }

            return dossiersRefuses;
        }
        async Task Submit()
        {
            Motif ??= new();
            if (motifRefus?.Length > LongueurMax)
            {
                return;
            }
            Motif.Contenu = (Motif.Editable ? $"{Motif.Libelle}||||" : "") + motifRefus;

            List<Dossier> dossiersRefuses = await RefuserDossiers();

            MudDialog.Close(DialogResult.Ok(dossiersRefuses));
        }
        void VerifText(string value)
        {
            motifRefus = value;
            verificationText = string.IsNullOrEmpty(motifRefus);
        }

        private string ConfirmationSuppression()
        {
            string msg = Dossiers.Count > 1 ? string.Format(PartageResources.ConfirmationDossiersRefuses, Dossiers.Count) : PartageResources.ConfirmationDossierRefuse;

            int dossierAvecDelegation = Dossiers.Count(d => d.EtapeEnCours.UtilisateurPossedeDroitParDelegation);

            if (dossierAvecDelegation >= 1)
            {
                msg = string.Format(Resources.ConfirmationDossiersRefusesAvecDelegations, Dossiers.Count, dossierAvecDelegation);
            }

            return ResourcesHelper.AdapterEtesVousSur(msg);
        }
    }
}
