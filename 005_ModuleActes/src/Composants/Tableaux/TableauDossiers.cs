/*
 * Renders the columns of a Syncfusion data grid that lists dossiers, and applies the grid's column
 * filters from the search state held by the hosting page. BuildRenderTree sets ChildContent to a
 * fragment that emits one GridColumn for each flag turned on in the OptionsListeDossiers taken
 * from the page. Each column has a cell template that pattern-matches the row to Dossier,
 * highlights the page's search text and, for most columns, opens the dossier on click.
 * OnInitialized derives the grid Id and the options from the page's EtatEnum before the base
 * initialisation runs. AppliquerLesFiltres, when the page is in table mode, clears earlier filters
 * and then reapplies the state filter and the nature filter through DefaultGrid.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Module.Actes.Composants.Commun;
using Module.Actes.Composants.Pages;
using Module.Actes.Modeles;
using MudBlazor;
using Syncfusion.Blazor.Grids;
using Partage.Helpers;
using Partage.Composants.Tableau;
using Partage.Composants.Modeles;
using Partage.Composants.Helpers;
using Partage.Composants;
using Humanizer;
using Module.Actes.Nomenclature.Modeles;

namespace Module.Actes.Composants.Tableaux
{
    /// <summary>
    /// Specialises the base dossier table for TItem, a Dossier subtype. Page, Options, Id,
    /// ChildContent, DefaultGrid and ObtenirOpenAction come from the base types; this class
    /// supplies the concrete column set and the filter rules.
    /// </summary>
    public class TableauDossiers<TItem> : TableauDossiersBase<TItem> where TItem : Dossier
    {
        #region Parameters
        /// <summary>
        /// Set by Blazor dependency injection through the [Inject] attribute; injection also works
        /// on non-public properties, so the private setter is enough.
        /// </summary>
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        [Parameter]
        public List<Classification> MatieresEnfants { get; set; }

        [Parameter]
        public EventCallback<List<Classification>> MatieresEnfantsChanged { get; set; }
        #endregion

        #region Properties
        /// <summary>
        /// Typed view of the base Page. The getter yields null when the stored page is not a
        /// PageBase, and the setter stores null when the value is not a PageBase&lt;TItem&gt;,
        /// because the as operator never throws. Every method here dereferences Page, so the
        /// component needs a PageBase&lt;TItem&gt; host.
        /// </summary>
        private PageBase Page
        {
            get => base.Page as PageBase;
            set => base.Page = value as PageBase<TItem>;
        }
        /// <summary>
        /// Hides the base Options with the dossier-specific type, so the render code can read flags
        /// such as Libelle or Etat. The getter returns null if the base holds another options type.
        /// OnInitialized fills it from Page.ObtenirOptions.
        /// </summary>
        public new OptionsListeDossiers Options
        {
            get => base.Options as OptionsListeDossiers;
            set => base.Options = value;
        }
        #endregion

        #region Methods
        #region Métiers
        /// <summary>
        /// Reads the first four characters as an integer. It returns -1 when the string is null,
        /// empty or shorter than four characters, or when its prefix does not parse. Example:
        /// "1234abcd" slices to "1234" and returns 1234; "12a4xyz" slices to "12a4", fails to parse
        /// and returns -1; "123" is too short and returns -1.
        /// </summary>
        public int ObtenirInt(string chaine)
        {
            if (string.IsNullOrEmpty(chaine) || chaine.Length < 4)
            {
                return -1;
            }
            // Range syntax keeps characters 0 to 3; the length check above guarantees that the
            // slice stays in range.
            chaine = chaine[..4];

            // This TryParse overload uses the current culture and the default integer style, so a
            // leading sign is accepted: "-123" returns -123.
            if (int.TryParse(chaine, out int annee))
            {
                return annee;
            }

            // This is the fallback for a four-character prefix that is not a number.
            return -1;
        }

        /// <summary>
        /// Reapplies the grid filters from the page's search state. Clearing comes first so that
        /// filters from an earlier pass do not add to the new ones. The state filter and then the
        /// nature filter are added column by column, and each one recomputes the filter value
        /// stored on the page as it runs.
        /// </summary>
        public override async Task AppliquerLesFiltres()
        {
            // Nothing is done when the page is not in table mode; DefaultGrid is left untouched.
            if (!Page.ModeTableau)
            {
                return;
            }
            // This test reads the filter values stored by the previous pass, before
            // FiltrerSurEtats and FiltrerSurNatureSuivi overwrite them. If any of them was set,
            // the grid still carries column filters that have to be removed. FiltreNature is
            // tested here but is not recomputed in this class.
            if (Page.FiltreEtatsTextuels.Any() || !string.IsNullOrEmpty(Page.FiltreNatureSuivi) || !string.IsNullOrEmpty(Page.FiltreNature))
            {
                // Removes the filters on every column, not only the two reapplied below, so any
                // other column filter the user set is dropped as well.
                await DefaultGrid.ClearFilteringAsync();
            }
            // Each step awaits the grid before the next one starts. The two column filters are
            // therefore added in sequence, and the grid combines filters on different columns with
            // AND.
            await FiltrerSurEtats();
            await FiltrerSurNatureSuivi();
        }

        private async Task FiltrerSurEtats()
        {
            // propertyName is passed as the grid column field, so it has to equal the Field of the
            // state column, nameof(Dossier.EtatLibelle).
            var propertyName = PropertyUtils.GetPropertyName(() => new Modeles.Dossier().EtatLibelle);
            // The page's current state selection replaces the stored list on every pass, so the
            // clearing test in AppliquerLesFiltres sees these values on the next call.
            Page.FiltreEtatsTextuels = Page.EtatsRecherches();
            // A null or empty list adds no filter; the == true comparison treats null the same as
            // empty.
            if (Page.FiltreEtatsTextuels?.Any() == true)
            {
                // Turns URL-encoded spaces back into spaces so that each value can equal a grid
                // label; for example "A%20B" becomes "A B". Only %20 is decoded, and other escapes
                // stay as they are. The collection expression builds a new collection rather than
                // editing the old one.
                Page.FiltreEtatsTextuels = [.. Page.FiltreEtatsTextuels.Select(f => f.Replace("%20", " "))];
                // The equal operator with the or predicate keeps rows whose EtatLibelle equals any
                // one of the listed values. With the values X and Y, a row passes if it shows X or
                // Y.
                await DefaultGrid.FilterByColumnAsync(propertyName, "equal", Page.FiltreEtatsTextuels, "or");
            }
        }

        private async Task FiltrerSurNatureSuivi()
        {
            // The column name of Dossier.Nature, which matches the Field of the Nature column
            // built in BuildRenderTree.
            var propertyName = PropertyUtils.GetPropertyName(() => new Modeles.Dossier().Nature);
            // Stored on the page even when empty, so the next AppliquerLesFiltres pass knows
            // whether a nature filter was applied.
            Page.FiltreNatureSuivi = Page.NatureSuiviRecherches();
            if (!string.IsNullOrEmpty(Page.FiltreNatureSuivi))
            {
                // A single value is passed, so the or predicate has nothing to combine and the
                // filter keeps rows whose Nature equals that value.
                await DefaultGrid.FilterByColumnAsync(propertyName, "equal", Page.FiltreNatureSuivi, "or");
            }
        }
        #endregion

        #region Initialisation
        /// <summary>
        /// Blazor runs OnInitialized after parameters are assigned, so Page is available here. Id
        /// and Options are derived before base.OnInitialized so that the base initialisation
        /// already sees them.
        /// </summary>
        protected override void OnInitialized()
        {
            // One id per state, so tables for different states get different ids.
            Id = ObtenirId(Page.EtatEnum);
            // The flags chosen here decide which columns BuildRenderTree emits until Options is
            // set again; OnInitialized runs only once per component instance.
            Options = Page.ObtenirOptions(Page.EtatEnum);
            base.OnInitialized();
        }
        #endregion

        #region Writers
        /// <summary>
        /// Prefixes the enum member name with a fixed string, so a member named X gives
        /// "actesTableauX". A numeric value with no named member gives its number instead, for
        /// example "actesTableau7".
        /// </summary>
        private string ObtenirId(EtatDossier etat)
        {
            return string.Concat("actesTableau", etat.ToString());
        }
        #endregion
        #endregion

        #region Render
        /// <summary>
        /// Sets ChildContent to the column fragment and then lets the base render, so the base grid
        /// receives the current column set. The assignment is repeated on every render, and the
        /// fragment reads Options and Page each time it runs, so any change to either shows up on
        /// the next render.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // div is the render tree builder for the grid's column content. Sequence numbers are
            // literal constants tied to source positions so that Blazor's diffing can match frames
            // between renders. A column whose flag is false produces no frames at all.
            ChildContent = div =>
            {
                // Numéro d'acte column: it shows the libellé with search highlighting, a popover
                // holding the dossier identifier, and a click target that opens the dossier.
                if (Options.Libelle)
                {
                    div.OpenComponent<GridColumn>(0);
                    // Field binds the column to Libelle, so the grid sorts and filters on that
                    // property, while the Template below only controls what is displayed.
                    div.AddComponentParameter(1, nameof(GridColumn.Field), nameof(Dossier.Libelle));
                    div.AddComponentParameter(2, nameof(GridColumn.HeaderText), PartageResources.NumeroActe);
                    div.AddComponentParameter(3, nameof(GridColumn.IsPrimaryKey), false);
                    // Widths are given as strings; the grid reads a plain number such as "150" as
                    // pixels.
                    div.AddComponentParameter(4, nameof(GridColumn.Width), "150");
                    // The grid calls this template with each row typed as object. The is Dossier
                    // test renders nothing for anything else, so such a row gets an empty cell.
                    div.AddAttribute(5, nameof(GridColumn.Template), new RenderFragment<object>(context =>
                    {
                        return builder =>
                        {
                            if (context is Dossier dossier)
                            {
                                builder.OpenComponent<MudPopover>(6);
                                builder.AddComponentParameter(7, nameof(MudPopover.Class), "pr-2 pl-2");
                                builder.AddComponentParameter(8, nameof(MudPopover.AnchorOrigin), Origin.BottomLeft);
                                // The popover is open only for rows whose Identifiant equals
                                // idDossierAffiche; every other row keeps it closed.
                                builder.AddComponentParameter(9, nameof(MudPopover.Open), idDossierAffiche == dossier.Identifiant);
                                builder.AddAttribute(10, nameof(MudPopover.ChildContent), new RenderFragment(builder2 =>
                                {
                                    builder2.AddContent(11, dossier.Identifiant);
                                }));
                                builder.CloseComponent();
                                // Whitespace-only markup placed between the popover and the
                                // clickable item; it adds a text node and no visible element.
                                builder.AddMarkupContent(12, @"
                        ");
                                builder.OpenComponent<MudItem>(13);
                                builder.AddComponentParameter(14, nameof(MudItem.Class), "row-openable");
                                // ObtenirOpenAction supplies the click handler for this row.
                                // AsNonRenderingEventHandler stops the click from triggering a
                                // re-render of this component by itself. The dossier as TItem cast
                                // yields null when the row is a Dossier but not a TItem.
                                builder.AddComponentParameter(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EventUtil.AsNonRenderingEventHandler<MouseEventArgs>(ObtenirOpenAction(dossier as TItem))));
                                builder.AddAttribute(16, nameof(MudItem.ChildContent), new RenderFragment(builder2 =>
                                {
                                    builder2.OpenComponent<MudText>(17);
                                    builder2.AddComponentParameter(18, nameof(MudText.Typo), Typo.body2);
                                    builder2.AddComponentParameter(19, nameof(MudText.Style), "font-weight:500");
                                    builder2.AddAttribute(20, nameof(MudText.ChildContent), new RenderFragment(builder3 =>
                                    {
                                        builder3.OpenComponent<MudHighlighter>(21);
                                        builder3.AddComponentParameter(22, nameof(MudHighlighter.Text), dossier.Libelle);
                                        // Page.Recherche is the free search text. Parts of the
                                        // libellé that match it are highlighted, and an empty
                                        // search highlights nothing.
                                        builder3.AddComponentParameter(23, nameof(MudHighlighter.HighlightedText), Page.Recherche);
                                        builder3.CloseComponent();
                                    }));
                                    builder2.CloseComponent();
                                }));
                                builder.CloseComponent();
                            }
                        };
                    }));
                    div.CloseComponent();
                }
                // State column. It is emitted only when the Etat option is on and Page.Etat is 2
                // or 21; any other page state hides it even when the option is set.
                if (Options.Etat)
                {
                    if (Page.Etat == 2 || Page.Etat == 21)
                    {
                        // Etat
                        div.OpenComponent<GridColumn>(24);
                        // EtatLibelle is also the field name that FiltrerSurEtats filters on.
                        div.AddComponentParameter(25, nameof(GridColumn.Field), nameof(Dossier.EtatLibelle));
                        div.AddComponentParameter(26, nameof(GridColumn.IsPrimaryKey), false);
                        div.AddComponentParameter(27, nameof(GridColumn.Width), "80");
                        div.AddComponentParameter(28, nameof(GridColumn.HeaderText), "Etat");
                        // The header template replaces the plain HeaderText with a tooltip around
                        // the label; the context argument is not used.
                        div.AddAttribute(29, nameof(GridColumn.HeaderTemplate), new RenderFragment<object>(context => builder =>
                        {
                            builder.OpenComponent<MudTooltip>(30);
                            builder.AddComponentParameter(31, nameof(MudTooltip.RootClass), "liste-dossier-root-header-tooltip");
                            builder.AddComponentParameter(32, nameof(MudTooltip.Class), "liste-dossier-header-tooltip");
                            builder.AddComponentParameter(33, nameof(MudTooltip.Text), "Etat");
                            builder.AddAttribute(34, nameof(MudTooltip.ChildContent), (RenderFragment)(builder2 =>
                            {
                                builder2.OpenComponent<MudItem>(35);
                                builder2.AddAttribute(36, nameof(MudItem.ChildContent), (RenderFragment)(builder3 =>
                                {
                                    builder3.AddMarkupContent(37, @"
                            Etat
                        ");
                                }));
                                builder2.CloseComponent();
                            }));
                            builder.CloseComponent();
                        }));
                        div.AddAttribute(38, nameof(GridColumn.Template), new RenderFragment<object>(context =>
                        {
                            return builder =>
                            {
                                if (context is Dossier dossier)
                                {
                                    builder.OpenElement(39, "div");
                                    // The whole cell is wrapped in a div that carries the
                                    // open-on-click handler, so a click on either the popover
                                    // anchor or the chip opens the dossier.
                                    builder.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EventUtil.AsNonRenderingEventHandler<MouseEventArgs>(ObtenirOpenAction(dossier as TItem))));
                                    builder.OpenComponent<MudPopover>(41);
                                    builder.AddComponentParameter(42, nameof(MudPopover.Class), "pr-2 pl-2");
                                    builder.AddComponentParameter(43, nameof(MudPopover.AnchorOrigin), Origin.BottomLeft);
                                    // Uses its own selection field, idDossierPourEtatAffiche,
                                    // separate from the one used by the libellé popover, so the
                                    // two popovers open independently. Its content is the raw Etat
                                    // value.
                                    builder.AddComponentParameter(44, nameof(MudPopover.Open), idDossierPourEtatAffiche == dossier.Identifiant);
                                    builder.AddAttribute(45, nameof(MudPopover.ChildContent), (RenderFragment)(builder2 =>
                                    {
                                        builder2.AddContent(46, dossier.Etat);
                                    }));
                                    builder.CloseComponent();
                                    builder.AddMarkupContent(47, @"
                                ");
                                    // MudChipDossierEtat receives the whole dossier through a
                                    // parameter named by a string, which has to match the
                                    // parameter name that component declares.
                                    builder.OpenComponent<MudChipDossierEtat>(48);
                                    builder.AddComponentParameter(49, "Dossier", dossier);
                                    builder.CloseComponent();
                                    builder.CloseElement();
                                }
                            };
                        }));
                        div.CloseComponent();
                    }

                }
                // Etat réponse
                if (Options.EtatReponse)
                {
                    // Response-state column, shown under the same Page.Etat condition of 2 or 21
                    // as the state column.
                    if (Page.Etat == 2 || Page.Etat == 21)
                    {
                        div.OpenComponent<GridColumn>(50);
                        // The grid sorts and filters on LibelleEtatReponse, while the cell below
                        // picks its chip from EtatReponse.
                        div.AddComponentParameter(51, nameof(GridColumn.Field), nameof(Dossier.LibelleEtatReponse));
                        div.AddComponentParameter(52, nameof(GridColumn.IsPrimaryKey), false);
                        div.AddComponentParameter(53, nameof(GridColumn.Width), "80");
                        div.AddComponentParameter(54, nameof(GridColumn.HeaderText), "Etat réponse");
                        div.AddAttribute(55, nameof(GridColumn.HeaderTemplate), new RenderFragment<object>(context => builder =>
                        {
                            builder.OpenComponent<MudTooltip>(56);
                            builder.AddComponentParameter(57, nameof(MudTooltip.RootClass), "liste-dossier-root-header-tooltip");
                            builder.AddComponentParameter(58, nameof(MudTooltip.Class), "liste-dossier-header-tooltip");
                            builder.AddComponentParameter(59, nameof(MudTooltip.Text), "Etat");
                            builder.AddAttribute(60, nameof(MudTooltip.ChildContent), (RenderFragment)(builder2 =>
                            {
                                builder2.OpenComponent<MudItem>(61);
                                builder2.AddAttribute(62, nameof(MudItem.ChildContent), (RenderFragment)(builder3 =>
                                {
                                    builder3.AddContent(63, Resources.EtatReponse);
                                }));
                                builder2.CloseComponent();
                            }));
                            builder.CloseComponent();
                        }));
                        div.AddAttribute(64, nameof(GridColumn.Template), new RenderFragment<object>(context => builder =>
                        {
                            if (context is Dossier dossier)
                            {
                                // Picks one of three chips from EtatReponse. True gives the
                                // success chip for a sent reply, false gives the error chip for a
                                // refused reply, and any other value falls through to the neutral
                                // pending chip.
                                if (dossier.EtatReponse == true)
                                {
                                    builder.OpenComponent<MudTooltip>(65);
                                    // Caps the tooltip width at 240px and breaks long words, so
                                    // long resource texts cannot stretch the tooltip.
                                    builder.AddComponentParameter(66, "Style", "max-width: 240px; overflow-wrap: break-word;");
                                    builder.AddComponentParameter(67, nameof(MudTooltip.Text), Resources.ReponseEnvoyee);
                                    builder.AddAttribute(68, nameof(MudTooltip.ChildContent), (RenderFragment)(builder2 =>
                                    {
                                        builder2.OpenComponent<MudChip<string>>(69);
                                        // Parameters passed by string name, such as Size here, are
                                        // matched to component parameters at run time, so a
                                        // misspelt name only fails when the cell renders.
                                        builder2.AddComponentParameter(70, "Size", Size.Small);
                                        builder2.AddComponentParameter(71, nameof(MudChip<string>.Color), Color.Success);
                                        // Icon takes SVG path markup that is drawn inside the
                                        // chip; each branch supplies its own markup.
                                        builder2.AddComponentParameter(72, nameof(MudChip<string>.Icon), @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M9 16.17L4.83 12l-1.42 1.41L9 19 21 7l-1.41-1.41z""/>");
                                        builder2.AddAttribute(73, nameof(MudChip<string>.ChildContent), (RenderFragment)(builder3 =>
                                        {
                                            builder3.AddContent(74, Resources.ReponseEnvoyee);
                                        }));
                                        builder2.CloseComponent();
                                    }));
                                    builder.CloseComponent();
                                }
                                else if (dossier.EtatReponse == false)
                                {
                                    builder.OpenComponent<MudTooltip>(75);
                                    builder.AddComponentParameter(76, "Style", "max-width: 240px; overflow-wrap: break-word;");
                                    builder.AddComponentParameter(77, nameof(MudTooltip.Text), Resources.ReponseRefusee);
                                    builder.AddAttribute(78, nameof(MudTooltip.ChildContent), (RenderFragment)(builder2 =>
                                    {
                                        builder2.OpenComponent<MudChip<string>>(79);
                                        builder2.AddComponentParameter(80, "Size", Size.Small);
                                        builder2.AddComponentParameter(81, nameof(MudChip<string>.Color), Color.Error);
                                        builder2.AddComponentParameter(82, nameof(MudChip<string>.Icon), @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z""/>");
                                        builder2.AddAttribute(83, nameof(MudChip<string>.ChildContent), (RenderFragment)(builder3 =>
                                        {
                                            builder3.AddContent(84, Resources.ReponseRefusee);
                                        }));
                                        builder2.CloseComponent();
                                    }));
                                    builder.CloseComponent();
                                }
                                else
                                {
                                    // Reached when EtatReponse is neither true nor false.
                                    builder.OpenComponent<MudTooltip>(85);
                                    builder.AddComponentParameter(86, "Style", "max-width: 240px; overflow-wrap: break-word;");
                                    builder.AddComponentParameter(87, nameof(MudTooltip.Text), Resources.ReponseEnAttente);
                                    builder.AddAttribute(88, nameof(MudTooltip.ChildContent), (RenderFragment)(builder2 =>
                                    {
                                        builder2.OpenComponent<MudChip<string>>(89);
                                        builder2.AddComponentParameter(90, "Size", Size.Small);
                                        builder2.AddComponentParameter(91, nameof(MudChip<string>.Color), Color.Default);
                                        builder2.AddComponentParameter(92, nameof(MudChip<string>.Icon), @"<path d=""M0 0h24v24H0V0z"" fill=""none""/><path d=""M6 2v6h.01L6 8.01 10 12l-4 4 .01.01H6V22h12v-5.99h-.01L18 16l-4-4 4-3.99-.01-.01H18V2H6zm10 14.5V20H8v-3.5l4-4 4 4zm-4-5l-4-4V4h8v3.5l-4 4z""/>");
                                        builder2.AddAttribute(93, nameof(MudChip<string>.ChildContent), (RenderFragment)(builder3 =>
                                        {
                                            builder3.AddContent(94, Resources.ReponseEnAttente);
                                        }));
                                        builder2.CloseComponent();
                                    }));
                                    builder.CloseComponent();
                                }
                            }
                        }));
                        div.CloseComponent();
                    }
                }
                // Date de décision
                if (Options.DateDeDecision)
                {
                    // Decision date column. It is bound to DateDecisionString for sorting and
                    // filtering, while the cell formats DateDecision itself.
                    div.OpenComponent<GridColumn>(95);
                    div.AddComponentParameter(96, nameof(GridColumn.Field), nameof(Dossier.DateDecisionString));
                    div.AddComponentParameter(97, nameof(GridColumn.HeaderText), "Date de décision");
                    div.AddComponentParameter(98, nameof(GridColumn.IsPrimaryKey), false);
                    div.AddComponentParameter(99, nameof(GridColumn.Width), "50");
                    div.AddAttribute(100, nameof(GridColumn.Template), new RenderFragment<object>(context => builder =>
                    {
                        if (context is Dossier dossier)
                        {
                            builder.OpenComponent<MudItem>(101);
                            builder.AddComponentParameter(102, nameof(MudItem.Class), "row-openable");
                            builder.AddComponentParameter(103, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EventUtil.AsNonRenderingEventHandler<MouseEventArgs>(ObtenirOpenAction(dossier as TItem))));
                            builder.AddAttribute(104, nameof(MudItem.ChildContent), (RenderFragment)(builder2 =>
                            {
                                builder2.OpenComponent<MudItem>(105);
                                builder2.AddComponentParameter(106, nameof(MudItem.Class), "d-flex gap-1");
                                builder2.AddAttribute(107, nameof(MudItem.ChildContent), (RenderFragment)(builder3 =>
                                {
                                    builder3.OpenComponent<MudText>(108);
                                    builder3.AddComponentParameter(109, nameof(MudItem.Class), "mt-1");
                                    builder3.AddComponentParameter(110, nameof(MudText.Typo), Typo.body2);
                                    builder3.AddComponentParameter(111, nameof(MudText.Style), "font-weight: 500");
                                    builder3.AddAttribute(112, nameof(MudText.ChildContent), (RenderFragment)(builder4 =>
                                    {
                                        // A default DateDecision is treated as no decision and
                                        // leaves the cell empty, instead of printing the type's
                                        // default value.
                                        if (dossier.DateDecision != default)
                                        {
                                            builder4.OpenComponent<MudHighlighter>(113);
                                            // Formatted as a two-digit day, a two-digit month and
                                            // a four-digit year separated by slashes. This string
                                            // is also what the search highlighting is matched
                                            // against, so a search typed in that format gets
                                            // highlighted.
                                            builder4.AddComponentParameter(114, nameof(MudHighlighter.Text), dossier.DateDecision.ToString("dd/MM/yyyy"));
                                            builder4.AddComponentParameter(115, nameof(MudHighlighter.HighlightedText), Page.Recherche);
                                            builder4.CloseComponent();
                                        }
                                    }));
                                    builder3.CloseComponent();
                                }));
                                builder2.CloseComponent();
                            }));
                            builder.CloseComponent();
                        }
                    }));
                    div.CloseComponent();
                }
                if (Options.Nature)
                {
                    div.OpenComponent<GridColumn>(116);
                    // Nature column; its Field is the column name that FiltrerSurNatureSuivi
                    // filters on.
                    div.AddComponentParameter(117, nameof(GridColumn.Field), nameof(Dossier.Nature));
                    div.AddComponentParameter(118, nameof(GridColumn.HeaderText), PartageResources.Nature);
                    div.AddComponentParameter(119, nameof(GridColumn.IsPrimaryKey), false);
                    div.AddComponentParameter(120, nameof(GridColumn.Width), "50");
                    div.AddAttribute(121, nameof(GridColumn.Template), new RenderFragment<object>(context => builder =>
                    {
                        if (context is Dossier dossier)
                        {
                            builder.OpenComponent<MudItem>(122);
                            builder.AddComponentParameter(123, nameof(MudItem.Class), "row-openable");
                            builder.AddComponentParameter(124, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EventUtil.AsNonRenderingEventHandler<MouseEventArgs>(ObtenirOpenAction(dossier as TItem))));
                            builder.AddAttribute(125, nameof(MudItem.ChildContent), (RenderFragment)(builder2 =>
                            {
                                builder2.OpenComponent<MudItem>(126);
                                builder2.AddComponentParameter(127, nameof(MudItem.Class), "d-flex gap-1");
                                builder2.AddAttribute(128, nameof(MudItem.ChildContent), (RenderFragment)(builder3 =>
                                {
                                    builder3.OpenComponent<MudText>(129);
                                    builder3.AddComponentParameter(130, nameof(MudItem.Class), "mt-1");
                                    builder3.AddComponentParameter(131, nameof(MudText.Typo), Typo.body2);
                                    builder3.AddComponentParameter(132, nameof(MudText.Style), "font-weight: 500");
                                    builder3.AddAttribute(133, nameof(MudText.ChildContent), (RenderFragment)(builder4 =>
                                    {
                                        builder4.OpenComponent<MudHighlighter>(134);
                                        builder4.AddComponentParameter(135, nameof(MudHighlighter.Text), dossier.Nature);
                                        builder4.AddComponentParameter(136, nameof(MudHighlighter.HighlightedText), Page.Recherche);
                                        builder4.CloseComponent();
                                    }));
                                    builder3.CloseComponent();
                                }));
                                builder2.CloseComponent();
                            }));
                            builder.CloseComponent();
                        }
                    }));
                    div.CloseComponent();
                }

                // Matière
                if (Options.Classification)
                {
                    div.OpenComponent<GridColumn>(137);
                    // Matière column bound to LibelleMatiere. The tooltip and the cell text both
                    // show the libellé with search highlighting.
                    div.AddComponentParameter(138, nameof(GridColumn.Field), nameof(Dossier.LibelleMatiere));
                    div.AddComponentParameter(139, nameof(GridColumn.HeaderText), PartageResources.Matiere);
                    div.AddComponentParameter(140, nameof(GridColumn.IsPrimaryKey), false);
                    div.AddComponentParameter(141, nameof(GridColumn.Width), "50");
                    div.AddAttribute(142, nameof(GridColumn.Template), new RenderFragment<object>(context => builder =>
                    {
                        if (context is Dossier dossier)
                        {
                            builder.OpenComponent<MudItem>(143);
                            builder.AddComponentParameter(144, nameof(MudItem.Class), "row-openable");
                            builder.AddComponentParameter(145, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EventUtil.AsNonRenderingEventHandler<MouseEventArgs>(ObtenirOpenAction(dossier as TItem))));
                            builder.AddAttribute(146, nameof(MudItem.ChildContent), (RenderFragment)(builder2 =>
                            {
                                builder2.OpenComponent<MudItem>(147);
                                builder2.AddComponentParameter(148, nameof(MudItem.Class), "d-flex gap-1");
                                builder2.AddAttribute(149, nameof(MudItem.ChildContent), (RenderFragment)(builder3 =>
                                {
                                    builder3.OpenComponent<MudTooltip>(150);
                                    // TooltipContent takes a fragment rather than plain text,
                                    // which lets the tooltip hold a highlighter.
                                    builder3.AddAttribute(151, "TooltipContent", (RenderFragment)(builder4 =>
                                    {
                                        builder4.OpenComponent<MudHighlighter>(152);
                                        builder4.AddComponentParameter(153, nameof(MudHighlighter.Text), dossier.LibelleMatiere);
                                        builder4.AddComponentParameter(154, nameof(MudHighlighter.HighlightedText), Page.Recherche);
                                        builder4.CloseComponent();
                                    }));
                                    builder3.AddAttribute(155, "ChildContent", (RenderFragment)(builder4 =>
                                    {
                                        builder4.OpenComponent<MudText>(156);
                                        builder4.AddComponentParameter(157, nameof(MudItem.Class), "mt-1");
                                        builder4.AddComponentParameter(158, nameof(MudText.Typo), Typo.body2);
                                        builder4.AddComponentParameter(159, nameof(MudText.Style), "font-weight: 500");
                                        builder4.AddAttribute(160, nameof(MudText.ChildContent), (RenderFragment)(builder5 =>
                                        {
                                            builder5.OpenComponent<MudHighlighter>(161);
                                            builder5.AddComponentParameter(162, nameof(MudHighlighter.Text), dossier.LibelleMatiere);
                                            builder5.AddComponentParameter(163, nameof(MudHighlighter.HighlightedText), Page.Recherche);
                                            builder5.CloseComponent();
                                        }));
                                        builder4.CloseComponent();
                                    }));
                                    builder3.CloseComponent();
                                }));
                                builder2.CloseComponent();
                            }));
                            builder.CloseComponent();
                        }
                    }));
                    div.CloseComponent();
                }
                // Objet
                if (Options.Objet)
                {
                    div.OpenComponent<GridColumn>(164);
                    // Objet column. The cell highlights the search text, but the tooltip's
                    // highlighter gets no HighlightedText, so the tooltip shows the object without
                    // highlighting.
                    div.AddComponentParameter(165, nameof(GridColumn.Field), nameof(Dossier.Objet));
                    div.AddComponentParameter(166, nameof(GridColumn.HeaderText), "Objet");
                    div.AddComponentParameter(167, nameof(GridColumn.IsPrimaryKey), false);
                    div.AddComponentParameter(168, nameof(GridColumn.Width), "50");
                    div.AddAttribute(169, nameof(GridColumn.Template), new RenderFragment<object>(context => builder =>
                    {
                        if (context is Dossier dossier)
                        {
                            builder.OpenComponent<MudItem>(170);
                            builder.AddComponentParameter(171, nameof(MudItem.Class), "row-openable");
                            builder.AddComponentParameter(172, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EventUtil.AsNonRenderingEventHandler<MouseEventArgs>(ObtenirOpenAction(dossier as TItem))));
                            builder.AddAttribute(173, nameof(MudItem.ChildContent), (RenderFragment)(builder2 =>
                            {
                                builder2.OpenComponent<MudText>(174);
                                builder2.AddComponentParameter(175, nameof(MudText.Typo), Typo.body2);
                                builder2.AddComponentParameter(176, nameof(MudText.Style), "font-weight:500");
                                builder2.AddAttribute(177, nameof(MudText.ChildContent), (RenderFragment)(builder3 =>
                                {
                                    builder3.OpenComponent<MudTooltip>(178);
                                    builder3.AddAttribute(179, "TooltipContent", (RenderFragment)(builder4 =>
                                    {
                                        builder4.OpenComponent<MudHighlighter>(180);
                                        builder4.AddComponentParameter(181, nameof(MudHighlighter.Text), dossier.Objet);
                                        builder4.CloseComponent();
                                    }));
                                    builder3.AddAttribute(182, "ChildContent", (RenderFragment)(builder4 =>
                                    {
                                        builder4.OpenComponent<MudText>(183);
                                        builder4.AddComponentParameter(184, nameof(MudItem.Class), "mt-1");
                                        builder4.AddComponentParameter(185, nameof(MudText.Typo), Typo.body2);
                                        builder4.AddComponentParameter(186, nameof(MudText.Style), "font-weight: 500");
                                        builder4.AddAttribute(187, nameof(MudText.ChildContent), (RenderFragment)(builder5 =>
                                        {
                                            builder5.OpenComponent<MudHighlighter>(188);
                                            builder5.AddComponentParameter(189, nameof(MudHighlighter.Text), dossier.Objet);
                                            builder5.AddComponentParameter(190, nameof(MudHighlighter.HighlightedText), Page.Recherche);
                                            builder5.CloseComponent();
                                        }));
                                        builder4.CloseComponent();
                                    }));
                                    builder3.CloseComponent();
                                }));
                                builder2.CloseComponent();
                            }));
                            builder.CloseComponent();
                        }
                    }));
                    div.CloseComponent();
                }
                // Date de réception
                if (Options.DateReception)
                {
                    div.OpenComponent<GridColumn>(191);
                    // Reception date column, titled "Date de création" in the header. The grid
                    // sorts and filters on the DateReception value itself.
                    div.AddComponentParameter(192, nameof(GridColumn.Field), nameof(Dossier.DateReception));
                    div.AddComponentParameter(193, nameof(GridColumn.HeaderText), "Date de création");
                    div.AddComponentParameter(194, nameof(GridColumn.IsPrimaryKey), false);
                    div.AddComponentParameter(195, nameof(GridColumn.Width), "50");
                    div.AddAttribute(196, nameof(GridColumn.Template), new RenderFragment<object>(context => builder =>
                    {
                        if (context is Dossier dossier)
                        {
                            builder.OpenComponent<MudTooltip>(197);
                            // The tooltip uses the long form with the weekday and month names,
                            // which come from the current culture. The cell below uses the short
                            // numeric form with hours and minutes.
                            builder.AddComponentParameter(198, nameof(MudTooltip.Text), dossier.DateReception.ToString("dddd dd MMMM yyyy, HH:mm"));
                            builder.AddAttribute(199, nameof(MudTooltip.ChildContent), (RenderFragment)(builder2 =>
                            {
                                builder2.OpenComponent<MudItem>(200);
                                builder2.AddComponentParameter(201, nameof(MudItem.Class), "row-openable");
                                // Here the tooltip wraps the clickable item, so hovering shows the
                                // long date and clicking opens the dossier.
                                builder2.AddComponentParameter(202, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EventUtil.AsNonRenderingEventHandler<MouseEventArgs>(ObtenirOpenAction(dossier as TItem))));
                                builder2.AddAttribute(203, nameof(MudItem.ChildContent), (RenderFragment)(builder3 =>
                                {
                                    builder3.OpenComponent<MudItem>(204);
                                    builder3.AddComponentParameter(205, nameof(MudItem.Class), "d-flex gap-1");
                                    builder3.AddAttribute(206, nameof(MudItem.ChildContent), (RenderFragment)(builder4 =>
                                    {
                                        builder4.OpenComponent<MudText>(207);
                                        builder4.AddComponentParameter(208, nameof(MudItem.Class), "mt-1");
                                        builder4.AddComponentParameter(209, nameof(MudText.Typo), Typo.body2);
                                        builder4.AddComponentParameter(210, nameof(MudText.Style), "font-weight: 500");
                                        builder4.AddAttribute(211, nameof(MudText.ChildContent), (RenderFragment)(builder5 =>
                                        {
                                            builder5.OpenComponent<MudHighlighter>(212);
                                            // Search highlighting is matched against this
                                            // formatted string, not against the underlying date
                                            // value.
                                            builder5.AddComponentParameter(213, nameof(MudHighlighter.Text), dossier.DateReception.ToString("dd/MM/yyyy HH:mm"));
                                            builder5.AddComponentParameter(214, nameof(MudHighlighter.HighlightedText), Page.Recherche);
                                            builder5.CloseComponent();
                                        }));
                                        builder4.CloseComponent();
                                    }));
                                    builder3.CloseComponent();
                                }));
                                builder2.CloseComponent();
                            }));
                            builder.CloseComponent();
                        }
                    }));
                    div.CloseComponent();
                }
                // Redacteur
                if (Options.Redacteur)
                {
                    // Image du redacteur
                    div.OpenComponent<GridColumn>(215);
                    // The rédacteur option adds two columns. This first one is bound to
                    // CodeUtilisateurExpediteur, the value also used to build the avatar URL, and
                    // unlike the name column it has no click handler.
                    div.AddComponentParameter(216, nameof(GridColumn.Field), nameof(Dossier.CodeUtilisateurExpediteur));
                    div.AddComponentParameter(217, nameof(GridColumn.HeaderText), "Image du rédacteur");
                    div.AddComponentParameter(218, nameof(GridColumn.IsPrimaryKey), false);
                    div.AddComponentParameter(219, nameof(GridColumn.Width), "25");
                    div.AddAttribute(220, nameof(GridColumn.Template), new RenderFragment<object>(context => builder =>
                    {
                        if (context is Dossier dossier)
                        {
                            builder.OpenComponent<MudItem>(221);
                            builder.AddComponentParameter(222, nameof(MudItem.Class), "colonne-tableau-center");
                            builder.AddAttribute(223, nameof(MudItem.ChildContent), (RenderFragment)(builder2 =>
                            {
                                builder2.OpenComponent<MudTooltip>(224);
                                builder2.AddAttribute(225, nameof(MudTooltip.TooltipContent), (RenderFragment)(builder3 =>
                                {
                                    builder3.OpenComponent<MudHighlighter>(226);
                                    // Hovering the avatar shows the sender name with search
                                    // highlighting.
                                    builder3.AddComponentParameter(227, nameof(MudHighlighter.Text), dossier.Expediteur);
                                    builder3.AddComponentParameter(228, nameof(MudHighlighter.HighlightedText), Page.Recherche);
                                    builder3.CloseComponent();
                                }));
                                builder2.AddAttribute(229, nameof(MudTooltip.ChildContent), (RenderFragment)(builder3 =>
                                {
                                    builder3.OpenComponent<MudAvatar>(230);
                                    builder3.AddComponentParameter(232, nameof(MudAvatar.Size), Size.Medium);
                                    builder3.AddComponentParameter(233, nameof(MudAvatar.ChildContent), (RenderFragment)(image =>
                                    {
                                        image.OpenComponent<MudImage>(234);
                                        // Avatar.ObtenirUrl builds the image source from the
                                        // sender's user code, with true passed as its second
                                        // argument.
                                        image.AddComponentParameter(235, nameof(MudImage.Src), Avatar.ObtenirUrl(dossier.CodeUtilisateurExpediteur, true));
                                        image.CloseComponent();
                                    }));
                                    builder3.CloseComponent();
                                }));
                                builder2.CloseComponent();
                            }));
                            builder.CloseComponent();
                        }
                    }));
                    div.CloseComponent();
                    // Nom du redacteur
                    div.AddMarkupContent(233, @"
            ");
                    // Name column bound to Expediteur, the same text that the avatar tooltip
                    // shows.
                    div.OpenComponent<GridColumn>(234);
                    div.AddComponentParameter(235, nameof(GridColumn.Field), nameof(Dossier.Expediteur));
                    div.AddComponentParameter(236, nameof(GridColumn.HeaderText), "Nom du rédacteur");
                    div.AddComponentParameter(237, nameof(GridColumn.IsPrimaryKey), false);
                    div.AddComponentParameter(238, nameof(GridColumn.Width), "50");
                    div.AddAttribute(239, nameof(GridColumn.Template), new RenderFragment<object>(context => builder =>
                    {
                        if (context is Dossier dossier)
                        {
                            builder.OpenComponent<MudText>(240);
                            builder.AddComponentParameter(241, nameof(MudText.Class), "row-openable");
                            // Unlike the other columns, the clickable element here is the MudText
                            // itself rather than a wrapping MudItem.
                            builder.AddComponentParameter(242, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EventUtil.AsNonRenderingEventHandler<MouseEventArgs>(ObtenirOpenAction(dossier as TItem))));
                            builder.AddComponentParameter(243, nameof(MudText.Typo), Typo.body2);
                            builder.AddComponentParameter(244, nameof(MudText.Style), "font-weight:500");
                            builder.AddAttribute(245, nameof(MudText.ChildContent), (RenderFragment)(builder2 =>
                            {
                                builder2.OpenComponent<MudHighlighter>(246);
                                builder2.AddComponentParameter(247, nameof(MudHighlighter.Text), dossier.Expediteur);
                                builder2.AddComponentParameter(248, nameof(MudHighlighter.HighlightedText), Page.Recherche);
                                builder2.CloseComponent();
                            }));
                            builder.CloseComponent();
                        }
                    }));
                    div.CloseComponent();
                }
                // Informations
                if (Options.Informations)
                {
                    div.OpenComponent<GridColumn>(249);
                    div.AddComponentParameter(250, nameof(GridColumn.HeaderText), Resources.Informations);
                    // Field is set to ActesTamponne, but filtering and sorting are both turned
                    // off, so the field only ties the column to the row data.
                    div.AddComponentParameter(251, nameof(GridColumn.Field), nameof(Dossier.ActesTamponne));
                    div.AddComponentParameter(252, nameof(GridColumn.AllowFiltering), false);
                    div.AddComponentParameter(253, nameof(GridColumn.AllowSorting), false);
                    div.AddComponentParameter(254, nameof(GridColumn.IsPrimaryKey), false);
                    div.AddComponentParameter(255, nameof(GridColumn.Width), "30");
                    div.AddAttribute(256, nameof(GridColumn.HeaderTemplate), new RenderFragment<object>(context => builder =>
                    {
                        builder.OpenComponent<MudTooltip>(257);
                        builder.AddComponentParameter(258, nameof(MudTooltip.RootClass), "liste-dossier-root-header-tooltip");
                        builder.AddComponentParameter(259, nameof(MudTooltip.Class), "liste-dossier-header-tooltip");
                        builder.AddComponentParameter(260, nameof(MudTooltip.Text), Resources.Informations);
                        builder.AddAttribute(261, nameof(MudTooltip.ChildContent), (RenderFragment)(builder2 =>
                        {
                            builder2.OpenComponent<MudItem>(262);
                            builder2.AddAttribute(263, nameof(MudItem.ChildContent), (RenderFragment)(builder3 =>
                            {
                                builder3.AddContent(264, Resources.Informations);
                            }));
                            builder2.CloseComponent();
                        }));
                        builder.CloseComponent();
                    }));
                    div.AddAttribute(265, nameof(GridColumn.Template), new RenderFragment<object>(context => builder =>
                    {
                        if (context is Dossier dossier)
                        {
                            // IconesInformation receives the whole dossier and decides which icons
                            // to render; this template only passes the dossier along.
                            builder.OpenComponent<IconesInformation>(266);
                            builder.AddComponentParameter(267, "Dossier", dossier);
                            builder.CloseComponent();
                        }
                    }));
                    div.CloseComponent();
                }
            };
            // ChildContent has to be assigned before this call so that the base render uses the
            // column fragment built above.
            base.BuildRenderTree(__builder);
        }
        #endregion
    }
}
