/*
 * Component code-behind whose only member is an injected resource helper.
 */
using Microsoft.AspNetCore.Components;
using Partage.Composants.Helpers;

namespace Module.Sae.Composants.Administration;

public partial class AdminPrestataires
{
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }
}
