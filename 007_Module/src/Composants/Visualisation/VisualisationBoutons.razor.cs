/*
 * Lays out a viewed dossier's action buttons as a two-cell MudGrid, each action drawn in menu
 * mode. A download action always fills the first cell, and the second depends on Etat: a delete
 * action for Preparer, a parapheur export for Recu. Every action gets the same Dossiers list and
 * the same three callbacks, so completion, refresh and deletion events from any of them reach this
 * component's parent.
 */
using Module.Facture.Modeles;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace Module.Facture.Composants.Visualisation;


public partial class VisualisationBoutons : ComponentBase
{

    [Inject] private ResourcesHelper ResourcesHelper { get; set; }

    [Parameter]
    public EtatDossier Etat { get; set; }

    [Parameter]
    public EventCallback OnActionTermine { get; set; }

    [Parameter]
    public EventCallback OnActualiserDossier { get; set; }

    [Parameter]
    public List<Dossier> Dossiers { get; set; } = new();

    [Parameter]
    public EventCallback OnSupprimerDossier { get; set; }


    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent(0, typeof(MudGrid));
        __builder.AddAttribute(1, "Class", "mt-2 taille-menu-action");
        __builder.AddAttribute(2, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent(3, typeof(MudItem));
            // xs 6 takes six of the grid's twelve columns, so the download action and the
            // state-specific action sit side by side at every screen width.
            __builder2.AddAttribute(4, "xs", 6);
            __builder2.AddAttribute(5, "ChildContent", (RenderFragment)(__builder3 =>
            {
                __builder3.OpenComponent(6, typeof(Composants.Actions.Telecharger));
                __builder3.AddAttribute(7, "Affichage", ModeAffichage.Menu);
                // Passing the parent's callback through the factory hands it on as is, so the
                // action's completion goes straight to the parent's handler.
                __builder3.AddAttribute(8, "OnActionTermine", EventCallback.Factory.Create(this, OnActionTermine));
                // The parent's callback takes no argument, so when the action raises it with a
                // Dossier the value is dropped and the parent only learns that a deletion took
                // place.
                __builder3.AddAttribute(9, "OnSupprimerDossier", EventCallback.Factory.Create<Dossier>(this, OnSupprimerDossier));
                __builder3.AddAttribute(10, "OnActualiserDossier", EventCallback.Factory.Create(this, OnActualiserDossier));
                __builder3.AddAttribute(11, "Dossiers", Dossiers);
                // A list sent back by the action replaces only this component's Dossiers and is
                // not raised to the parent; the next parameter set from the parent overwrites it.
                __builder3.AddAttribute(12, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, (__value) => { Dossiers = __value; }));
                // The download action receives the state as the enum's integer value rather than
                // as an EtatDossier.
                __builder3.AddAttribute(33, "Etat", (int)Etat);
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
            // Only Preparer and Recu add a second cell; for any other state the grid holds the
            // download action alone in the left half.
            if (Etat == EtatDossier.Preparer)
            {
                __builder2.OpenComponent(13, typeof(MudItem));
                __builder2.AddAttribute(14, "xs", 6);
                __builder2.AddAttribute(15, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    __builder3.OpenComponent(16, typeof(Module.Facture.Preparer.Actions.Supprimer));
                    __builder3.AddAttribute(17, "Affichage", ModeAffichage.Menu);
                    __builder3.AddAttribute(18, "OnActionTermine", EventCallback.Factory.Create(this, OnActionTermine));
                    __builder3.AddAttribute(19, "OnSupprimerDossier", EventCallback.Factory.Create<Dossier>(this, OnSupprimerDossier));
                    __builder3.AddAttribute(20, "OnActualiserDossier", EventCallback.Factory.Create(this, OnActualiserDossier));
                    __builder3.AddAttribute(21, "Dossiers", Dossiers);
                    __builder3.AddAttribute(22, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, (__value) => { Dossiers = __value; }));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            else if (Etat == EtatDossier.Recu)
            {
                __builder2.OpenComponent(23, typeof(MudItem));
                __builder2.AddAttribute(24, "xs", 6);
                __builder2.AddAttribute(25, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    __builder3.OpenComponent(26, typeof(Module.Facture.Reception.Actions.ExporterParapheur));
                    __builder3.AddAttribute(27, "Affichage", ModeAffichage.Menu);
                    __builder3.AddAttribute(28, "OnActionTermine", EventCallback.Factory.Create(this, OnActionTermine));
                    __builder3.AddAttribute(29, "OnSupprimerDossier", EventCallback.Factory.Create<Dossier>(this, OnSupprimerDossier));
                    __builder3.AddAttribute(30, "OnActualiserDossier", EventCallback.Factory.Create(this, OnActualiserDossier));
                    __builder3.AddAttribute(31, "Dossiers", Dossiers);
                    __builder3.AddAttribute(32, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, (__value) => { Dossiers = __value; }));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
        }
        ));
        __builder.CloseComponent();
    }
}
