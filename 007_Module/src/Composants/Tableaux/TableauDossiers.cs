/*
 * Builds a Syncfusion data grid of dossiers whose visible columns depend on the dossier state
 * shown by the parent page. On initialization the component reads that state from the page,
 * derives a grid id from it and asks the page for the matching column options, setting both before
 * the base class initializes. On each render, ChildContent is replaced with a fragment that emits
 * one GridColumn per enabled option flag, in a fixed order, and the base render is then called.
 * Every cell template turns its row into a clickable area bound to ObtenirOpenAction for that row,
 * and most templates highlight the page's current search text inside the displayed value.
 */
namespace Module.Facture.Composants.Tableaux
{
    using Commun;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Web;
    using Modeles;
    using MudBlazor;
    using Partage.Composants.Helpers;
    using Partage.Composants.Tableau;
    using Pages;
    using Syncfusion.Blazor.Grids;

    /// <summary>
    /// Représente un tableau de dossiers
    /// </summary>
    /// <typeparam name="TItem">Type du dossier</typeparam>
    public class TableauDossiers<TItem> : TableauDossiersBase<TItem>
        where TItem : Dossier
    {
        #region Managers

        /// <inheritdoc cref="ResourcesHelper" />
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; } = null!;

        #endregion

        #region Propriétés de paramètres

        /// <summary>
        /// Composant parent
        /// </summary>
        private new PageBase Page
        {
            // Reads the page held by the base class through an as-cast, so a page that is not a
            // PageBase from the Pages namespace yields null instead of throwing. Each member
            // access on Page in this component, such as Page.EtatEnum or Page.Recherche, would
            // then fail with a NullReferenceException.
            get
            {
                return base.Page as PageBase;
            }
            set
            {
                // The value is cast to the shared generic page type for TItem. A value of any
                // other type stores null in the base property rather than raising an error, and
                // the getter above then also returns null.
                base.Page = value as Partage.Composants.PageBase<TItem>;
            }
        }

        /// <summary>
        /// Options
        /// </summary>
        public new OptionsListeDossiers Options
        {
            // Narrows the base options to OptionsListeDossiers so the column flags read in
            // BuildRenderTree are available. If the base holds options of another type, the getter
            // returns null and the first flag check during rendering throws.
            get
            {
                return base.Options as OptionsListeDossiers;
            }
            set
            {
                // The setter only accepts OptionsListeDossiers or a derived type, so a value set
                // through it always reads back through the getter. Only options assigned directly
                // on the base property can read back as null here.
                base.Options = value;
            }
        }

        #endregion

        #region Surcharge des méthodes

        /// <summary>
        /// Runs once, when the component is first initialized. Both the grid id and the option set
        /// come from Page.EtatEnum, so Page must already resolve to a PageBase at this point; a
        /// null page throws before base.OnInitialized is reached.
        /// </summary>
        protected override void OnInitialized()
        {
            // Id and Options are assigned before the base initialization, so the base class starts
            // with the state-specific id and column flags already in place rather than default
            // values.
            Id = ObtenirId(Page.EtatEnum);
            // The page supplies the option set for its own state, and every column flag tested in
            // BuildRenderTree is read from this object. Which columns a given state shows is
            // therefore decided by what ObtenirOptions returns, not by this component.
            Options = Page.ObtenirOptions(Page.EtatEnum);
            base.OnInitialized();
        }

        /// <summary>
        /// Builds the grid id by appending the state's string form to a fixed prefix. A state whose
        /// ToString gives Valide produces factureTableauValide. Two tables on the same page get
        /// distinct ids only if their states print differently.
        /// </summary>
        private string ObtenirId(EtatDossier etat)
        {
            return $"factureTableau{etat}";
        }

        #endregion

