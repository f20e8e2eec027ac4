using Microsoft.AspNetCore.Components;
using Module.Actes.Modeles;
using Partage.Composants;

namespace Module.Actes.Composants.Actions
{
    /// <summary>
    /// Carte « Suivi » de la visualisation : ouvre le suivi de la préfecture (réponse, documents).
    /// </summary>
    public class Suivi : BoutonAction<Dossier>
    {
        public override bool EstDesactive()
        {
            return false;
        }

        protected override void OnInitialized()
        {
            Libelle = Resources.Suivi;
            Icone = MudBlazor.Icons.Material.Filled.TrackChanges;
            VerifierPresenceDossiers = false;
            base.OnInitialized();
        }
    }
}
