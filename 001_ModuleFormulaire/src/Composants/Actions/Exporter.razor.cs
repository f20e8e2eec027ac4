/*
 * Renders an export menu by building the render tree in code: a MudMenu whose activator is an icon
 * button and whose items are export components, followed by a style block for icons in popovers.
 * Excel, CSV and JSON exports appear only outside the visualization dialog, while ExportParapheur
 * is always present. The menu and its button share one disabled rule. Every child receives the
 * current Dossiers list and writes a changed list back into this component's Dossiers, so the next
 * render passes the updated list on.
 */
using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Formulaire.ClientApi;
using Module.Formulaire.Modeles;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using MudBlazor;

namespace Module.Formulaire.Composants.Actions
{
    public class Exporter : ComponentBase
    {
        /// <summary>
        /// SVG path markup handed to IconBouton as its Icon; the first path is an unfilled 24x24
        /// box that fixes the drawing area.
        /// </summary>
        private const string IconeExport = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M2.01 21L23 12 2.01 3 2 10l15 2-15 2z\"/>";

        /// <summary>
        /// Targets icons under .mud-popover: they take the drawer icon colour and turn white while
        /// their clickable list item is hovered. A style element is not scoped, so it applies to
        /// every popover on the page.
        /// </summary>
        private const string StyleMenu = @"<style>
    .mud-popover .logo-module {
        fill: var(--mud-palette-drawer-icon);
    }

    .mud-popover .logo-module-stroke {
        stroke: var(--mud-palette-drawer-icon);
    }

    .mud-popover .mud-list-item-clickable:hover .logo-module {
        fill: #ffffff;
    }

    .mud-popover .mud-list-item-clickable:hover .logo-module-stroke {
        stroke: #ffffff;
    }

</style>";

        [Inject] private IState<AuthentificationState> AuthentificationState { get; set; }
        [Inject] private ResourcesHelper ResourcesHelper { get; set; }

        [Parameter] public EventCallback<List<Dossier>> DossiersChanged { get; set; }
        [Parameter] public EventCallback OnActionTermine { get; set; }
        [Parameter] public EventCallback OnClickExporterVersExcelOuCsv { get; set; }
        [Parameter] public Origin TransformOrigin { get; set; }
        [Parameter] public EventCallback<Dossier> OnSupprimerDossier { get; set; }
        [Parameter] public EventCallback OnActualiserDossier { get; set; }

        [Parameter] public List<Dossier> Dossiers { get; set; } = new();
        [Parameter] public Origin AnchorOrigin { get; set; } = Origin.BottomLeft;
        [Parameter] public Variant FormeBouton { get; set; } = Variant.Filled;
        [Parameter] public int IdReferentConfiguration { get; set; }
        [Parameter] public string IdIframe { get; set; }
        [Parameter] public bool EstDialogVisualisation { get; set; } = false;
        [Parameter] public string BoutonId { get; set; }
        [Parameter] public bool IsIcon { get; set; }
        [Parameter] public Dossier DossierCourant { get; set; } = new();

        [CascadingParameter]
        public Composants.Visualisation.Formulaire Formulaire { get; set; }

        private List<int> etatAutorises = new List<int> { 2 };

