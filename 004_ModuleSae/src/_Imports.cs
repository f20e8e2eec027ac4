using Microsoft.AspNetCore.Components;

using Partage.Composants.Helpers;

namespace Module.Sae
{
    /// <summary>Imports communs aux composants du module SAE.</summary>
    public class _Imports : ComponentBase
    {
        /// <summary>
        /// Set by dependency injection; ResourcesHelper must be registered as a service.
        /// </summary>
        [Inject] private ResourcesHelper ResourcesHelper { get; set; }
    }
}
