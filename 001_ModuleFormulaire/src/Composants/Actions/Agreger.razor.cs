/*
 * Renders the aggregated-download menu for a list of dossiers. The activator is an icon button,
 * and both it and the menu are disabled by the same DesactiverBoutons check. The menu holds a
 * by-nature entry only when PageEtat is Suivi, and a by-model entry in every case. Both entries
 * receive the current Dossiers and the callbacks passed in from the parent. When either entry
 * raises DossiersChanged, the new list is stored in Dossiers. A style block rendered after the
 * menu sets the colour of module logos inside popovers.
 */
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;
using Module.Formulaire.ClientApi;
using Module.Formulaire.Helpers;
using Module.Formulaire.Modeles;
using Authentification.Store;
using Newtonsoft.Json;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace Module.Formulaire.Composants.Actions;

public class Agreger : ComponentBase
{
    [Inject] private IState<AuthentificationState> AuthentificationState { get; set; } = null!;
    [Inject] private ResourcesHelper ResourcesHelper { get; set; } = null!;

    [Parameter] public List<Dossier> Dossiers { get; set; } = [];
    [Parameter] public EventCallback<List<Dossier>> DossiersChanged { get; set; }
    [Parameter] public IEnumerable<int> NaturesSelectionnees { get; set; } = [];
    [Parameter] public EventCallback OnActionTermine { get; set; }
    [Parameter] public EventCallback<Dossier> OnSupprimerDossier { get; set; }
    [Parameter] public EventCallback OnActualiserDossier { get; set; }
    [Parameter] public EtatDossier PageEtat { get; set; }
    [Parameter] public Origin AnchorOrigin { get; set; } = Origin.BottomLeft;
    [Parameter] public bool IsIcon { get; set; } = false;

    private List<int> etatAutorises = [(int)EtatDossier.Suivi];

    /// <summary>
    /// Raw SVG markup for the activator, passed as the Icon parameter of IconBouton.
    /// </summary>
    private const string IconeAgreger = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5,20h14v-2H5V20z M19,9h-4V3H9v6H5l7,7L19,9z\"/></g>";

    /// <summary>
    /// CSS emitted as raw markup after the menu. Every rule is scoped under .mud-popover, so it
    /// only reaches popover content. Logo fill and stroke use the palette's drawer-icon colour and
    /// switch to white while a clickable list item is hovered.
    /// </summary>
    private const string StyleMenu =
        "<style>\r\n" +
        "    .mud-popover .logo-module {\r\n" +
        "        fill: var(--mud-palette-drawer-icon);\r\n" +
        "    }\r\n" +
        "\r\n" +
        "    .mud-popover .logo-module-stroke {\r\n" +
        "        stroke: var(--mud-palette-drawer-icon);\r\n" +
        "    }\r\n" +
        "\r\n" +
        "    .mud-popover .mud-list-item-clickable:hover .logo-module {\r\n" +
        "        fill: #ffffff;\r\n" +
        "    }\r\n" +
        "\r\n" +
        "    .mud-popover .mud-list-item-clickable:hover .logo-module-stroke {\r\n" +
        "        stroke: #ffffff;\r\n" +
        "    }\r\n" +
        "\r\n" +
        "</style>";

    /// <summary>
    /// Returns true on mobile, when Dossiers is null or empty, or when no dossier has Selectionne
    /// set. For example, three dossiers with none selected give true. It is evaluated twice on each
    /// render, once for the menu and once for its activator.
    /// </summary>
    public bool DesactiverBoutons()
    {
        if (Ui.EstMobile()) return true;
        if (Dossiers == null || !Dossiers.Any()) return true;
        if (!Dossiers.Any(d => d.Selectionne)) return true;
        return false;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The sequence numbers 0 to 30 are fixed literals, one per position, and Blazor's diffing
        // matches on them. Any parameter added here needs its own unique, stable number.
        builder.OpenComponent<MudMenu>(0);
        builder.AddComponentParameter(1, "Disabled", DesactiverBoutons());
        builder.AddComponentParameter(2, "AnchorOrigin", AnchorOrigin);
        builder.AddComponentParameter(3, "TransformOrigin", Origin.TopLeft);
        // The activator content is the button that opens the menu. It gets its own Disabled value,
        // so it looks inactive in the same cases as the menu.
        builder.AddComponentParameter(4, "ActivatorContent", (RenderFragment)(activateur =>
        {
            activateur.OpenComponent<IconBouton>(5);
            activateur.AddComponentParameter(6, "Disabled", DesactiverBoutons());
            activateur.AddComponentParameter(7, "Variant", Variant.Outlined);
            activateur.AddComponentParameter(8, "Color", Color.Primary);
            activateur.AddComponentParameter(9, "Icon", IconeAgreger);
            activateur.AddComponentParameter(10, "Libelle", Resources.Agreger);
            activateur.AddComponentParameter(11, "Type", IconBouton.TypeBouton.Toolbar);
            activateur.AddComponentParameter(12, "IsIcon", IsIcon);
            activateur.CloseComponent();
        }));
        builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(contenu =>
        {
            // The by-nature entry is only offered on the Suivi page. Other pages show the by-model
            // entry alone.
            if (PageEtat == EtatDossier.Suivi)
            {
                contenu.OpenComponent<AgregerParNature>(14);
                contenu.AddComponentParameter(15, "Affichage", ModeAffichage.Menu);
                contenu.AddComponentParameter(16, "NaturesSelectionnees", NaturesSelectionnees);
                // The parent's callbacks are re-created with this component as the receiver before
                // being handed to the child.
                contenu.AddComponentParameter(17, "OnActionTermine", EventCallback.Factory.Create(this, OnActionTermine));
                contenu.AddComponentParameter(18, "OnSupprimerDossier", EventCallback.Factory.Create<Dossier>(this, OnSupprimerDossier));
                contenu.AddComponentParameter(19, "OnActualiserDossier", EventCallback.Factory.Create(this, OnActualiserDossier));
                contenu.AddComponentParameter(20, "Dossiers", Dossiers);
                // This handler replaces Dossiers with the child's list. Because the receiver is
                // this component, Blazor re-renders it after the callback runs.
                contenu.AddComponentParameter(21, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, (List<Dossier> valeur) => { Dossiers = valeur; }));
                contenu.CloseComponent();
            }

            // The by-model entry is rendered whatever PageEtat is, and it is wired to the same
            // callbacks and list as the by-nature entry.
            contenu.OpenComponent<AgregerParModele>(22);
            contenu.AddComponentParameter(23, "Affichage", ModeAffichage.Menu);
            contenu.AddComponentParameter(24, "OnActionTermine", EventCallback.Factory.Create(this, OnActionTermine));
            contenu.AddComponentParameter(25, "OnSupprimerDossier", EventCallback.Factory.Create<Dossier>(this, OnSupprimerDossier));
            contenu.AddComponentParameter(26, "OnActualiserDossier", EventCallback.Factory.Create(this, OnActualiserDossier));
            contenu.AddComponentParameter(27, "Dossiers", Dossiers);
            contenu.AddComponentParameter(28, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, (List<Dossier> valeur) => { Dossiers = valeur; }));
            contenu.CloseComponent();
        }));
        builder.CloseComponent();
        // The separator and the style block come after CloseComponent, so they are siblings of the
        // menu rather than part of its content.
        builder.AddMarkupContent(29, "\r\n\r\n");
        builder.AddMarkupContent(30, StyleMenu);
    }
}
