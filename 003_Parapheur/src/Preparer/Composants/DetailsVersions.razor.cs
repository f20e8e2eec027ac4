/*
 * Blazor component code-behind taking version details from its parent plus an injected resources
 * helper.
 */
using Microsoft.AspNetCore.Components;
using Module.Parapheur.Preparer.Modeles;
using Partage.Composants.Helpers;

namespace Module.Parapheur.Preparer.Composants;

public partial class DetailsVersions
{
    [Inject] private ResourcesHelper ResourcesHelper { get; set; }

    /// <summary>
    /// Defaults to an empty list, so the component starts with no versions when the parent omits
    /// it.
    /// </summary>
    [Parameter] public List<DetailVersions> InfosDetailsVersions { get; set; } = [];
}
