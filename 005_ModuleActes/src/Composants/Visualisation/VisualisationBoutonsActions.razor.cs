/*
 * Shows the action buttons for a case according to Etat: Signer and Refuser for
 * EtatDossier.Signer, Viser and Refuser for Viser, and Tamponner, hidden at SmAndDown, for
 * Historique or Suivi. Every action receives the same one-item list built from DossierCourant as
 * Dossiers, and each action can replace that list through DossiersChanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Partage.Composants.Helpers;
using Module.Actes.Historique.Actions;
using Module.Actes.Modeles;

namespace Module.Actes.Composants.Visualisation;

public class VisualisationBoutonsActions : ComponentBase
{
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = null!;
    
    private Dossier dossier;

    [Parameter]
    [EditorRequired]
    public EtatDossier Etat { get; set; }

    [Parameter]
    public bool EstMenuElementsRecus { get; set; } = true;

    [Parameter]
    public Dossier DossierCourant
    {
        get => dossier;
        set
        {
            // Returning on an equal value stops a two-way binding that echoes the case back from
            // raising the callback and re-rendering again.
            if (dossier == value)
                return;
            dossier = value;
            if (dossier is not null)
            {
                // A non-null case replaces the list's content, so the actions get only that case;
                // null leaves the previous list in place.
                dossierVisualise.Clear();
                dossierVisualise.Add(DossierCourant);
                DossierCourant.Selectionne = true;
            }

            DossierCourantChanged.InvokeAsync(dossier);
            StateHasChanged();
        }
    }

    [Parameter]
    public EventCallback<Dossier> DossierCourantChanged { get; set; }

    [Parameter]
    public EventCallback OnActionTermine { get; set; }

    List<Dossier> dossierVisualise = new List<Dossier>();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Etat == EtatDossier.Signer)
        {
            // AjouterAction uses four sequence numbers from its start, hence the gaps: Signer
            // takes 0 to 3, the markup takes 4, and Refuser takes 5 to 8.
            AjouterAction<Signer.Actions.Signer>(builder, 0);
            builder.AddMarkupContent(4, "\r\n    ");
            AjouterAction<Module.Actes.Composants.Actions.Refuser>(builder, 5);
        }

        if (Etat == EtatDossier.Viser)
        {
            AjouterAction<Viser.Actions.Viser>(builder, 9);
            builder.AddMarkupContent(13, "\r\n    ");
            AjouterAction<Module.Actes.Composants.Actions.Refuser>(builder, 14);
        }

        if (Etat == EtatDossier.Historique || Etat == EtatDossier.Suivi)
        {
            builder.OpenComponent<MudHidden>(18);
            builder.AddAttribute(19, "Breakpoint", Breakpoint.SmAndDown);
            builder.AddAttribute(20, "ChildContent", (RenderFragment)(contenu => AjouterAction<Tamponner>(contenu, 21)));
            builder.CloseComponent();
        }
    }

    private void AjouterAction<TAction>(RenderTreeBuilder builder, int sequence) where TAction : IComponent
    {
        builder.OpenComponent<TAction>(sequence);
        builder.AddAttribute(sequence + 1, "OnActionTermine", OnActionTermine);
        builder.AddAttribute(sequence + 2, "Dossiers", dossierVisualise);
        // With this component as receiver, a new list reported by a child is stored here and this
        // component then re-renders.
        builder.AddAttribute(sequence + 3, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, valeur => dossierVisualise = valeur));
        builder.CloseComponent();
    }
}
