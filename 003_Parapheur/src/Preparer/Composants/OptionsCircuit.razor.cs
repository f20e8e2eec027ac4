/*
 * Code-behind for a Blazor component that takes a Parapheur together with a ParapheurChanged
 * callback, the property-plus-Changed pair that Blazor's @bind-Parapheur two-way binding relies
 * on, along with a ModificationEnCours flag and the injected ResourcesHelper.
 */
using Microsoft.AspNetCore.Components;
using Partage.Composants.Helpers;

namespace Module.Parapheur.Preparer.Composants;
using Modeles = Module.Parapheur.Modeles;

public partial class OptionsCircuit : ComponentBase
{
    /// <summary>
    /// Modification en cours
    /// </summary>
    [Parameter]
    public bool ModificationEnCours { get; set; }

    /// <summary>
    /// Parapheur
    /// </summary>
    [Parameter]
    public Modeles.Parapheur Parapheur {get; set;}
    
    /// <summary>
    /// Parapheur Changed
    /// </summary>
    [Parameter]
    public EventCallback<Modeles.Parapheur> ParapheurChanged { get; set; }

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = null!;
}
