/*
 * Shows a grid of action buttons below a document: the information action always, and the
 * acknowledgement action only when AfficherAcquittement is true. Each button raises this
 * component's matching callback parameter, so the parent does the actual work. The grid is built
 * in code with fixed sequence numbers, and the condition is read again on every render.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Helios.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace Module.Helios.Composants.Visualisation;

public class MenuActions : ComponentBase
{
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }

    [Parameter] public List<Dossier> Dossiers { get; set; } = [];
    [Parameter] public EtatDossier Etat { get; set; }
    [Parameter] public EventCallback OnActionTermine { get; set; }
    [Parameter] public EventCallback OnClickAcquittement { get; set; }
    [Parameter] public EventCallback OnClickInformations { get; set; }
    [Parameter] public bool AfficherAcquittement { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudGrid>(0);
        builder.AddComponentParameter(1, "Class", "mt-2 taille-menu-action");
        builder.AddComponentParameter(2, "Spacing", 0);
        // The child fragment runs when MudGrid renders it, so a change to AfficherAcquittement
        // shows up after this component's next render.
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(grille =>
        {
            grille.OpenComponent<Actions.Informations>(4);
            grille.AddComponentParameter(5, "Affichage", ModeAffichage.Grille);
            // The callback wraps the parent's OnClickInformations with this component as receiver,
            // so this component re-renders once the parent's handler has finished.
            grille.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create(this, () => OnClickInformations.InvokeAsync()));
            grille.CloseComponent();

            if (AfficherAcquittement)
            {
                grille.OpenComponent<Actions.Acquittement>(7);
                grille.AddComponentParameter(8, "Affichage", ModeAffichage.Grille);
                grille.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create(this, () => OnClickAcquittement.InvokeAsync()));
                grille.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }
}
