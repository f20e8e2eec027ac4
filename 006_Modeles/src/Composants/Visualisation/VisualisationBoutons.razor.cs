/*
 * Declares a component that takes a list of folders (empty by default), a folder state and three
 * callbacks, but renders nothing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Helios.Modeles;
using Partage.Composants.Helpers;

namespace Module.Helios.Composants.Visualisation;

public class VisualisationBoutons : ComponentBase
{
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }
    [Parameter]
    public List<Dossier> Dossiers { get; set; } = [];
    [Parameter]
    public EtatDossier Etat { get; set; }
    [Parameter]
    public EventCallback OnActionTermine { get; set; }
    [Parameter]
    public EventCallback OnActualiserDossier { get; set; }
    [Parameter]
    public EventCallback OnSupprimerDossier { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // No frames are added, so the output stays empty whatever the parameters hold.
        _ = Etat;
    }
}