        #region Colonnes
        /// <summary>
        /// Columns are not written to __builder directly. They are wrapped in a fragment stored in
        /// ChildContent, and base.BuildRenderTree is then called with the original builder.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // ChildContent is reassigned on every render, so the column set follows the Options
            // flags as they are at that moment. The lambda body does not run here; it runs later,
            // when the fragment is invoked with its own builder.
            ChildContent = __builder2 =>
            {
                // Each column block is guarded by one boolean flag, and the flags are tested in a
                // fixed order. Columns therefore appear in the order of these blocks, from name
                // down to payment type, and a disabled flag simply skips its block without
                // shifting the others.
                if (this.Options.Nom)
                {
                    // Sequence numbers are literal constants that increase through the fragment
                    // and are never reused. The Blazor diff relies on them to match frames between
                    // renders. A skipped column leaves a gap in the numbers, which is allowed, but
                    // a new column needs fresh constant numbers, never values computed at run
                    // time.
                    __builder2.OpenComponent<GridColumn>(0);
                    // Field binds the column to the Nom property for the grid's own data handling,
                    // while the Template below decides what the cell actually shows. Field is a
                    // plain string, so renaming the property is not caught by the compiler here.
                    __builder2.AddComponentParameter(1, "Field", "Nom");
                    __builder2.AddComponentParameter(2, "HeaderText", Resources.NomDossier);
                    // IsPrimaryKey is false on every column in this fragment, so none of them
                    // serves as the grid's key.
                    __builder2.AddComponentParameter(3, "IsPrimaryKey", false);
                    // This is the only column with a width of 250; all the others use 50, so the
                    // name column takes the largest share of the row.
                    __builder2.AddComponentParameter(4, "Width", "250");
                    // The template receives the row as object. The as-cast to Dossier makes a row
                    // of any other type render an empty cell instead of throwing; the same guard
                    // is repeated in every template below.
                    __builder2.AddAttribute(5, "Template", (RenderFragment<object>)(context => __builder3 =>
                    {
                        var data = context as Dossier;
                        if (data != null)
                        {
                            __builder3.OpenComponent<MudPopover>(6);
                            __builder3.AddComponentParameter(7, "Class", "pr-2 pl-2");
                            __builder3.AddComponentParameter(8, "AnchorOrigin", Origin.BottomLeft);
                            // The popover opens only for the row whose Identifiant equals
                            // idDossierAffiche, and it then shows that identifier. The comparison
                            // is evaluated when the cell renders, so a change to idDossierAffiche
                            // shows up only after the component re-renders.
                            __builder3.AddComponentParameter(9, "Open", idDossierAffiche == data.Identifiant);
                            __builder3.AddAttribute(10, "ChildContent", (RenderFragment)(__builder4 =>
                            {
                                __builder4.AddContent(11, data.Identifiant);
                            }));
                            __builder3.CloseComponent();
                            // Adds a literal whitespace text node between the popover and the
                            // clickable block that follows it.
                            __builder3.AddMarkupContent(12, "\r\n                        ");
                            __builder3.OpenComponent<MudItem>(13);
                            __builder3.AddComponentParameter(14, "Class", "row-openable");
                            // Each cell gets its own callback built from ObtenirOpenAction for
                            // this row. The cast data as TItem yields null when the row is a
                            // Dossier but not a TItem, and that null is what ObtenirOpenAction
                            // then receives.
                            __builder3.AddComponentParameter(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EventUtil.AsNonRenderingEventHandler<MouseEventArgs>(ObtenirOpenAction(data as TItem))));
                            __builder3.AddAttribute(16, "ChildContent", (RenderFragment)(__builder4 =>
                            {
                                __builder4.OpenComponent<MudText>(17);
                                __builder4.AddComponentParameter(18, "Typo", Typo.body2);
                                // Body2 typography with weight 500 is the shared text style for
                                // the value in every text cell of this grid.
                                __builder4.AddComponentParameter(19, "Style", "font-weight:500");
                                __builder4.AddAttribute(20, "ChildContent", (RenderFragment)(__builder5 =>
                                {
                                    __builder5.OpenComponent<MudHighlighter>(21);
                                    // MudHighlighter displays the name and marks the parts
                                    // matching Page.Recherche, so the current search term is
                                    // visibly located inside each row's name.
                                    __builder5.AddComponentParameter(22, "Text", data.Nom);
                                    __builder5.AddComponentParameter(23, "HighlightedText", Page.Recherche);
                                    __builder5.CloseComponent();
                                }));
                                __builder4.CloseComponent();
                            }));
                            __builder3.CloseComponent();
                        }
                    }));
                    __builder2.CloseComponent();
                }
                // The state column binds Field to EtatLibelle for the grid's data handling, but
                // the cell shows a chip and a popover instead of that label.
                if (this.Options.Etat)
                {
                    __builder2.OpenComponent<GridColumn>(24);
                    __builder2.AddComponentParameter(25, "Field", "EtatLibelle");
                    __builder2.AddComponentParameter(26, "HeaderText", Resources.EtatDossier);
                    __builder2.AddComponentParameter(27, "IsPrimaryKey", false);
                    __builder2.AddComponentParameter(28, "Width", "50");
                    __builder2.AddAttribute(29, "Template", (RenderFragment<object>)(context => __builder3 =>
                    {
                        var data = context as Dossier;
                        if (data != null)
                        {
                            // Here the click handler is attached to a plain div that wraps both
                            // the popover and the chip, so the clickable area covers the whole
                            // cell content. Every other column attaches the handler to a MudItem
                            // instead.
                            __builder3.OpenElement(30, "div");
                            __builder3.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EventUtil.AsNonRenderingEventHandler<MouseEventArgs>(ObtenirOpenAction(data as TItem))));
                            __builder3.OpenComponent<MudPopover>(32);
                            __builder3.AddComponentParameter(33, "Class", "pr-2 pl-2");
                            __builder3.AddComponentParameter(34, "AnchorOrigin", Origin.BottomLeft);
                            // This popover is driven by a separate field,
                            // idDossierPourEtatAffiche, so the state popover and the name popover
                            // of the same row open independently. Its content is data.Etat, not
                            // the EtatLibelle value bound in Field.
                            __builder3.AddComponentParameter(35, "Open", idDossierPourEtatAffiche == data.Identifiant);
                            __builder3.AddAttribute(36, "ChildContent", (RenderFragment)(__builder4 =>
                            {
                                // AddContent renders data.Etat through its string form.
                                __builder4.AddContent(37, data.Etat);
                            }));
                            __builder3.CloseComponent();
                            __builder3.AddMarkupContent(38, "\r\n                                ");
                            __builder3.OpenComponent<MudChipDossierEtat>(39);
                            // The chip receives the whole dossier rather than a single value.
                            __builder3.AddComponentParameter(40, "Dossier", data);
                            __builder3.CloseComponent();
                            __builder3.CloseElement();
                        }
                    }));
                    __builder2.CloseComponent();
                }
                // Reference and the remaining text columns share one template shape: a
                // row-openable MudItem carrying the click handler, body2 text at weight 500, and
                // the value passed through MudHighlighter with Page.Recherche.
                if (this.Options.Reference)
                {
                    __builder2.OpenComponent<GridColumn>(41);
                    __builder2.AddComponentParameter(42, "Field", "Reference");
                    __builder2.AddComponentParameter(43, "HeaderText", Resources.ReferenceDossier);
                    __builder2.AddComponentParameter(44, "IsPrimaryKey", false);
                    __builder2.AddComponentParameter(45, "Width", "50");
                    __builder2.AddAttribute(46, "Template", (RenderFragment<object>)(context => __builder3 =>
                    {
                        var data = context as Dossier;
                        if (data != null)
                        {
                            __builder3.OpenComponent<MudItem>(47);
                            __builder3.AddComponentParameter(48, "Class", "row-openable");
                            __builder3.AddComponentParameter(49, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EventUtil.AsNonRenderingEventHandler<MouseEventArgs>(ObtenirOpenAction(data as TItem))));
                            __builder3.AddAttribute(50, "ChildContent", (RenderFragment)(__builder4 =>
                            {
                                __builder4.OpenComponent<MudText>(51);
                                __builder4.AddComponentParameter(52, "Typo", Typo.body2);
                                __builder4.AddComponentParameter(53, "Style", "font-weight:500");
                                __builder4.AddAttribute(54, "ChildContent", (RenderFragment)(__builder5 =>
                                {
                                    __builder5.OpenComponent<MudHighlighter>(55);
                                    __builder5.AddComponentParameter(56, "Text", data.Reference);
                                    __builder5.AddComponentParameter(57, "HighlightedText", Page.Recherche);
                                    __builder5.CloseComponent();
                                }));
                                __builder4.CloseComponent();
                            }));
                            __builder3.CloseComponent();
                        }
                    }));
                    __builder2.CloseComponent();
                }
                if (this.Options.NumeroFournisseur)
                {
                    // The supplier number column is enabled by NumeroFournisseur but bound to the
                    // Fournisseur property. Field is a string while data.Fournisseur is checked by
                    // the compiler, so renaming the property breaks the binding silently but the
                    // template loudly.
                    __builder2.OpenComponent<GridColumn>(58);
                    __builder2.AddComponentParameter(59, "Field", "Fournisseur");
                    __builder2.AddComponentParameter(60, "HeaderText", Resources.NumeroFournisseur);
                    __builder2.AddComponentParameter(61, "IsPrimaryKey", false);
                    __builder2.AddComponentParameter(62, "Width", "50");
                    __builder2.AddAttribute(63, "Template", (RenderFragment<object>)(context => __builder3 =>
                    {
                        var data = context as Dossier;
                        if (data != null)
                        {
                            __builder3.OpenComponent<MudItem>(64);
                            __builder3.AddComponentParameter(65, "Class", "row-openable");
                            __builder3.AddComponentParameter(66, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EventUtil.AsNonRenderingEventHandler<MouseEventArgs>(ObtenirOpenAction(data as TItem))));
                            __builder3.AddAttribute(67, "ChildContent", (RenderFragment)(__builder4 =>
                            {
                                __builder4.OpenComponent<MudText>(68);
                                __builder4.AddComponentParameter(69, "Typo", Typo.body2);
                                __builder4.AddComponentParameter(70, "Style", "font-weight:500");
                                __builder4.AddAttribute(71, "ChildContent", (RenderFragment)(__builder5 =>
                                {
                                    __builder5.OpenComponent<MudHighlighter>(72);
                                    __builder5.AddComponentParameter(73, "Text", data.Fournisseur);
                                    __builder5.AddComponentParameter(74, "HighlightedText", Page.Recherche);
                                    __builder5.CloseComponent();
                                }));
                                __builder4.CloseComponent();
                            }));
                            __builder3.CloseComponent();
                        }
                    }));
                    __builder2.CloseComponent();
                }
                if (this.Options.LibelleFournisseur)
                {
                    __builder2.OpenComponent<GridColumn>(75);
                    // The supplier label column is bound to FournisseurLibelle, both in Field and
                    // in the highlighted text, so the grid's handling and the display use the same
                    // value.
                    __builder2.AddComponentParameter(76, "Field", "FournisseurLibelle");
                    __builder2.AddComponentParameter(77, "HeaderText", Resources.LibelleFournisseur);
                    __builder2.AddComponentParameter(78, "IsPrimaryKey", false);
                    __builder2.AddComponentParameter(79, "Width", "50");
                    __builder2.AddAttribute(80, "Template", (RenderFragment<object>)(context => __builder3 =>
                    {
                        var data = context as Dossier;
                        if (data != null)
                        {
                            __builder3.OpenComponent<MudItem>(81);
                            __builder3.AddComponentParameter(82, "Class", "row-openable");
                            __builder3.AddComponentParameter(83, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EventUtil.AsNonRenderingEventHandler<MouseEventArgs>(ObtenirOpenAction(data as TItem))));
                            __builder3.AddAttribute(84, "ChildContent", (RenderFragment)(__builder4 =>
                            {
                                __builder4.OpenComponent<MudText>(85);
                                __builder4.AddComponentParameter(86, "Typo", Typo.body2);
                                __builder4.AddComponentParameter(87, "Style", "font-weight:500");
                                __builder4.AddAttribute(88, "ChildContent", (RenderFragment)(__builder5 =>
                                {
                                    __builder5.OpenComponent<MudHighlighter>(89);
                                    __builder5.AddComponentParameter(90, "Text", data.FournisseurLibelle);
                                    __builder5.AddComponentParameter(91, "HighlightedText", Page.Recherche);
                                    __builder5.CloseComponent();
                                }));
                                __builder4.CloseComponent();
                            }));
                            __builder3.CloseComponent();
                        }
                    }));
                    __builder2.CloseComponent();
                }
                if (this.Options.NumeroDestinataire)
                {
                    __builder2.OpenComponent<GridColumn>(92);
                    // The recipient number column follows the same pattern as the supplier number,
                    // with Field and the highlighted text both taken from Destinataire.
                    __builder2.AddComponentParameter(93, "Field", "Destinataire");
                    __builder2.AddComponentParameter(94, "HeaderText", Resources.NumeroDestinataire);
                    __builder2.AddComponentParameter(95, "IsPrimaryKey", false);
                    __builder2.AddComponentParameter(96, "Width", "50");
                    __builder2.AddAttribute(97, "Template", (RenderFragment<object>)(context => __builder3 =>
                    {
                        var data = context as Dossier;
                        if (data != null)
                        {
                            __builder3.OpenComponent<MudItem>(98);
                            __builder3.AddComponentParameter(99, "Class", "row-openable");
                            __builder3.AddComponentParameter(100, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EventUtil.AsNonRenderingEventHandler<MouseEventArgs>(ObtenirOpenAction(data as TItem))));
                            __builder3.AddAttribute(101, "ChildContent", (RenderFragment)(__builder4 =>
                            {
                                __builder4.OpenComponent<MudText>(102);
                                __builder4.AddComponentParameter(103, "Typo", Typo.body2);
                                __builder4.AddComponentParameter(104, "Style", "font-weight:500");
                                __builder4.AddAttribute(105, "ChildContent", (RenderFragment)(__builder5 =>
                                {
                                    __builder5.OpenComponent<MudHighlighter>(106);
                                    __builder5.AddComponentParameter(107, "Text", data.Destinataire);
                                    __builder5.AddComponentParameter(108, "HighlightedText", Page.Recherche);
                                    __builder5.CloseComponent();
                                }));
                                __builder4.CloseComponent();
                            }));
                            __builder3.CloseComponent();
                        }
                    }));
                    __builder2.CloseComponent();
                }
                if (this.Options.LibelleDestinataire)
                {
                    __builder2.OpenComponent<GridColumn>(109);
                    // The recipient label column displays and binds DestinataireLibelle; its flag
                    // is LibelleDestinataire, so the flag and property names differ in word order.
                    __builder2.AddComponentParameter(110, "Field", "DestinataireLibelle");
                    __builder2.AddComponentParameter(111, "HeaderText", Resources.LibelleDestinataire);
                    __builder2.AddComponentParameter(112, "IsPrimaryKey", false);
                    __builder2.AddComponentParameter(113, "Width", "50");
                    __builder2.AddAttribute(114, "Template", (RenderFragment<object>)(context => __builder3 =>
                    {
                        var data = context as Dossier;
                        if (data != null)
                        {
                            __builder3.OpenComponent<MudItem>(115);
                            __builder3.AddComponentParameter(116, "Class", "row-openable");
                            __builder3.AddComponentParameter(117, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EventUtil.AsNonRenderingEventHandler<MouseEventArgs>(ObtenirOpenAction(data as TItem))));
                            __builder3.AddAttribute(118, "ChildContent", (RenderFragment)(__builder4 =>
                            {
                                __builder4.OpenComponent<MudText>(119);
                                __builder4.AddComponentParameter(120, "Typo", Typo.body2);
                                __builder4.AddComponentParameter(121, "Style", "font-weight:500");
                                __builder4.AddAttribute(122, "ChildContent", (RenderFragment)(__builder5 =>
                                {
                                    __builder5.OpenComponent<MudHighlighter>(123);
                                    __builder5.AddComponentParameter(124, "Text", data.DestinataireLibelle);
                                    __builder5.AddComponentParameter(125, "HighlightedText", Page.Recherche);
                                    __builder5.CloseComponent();
                                }));
                                __builder4.CloseComponent();
                            }));
                            __builder3.CloseComponent();
                        }
                    }));
                    __builder2.CloseComponent();
                }
                // The four amount columns differ from the text columns only in converting the
                // number to text before highlighting it.
                if (this.Options.MontantHt)
                {
                    __builder2.OpenComponent<GridColumn>(126);
                    __builder2.AddComponentParameter(127, "Field", "MontantHt");
                    __builder2.AddComponentParameter(128, "HeaderText", Resources.MontantHT);
                    __builder2.AddComponentParameter(129, "IsPrimaryKey", false);
                    __builder2.AddComponentParameter(130, "Width", "50");
                    __builder2.AddAttribute(131, "Template", (RenderFragment<object>)(context => __builder3 =>
                    {
                        var data = context as Dossier;
                        if (data != null)
                        {
                            __builder3.OpenComponent<MudItem>(132);
                            __builder3.AddComponentParameter(133, "Class", "row-openable");
                            __builder3.AddComponentParameter(134, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EventUtil.AsNonRenderingEventHandler<MouseEventArgs>(ObtenirOpenAction(data as TItem))));
                            __builder3.AddAttribute(135, "ChildContent", (RenderFragment)(__builder4 =>
                            {
                                __builder4.OpenComponent<MudText>(136);
                                __builder4.AddComponentParameter(137, "Typo", Typo.body2);
                                __builder4.AddComponentParameter(138, "Style", "font-weight:500");
                                __builder4.AddAttribute(139, "ChildContent", (RenderFragment)(__builder5 =>
                                {
                                    __builder5.OpenComponent<MudHighlighter>(140);
                                    // The parameterless ToString uses the current culture. A value
                                    // of 1234.5 shows as 1234,5 under a French culture and 1234.5
                                    // under an English one, with no thousands separator or fixed
                                    // decimals. Search highlighting matches against this text, so
                                    // the search term has to use the same separator to be marked.
                                    __builder5.AddComponentParameter(141, "Text", data.MontantHt.ToString());
                                    __builder5.AddComponentParameter(142, "HighlightedText", Page.Recherche);
                                    __builder5.CloseComponent();
                                }));
                                __builder4.CloseComponent();
                            }));
                            __builder3.CloseComponent();
                        }
                    }));
                    __builder2.CloseComponent();
                }
                if (this.Options.MontantTtc)
                {
                    __builder2.OpenComponent<GridColumn>(143);
                    // Field still points at the MontantTtc property, so the grid works on the
                    // property value while the cell shows its culture-formatted text.
                    __builder2.AddComponentParameter(144, "Field", "MontantTtc");
                    __builder2.AddComponentParameter(145, "HeaderText", Resources.MontantTTC);
                    __builder2.AddComponentParameter(146, "IsPrimaryKey", false);
                    __builder2.AddComponentParameter(147, "Width", "50");
                    __builder2.AddAttribute(148, "Template", (RenderFragment<object>)(context => __builder3 =>
                    {
                        var data = context as Dossier;
                        if (data != null)
                        {
                            __builder3.OpenComponent<MudItem>(149);
                            __builder3.AddComponentParameter(150, "Class", "row-openable");
                            __builder3.AddComponentParameter(151, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EventUtil.AsNonRenderingEventHandler<MouseEventArgs>(ObtenirOpenAction(data as TItem))));
                            __builder3.AddAttribute(152, "ChildContent", (RenderFragment)(__builder4 =>
                            {
                                __builder4.OpenComponent<MudText>(153);
                                __builder4.AddComponentParameter(154, "Typo", Typo.body2);
                                __builder4.AddComponentParameter(155, "Style", "font-weight:500");
                                __builder4.AddAttribute(156, "ChildContent", (RenderFragment)(__builder5 =>
                                {
                                    __builder5.OpenComponent<MudHighlighter>(157);
                                    __builder5.AddComponentParameter(158, "Text", data.MontantTtc.ToString());
                                    __builder5.AddComponentParameter(159, "HighlightedText", Page.Recherche);
                                    __builder5.CloseComponent();
                                }));
                                __builder4.CloseComponent();
                            }));
                            __builder3.CloseComponent();
                        }
                    }));
                    __builder2.CloseComponent();
                }
                if (this.Options.MontantNet)
                {
                    __builder2.OpenComponent<GridColumn>(160);
                    // The net amount column is enabled by the MontantNet flag but bound to the
                    // MontantNetAPayer property; the two names differ, so both must be found when
                    // changing this column.
                    __builder2.AddComponentParameter(161, "Field", "MontantNetAPayer");
                    __builder2.AddComponentParameter(162, "HeaderText", Resources.MontantNet);
                    __builder2.AddComponentParameter(163, "IsPrimaryKey", false);
                    __builder2.AddComponentParameter(164, "Width", "50");
                    __builder2.AddAttribute(165, "Template", (RenderFragment<object>)(context => __builder3 =>
                    {
                        var data = context as Dossier;
                        if (data != null)
                        {
                            __builder3.OpenComponent<MudItem>(166);
                            __builder3.AddComponentParameter(167, "Class", "row-openable");
                            __builder3.AddComponentParameter(168, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EventUtil.AsNonRenderingEventHandler<MouseEventArgs>(ObtenirOpenAction(data as TItem))));
                            __builder3.AddAttribute(169, "ChildContent", (RenderFragment)(__builder4 =>
                            {
                                __builder4.OpenComponent<MudText>(170);
                                __builder4.AddComponentParameter(171, "Typo", Typo.body2);
                                __builder4.AddComponentParameter(172, "Style", "font-weight:500");
                                __builder4.AddAttribute(173, "ChildContent", (RenderFragment)(__builder5 =>
                                {
                                    __builder5.OpenComponent<MudHighlighter>(174);
                                    __builder5.AddComponentParameter(175, "Text", data.MontantNetAPayer.ToString());
                                    __builder5.AddComponentParameter(176, "HighlightedText", Page.Recherche);
                                    __builder5.CloseComponent();
                                }));
                                __builder4.CloseComponent();
                            }));
                            __builder3.CloseComponent();
                        }
                    }));
                    __builder2.CloseComponent();
                }
                if (this.Options.MontantTva)
                {
                    __builder2.OpenComponent<GridColumn>(177);
                    // The VAT amount is rendered the same way as the other amounts, through a
                    // parameterless culture-dependent ToString.
                    __builder2.AddComponentParameter(178, "Field", "MontantTva");
                    __builder2.AddComponentParameter(179, "HeaderText", Resources.MontantTVA);
                    __builder2.AddComponentParameter(180, "IsPrimaryKey", false);
                    __builder2.AddComponentParameter(181, "Width", "50");
                    __builder2.AddAttribute(182, "Template", (RenderFragment<object>)(context => __builder3 =>
                    {
                        var data = context as Dossier;
                        if (data != null)
                        {
                            __builder3.OpenComponent<MudItem>(183);
                            __builder3.AddComponentParameter(184, "Class", "row-openable");
                            __builder3.AddComponentParameter(185, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EventUtil.AsNonRenderingEventHandler<MouseEventArgs>(ObtenirOpenAction(data as TItem))));
                            __builder3.AddAttribute(186, "ChildContent", (RenderFragment)(__builder4 =>
                            {
                                __builder4.OpenComponent<MudText>(187);
                                __builder4.AddComponentParameter(188, "Typo", Typo.body2);
                                __builder4.AddComponentParameter(189, "Style", "font-weight:500");
                                __builder4.AddAttribute(190, "ChildContent", (RenderFragment)(__builder5 =>
                                {
                                    __builder5.OpenComponent<MudHighlighter>(191);
                                    __builder5.AddComponentParameter(192, "Text", data.MontantTva.ToString());
                                    __builder5.AddComponentParameter(193, "HighlightedText", Page.Recherche);
                                    __builder5.CloseComponent();
                                }));
                                __builder4.CloseComponent();
                            }));
                            __builder3.CloseComponent();
                        }
                    }));
                    __builder2.CloseComponent();
                }
                if (this.Options.NumeroEngagement)
                {
                    __builder2.OpenComponent<GridColumn>(194);
                    // The engagement number is highlighted as stored, with no conversion, like the
                    // other text columns.
                    __builder2.AddComponentParameter(195, "Field", "NumeroEngagement");
                    __builder2.AddComponentParameter(196, "HeaderText", Resources.NumeroEngagement);
                    __builder2.AddComponentParameter(197, "IsPrimaryKey", false);
                    __builder2.AddComponentParameter(198, "Width", "50");
                    __builder2.AddAttribute(199, "Template", (RenderFragment<object>)(context => __builder3 =>
                    {
                        var data = context as Dossier;
                        if (data != null)
                        {
                            __builder3.OpenComponent<MudItem>(200);
                            __builder3.AddComponentParameter(201, "Class", "row-openable");
                            __builder3.AddComponentParameter(202, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EventUtil.AsNonRenderingEventHandler<MouseEventArgs>(ObtenirOpenAction(data as TItem))));
                            __builder3.AddAttribute(203, "ChildContent", (RenderFragment)(__builder4 =>
                            {
                                __builder4.OpenComponent<MudText>(204);
                                __builder4.AddComponentParameter(205, "Typo", Typo.body2);
                                __builder4.AddComponentParameter(206, "Style", "font-weight:500");
                                __builder4.AddAttribute(207, "ChildContent", (RenderFragment)(__builder5 =>
                                {
                                    __builder5.OpenComponent<MudHighlighter>(208);
                                    __builder5.AddComponentParameter(209, "Text", data.NumeroEngagement);
                                    __builder5.AddComponentParameter(210, "HighlightedText", Page.Recherche);
                                    __builder5.CloseComponent();
                                }));
                                __builder4.CloseComponent();
                            }));
                            __builder3.CloseComponent();
                        }
                    }));
                    __builder2.CloseComponent();
                }
                if (this.Options.DateReception)
                {
                    __builder2.OpenComponent<GridColumn>(211);
                    __builder2.AddComponentParameter(212, "Field", "DateReception");
                    __builder2.AddComponentParameter(213, "HeaderText", Resources.DateReception);
                    __builder2.AddComponentParameter(214, "IsPrimaryKey", false);
                    __builder2.AddComponentParameter(215, "Width", "50");
                    // Date columns give the grid a Format and ColumnType.Date for its own handling
                    // of the field. The template formats the value itself, so a change to the
                    // displayed format must be made in the template strings as well as in Format.
                    __builder2.AddComponentParameter(216, "Format", "dd/MM/yyyy HH:mm");
                    __builder2.AddComponentParameter(217, "Type", ColumnType.Date);
                    __builder2.AddAttribute(218, "Template", (RenderFragment<object>)(context => __builder3 =>
                    {
                        var data = context as Dossier;
                        if (data != null)
                        {
                            __builder3.OpenComponent<MudTooltip>(219);
                            // The tooltip shows the long form: full day name, two-digit day, full
                            // month name, four-digit year, then a 24-hour time. Day and month
                            // names come from the current culture.
                            __builder3.AddComponentParameter(220, "Text", data.DateReception.ToString("dddd dd MMMM yyyy, HH:mm"));
                            __builder3.AddAttribute(221, "ChildContent", (RenderFragment)(__builder4 =>
                            {
                                // The tooltip wraps the whole clickable block, so hovering
                                // anywhere over the value shows the long date.
                                __builder4.OpenComponent<MudItem>(222);
                                __builder4.AddComponentParameter(223, "Class", "row-openable");
                                __builder4.AddComponentParameter(224, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EventUtil.AsNonRenderingEventHandler<MouseEventArgs>(ObtenirOpenAction(data as TItem))));
                                __builder4.AddAttribute(225, "ChildContent", (RenderFragment)(__builder5 =>
                                {
                                    __builder5.OpenComponent<MudText>(226);
                                    __builder5.AddComponentParameter(227, "Typo", Typo.body2);
                                    __builder5.AddComponentParameter(228, "Style", "font-weight:500");
                                    __builder5.AddAttribute(229, "ChildContent", (RenderFragment)(__builder6 =>
                                    {
                                        __builder6.OpenComponent<MudHighlighter>(230);
                                        // In these custom formats, '/' and ':' are replaced by the
                                        // current culture's date and time separators, MM is the
                                        // month and mm the minutes, and HH uses a 24-hour clock. A
                                        // culture whose date separator is a dot shows dots here,
                                        // and the search text must match that output to be
                                        // highlighted.
                                        __builder6.AddComponentParameter(231, "Text", data.DateReception.ToString("dd/MM/yyyy HH:mm"));
                                        __builder6.AddComponentParameter(232, "HighlightedText", Page.Recherche);
                                        __builder6.CloseComponent();
                                    }));
                                    __builder5.CloseComponent();
                                }));
                                __builder4.CloseComponent();
                            }));
                            __builder3.CloseComponent();
                        }
                    }));
                    __builder2.CloseComponent();
                }
                if (this.Options.DateEmission)
                {
                    __builder2.OpenComponent<GridColumn>(233);
                    // The emission date column repeats the reception date layout for the
                    // DateEmissionFacture property, with the same Format, tooltip and display
                    // strings.
                    __builder2.AddComponentParameter(234, "Field", "DateEmissionFacture");
                    __builder2.AddComponentParameter(235, "HeaderText", Resources.DateEmission);
                    __builder2.AddComponentParameter(236, "IsPrimaryKey", false);
                    __builder2.AddComponentParameter(237, "Width", "50");
                    __builder2.AddComponentParameter(238, "Format", "dd/MM/yyyy HH:mm");
                    __builder2.AddComponentParameter(239, "Type", ColumnType.Date);
                    __builder2.AddAttribute(240, "Template", (RenderFragment<object>)(context => __builder3 =>
                    {
                        var data = context as Dossier;
                        if (data != null)
                        {
                            __builder3.OpenComponent<MudTooltip>(241);
                            __builder3.AddComponentParameter(242, "Text", data.DateEmissionFacture.ToString("dddd dd MMMM yyyy, HH:mm"));
                            __builder3.AddAttribute(243, "ChildContent", (RenderFragment)(__builder4 =>
                            {
                                __builder4.OpenComponent<MudItem>(244);
                                __builder4.AddComponentParameter(245, "Class", "row-openable");
                                __builder4.AddComponentParameter(246, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EventUtil.AsNonRenderingEventHandler<MouseEventArgs>(ObtenirOpenAction(data as TItem))));
                                __builder4.AddAttribute(247, "ChildContent", (RenderFragment)(__builder5 =>
                                {
                                    __builder5.OpenComponent<MudText>(248);
                                    __builder5.AddComponentParameter(249, "Typo", Typo.body2);
                                    __builder5.AddComponentParameter(250, "Style", "font-weight:500");
                                    __builder5.AddAttribute(251, "ChildContent", (RenderFragment)(__builder6 =>
                                    {
                                        __builder6.OpenComponent<MudHighlighter>(252);
                                        // The display format is the short one shared with the
                                        // reception date and with the Format given to the grid, so
                                        // the two date columns read alike.
                                        __builder6.AddComponentParameter(253, "Text", data.DateEmissionFacture.ToString("dd/MM/yyyy HH:mm"));
                                        __builder6.AddComponentParameter(254, "HighlightedText", Page.Recherche);
                                        __builder6.CloseComponent();
                                    }));
                                    __builder5.CloseComponent();
                                }));
                                __builder4.CloseComponent();
                            }));
                            __builder3.CloseComponent();
                        }
                    }));
                    __builder2.CloseComponent();
                }
                if (this.Options.NumeroMarche)
                {
                    __builder2.OpenComponent<GridColumn>(255);
                    // The market number is shown and bound through NumeroMarche, with the same
                    // highlighted text template as the other text columns.
                    __builder2.AddComponentParameter(256, "Field", "NumeroMarche");
                    __builder2.AddComponentParameter(257, "HeaderText", Resources.NumeroMarche);
                    __builder2.AddComponentParameter(258, "IsPrimaryKey", false);
                    __builder2.AddComponentParameter(259, "Width", "50");
                    __builder2.AddAttribute(260, "Template", (RenderFragment<object>)(context => __builder3 =>
                    {
                        var data = context as Dossier;
                        if (data != null)
                        {
                            __builder3.OpenComponent<MudItem>(261);
                            __builder3.AddComponentParameter(262, "Class", "row-openable");
                            __builder3.AddComponentParameter(263, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EventUtil.AsNonRenderingEventHandler<MouseEventArgs>(ObtenirOpenAction(data as TItem))));
                            __builder3.AddAttribute(264, "ChildContent", (RenderFragment)(__builder4 =>
                            {
                                __builder4.OpenComponent<MudText>(265);
                                __builder4.AddComponentParameter(266, "Typo", Typo.body2);
                                __builder4.AddComponentParameter(267, "Style", "font-weight:500");
                                __builder4.AddAttribute(268, "ChildContent", (RenderFragment)(__builder5 =>
                                {
                                    __builder5.OpenComponent<MudHighlighter>(269);
                                    __builder5.AddComponentParameter(270, "Text", data.NumeroMarche);
                                    __builder5.AddComponentParameter(271, "HighlightedText", Page.Recherche);
                                    __builder5.CloseComponent();
                                }));
                                __builder4.CloseComponent();
                            }));
                            __builder3.CloseComponent();
                        }
                    }));
                    __builder2.CloseComponent();
                }
                if (this.Options.TypePaiement)
                {
                    // Payment type is the last column in the fixed order. It is bound to
                    // TypeDemandePaiement, while its flag is named TypePaiement. A column added
                    // after it needs sequence numbers above the highest used in this fragment,
                    // kept in increasing order.
                    __builder2.OpenComponent<GridColumn>(272);
                    __builder2.AddComponentParameter(273, "Field", "TypeDemandePaiement");
                    __builder2.AddComponentParameter(274, "HeaderText", Resources.TypePaiement);
                    __builder2.AddComponentParameter(275, "IsPrimaryKey", false);
                    __builder2.AddComponentParameter(276, "Width", "50");
                    __builder2.AddAttribute(277, "Template", (RenderFragment<object>)(context => __builder3 =>
                    {
                        var data = context as Dossier;
                        if (data != null)
                        {
                            __builder3.OpenComponent<MudItem>(278);
                            __builder3.AddComponentParameter(279, "Class", "row-openable");
                            __builder3.AddComponentParameter(280, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EventUtil.AsNonRenderingEventHandler<MouseEventArgs>(ObtenirOpenAction(data as TItem))));
                            __builder3.AddAttribute(281, "ChildContent", (RenderFragment)(__builder4 =>
                            {
                                __builder4.OpenComponent<MudText>(282);
                                __builder4.AddComponentParameter(283, "Typo", Typo.body2);
                                __builder4.AddComponentParameter(284, "Style", "font-weight:500");
                                __builder4.AddAttribute(285, "ChildContent", (RenderFragment)(__builder5 =>
                                {
                                    __builder5.OpenComponent<MudHighlighter>(286);
                                    // The payment type string is highlighted as stored, with no
                                    // conversion.
                                    __builder5.AddComponentParameter(287, "Text", data.TypeDemandePaiement);
                                    __builder5.AddComponentParameter(288, "HighlightedText", Page.Recherche);
                                    __builder5.CloseComponent();
                                }));
                                __builder4.CloseComponent();
                            }));
                            __builder3.CloseComponent();
                        }
                    }));
                    __builder2.CloseComponent();
                }
            };
            // base.BuildRenderTree is called only after ChildContent has been replaced, so the
            // base render works with the column fragment built in this same pass.
            base.BuildRenderTree(__builder);
        }
        #endregion
    }
}
