/*
 * Shows a scrolling list of acknowledgement elements, one block per element, using Blazor
 * virtualization so that only the blocks near the visible area are built. The per-element template
 * first draws a title with a status icon. It then draws a label/value grid, one row per non-null
 * field, and ends with a horizontal rule. The rendering helpers are static and work only on the
 * element passed in, so the component holds no state beyond its Elements parameter.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Module.Helios.Modeles;
using MudBlazor;
using Partage.Composants.Helpers;

namespace Module.Helios.Composants.Visualisation;

public class ElementsAcquittement : ComponentBase
{
    [Parameter]
    public List<ElementAcquittement> Elements { get; set; }
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Virtualize pulls items from Elements as they scroll into view and calls the template
        // below for each one, so blocks outside the viewport are never rendered.
        builder.OpenComponent<Virtualize<ElementAcquittement>>(0);
        builder.AddComponentParameter(1, "Items", Elements);
        // The template takes an element and returns a fragment that writes into the builder
        // Virtualize supplies.
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment<ElementAcquittement>)(element => contenu => RendreElement(contenu, element)));
        builder.CloseComponent();
    }

    private static void RendreElement(RenderTreeBuilder builder, ElementAcquittement element)
    {
        builder.OpenComponent<MudGrid>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(grille =>
        {
            grille.OpenComponent<MudItem>(0);
            grille.AddComponentParameter(1, "xs", 12);
            grille.AddComponentParameter(2, "Class", "d-flex statut-detail-acquittement");
            grille.AddComponentParameter(3, "Style", "justify-content: space-between");
            grille.AddAttribute(4, "ChildContent", (RenderFragment)(item => RendreStatut(item, element)));
            grille.CloseComponent();
        }));
        builder.CloseComponent();
        // The whitespace markup between the grids keeps its own sequence numbers (2, 7), so the
        // sibling components stay at stable positions during diffing.
        builder.AddMarkupContent(2, "\r\n    ");
        builder.OpenComponent<MudGrid>(3);
        builder.AddComponentParameter(4, "Class", "py-1");
        builder.AddComponentParameter(5, "Spacing", 0);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(grille =>
        {
            // Each row gets a distinct sequence (0 to 7), which AjouterLigne uses to open its
            // region.
            AjouterLigne(grille, 0, "Domaine", element.Domaine);
            AjouterLigne(grille, 1, Resources.ExerciceBordereau, element.ExerciceBordereau);
            AjouterLigne(grille, 2, Resources.IdentifiantUnique, element.IdentifiantUnique);
            AjouterLigne(grille, 3, Resources.LibelleAnoAck, element.LibelleAnoAck);
            AjouterLigne(grille, 4, Resources.NumeroAnoAck, element.NumeroAnoAck);
            AjouterLigne(grille, 5, Resources.NumeroBordereau, element.NumeroBordereau);
            AjouterLigne(grille, 6, Resources.NumeroLigne, element.NumeroLigne);
            AjouterLigne(grille, 7, Resources.NumeroPiece, element.NumeroPiece);
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(7, "\r\n    ");
        builder.OpenComponent<MudItem>(8);
        builder.AddComponentParameter(9, "Style", "width:100%");
        // A full-width rule separates this element's block from the next one.
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(item => item.AddMarkupContent(0, "<hr>")));
        builder.CloseComponent();
    }

    private static void RendreStatut(RenderTreeBuilder builder, ElementAcquittement element)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.subtitle1);
        builder.AddComponentParameter(2, "Color", Color.Primary);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(texte => texte.AddContent(0, Resources.Acquittement)));
        builder.CloseComponent();
        // Only "0" and "1" produce an icon: "0" shows the red error icon and "1" shows the green
        // check. Any other value, null included, leaves just the title. The two tests cannot both
        // match, so at most one icon appears.
        if (element.Etat == "0")
        {
            builder.OpenComponent<MudIcon>(4);
            builder.AddComponentParameter(5, "Class", "icon-statut-detail-acquittement-error");
            builder.AddComponentParameter(6, "Icon", Icons.Material.Filled.Error);
            builder.AddComponentParameter(7, "Color", Color.Error);
            builder.CloseComponent();
        }
        if (element.Etat == "1")
        {
            builder.OpenComponent<MudIcon>(8);
            builder.AddComponentParameter(9, "Class", "icon-statut-detail-acquittement-succes");
            builder.AddComponentParameter(10, "Icon", Icons.Material.Filled.Check);
            builder.AddComponentParameter(11, "Color", Color.Success);
            builder.CloseComponent();
        }
    }

    private static void AjouterLigne(RenderTreeBuilder builder, int sequence, string libelle, object valeur)
    {
        // A null value drops the whole row, label included, while an empty string still renders a
        // row with a blank value.
        if (valeur == null)
        {
            return;
        }
        // The region gives each row its own sequence scope, so the inner numbers 0 to 6 can repeat
        // across rows without clashing in the diff.
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudItem>(0);
        // Label and value widths always add up to 12 columns, 5+7 on mobile and 3+9 otherwise, so
        // each row fills one grid line.
        builder.AddComponentParameter(1, "xs", Partage.Helpers.Ui.EstMobile() ? 5 : 3);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudText>(0);
            item.AddComponentParameter(1, "Class", "text-bold");
            item.AddAttribute(2, "ChildContent", (RenderFragment)(texte => texte.AddContent(0, libelle)));
            item.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\r\n            ");
        builder.OpenComponent<MudItem>(4);
        builder.AddComponentParameter(5, "xs", Partage.Helpers.Ui.EstMobile() ? 7 : 9);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudText>(0);
            // The value is passed as an object and rendered through its string form, so numbers
            // and strings both display as text.
            item.AddAttribute(1, "ChildContent", (RenderFragment)(texte => texte.AddContent(0, valeur)));
            item.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
