/*
 * Code-behind for a component that filters folder states; the only code here injects the resource
 * helper.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace Module.Sae.Actions;

public class FiltreEtatsDossiers : ComponentBase
{
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = default!;
}