        /// <summary>
        /// Sequence numbers are fixed literals that Blazor uses to diff renders; keep each one
        /// unique and unchanged within a method when editing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudMenu>(0);
            // Same rule as the activator button below, so both are enabled or disabled together.
            builder.AddComponentParameter(1, "Disabled", DesactiverBoutons());
            builder.AddComponentParameter(2, "AnchorOrigin", AnchorOrigin);
            builder.AddComponentParameter(3, "TransformOrigin", TransformOrigin);
            builder.AddComponentParameter(4, "ActivatorContent", (RenderFragment)ConstruireBoutonExport);
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)ConstruireMenuExport);
            builder.CloseComponent();
            builder.AddMarkupContent(6, StyleMenu);
        }

        private void ConstruireBoutonExport(RenderTreeBuilder builder)
        {
            builder.OpenComponent<IconBouton>(0);
            builder.AddComponentParameter(1, "Id", BoutonId);
            builder.AddComponentParameter(2, "Disabled", DesactiverBoutons());
            builder.AddComponentParameter(3, "Color", Color.Primary);
            builder.AddComponentParameter(4, "Icon", IconeExport);
            builder.AddComponentParameter(5, "Libelle", PartageResources.Exporter);
            builder.AddComponentParameter(6, "Type", default(IconBouton.TypeBouton));
            builder.AddComponentParameter(7, "Variant", FormeBouton);
            builder.AddComponentParameter(8, "IsIcon", IsIcon);
            builder.CloseComponent();
        }

        private void ConstruireMenuExport(RenderTreeBuilder builder)
        {
            // Excel, CSV and JSON exports are left out of the visualization dialog; only
            // ExportParapheur is offered there.
            if (!EstDialogVisualisation)
            {
                builder.OpenComponent<ExporterXlsx>(0);
                builder.AddComponentParameter(1, "Affichage", ModeAffichage.Menu);
                // The bool passed to the parent callback tells the two exports apart: false here
                // for Excel, true for CSV below.
                builder.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create(this, () => OnClickExporterVersExcelOuCsv.InvokeAsync(false)));
                builder.AddComponentParameter(3, "Dossiers", Dossiers);
                // The child's updated list replaces this component's Dossiers, which the next
                // render hands to every export component.
                builder.AddComponentParameter(4, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, valeur => Dossiers = valeur));
                builder.CloseComponent();

                builder.OpenComponent<ExportCsv>(5);
                builder.AddComponentParameter(6, "Affichage", ModeAffichage.Menu);
                builder.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create(this, () => OnClickExporterVersExcelOuCsv.InvokeAsync(true)));
                builder.AddComponentParameter(8, "Dossiers", Dossiers);
                builder.AddComponentParameter(9, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, valeur => Dossiers = valeur));
                builder.CloseComponent();

                builder.OpenComponent<ExportJson>(10);
                builder.AddComponentParameter(11, "Affichage", ModeAffichage.Menu);
                builder.AddComponentParameter(12, "Dossiers", Dossiers);
                builder.AddComponentParameter(13, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, valeur => Dossiers = valeur));
                builder.CloseComponent();
            }

            builder.OpenComponent<ExportParapheur>(14);
            builder.AddComponentParameter(15, "Affichage", ModeAffichage.Menu);
            builder.AddComponentParameter(16, "IdReferentConfiguration", IdReferentConfiguration);
            builder.AddComponentParameter(17, "IdReferentFormulaire", GetReferent());
            builder.AddComponentParameter(18, "IdIframe", IdIframe);
            builder.AddComponentParameter(19, "EstDialogVisualisation", EstDialogVisualisation);
            builder.AddComponentParameter(20, "DossierCourant", DossierCourant);
            builder.AddComponentParameter(21, "Dossiers", Dossiers);
            builder.AddComponentParameter(22, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, valeur => Dossiers = valeur));
            // OnActionTermine is passed straight through, so ExportParapheur notifies the parent
            // directly.
            builder.AddComponentParameter(23, "OnActionTermine", OnActionTermine);
            builder.CloseComponent();
        }

        /// <summary>
        /// Disabled when the mobile check is true or Dossiers is null; outside the dialog at least
        /// one dossier must be selected, while inside it the selection is ignored. Example: dialog
        /// open, two dossiers, none selected, not mobile gives false, so export stays enabled.
        /// </summary>
        public bool DesactiverBoutons()
        {
            //Mobile pas d'export
            if (Ui.EstMobile()) return true;
            
            if (this.Dossiers == null) return true;

            if (!this.Dossiers.Any(d => d.Selectionne) && !EstDialogVisualisation) return true;
            return false;
        }

        private int GetReferent()
        {
            // Falls back to -1 when no Formulaire is cascaded or it has no Referent, so
            // ExportParapheur always receives an int.
            return this.Formulaire?.Referent?.Identifiant ?? -1;
        }
    }
}
