using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Partage.Composants;
using static Partage.Composants.IconBouton;

namespace Module.Parapheur.Composants.Actions
{
    /// <summary>
    /// Relance des acteurs de l'étape en cours des dossiers suivis (en attente de visa ou de signature) ;
    /// chaque relance s'inscrit dans l'historique des relances du dossier.
    /// </summary>
    public class Relancer : BoutonAction<Modeles.Dossier>
    {
        private readonly List<int> etatAutorises = new() { 12, 13 };

        [Inject]
        private IState<AuthentificationState> AuthentificationState { get; set; }

        [Inject]
        private ClientApi.Dossier ClientDossier { get; set; }

        [Inject]
        private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }

        protected override void OnInitialized()
        {
            Libelle = Resources.RelanceDossier;
            Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 22c1.1 0 2-.9 2-2h-4c0 1.1.89 2 2 2zm6-6v-5c0-3.07-1.64-5.64-4.5-6.32V4c0-.83-.67-1.5-1.5-1.5s-1.5.67-1.5 1.5v.68C7.63 5.36 6 7.92 6 11v5l-2 2v1h16v-1l-2-2z\"/>";
            Type = TypeBouton.Texte;
            Color = MudBlazor.Color.Default;
            base.OnInitialized();
        }

        private bool AutoriseAction(Modeles.Dossier dossier)
        {
            if (dossier == null)
            {
                Snackbar.Add(Resources.RelancerDossierVide, Severity.Warning);
                return false;
            }

            if (!etatAutorises.Contains(dossier.Etat))
            {
                Snackbar.Add(string.Format(Resources.RelancerDossierEtat, dossier.Libelle), Severity.Warning);
                return false;
            }

            return true;
        }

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
            return !DossiersSelectionnes.All(d => Parapheur.Configuration.AutoriserInterventionDossier || d.EstProprietaire(idUtilisateur));
        }

        public override async Task<bool> Executer()
        {
            if (!await DemanderValidation(Resources.RelanceDossier, ResourcesHelper.AdapterEtesVousSur(Resources.RelancerDossierValidation)))
            {
                return false;
            }

            foreach (var dossier in DossiersSelectionnes)
            {
                if (AutoriseAction(dossier))
                {
                    await ClientDossier.RelancerDossier(dossier);
                }
            }

            return true;
        }
    }
}
