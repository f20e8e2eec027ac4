using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Module.Sae.Composants.Administration.Modeles;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;

namespace Module.Sae.Composants.Administration
{
    public partial class AdminNaturesActes : AdminNatureBase<ActesDroitNature>
    {
        [Inject] private ResourcesHelper ResourcesHelper { get; set; }

        [CascadingParameter] public AdminNatures Page { get; set; }

        public override int IdentifiantModule { get; set; } = 1;

    }
}
