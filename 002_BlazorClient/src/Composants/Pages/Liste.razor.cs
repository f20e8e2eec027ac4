/*
 * Lays out the list view as nested MudBlazor components: a card holds a container, the container
 * holds a grid, and the grid holds two columns. The left column hosts ListeDossiers. Its callbacks
 * write the search text back to the cascaded PageBase, refresh that page's toolbar and replace
 * this component's Dossiers list. The right column hosts Visualisation and is hidden at medium
 * widths and below. Both children share Dossiers through DossiersChanged callbacks that reassign
 * the same property here. A click on a dossier goes through OuvrirVisualisation, which picks
 * between a dialog and the side panel.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Template.Composants.Listes;
using Module.Template.Modeles;
using Partage.Composants.Helpers;
using MudBlazor;

namespace Module.Template.Composants.Pages;

public class ListeBase : Partage.Composants.Listes.ListeBase<Dossier>
{
    /// <summary>
    /// Supplied by the fixed CascadingValue&lt;PageBase&gt; that PageBase wraps around this
    /// component. It provides the search text, the toolbar, the state and the mobile dialog.
    /// </summary>
    [CascadingParameter] private PageBase Page { get; set; }

    [Parameter]
    public List<Dossier> Dossiers { get; set; }

    /// <summary>
    /// Set by the reference capture in RenderVisualisation, so it stays null until the right column
    /// has actually rendered.
    /// </summary>
    public Visualisation.Visualisation Visualisation;

    [Inject] private ResourcesHelper ResourcesHelper { get; set; }

    /// <summary>
    /// On mobile the page opens the dossier in a dialog. Otherwise the dossier is loaded into the
    /// side panel, and -1 is sent as the identifier when dossier is null. If the panel reference
    /// has not been captured yet, nothing happens.
    /// </summary>
    public override async Task OuvrirVisualisation(Dossier dossier)
    {
        if (Partage.Helpers.Ui.EstMobile())
        {
            await Page.AfficherMessage(dossier);
        }
        else if (Visualisation != null)
        {
            await Visualisation.ChargerDossier(dossier?.Identifiant ?? -1);
        }
    }

    /// <summary>
    /// The sequence numbers are unique across this method and the Render helpers it reaches, from 0
    /// to 40. This gives every frame a stable position for Blazor's diff.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudCard>(0);
        builder.AddComponentParameter(1, "Elevation", 0);
        builder.AddComponentParameter(2, "Class", "flex-grow-1");
        builder.AddComponentParameter(3, "Style", "height: 100%; overflow: auto");
        // Each level's content is a method group cast to RenderFragment, which chains the card,
        // container, grid and columns together.
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)RenderConteneur);
        builder.CloseComponent();
    }

    private void RenderConteneur(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudContainer>(5);
        builder.AddComponentParameter(6, "MaxWidth", MaxWidth.False);
        builder.AddComponentParameter(7, "Class", "pa-0");
        builder.AddComponentParameter(8, "Style", "height:100%");
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)RenderGrille);
        builder.CloseComponent();
    }

    private void RenderGrille(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudGrid>(10);
        builder.AddComponentParameter(11, "Spacing", 0);
        builder.AddComponentParameter(12, "Style", "height:100%");
        builder.AddComponentParameter(13, "ChildContent", (RenderFragment)RenderColonnes);
        builder.CloseComponent();
    }

    private void RenderColonnes(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(14);
        builder.AddComponentParameter(15, "Class", "h-100 container-liste");
        // The list takes all 12 grid columns on extra-small screens and 3 of 12 from medium up.
        builder.AddComponentParameter(16, "xs", 12);
        builder.AddComponentParameter(17, "md", 3);
        builder.AddComponentParameter(18, "ChildContent", (RenderFragment)RenderListeDossiers);
        builder.CloseComponent();

        // MudHidden with MdAndDown hides the side panel on medium and smaller screens, leaving the
        // list alone there.
        builder.OpenComponent<MudHidden>(29);
        builder.AddComponentParameter(30, "Breakpoint", Breakpoint.MdAndDown);
        builder.AddComponentParameter(31, "ChildContent", (RenderFragment)RenderColonneVisualisation);
        builder.CloseComponent();
    }

    private void RenderListeDossiers(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ListeDossiers>(19);
        // List clicks route through OuvrirVisualisation, so the choice between mobile and desktop
        // handling stays in one method.
        builder.AddComponentParameter(20, "MessageClick",
            EventCallback.Factory.Create<Dossier>(this, async (Dossier d) => await OuvrirVisualisation(d)));
        builder.AddComponentParameter(21, "OnSelectAll",
            EventCallback.Factory.Create(this, new Action(() => Page.BarreOutilsBase.Actualiser())));
        builder.AddComponentParameter(22, "OnSelectDossier",
            EventCallback.Factory.Create(this, new Action(() => Page.BarreOutilsBase.Actualiser())));
        // The search text is passed down, and RechercheChanged stores edits back on the page,
        // which makes a manual two-way binding.
        builder.AddComponentParameter(23, "Recherche", Page.Recherche);
        builder.AddComponentParameter(24, "RechercheChanged",
            EventCallback.Factory.Create<string>(this, (string valeur) => { Page.Recherche = valeur; }));
        builder.AddComponentParameter(25, "Dossiers", Dossiers);
        builder.AddComponentParameter(26, "DossiersChanged",
            EventCallback.Factory.Create<List<Dossier>>(this, (List<Dossier> valeur) => { Dossiers = valeur; }));
        // Stores the rendered instance in the inherited ListeDossiers member. PageBase later reads
        // it as ListeBase.ListeDossiers.Liste.
        builder.AddComponentReferenceCapture(27, valeur => { ListeDossiers = (ListeDossiers)valeur; });
        builder.CloseComponent();
    }

    private void RenderColonneVisualisation(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(32);
        // Takes 9 columns, which fills the row beside the 3-column list on medium-and-up layouts.
        builder.AddComponentParameter(33, "xs", 9);
        builder.AddComponentParameter(34, "Style", "height: 100%; border-radius:var(--mud-default-borderradius);border:1px solid var(--tableau-contour);");
        builder.AddComponentParameter(35, "ChildContent", (RenderFragment)RenderVisualisation);
        builder.CloseComponent();
    }

    private void RenderVisualisation(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Visualisation.Visualisation>(36);
        builder.AddComponentParameter(37, "Etat", Page.Etat);
        builder.AddComponentParameter(38, "Dossiers", Dossiers);
        // When the panel hands back a new list, it is stored here and passed to both children on
        // the next render.
        builder.AddComponentParameter(39, "DossiersChanged",
            EventCallback.Factory.Create<List<Dossier>>(this, (List<Dossier> valeur) => { Dossiers = valeur; }));
        builder.AddComponentReferenceCapture(40, valeur => { Visualisation = (Visualisation.Visualisation)valeur; });
        builder.CloseComponent();
    }
}
