/*
 * Dashboard block for other flows; its behaviour comes from DossierParBase, plus an injected
 * ResourcesHelper.
 */
using Microsoft.AspNetCore.Components;
using Partage.Composants.Helpers;

namespace Module.Helios.TableauDeBord.Composants
{
    public class Autres : DossierParBase
    {
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; } = null!;
    }
}
