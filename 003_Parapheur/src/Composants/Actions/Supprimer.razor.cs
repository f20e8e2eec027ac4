/*
 * Provides the delete action for the selected dossiers. EstDesactive enables the button from the
 * selection's state codes, ownership and observer flag. Executer asks for confirmation, then
 * handles each dossier on its own and removes it from the displayed list only when the server call
 * returns true. When the component's Etat is 15, both methods take a separate path: there are no
 * ownership checks, and dossiers are erased with EffacerDossier instead of SupprimerDossier.
 */
using MudBlazor;
using Microsoft.AspNetCore.Components;
using Authentification.Store;
using Fluxor;
using Partage.Composants;

namespace Module.Parapheur.Composants.Actions
{
    public partial class Supprimer : BoutonAction<Modeles.Dossier>
    {
        /// <summary>
        /// State codes that every selected dossier must have for the button to be enabled outside
        /// the Etat 15 view; only EstDesactive reads this list.
        /// </summary>
        List<int> etatAutorises = new List<int> { 2, 3, 8, 14, 9 };

        protected override void OnInitialized()
        {
            Libelle = Resources.Supprimer;
            Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>";
            Type = IconBouton.TypeBouton.Texte;
            Color = MudBlazor.Color.Default;

            base.OnInitialized();
        }

        /// <summary>
        /// Per-dossier check run again inside Executer. In the Etat 15 view, only dossiers whose
        /// own state is 15 pass. Otherwise the current user must be the owner and the state must
        /// not be 12 or 13. A null dossier fails in both cases.
        /// </summary>
        private bool AutoriseAction(Modeles.Dossier? dossier)
        {
            if (Etat == 15)
            {
                if (dossier == null)
                {
                    return false;
                }
                return new List<int> { 15 }.Contains(dossier.Etat);
            }
            
            if (dossier == null)
            {
                return false;
            }

            if (!dossier.EstProprietaire(AuthentificationState.Value.Authentification.Utilisateur.Identifiant))
            {
                return false;
            }

            if (new List<int> { 12, 13 }.Contains(dossier.Etat))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks run in order and the first failing one disables the button. All returns true on
        /// an empty selection, so these checks never disable an empty selection on their own; only
        /// the base check can.
        /// </summary>
        public override bool EstDesactive()
        {
            if (base.EstDesactive())
            {
                return true;
            }

            if (Etat == 15)
            {
                return false;
            }

            if (!DossiersSelectionnes.All(d => etatAutorises.Contains(d.Etat)))
            {
                return true;
            }

            var idUtilisateur = AuthentificationState.Value.Authentification.Utilisateur.Identifiant;

            if (!DossiersSelectionnes.All(d => d.EstProprietaire(idUtilisateur)))
            {
                return true;
            }


            // The observer check applies only when the configuration allows intervention on
            // dossiers; otherwise observer-followed dossiers do not block deletion.
            if (Parapheur.Configuration.AutoriserInterventionDossier)
            {
                if (!DossiersSelectionnes.All(d => d.EstSuiviObservateur == false))
                {
                    return true;
                }
            }

            return false;
        }

        public override async Task<bool> Executer()
        {
            // The confirmation text is formatted with the number of selected dossiers; declining
            // stops everything and returns false.
            if (!await DemanderValidation(Resources.SuppressionDossier, ResourcesHelper.AdapterEtesVousSur(string.Format(Resources.SuppressionDossierValidation, DossiersSelectionnes.Count))))
            {
                return false;
            }

            foreach (var dossier in DossiersSelectionnes)
            {
                // Etat 15 path: the dossier is erased without the ownership test, and it stays in
                // the list if EffacerDossier returns false.
                if (Etat == 15)
                {
                    if (await ClientDossier.EffacerDossier(dossier))
                    {
                        await SupprimerDossier(dossier);
                    }

                    continue;
                }


                // Repeats the rules per dossier because the selection may mix dossiers; each
                // refused dossier shows its own warning and the loop goes on.
                if (!AutoriseAction(dossier))
                {
                    Snackbar.Add(Resources.ActionImpossible, Severity.Warning);
                    continue;
                }

                // Server deletion is attempted only when the current user is the sender; otherwise
                // the dossier is skipped without a message.
                if (await ClientDossier.EstExpediteur(dossier))
                {
                    if (await ClientDossier.SupprimerDossier(dossier))
                    {
                        await SupprimerDossier(dossier);
                    }
                }
            }

            // Returns true once confirmed, even if some dossiers were not deleted.
            return true;
        }


        [Inject]
        Module.Parapheur.ClientApi.Dossier ClientDossier { get; set; }

        [Inject]
        IState<Authentification.Store.AuthentificationState> AuthentificationState { get; set; }

        [Inject]
        Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }
    }
}
