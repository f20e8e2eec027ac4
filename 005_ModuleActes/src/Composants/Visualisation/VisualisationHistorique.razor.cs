/*
 * Displays the history steps of a case as a virtualized list, wrapped in a right-positioned
 * MudTimeline except on tablets. Actualiser is how data arrives: it keeps only steps whose Etat is
 * set and re-renders. Each kept step is drawn by the Historique component, which also gets the
 * full list.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using MudBlazor;
using Module.Actes.Modeles;
using Partage.Composants.Helpers;
using Partage.Helpers;
using HistoriqueModele = Module.Actes.Modeles.Historique;

namespace Module.Actes.Composants.Visualisation;

public class VisualisationHistorique : ComponentBase
{
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = null!;
    
    List<HistoriqueModele> etapesHistoriques = new List<HistoriqueModele>();
    
    public void Actualiser(List<HistoriqueModele> historiques)
    {
        // A null list is ignored, so the steps shown before stay on screen.
        if (historiques is null)
            return;
        // A fresh list replaces the old one rather than clearing it; steps with null or empty Etat
        // are dropped, so five entries with two blank states show three.
        etapesHistoriques = new();
        List<HistoriqueModele> etapes = historiques.Where(h => !string.IsNullOrEmpty(h.Etat)).ToList();
        if(etapes.Any())
            etapesHistoriques.AddRange(etapes);
        StateHasChanged();
    }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Ui.EstTablette)
        {
            AjouterEtapes(builder, 0);
        }
        else
        {
            builder.OpenComponent<MudTimeline>(6);
            builder.AddAttribute(7, "Class", "w-100");
            builder.AddAttribute(8, "Style", "overflow-x: hidden;");
            builder.AddAttribute(9, "TimelineAlign", TimelineAlign.Default);
            builder.AddAttribute(10, "TimelinePosition", TimelinePosition.Right);
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(contenu => AjouterEtapes(contenu, 12)));
            builder.CloseComponent();
        }

        // The style block is emitted in both layouts.
        builder.AddMarkupContent(18, "<style>\r\n    .etape-historique {\r\n        width: 100%;\r\n    }\r\n</style>");
    }

    private void AjouterEtapes(RenderTreeBuilder builder, int sequence)
    {
        // Virtualize renders only the items in view; AjouterEtapes uses sequence numbers from its
        // start up to start plus five.
        builder.OpenComponent<Virtualize<HistoriqueModele>>(sequence);
        builder.AddAttribute(sequence + 1, "Items", etapesHistoriques);
        builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment<HistoriqueModele>)(etapeHistorique => contenu =>
        {
            contenu.OpenComponent<Composants.Historique>(sequence + 3);
            contenu.AddAttribute(sequence + 4, "EtapeHistorique", etapeHistorique);
            contenu.AddAttribute(sequence + 5, "EtapesHistoriques", etapesHistoriques);
            contenu.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
