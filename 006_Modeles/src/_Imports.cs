/*
 * Component class in the module namespace whose only member is an injected ResourcesHelper.
 */
using Microsoft.AspNetCore.Components;
using Partage.Composants.Helpers;

namespace Module.Helios;

public class _Imports : ComponentBase
{
    [Microsoft.AspNetCore.Components.Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = default!;
}
