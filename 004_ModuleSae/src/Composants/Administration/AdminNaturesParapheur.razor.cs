using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Modeles;
using Partage.Helpers;
using Module.Sae.Composants.Administration.Modeles;
using Module.Sae.Helpers;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Spinner;
using Newtonsoft.Json;

namespace Module.Sae.Composants.Administration
{
    public partial class AdminNaturesParapheur : AdminNatureBase<ParapheurDroitNature>
    {
        [CascadingParameter]
        public AdminNatures Page { get; set; }

        [Inject]
        private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }

        public override int IdentifiantModule { get; set; } = 86;
    }
}
