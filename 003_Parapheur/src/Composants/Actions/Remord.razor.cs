using MudBlazor;
using Microsoft.AspNetCore.Components;
using Fluxor;
using Partage.Composants;

namespace Module.Parapheur.Composants.Actions
{
    public partial class Remord : BoutonAction<Modeles.Dossier>
    {
        protected override void OnInitialized()
        {
            Libelle = Resources.ActionLibelleRemord;
            Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M22 3H7c-.69 0-1.23.35-1.59.88L0 12l5.41 8.11c.36.53.9.89 1.59.89h15c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2zm-3 12.59L17.59 17 14 13.41 10.41 17 9 15.59 12.59 12 9 8.41 10.41 7 14 10.59 17.59 7 19 8.41 15.41 12 19 15.59z\"/>";
            Type = IconBouton.TypeBouton.Texte;

            base.OnInitialized();
        }



        public override async Task<bool> Executer()
        {
            if (!await DemanderValidation(Resources.TitreRemord, ResourcesHelper.AdapterEtesVousSur(Resources.RemordValidation)))
            {
                return false;
            }

            foreach (var dossier in DossiersSelectionnes)
            {
                if (await ClientDossier.ExercerDroitRemord(dossier))
                {
                    await SupprimerDossier(dossier);
                }
            }

            return true;
        }









        [Inject]
        Module.Parapheur.ClientApi.Dossier ClientDossier { get; set; }

        [Inject]
        IDialogService DialogService { get; set; }

        [Inject]
        HttpClient HttpClient { get; set; }

        [Inject]
        Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }
    }
}
