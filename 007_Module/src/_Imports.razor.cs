/*
 * Injects the shared ResourcesHelper into the module's _Imports component.
 */
using Microsoft.AspNetCore.Components;
using Partage.Composants.Helpers;

namespace Module.Facture;

public partial class _Imports
{
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }
}
