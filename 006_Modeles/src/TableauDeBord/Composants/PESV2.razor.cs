/*
 * Dashboard block for PESV2 flows; its behaviour comes from DossierParBase, plus an injected
 * ResourcesHelper.
 */
using Microsoft.AspNetCore.Components;
using Partage.Composants.Helpers;

namespace Module.Helios.TableauDeBord.Composants
{
    public class PESV2 : DossierParBase
    {
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; } = null!;
    }
}
