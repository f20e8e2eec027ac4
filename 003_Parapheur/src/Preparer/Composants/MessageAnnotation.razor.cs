/*
 * Code-behind for a Blazor component that receives a Parapheur, its list of Circuit actors and an
 * assistant-mode flag as parameters, and injects ResourcesHelper, with no logic of its own.
 */
using Microsoft.AspNetCore.Components;
using Module.Parapheur.Modeles;
using Partage.Composants.Helpers;

namespace Module.Parapheur.Preparer.Composants;
using Modeles = Module.Parapheur.Modeles;

public partial class MessageAnnotation : ComponentBase
{
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = null!;

    [Parameter]
    public Modeles.Parapheur Parapheur { get; set; }

    [Parameter]
    public List<Circuit> ActeursCircuit { get; set; }

    [Parameter]
    public bool ModeAssistant { get; set; }
}
