using Microsoft.AspNetCore.Components;
using MudBlazor;
using Partage.Composants;
using Module.Parapheur.Composants.Pages;
using Module.Parapheur.Viser.Composants;
using Partage.Composants.Helpers;
using Authentification.Store;
using Fluxor;

namespace Module.Parapheur.Composants.Actions
{
    public partial class Recuperer : BoutonAction<Modeles.Dossier>
    {
        protected override void OnInitialized()
        {
            Libelle = Resources.ActionLibelleRecuperer;
            Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12.5 8c-2.65 0-5.05.99-6.9 2.6L2 7v9h9l-3.62-3.62c1.39-1.16 3.16-1.88 5.12-1.88 3.54 0 6.55 2.31 7.6 5.5l2.37-.78C21.08 11.03 17.15 8 12.5 8z\"/>";

            VerifierPresenceDossiers = false;

            base.OnInitialized();
        }

        [Parameter] public PageBase? Page { get; set; }

        public override bool EstDesactive()
        {
            return false;
        }


        public override async Task<bool> Executer()
        {
            var parameters = new DialogParameters();
            var options = new DialogOptions { MaxWidth = MaxWidth.ExtraExtraLarge, FullWidth = true, BackdropClick = false };

            if (Partage.Helpers.Ui.EstMobile())
            {
                options = new DialogOptions { FullScreen = true, FullWidth = true, BackdropClick = false };
            }

            var dialog = DialogService.Show<DialogRecuperer>(Resources.TitreRecuperer, parameters, options);
            var resultConsulter = await dialog.Result;

            if (resultConsulter.Canceled)
            {
                return false;
            }

            return true;
        }









        [Inject]
        IDialogService DialogService { get; set; }

        [Inject]
        HttpClient HttpClient { get; set; }

        [Inject]
        Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }
    }
}
