/*
 * Renders the Excel export button together with a full-screen loading overlay. The parent passes
 * ChargementExport to switch the overlay on and off. The button itself comes from the base class
 * and is drawn after the overlay. Its click handler is supplied by the parent.
 */
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Facture.Modeles;
using static MudBlazor.Defaults;

namespace Module.Facture.Composants.Actions
{
    public class ExporterExcel : BoutonAction<Dossier>
    {
        [Parameter] public bool ChargementExport { get; set; }

        [Inject] private ResourcesHelper ResourcesHelper { get; set; }
        protected override void OnInitialized()
        {
            Libelle = Resources.ExporterExcel;
            Icone = "<path d=\"M13.92 2.4h-7.68c-1.060 0-1.92 0.86-1.92 1.92v0 15.36c0 1.060 0.86 1.92 1.92 1.92v0h11.52c1.060 0 1.92-0.86 1.92-1.92v0-11.52l-5.76-5.76zM15.648 19.68h-1.728l-1.92-3.264-1.92 3.264h-1.728l2.784-4.32-2.784-4.32h1.728l1.92 3.264 1.92-3.264h1.728l-2.784 4.32 2.784 4.32zM12.96 9.12v-5.28l5.28 5.28h-5.28z\"/>";
            Color = MudBlazor.Color.Default;
            // Turns on the inherited VerifierPresenceDossiers flag for this button, which the
            // Cloturer action does not set.
            VerifierPresenceDossiers = true;

            base.OnInitialized();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A dark overlay with AutoClose off cannot be dismissed by clicking it. It stays up
            // until ChargementExport returns to false.
            builder.OpenComponent<MudOverlay>(0);
            builder.AddComponentParameter(1, "DarkBackground", true);
            builder.AddComponentParameter(2, "AutoClose", false);
            builder.AddComponentParameter(3, "Visible", ChargementExport);
            // A visibility change raised by the overlay only updates this component's copy of the
            // parameter. The parent's value is replaced again on its next render.
            builder.AddComponentParameter(4, "VisibleChanged",
                EventCallback.Factory.Create<bool>(this, visible => ChargementExport = visible));
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(contenu =>
            {
                // Inside the overlay, a Chargement indicator shows its text in white so it stays
                // readable on the dark background.
                contenu.OpenComponent<Chargement>(6);
                contenu.AddComponentParameter(7, "Texte", "Export en cours...");
                contenu.AddComponentParameter(8, "CssColorText", "#FFFFFF");
                contenu.CloseComponent();
            }));
            builder.CloseComponent();

            // The base render tree comes after the overlay, so the button markup is emitted after
            // it.
            base.BuildRenderTree(builder);
        }
    }
}
