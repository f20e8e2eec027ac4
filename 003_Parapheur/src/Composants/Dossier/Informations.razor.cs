/*
 * Code-behind for a dossier information panel. On each parameter update it computes SaeActive and,
 * once per component instance, loads the users of the signed-in organisation. The markup gets
 * layout helpers that switch on mobile or portrait display, and a formatter that pulls the refusal
 * reason out of a message.
 */
using Fluxor;
using Microsoft.AspNetCore.Components.Web;
using Partage.Helpers.Modeles;
using Microsoft.AspNetCore.Components;
using Resources = Module.Parapheur.Resources;
using Microsoft.Extensions.Configuration;
using Authentification.Modeles;
using Module.Parapheur.Modeles;
using Module.Parapheur.Helpers;

namespace Module.Parapheur.Composants.Dossier
{
    public partial class Informations
    {
        [Parameter] public Modeles.Parapheur Parapheur { get; set; }
        [Parameter] public EtatDossier EtatCourant { get; set; }
        [Parameter] public EventCallback OnChange { get; set; }
        [Parameter] public bool EstObservateur { get; set; }
        [Parameter] public Modeles.Dossier Dossier { get; set; }
        [Inject] private Partage.Helpers.Avatar Avatar { get; set; }
        [Inject] private ClientApi.Utilisateurs ClientUtilisateurs { get; set; }
        [Inject] private IState<Authentification.Store.AuthentificationState> AuthentificationState { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }
        [Inject] private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }
        public bool SaeActive { get; set; }
        [Parameter] public Modeles.TransfertSae TransfertSae { get; set; }

        public List<Partage.Helpers.Modeles.Utilisateur> UtilisateurOrganisation { get; set; } = new();

        protected override async Task OnParametersSetAsync()
        {
            // Without a Parapheur nothing is recomputed, so SaeActive keeps whatever value it last
            // had.
            if (Parapheur == null)
            {
                await base.OnParametersSetAsync();
                return;
            }
            
            // True only when the Parapheur is in the Traite state and the signed-in organisation
            // has an option "SaeActive" whose value is "1".
            SaeActive = Parapheur.Etat == (int) EtatDossier.Traite 
                        && AuthentificationState.Value.Authentification.Options.Any(o => o.Cle == "SaeActive" && o.Valeur == "1");
            
            // The users are fetched only while the list is empty, so one load serves all later
            // updates; an empty result is fetched again on the next update.
            if (UtilisateurOrganisation.Count > 0)
            {
                await base.OnParametersSetAsync();
                return;
            };
            
            UtilisateurOrganisation = await ClientUtilisateurs.ChargerUtilisateursOrganisation(
                AuthentificationState.Value.Authentification.Organisation.Identifiant);
            
            await base.OnParametersSetAsync();
        }

        private string ClassChampInfo(string cssClass = "")
        {
            // On mobile or portrait the given class is replaced by the mobile one, not added to
            // it.
            return Partage.Helpers.Ui.EstMobileOuPortrait() ? "champ-info-mobile" : cssClass;
        }

        private string HeightGridInfo()
        {
            return Partage.Helpers.Ui.EstMobileOuPortrait() ? "100%" : "83vh";
        }

        public string ObtenirMotifRefus(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return string.Empty;
            }

            // The state is read from Dossier, not Parapheur; any state other than Refuse returns
            // the message unchanged, without the prefix.
            if (Dossier.Etat != (int) EtatDossier.Refuse)
            {
                return message;
            }

            string result = message;

            // Keeps the text after the first "||||", so "x |||| trop tard" gives "Motif : trop
            // tard"; without a separator the whole message gets the prefix.
            string[] sExpression = result.Split("||||");
            if (result.Contains("||||") && sExpression.Length > 0)
            {
                result = sExpression[1].Trim();
            }
            return $"Motif : {result}";
        }
    }
}
