using Microsoft.AspNetCore.Components;
using Module.Parapheur.Viser.Composants;
using MudBlazor;
using Partage.Composants;

namespace Module.Parapheur.Composants.Actions
{
    /// <summary>
    /// Refus des dossiers sélectionnés (DialogRefuser : motif de la liste ou texte libre) ; les dossiers refusés
    /// quittent la liste, ou y restent refusés dans le suivi.
    /// </summary>
    public class Refuser : BoutonAction<Modeles.Dossier>
    {
        [Inject] private IDialogService DialogService { get; set; }

        [Inject] private ClientApi.Signature ClientSignature { get; set; }

        private readonly List<int> etatAutorises = new() { 12, 13 };

        protected override void OnInitialized()
        {
            Libelle = Resources.ActionLibelleRefuser;
            Icone = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm5 11H7v-2h10v2z\"/>";
            Type = IconBouton.TypeBouton.Texte;
            Color = MudBlazor.Color.Default;

            base.OnInitialized();
        }

        public override bool EstDesactive()
        {
            return base.EstDesactive() || !DossiersSelectionnes.All(d => etatAutorises.Contains(d.Etat));
        }

        public override async Task<bool> Executer()
        {
            // L'assistant ne refuse que si le dossier le lui permet
            foreach (var dossier in DossiersSelectionnes.Where(d => d.EtapeEnCours?.UtilisateurEstAssistant ?? false))
            {
                if (!await ClientSignature.ObtenirParametreAssistantDroitRefus(dossier.Identifiant))
                {
                    Snackbar.Add(Resources.ActionImpossible, Severity.Warning);
                    return false;
                }
            }

            var parametres = new DialogParameters { { nameof(DialogRefuser.Dossiers), DossiersSelectionnes } };
            var options = new DialogOptions { BackdropClick = false, FullScreen = Partage.Helpers.Ui.EstMobile() };
            var resultat = await DialogService.Show<DialogRefuser>(Resources.TitreDialogRefusDossier, parametres, options).Result;
            if (resultat.Canceled || resultat.Data is not List<Modeles.Dossier> dossiersRefuses || dossiersRefuses.Count == 0)
            {
                return false;
            }

            foreach (var dossier in dossiersRefuses)
            {
                if (Etat == 200)
                {
                    dossier.Etat = (int)Modeles.EtatDossier.Refuse;
                }
                else
                {
                    await SupprimerDossier(dossier);
                }
            }

            if (Etat == 200)
            {
                await ActualiserDossiers();
            }

            Snackbar.Add(Resources.DossierRefuseSucces, Severity.Success);
            return true;
        }
    }
}
