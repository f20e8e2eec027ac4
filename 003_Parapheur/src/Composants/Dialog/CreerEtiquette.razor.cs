using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;


namespace Module.Parapheur.Composants.Dialog
{
    public partial class CreerEtiquette : ComponentBase
    {
        [CascadingParameter]
        private MudDialogInstance? MudDialog { get; set; }
        [Parameter]
        public string? Texte { get; set; }

        [Inject]
        private IState<AuthentificationState> AuthentificationState { get; set; }
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// Starts blocked and only VerifText clears it, so even a prefilled text cannot be
        /// validated until it is edited.
        /// </summary>
        private bool validationInterdite = true;
        private string texte = string.Empty;
        private readonly int longueurMax = 250;

        protected override void OnInitialized()
        {
            if (!string.IsNullOrEmpty(Texte))
            {
                texte = Texte;
            }

            base.OnInitialized();
        }

        private void VerifText(string value)
        {
            texte = value;
            // Exactly 250 characters is still allowed; empty or longer text blocks validation.
            validationInterdite = string.IsNullOrEmpty(texte) || texte.Length > longueurMax;
        }
        private void Valider()
        {
            var utilisateur = AuthentificationState.Value.Authentification.Utilisateur;
            // The author and local time header is added after the length check, so the returned
            // text can exceed 250 characters.
            texte = $"{utilisateur.Prenom} {utilisateur.Nom}, le {DateTime.Now:dd/MM/yyyy HH:mm:ss} : \n\n{texte}";
            MudDialog!.Close(DialogResult.Ok(texte));
        }

        private Color CouleurLongueur()
        {
            // Uses the same bound as VerifText, so the counter turns red exactly when length
            // blocks validation.
            if (texte.Length > longueurMax)
                return Color.Error;
            return Color.Default;
        }


        private void Cancel() => MudDialog!.Cancel();
    }
}
