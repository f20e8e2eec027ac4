using Microsoft.AspNetCore.Components;
using MudBlazor;
using Partage.Composants;
using System.Net;
using static System.Net.WebRequestMethods;
using static Partage.Composants.IconBouton;
using Fluxor;
using Authentification.Store;

namespace Module.Parapheur.Composants.Actions
{
    public partial class Interrompre : BoutonAction<Modeles.Dossier>
    {
        protected override void OnInitialized()
        {
            Libelle = "Interrompre";
            Icone = "<rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M12,2C6.48,2,2,6.48,2,12c0,5.52,4.48,10,10,10s10-4.48,10-10C22,6.48,17.52,2,12,2z M16,16H8V8h8V16z\"/>";
            Type = TypeBouton.Texte;
            Color = MudBlazor.Color.Default;


            base.OnInitialized();
        }


        private bool AutoriseAction(Modeles.Dossier? dossier)
        {
            if (dossier == null)
            {
                Snackbar.Add(Resources.InterrompreDossierVide, Severity.Warning);

                return false;
            }

            if (!new List<int> { 12, 13 }.Contains(dossier.Etat))
            {
                Snackbar.Add(string.Format(Resources.InterrompreDossierEtat, dossier.Libelle), Severity.Warning);

                return false;
            }

            if (!dossier.EstProprietaire(AuthentificationState.Value.Authentification.Utilisateur.Identifiant))
            {
                if (!DossiersSelectionnes.All(d => Parapheur.Configuration.AutoriserInterventionDossier == true))
                {
                    Snackbar.Add(string.Format(Resources.InterrompreDossierDroit, dossier.Libelle), Severity.Warning);

                    return false;
                }
            }

            return true;
        }

        List<int> etatAutorises = new List<int> { 13, 12 };

        public override bool EstDesactive()
        {
            if (base.EstDesactive())
            {
                return true;
            }

            if (!DossiersSelectionnes.All(d => etatAutorises.Contains(d.Etat)))
            {
                return true;
            }

            var idUtilisateur = AuthentificationState.Value.Authentification.Utilisateur.Identifiant;

            if (!DossiersSelectionnes.All(d => Parapheur.Configuration.AutoriserInterventionDossier == true || d.EstProprietaire(idUtilisateur)))
            {
                return true;
            }

            if (Parapheur.Configuration.AutoriserInterventionDossier)
            {
                if (!DossiersSelectionnes.Where(d => d.Selectionne).All(d => d.EstSuiviObservateur == false))
                {
                    return true;
                }
            }

            return false;
        }

        public override async Task<bool> Executer()
        {
            var parameters = new DialogParameters { { "ContentText", "Motif" } };
            DialogOptions options = new DialogOptions();
            if (Partage.Helpers.Ui.EstMobileOuPortrait())
            {
                options = new DialogOptions { FullWidth = true };
            }
            var dialog = DialogService.Show<SaisieTexteDialog>(Resources.MotifInterruption, parameters, options);
            var resultat = await dialog.Result;

            if (resultat.Canceled)
            {
                return false;
            }

            var actualiserUi = false;

            foreach (var dossier in DossiersSelectionnes)
            {
                if (!AutoriseAction(dossier))
                {
                    Snackbar.Add(Resources.ActionImpossible, Severity.Warning);
                    continue;
                }

                string motif = resultat.Data as string;

                var reponse = await HttpClient.GetAsync("ParapheurDossiers/InterrompreCircuit?idMsg=" + dossier.Identifiant + "&motif=" + Uri.EscapeDataString(motif ?? string.Empty));
                if ((await reponse.Content.ReadAsStringAsync()).ToLower().Trim() != "true")
                {
                    Snackbar.Add(string.Format(Resources.InterrompreDossierImpossible, dossier.Libelle), Severity.Error);
                    continue;
                }

                actualiserUi = true;

                dossier.Etat = 8;
                dossier.Commentaire = motif;


                Snackbar.Add(string.Format(Resources.InterrompreDossierSuccess, dossier.Libelle), Severity.Success);
            }

            if (actualiserUi)
            {
                await ActualiserDossiers();
            }

            return true;

        }

        [Inject]
        IState<AuthentificationState> AuthentificationState { get; set; }

        [Inject]
        IDialogService DialogService { get; set; }

        [Inject]
        HttpClient HttpClient { get; set; }

        [Inject]
        Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }
    }
}
