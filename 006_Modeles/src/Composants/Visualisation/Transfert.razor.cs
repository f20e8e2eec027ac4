/*
 * Renders a heading and a three-row label/value grid for the transfer held by the Document
 * parameter, and renders nothing when that transfer is null. BuildRenderTree writes the heading
 * and grid straight into the render tree and hands each row to AjouterLigne, which wraps the row's
 * frames in a region so every row can reuse the same inner sequence numbers.
 */
using Humanizer;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Module.Helios.Modeles;
using Partage.Composants.Helpers;
using Partage.Helpers;

namespace Module.Helios.Composants.Visualisation
{
    public class Transfert : ComponentBase
    {
        #region Paramètres
        
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        [Parameter]
        public DocumentHelios Document { get; set; } = new();

        #endregion Paramètres

        #region Méthodes

        /// <summary>
        /// Returns "83vh" when Ui.EstMobile() is false and "100%" when it is true.
        /// </summary>
        private string HeightGridInfo()
        {
            if (!Ui.EstMobile())
            {
                return "83vh";
            }

            return "100%";
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Document defaults to a new instance, so only its Transfert is checked; without a
            // Transfert, not even the heading is emitted.
            if (Document.Transfert == null)
            {
                return;
            }

            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h6);
            builder.AddComponentParameter(2, "Color", Color.Primary);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(titre => titre.AddContent(0, Resources.Transfert)));
            builder.CloseComponent();

            builder.OpenComponent<MudGrid>(4);
            builder.AddComponentParameter(5, "Class", "py-1");
            builder.AddComponentParameter(6, "Spacing", 0);
            // Each row gets its own sequence number, 0, 1 or 2, within this fragment, and
            // AjouterLigne uses it to open that row's region.
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(grille =>
            {
                AjouterLigne(grille, 0, Resources.Identifiant, "identifiant-transfert", Document.Transfert.Identifiant);
                AjouterLigne(grille, 1, Resources.DateEmission, "date-emission-transfert", Document.Transfert.DateEmission);
                AjouterLigne(grille, 2, Resources.DateReceptionAR, "date-accuse-reception-transfert", Document.Transfert.DateAccuseReception);
            }));
            builder.CloseComponent();
        }

        private static void AjouterLigne(RenderTreeBuilder builder, int sequence, string libelle, string classe, object valeur)
        {
            // The region scopes sequence numbers, so the 0–6 used below stay unique for the diff
            // even though all three rows use the same ones.
            builder.OpenRegion(sequence);

            builder.OpenComponent<MudItem>(0);
            // Label and value widths add up to the 12-column grid: 5 + 7 when Ui.EstMobile() is
            // true, 3 + 9 otherwise.
            builder.AddComponentParameter(1, "xs", Ui.EstMobile() ? 5 : 3);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudText>(0);
                item.AddComponentParameter(1, "Class", "text-bold");
                item.AddAttribute(2, "ChildContent", (RenderFragment)(texte => texte.AddContent(0, libelle)));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(3);
            // The caller's class, such as "date-emission-transfert", goes on the value cell only.
            builder.AddComponentParameter(4, "Class", classe);
            builder.AddComponentParameter(5, "xs", Ui.EstMobile() ? 7 : 9);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudText>(0);
                // valeur arrives as object, so identifiers and dates are written through the
                // object overload of AddContent and are not formatted here.
                item.AddAttribute(1, "ChildContent", (RenderFragment)(texte => texte.AddContent(0, valeur)));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.CloseRegion();
        }

        #endregion Méthodes
    }
}
