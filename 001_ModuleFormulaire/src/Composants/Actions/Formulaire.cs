using Module.Formulaire.Modeles;
using Partage.Composants;

namespace Module.Formulaire.Composants.Actions
{
    /// <summary>
    /// Action du menu de la visualisation : revenir au formulaire de la saisie.
    /// </summary>
    public class Formulaire : BoutonAction<Dossier>
    {
        protected override void OnInitialized()
        {
            Libelle = Resources.Formulaire;
            Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M14 2H6c-1.1 0-2 .9-2 2v16c0 1.1.9 2 2 2h12c1.1 0 2-.9 2-2V8l-6-6zm2 16H8v-2h8v2zm0-4H8v-2h8v2zm-3-5V3.5L18.5 9H13z\"/>";
            VerifierPresenceDossiers = false;
            base.OnInitialized();
        }
    }
}
