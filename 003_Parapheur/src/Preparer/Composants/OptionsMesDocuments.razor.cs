/*
 * Code-behind for a Razor component that takes Parapheur and ParapheurChanged as a two-way
 * bindable pair and injects ResourcesHelper for its markup.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Partage.Composants.Helpers;

namespace Module.Parapheur.Preparer.Composants
{
    using Modeles = Module.Parapheur.Modeles;
    public partial class OptionsMesDocuments
    {
        [Parameter]
        public Modeles.Parapheur Parapheur { get; set; }

        [Parameter]
        public EventCallback<Modeles.Parapheur> ParapheurChanged { get; set; }

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }
    }
}
