/*
 * Builds the grid's column definitions in code. The render override installs ConstruireColonnes as
 * ChildContent, then runs the inherited render, and each Options flag adds one Syncfusion
 * GridColumn. Every column gets a tooltip header from ObtenirEnTete and a cell template that draws
 * only when the row context is a Modeles.Dossier. The title, date and state cells send clicks
 * through ObtenirClic to the row's open action, and the title and date cells highlight the page's
 * search text. Popovers under the title and state cells show the identifier or the raw state when
 * a component field matches the row.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Module.Template.Composants.Commun;
using Module.Template.Composants.Pages;
using MudBlazor;
using Partage.Composants;
using Syncfusion.Blazor.Grids;

namespace Module.Template.Composants.Tableaux
{
    public partial class TableauDossiers<TItem>
    {
        /// <summary>
        /// ChildContent is assigned before the base render runs, so the inherited markup receives
        /// the column fragment on every render and the columns are rebuilt from the current Options
        /// each time.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            ChildContent = ConstruireColonnes;
            base.BuildRenderTree(__builder);
        }

        /// <summary>
        /// Sequence numbers are fixed literals in separate ranges (0–6, 7–13, 14–20, 21–28). Each
        /// column keeps its own numbers whether or not earlier blocks are skipped, so the renderer
        /// diffs columns correctly when Options flags change.
        /// </summary>
        private void ConstruireColonnes(RenderTreeBuilder builder)
        {
            if (Options.Libelle)
            {
                builder.OpenComponent<GridColumn>(0);
                // Field names the Dossier property that this column binds to for sorting and
                // filtering.
                builder.AddComponentParameter(1, "Field", "Libelle");
                builder.AddComponentParameter(2, "HeaderText", PartageResources.NomDuDossier);
                builder.AddComponentParameter(3, "IsPrimaryKey", false);
                builder.AddComponentParameter(4, "Width", "250");
                builder.AddAttribute(5, "HeaderTemplate", ObtenirEnTete(PartageResources.NomDuDossier));
                // The method group is cast to RenderFragment<object> because the grid hands each
                // row over as an untyped context; the method checks the type itself.
                builder.AddAttribute(6, "Template", (RenderFragment<object>)ColonneLibelle);
                builder.CloseComponent();
            }

            if (Options.DateCreation)
            {
                builder.OpenComponent<GridColumn>(7);
                builder.AddComponentParameter(8, "Field", "DateCreation");
                builder.AddComponentParameter(9, "HeaderText", PartageResources.DateCreation);
                builder.AddComponentParameter(10, "IsPrimaryKey", false);
                builder.AddComponentParameter(11, "Width", "75");
                builder.AddAttribute(12, "HeaderTemplate", ObtenirEnTete(PartageResources.DateCreation));
                builder.AddAttribute(13, "Template", (RenderFragment<object>)ColonneDateCreation);
                builder.CloseComponent();
            }

            if (Options.Etat)
            {
                builder.OpenComponent<GridColumn>(14);
                // Bound to EtatLibelle, the same property FiltrerSurEtats filters on. When
                // Options.Etat is false this column is absent, and the page's state filters have
                // no column to target.
                builder.AddComponentParameter(15, "Field", "EtatLibelle");
                builder.AddComponentParameter(16, "HeaderText", PartageResources.EtatDossier);
                builder.AddComponentParameter(17, "IsPrimaryKey", false);
                builder.AddComponentParameter(18, "Width", "95");
                builder.AddAttribute(19, "HeaderTemplate", ObtenirEnTete(PartageResources.EtatDossier));
                builder.AddAttribute(20, "Template", (RenderFragment<object>)ColonneEtat);
                builder.CloseComponent();
            }

            if (Options.Informations)
            {
                // No Field is set, and filtering and sorting are turned off, so this column only
                // renders the icon template.
                builder.OpenComponent<GridColumn>(21);
                builder.AddComponentParameter(22, "HeaderText", PartageResources.Informations);
                builder.AddComponentParameter(23, "AllowFiltering", false);
                builder.AddComponentParameter(24, "AllowSorting", false);
                builder.AddComponentParameter(25, "IsPrimaryKey", false);
                builder.AddComponentParameter(26, "Width", "30");
                builder.AddAttribute(27, "HeaderTemplate", ObtenirEnTete(PartageResources.Informations));
                builder.AddAttribute(28, "Template", (RenderFragment<object>)ColonneInformations);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Returns a header template that ignores the grid's context and wraps the label in a
        /// MudTooltip carrying the same text. The full label can then be read on hover when a
        /// narrow column, such as the 30-pixel information one, cuts it short.
        /// </summary>
        private static RenderFragment<object> ObtenirEnTete(string texte) => context => builder =>
        {
            builder.OpenComponent<MudTooltip>(0);
            builder.AddComponentParameter(1, "RootClass", "liste-dossier-root-header-tooltip");
            builder.AddComponentParameter(2, "Class", "liste-dossier-header-tooltip");
            builder.AddComponentParameter(3, "Text", texte);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<MudItem>(5);
                contenu.AddAttribute(6, "ChildContent", (RenderFragment)(item => item.AddContent(7, texte)));
                contenu.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Wraps the open action for this row in an EventCallback. The Dossier is cast back to
        /// TItem with as, which yields null if the row object is not a TItem.
        /// </summary>
        private EventCallback<MouseEventArgs> ObtenirClic(Modeles.Dossier dossier)
        {
            return EventCallback.Factory.Create<MouseEventArgs>(this, EventUtil.AsNonRenderingEventHandler<MouseEventArgs>(ObtenirOpenAction(dossier as TItem)));
        }

        /// <summary>
        /// When the context is not a Modeles.Dossier, the cell renders nothing.
        /// </summary>
        private RenderFragment ColonneLibelle(object context) => builder =>
        {
            if (context is Modeles.Dossier dossier)
            {
                builder.OpenComponent<MudPopover>(0);
                builder.AddComponentParameter(1, "Class", "pr-2 pl-2");
                builder.AddComponentParameter(2, "AnchorOrigin", Origin.BottomLeft);
                // The identifier popover is open only for the row whose Identifiant equals
                // idDossierAffiche; every other row renders it closed.
                builder.AddComponentParameter(3, "Open", idDossierAffiche == dossier.Identifiant);
                builder.AddAttribute(4, "ChildContent", (RenderFragment)(contenu => contenu.AddContent(5, dossier.Identifiant)));
                builder.CloseComponent();

                builder.OpenComponent<MudItem>(6);
                builder.AddComponentParameter(7, "Class", "row-openable");
                builder.AddComponentParameter(8, "onclick", ObtenirClic(dossier));
                builder.AddAttribute(9, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudText>(10);
                    item.AddComponentParameter(11, "Typo", Typo.body2);
                    item.AddComponentParameter(12, "Style", "font-weight:500");
                    item.AddAttribute(13, "ChildContent", (RenderFragment)(texte =>
                    {
                        texte.OpenComponent<MudHighlighter>(14);
                        texte.AddComponentParameter(15, "Text", dossier.Libelle);
                        // MudHighlighter marks the page's current search text inside the title, so
                        // the cell follows the active search.
                        texte.AddComponentParameter(16, "HighlightedText", Page.Recherche);
                        texte.CloseComponent();
                    }));
                    item.CloseComponent();
                }));
                builder.CloseComponent();
            }
        };

        private RenderFragment ColonneDateCreation(object context) => builder =>
        {
            if (context is Modeles.Dossier dossier)
            {
                builder.OpenComponent<MudTooltip>(0);
                // The tooltip and the highlighted text both show DateCreation as the Dossier holds
                // it; no formatting is applied here.
                builder.AddComponentParameter(1, "Text", dossier.DateCreation);
                builder.AddAttribute(2, "ChildContent", (RenderFragment)(contenu =>
                {
                    contenu.OpenComponent<MudText>(3);
                    contenu.AddComponentParameter(4, "Class", "row-openable");
                    contenu.AddComponentParameter(5, "onclick", ObtenirClic(dossier));
                    contenu.AddComponentParameter(6, "Typo", Typo.body2);
                    contenu.AddComponentParameter(7, "Style", "font-weight:500");
                    contenu.AddAttribute(8, "ChildContent", (RenderFragment)(texte =>
                    {
                        texte.OpenComponent<MudHighlighter>(9);
                        texte.AddComponentParameter(10, "Text", dossier.DateCreation);
                        texte.AddComponentParameter(11, "HighlightedText", Page.Recherche);
                        texte.CloseComponent();
                    }));
                    contenu.CloseComponent();
                }));
                builder.CloseComponent();
            }
        };

        private RenderFragment ColonneEtat(object context) => builder =>
        {
            if (context is Modeles.Dossier dossier)
            {
                // A plain div carries the click, so both the popover and the state chip trigger
                // the open action for the row.
                builder.OpenElement(0, "div");
                builder.AddAttribute<MouseEventArgs>(1, "onclick", ObtenirClic(dossier));

                builder.OpenComponent<MudPopover>(2);
                builder.AddComponentParameter(3, "Class", "pr-2 pl-2");
                builder.AddComponentParameter(4, "AnchorOrigin", Origin.BottomLeft);
                // This popover is matched against idDossierPourEtatAffiche, a separate field from
                // the title popover's, so the two open independently. It shows the raw Etat value,
                // not EtatLibelle.
                builder.AddComponentParameter(5, "Open", idDossierPourEtatAffiche == dossier.Identifiant);
                builder.AddAttribute(6, "ChildContent", (RenderFragment)(contenu => contenu.AddContent(7, dossier.Etat)));
                builder.CloseComponent();

                builder.OpenComponent<MudChipDossierEtat>(8);
                builder.AddComponentParameter(9, "Dossier", dossier);
                builder.CloseComponent();

                builder.CloseElement();
            }
        };

        /// <summary>
        /// Static because it uses no instance state; no click handler is attached here, unlike the
        /// other cells.
        /// </summary>
        private static RenderFragment ColonneInformations(object context) => builder =>
        {
            if (context is Modeles.Dossier dossier)
            {
                builder.OpenComponent<IconesInformations>(0);
                builder.AddComponentParameter(1, "Dossier", dossier);
                builder.CloseComponent();
            }
        };
    }
}
