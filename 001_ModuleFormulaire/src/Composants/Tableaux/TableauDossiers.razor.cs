/*
 * Shows dossiers in a Syncfusion grid, with fixed columns switched on by flags in the page's
 * options and extra columns built from the dossiers' dynamic property keys. OnInitialized takes
 * the grid Id and Options from the page's state. BuildRenderTree sets the column definitions as
 * ChildContent on every render and then hands rendering to the base class. After a render,
 * OnAfterRenderAsync rebuilds the dynamic columns only when the page has set
 * RechargerColonnesDynamiques. AppliquerLesFiltres clears and reapplies the state filter. Cell
 * templates wrap their content in clickable elements that open the dossier and highlight the
 * page's search text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MudBlazor;
using Syncfusion.Blazor.Grids;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Composants.Tableau;
using Module.Formulaire.Composants.Pages;
using Module.Formulaire.Helpers;
using Module.Formulaire.Modeles;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Module.Formulaire.Composants.Tableaux
{
    /// <summary>
    /// TItem is constrained to Dossier, so each cell template can pattern-match its context as
    /// Dossier, and ObtenirClic can cast a Dossier back to TItem for the base open action.
    /// </summary>
    public class TableauDossiers<TItem> : TableauDossiersBase<TItem> where TItem : Dossier
    {
        /// <summary>
        /// Reads and writes base.Page with `as` casts. The getter yields null when the stored page
        /// is not a Composants.Pages.PageBase. The setter stores null when the value is not a
        /// PageBase&lt;TItem&gt;. Almost every member below dereferences Page without a null check.
        /// </summary>
        private Composants.Pages.PageBase Page { get => base.Page as Composants.Pages.PageBase; set => base.Page = value as PageBase<TItem>; }
        /// <summary>
        /// Hides the base Options with a typed view. Because of the `as` cast, the getter yields
        /// null when the base value is not an OptionsListeDossiers, and BuildRenderTree would then
        /// fail on its first flag test.
        /// </summary>
        public new OptionsListeDossiers Options { get => base.Options as OptionsListeDossiers; set => base.Options = value; }

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// Fields of the dynamic columns added by the previous AjouterColonnesDynamiques pass. The
        /// next pass compares against this list to remove columns whose key has gone, then replaces
        /// it with the new key list.
        /// </summary>
        private List<string> colonnesDynamiquesAffichees = new List<string>();

        /// <summary>
        /// Appliquer les filtres et recharge la liste si nécessaire
        /// </summary>
        public override async Task AppliquerLesFiltres()
        {
            // Recharger la liste, si on bascule sur l'onglet pour afficher les dossiers
            if (Page.ModeTableau)
            {
                // Nettoyer tous les filtres.
                if (Page.FiltreEtatsTextuels.Any() || !string.IsNullOrEmpty(Page.FiltreNature))
                {
                    // Grid filtering is cleared only when the page holds a state or nature filter.
                    // FiltrerSurEtats then puts back only the state filter.
                    await DefaultGrid.ClearFilteringAsync();
                }
                // Runs whenever the page is in table mode, whether or not filtering was cleared.
                await FiltrerSurEtats();
            }
        }

        /// <summary>
        /// Applique les autres filtres
        /// </summary>
        private async Task FiltrerSurEtats()
        {
            // The filter targets the grid column whose field is "EtatLibelle".
            var propertyName = nameof(Module.Formulaire.Modeles.Dossier.EtatLibelle);
            // A null or empty state list skips filtering, so the grid stays unfiltered after the
            // clear above.
            if (Page.FiltreEtatsTextuels?.Any() == true)
            {
                // Turns encoded spaces back into spaces, e.g. "En%20cours" becomes "En cours". The
                // decoded list is written back to the page, so a second call leaves it unchanged.
                Page.FiltreEtatsTextuels = Page.FiltreEtatsTextuels.Select(f=>f.Replace("%20"," ")).ToList();
                // Uses the "equal" operator with "or" across the list, so a row is kept when its
                // EtatLibelle equals any one of the values.
                await DefaultGrid.FilterByColumnAsync(propertyName, "equal", Page.FiltreEtatsTextuels, "or");
            }
        }

        /// <summary>
        /// Runs after every render. The page flag acts as a one-shot request for a dynamic column
        /// rebuild.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // The flag is reset only after the rebuild. The StateHasChanged below causes another
            // render and another call here, and the reset flag keeps that second call from
            // rebuilding again.
            if (Page.RechargerColonnesDynamiques)
            {
                await AjouterColonnesDynamiques();
                Page.RechargerColonnesDynamiques = false;
                // Clears the page's loading state only after the dynamic columns are in place.
                Page.Chargement = false;
                StateHasChanged();
            }

            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// Adds a grid column for each dynamic key that has no column yet, removes columns for keys
        /// that no dossier has any more, refreshes the grid and records the keys now shown.
        /// </summary>
        private async Task AjouterColonnesDynamiques()
        {
            // uniques holds the dynamic keys minus every static key, communs holds the static
            // keys, and cles maps each key to its label.
            var cles = ObtenirCles();
            foreach (var cle in cles.uniques)
            {
                // Si la clé n'est pas commune à tous les dossiers et qu'aucune colonne n'est présente avec cette clé
                if (!cles.communs.Any(c => c == cle) && !DefaultGrid.Columns.Any(c => c.Field == cle))
                {
                    // Columns are added straight to DefaultGrid.Columns, outside the ChildContent
                    // declared in BuildRenderTree. The Field check above keeps a key from getting
                    // two columns across passes.
                    DefaultGrid.Columns.Add(new GridColumn()
                    {
                        Field = cle,
                        Width = "100",
                        HeaderTemplate = (value) => builder =>
                        {
                            // When no dossier supplied a label for the key, label stays null and
                            // the header shows no text.
                            cles.cles.TryGetValue(cle, out var label);

                            builder.AddContent(1, ContenuHeaderTemplate(label));
                        }
                        ,
                        Template = (value) => builder =>
                        {
                            // A row value that is not a Dossier reaches ContenuTemplate as null.
                            var dossier = value as Dossier;

                            builder.AddContent(1, ContenuTemplate(dossier, cle));
                        },
                    });
                }
            }

            // Pour chaque colonne précédemment ajoutée et qui n'est plus présente, on la supprime du tableau.
            // Colonne présente mais qui n'est plus retrouver dans les dossiers.
            foreach (var colonne in colonnesDynamiquesAffichees.Where(c => !cles.uniques.Contains(c)))
            {
                // Looks up the grid column by field. A column that is already gone is simply
                // skipped.
                var c = DefaultGrid.Columns.FirstOrDefault(c => c.Field == colonne);
                if (c != null)
                {
                    DefaultGrid.Columns.Remove(c);
                }
            }

            // Rafraichier l'affichage de la liste
            await DefaultGrid.Refresh();

            // Stores the key list of this pass, so the next pass only removes columns whose key is
            // absent from it.
            colonnesDynamiquesAffichees = cles.uniques;
        }

        /// <summary>
        /// Collects column keys from Page.Dossiers. Static keys are merged across all dossiers, so
        /// a key counts as static if any dossier has it as static. Example: A has static {Libelle}
        /// and dynamic {X, Y}, and B has static {Libelle, Y} and dynamic {Z}. Then communs is
        /// {Libelle, Y} and uniques is {X, Z}.
        /// </summary>
        private (List<string> uniques, List<string> communs, Dictionary<string, string> cles) ObtenirCles()
        {
            var dynamiques = new List<string>();
            var communs = new List<string>();
            Dictionary<string, string> cles = new Dictionary<string, string>();

            // With no dossier list, all three results are empty, so the caller adds nothing and
            // removes every dynamic column it showed before.
            if (Page.Dossiers == null)
            {
                return (dynamiques, communs, cles);
            }

            foreach (var dossier in Page.Dossiers)
            {
                // Static keys are gathered before the null check below, so a dossier without
                // dynamic properties still adds to communs.
                communs.AddRange(dossier.StaticProperties.Keys);

                if (dossier.DynamicProperties == null)
                {
                    continue;
                }

                dynamiques.AddRange(dossier.DynamicProperties.Keys);

                // The first dossier to give a label for a key wins. Labels from later dossiers for
                // the same key are ignored.
                foreach (var c in dossier.KeysLabels)
                {
                    if (!cles.ContainsKey(c.Key))
                    {
                        cles.Add(c.Key, c.Value);
                    }
                }
            }

            // Removes duplicate keys, since many dossiers share the same dynamic properties.
            dynamiques = dynamiques.Distinct().ToList();
            communs = communs.Distinct().ToList();

            // Récupérer les colonnes propres à chaque dossier
            dynamiques = dynamiques.Except(communs).ToList();

            // uniques keeps the order in which keys were first seen, so the added columns follow
            // that order.
            return (dynamiques, communs, cles);
        }

        #region Override

        protected override void OnInitialized()
        {
            // Builds the grid Id from the page's state, giving a separate Id per state value.
            Id = ObtenirId(Page.EtatEnum);
            // Options depend on the same state and are set before base.OnInitialized runs.
            Options = Page.ObtenirOptions(Page.EtatEnum);

            base.OnInitialized();
        }

        private string ObtenirId(EtatDossier etat)
        {
            return $"FormulaireTableau{etat}";
        }

        /// <summary>
        /// ChildContent is set again on every render, so changes to the Options flags show up on
        /// the next render. Each column has fixed sequence numbers, 0 to 82, so Blazor can diff the
        /// columns that are present.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            #region Colonnes du tableau

            this.ChildContent = __builder =>
            {
                // Each block adds one column only when its flag in Options is true. A false flag
                // leaves that column out of the grid.
                if (Options.Nom)
                {
                    __builder.OpenComponent<GridColumn>(0);
                    __builder.AddAttribute(1, "Field", "Libelle");
                    __builder.AddAttribute(2, "HeaderText", PartageResources.NomDuDossier);
                    __builder.AddAttribute(3, "IsPrimaryKey", false);
                    __builder.AddAttribute(4, "Width", "45");
                    __builder.AddAttribute(5, "HeaderTemplate", (RenderFragment<object>)(context => ContenuHeaderTemplate(PartageResources.NomDuDossier)));
                    __builder.AddAttribute(6, "Template", (RenderFragment<object>)TemplateNom);
                    __builder.CloseComponent();
                }

                if (Options.Id)
                {
                    __builder.OpenComponent<GridColumn>(7);
                    __builder.AddAttribute(8, "Field", "Identifiant");
                    __builder.AddAttribute(9, "HeaderText", PartageResources.Identifiant);
                    __builder.AddAttribute(10, "IsPrimaryKey", false);
                    __builder.AddAttribute(11, "Width", "45");
                    __builder.AddAttribute(12, "HeaderTemplate", (RenderFragment<object>)(context => ContenuHeaderTemplate(PartageResources.Identifiant)));
                    __builder.AddAttribute(13, "Template", (RenderFragment<object>)TemplateIdentifiant);
                    __builder.CloseComponent();
                }

                if (Options.Modele)
                {
                    __builder.OpenComponent<GridColumn>(14);
                    __builder.AddAttribute(15, "Field", "LibelleModele");
                    __builder.AddAttribute(16, "HeaderText", Resources.Modele);
                    __builder.AddAttribute(17, "IsPrimaryKey", false);
                    __builder.AddAttribute(18, "Width", "45");
                    __builder.AddAttribute(19, "HeaderTemplate", (RenderFragment<object>)(context => ContenuHeaderTemplate(Resources.Modele)));
                    __builder.AddAttribute(20, "Template", (RenderFragment<object>)TemplateModele);
                    __builder.CloseComponent();
                }

                if (Options.Redacteur)
                {
                    __builder.OpenComponent<GridColumn>(21);
                    __builder.AddAttribute(22, "Field", "IdentifiantDestinataire");
                    __builder.AddAttribute(23, "HeaderText", Resources.ImageRedacteur);
                    __builder.AddAttribute(24, "IsPrimaryKey", false);
                    __builder.AddAttribute(25, "Width", "45");
                    __builder.AddAttribute(26, "HeaderTemplate", (RenderFragment<object>)(context => ContenuHeaderTemplate(Resources.ImageRedacteur)));
                    __builder.AddAttribute(27, "Template", (RenderFragment<object>)TemplateImageRedacteur);
                    __builder.CloseComponent();

                    // A second column for the writer stays hidden (Visible false). It binds
                    // LibelleRedacteur next to the avatar column, which binds
                    // IdentifiantDestinataire.
                    __builder.OpenComponent<GridColumn>(28);
                    __builder.AddAttribute(29, "Visible", false);
                    __builder.AddAttribute(30, "Field", "LibelleRedacteur");
                    __builder.AddAttribute(31, "HeaderText", Resources.NomRedacteur);
                    __builder.AddAttribute(32, "IsPrimaryKey", false);
                    __builder.AddAttribute(33, "Width", "45");
                    __builder.AddAttribute(34, "HeaderTemplate", (RenderFragment<object>)(context => ContenuHeaderTemplate(Resources.NomRedacteur)));
                    __builder.AddAttribute(35, "Template", (RenderFragment<object>)TemplateNomRedacteur);
                    __builder.CloseComponent();
                }

                if (Options.Referent)
                {
                    __builder.OpenComponent<GridColumn>(36);
                    __builder.AddAttribute(37, "Field", "IdentifiantReferent");
                    __builder.AddAttribute(38, "HeaderText", Resources.ImageReferent);
                    __builder.AddAttribute(39, "IsPrimaryKey", false);
                    __builder.AddAttribute(40, "Width", "45");
                    __builder.AddAttribute(41, "HeaderTemplate", (RenderFragment<object>)(context => ContenuHeaderTemplate(Resources.ImageReferent)));
                    __builder.AddAttribute(42, "Template", (RenderFragment<object>)TemplateImageReferent);
                    __builder.CloseComponent();

                    // A hidden column for LibelleReferent, paired with the referent avatar column
                    // in the same way as the writer.
                    __builder.OpenComponent<GridColumn>(43);
                    __builder.AddAttribute(44, "Visible", false);
                    __builder.AddAttribute(45, "Field", "LibelleReferent");
                    __builder.AddAttribute(46, "HeaderText", Resources.NomReferent);
                    __builder.AddAttribute(47, "IsPrimaryKey", false);
                    __builder.AddAttribute(48, "Width", "45");
                    __builder.AddAttribute(49, "HeaderTemplate", (RenderFragment<object>)(context => ContenuHeaderTemplate(Resources.NomReferent)));
                    __builder.AddAttribute(50, "Template", (RenderFragment<object>)TemplateNomReferent);
                    __builder.CloseComponent();
                }

                if (Options.LectureSeule)
                {
                    __builder.OpenComponent<GridColumn>(51);
                    __builder.AddAttribute(52, "Field", "EstEnLectureSeule");
                    __builder.AddAttribute(53, "HeaderText", Resources.LectureSeule);
                    __builder.AddAttribute(54, "IsPrimaryKey", false);
                    __builder.AddAttribute(55, "Width", "45");
                    __builder.AddAttribute(56, "HeaderTemplate", (RenderFragment<object>)(context => ContenuHeaderTemplate(Resources.LectureSeule)));
                    __builder.AddAttribute(57, "Template", (RenderFragment<object>)TemplateLectureSeule);
                    __builder.CloseComponent();
                }

                if (Options.Exporte)
                {
                    __builder.OpenComponent<GridColumn>(58);
                    __builder.AddAttribute(59, "Field", "EstExporte");
                    __builder.AddAttribute(60, "HeaderText", Resources.EstExporte);
                    __builder.AddAttribute(61, "IsPrimaryKey", false);
                    __builder.AddAttribute(62, "Width", "45");
                    __builder.AddAttribute(63, "HeaderTemplate", (RenderFragment<object>)(context => ContenuHeaderTemplate(Resources.EstExporte)));
                    __builder.AddAttribute(64, "Template", (RenderFragment<object>)TemplateExporte);
                    __builder.CloseComponent();
                }

                if (Options.DateCreation)
                {
                    __builder.OpenComponent<GridColumn>(65);
                    __builder.AddAttribute(66, "Field", "DateCreation");
                    __builder.AddAttribute(67, "HeaderText", PartageResources.DateCreation);
                    __builder.AddAttribute(68, "IsPrimaryKey", false);
                    __builder.AddAttribute(69, "Width", "45");
                    // Format and Type tell the grid this is a date column. The cell itself is
                    // drawn by TemplateDateCreation with its own strings.
                    __builder.AddAttribute(70, "Format", "dd/MM/yyyy HH:mm");
                    __builder.AddAttribute(71, "Type", ColumnType.DateTime);
                    __builder.AddAttribute(72, "HeaderTemplate", (RenderFragment<object>)(context => ContenuHeaderTemplate(PartageResources.DateCreation)));
                    __builder.AddAttribute(73, "Template", (RenderFragment<object>)TemplateDateCreation);
                    __builder.CloseComponent();
                }

                if (Options.DateModification)
                {
                    __builder.OpenComponent<GridColumn>(74);
                    __builder.AddAttribute(75, "Field", "DateModification");
                    __builder.AddAttribute(76, "HeaderText", Resources.DateModification);
                    __builder.AddAttribute(77, "IsPrimaryKey", false);
                    __builder.AddAttribute(78, "Width", "45");
                    __builder.AddAttribute(79, "Format", "dd/MM/yyyy HH:mm");
                    __builder.AddAttribute(80, "Type", ColumnType.DateTime);
                    __builder.AddAttribute(81, "HeaderTemplate", (RenderFragment<object>)(context => ContenuHeaderTemplate(Resources.DateModification)));
                    __builder.AddAttribute(82, "Template", (RenderFragment<object>)TemplateDateModification);
                    __builder.CloseComponent();
                }

                #endregion Colonnes du tableau
            };

            base.BuildRenderTree(__builder);
        }

        /// <summary>
        /// Name cell. A popover showing the dossier's Identifiant opens only when the base field
        /// idDossierAffiche equals that Identifiant. The name text below opens the dossier when
        /// clicked.
        /// </summary>
        private RenderFragment TemplateNom(object context)
        {
            return builder =>
            {
                if (context is Dossier dossier)
                {
                    builder.OpenComponent<MudPopover>(0);
                    builder.AddAttribute(1, "Class", "pr-2 pl-2");
                    builder.AddAttribute(2, "AnchorOrigin", Origin.BottomLeft);
                    builder.AddAttribute(3, "Open", idDossierAffiche == dossier.Identifiant);
                    builder.AddAttribute(4, "ChildContent", (RenderFragment)(contenu => contenu.AddContent(5, dossier.Identifiant)));
                    builder.CloseComponent();

                    builder.AddContent(6, ElementOuvrable(dossier, ContenuTexte(dossier.Libelle)));
                }
            };
        }

        private RenderFragment TemplateIdentifiant(object context)
        {
            return builder =>
            {
                if (context is Dossier dossier)
                {
                    // The identifier is turned into text so it can go through ContenuTexte and be
                    // highlighted.
                    builder.AddContent(0, ElementOuvrable(dossier, ContenuTexte(dossier.Identifiant.ToString())));
                }
            };
        }

        private RenderFragment TemplateModele(object context)
        {
            return builder =>
            {
                if (context is Dossier dossier)
                {
                    // The model name is wrapped in a tooltip listing the natures, and the whole
                    // cell opens the dossier.
                    builder.AddContent(0, ElementOuvrable(dossier, contenu =>
                    {
                        contenu.OpenComponent<MudTooltip>(1);
                        contenu.AddAttribute(2, "TooltipContent", ContenuNatures(dossier));
                        contenu.AddAttribute(3, "ChildContent", ContenuTexte(dossier.LibelleModele));
                        contenu.CloseComponent();
                    }));
                }
            };
        }

        /// <summary>
        /// Builds the tooltip body: a "Natures :" line, then one line per comma-separated entry of
        /// LibelleNature. For example, "A,B" gives two lines. Entries are not trimmed, so "A, B"
        /// gives " B". A null or empty value shows a fixed message instead.
        /// </summary>
        private RenderFragment ContenuNatures(Dossier dossier)
        {
            return builder =>
            {
                builder.OpenComponent<MudItem>(0);
                builder.AddAttribute(1, "Class", "d-flex flex-column");
                builder.AddAttribute(2, "ChildContent", (RenderFragment)(liste =>
                {
                    liste.OpenComponent<MudItem>(3);
                    liste.AddAttribute(4, "ChildContent", (RenderFragment)(element => element.AddContent(5, "Natures :")));
                    liste.CloseComponent();

                    if (!string.IsNullOrEmpty(dossier.LibelleNature))
                    {
                        foreach (var nature in dossier.LibelleNature.Split(","))
                        {
                            liste.OpenComponent<MudItem>(6);
                            liste.AddAttribute(7, "ChildContent", (RenderFragment)(element => element.AddContent(8, nature)));
                            liste.CloseComponent();
                        }
                    }
                    else
                    {
                        liste.OpenComponent<MudItem>(9);
                        liste.AddAttribute(10, "ChildContent", (RenderFragment)(element => element.AddContent(11, "Impossible de faire la liaison avec la nature, une donnée est manquante dans la table association.")));
                        liste.CloseComponent();
                    }
                }));
                builder.CloseComponent();
            };
        }

        private RenderFragment TemplateImageRedacteur(object context)
        {
            return builder =>
            {
                if (context is Dossier dossier)
                {
                    // Unlike the referent cell, the writer avatar is drawn with no check on
                    // IdentifiantDestinataire.
                    builder.AddContent(0, ContenuAvatar(dossier.LibelleRedacteur, dossier.IdentifiantDestinataire));
                }
            };
        }

        private RenderFragment TemplateNomRedacteur(object context)
        {
            return builder =>
            {
                if (context is Dossier dossier)
                {
                    builder.AddContent(0, ContenuTexteOuvrable(dossier, dossier.LibelleRedacteur));
                }
            };
        }

        private RenderFragment TemplateImageReferent(object context)
        {
            return builder =>
            {
                // The referent avatar is drawn only when IdentifiantReferent is above zero. A zero
                // or negative identifier leaves the cell empty.
                if (context is Dossier dossier && dossier.IdentifiantReferent > 0)
                {
                    builder.AddContent(0, ContenuAvatar(dossier.LibelleReferent, dossier.IdentifiantReferent));
                }
            };
        }

        private RenderFragment TemplateNomReferent(object context)
        {
            return builder =>
            {
                if (context is Dossier dossier)
                {
                    builder.AddContent(0, ContenuTexteOuvrable(dossier, dossier.LibelleReferent));
                }
            };
        }

        private RenderFragment TemplateLectureSeule(object context)
        {
            return builder =>
            {
                if (context is Dossier dossier)
                {
                    // The boolean is shown as "Oui" or "Non" and the cell opens the dossier.
                    builder.AddContent(0, ElementOuvrable(dossier, ContenuTexte(dossier.EstEnLectureSeule ? "Oui" : "Non")));
                }
            };
        }

        private RenderFragment TemplateExporte(object context)
        {
            return builder =>
            {
                if (context is Dossier dossier)
                {
                    builder.AddContent(0, ElementOuvrable(dossier, ContenuTexte(dossier.EstExporte ? "Oui" : "Non")));
                }
            };
        }

        private RenderFragment TemplateDateCreation(object context)
        {
            return builder =>
            {
                if (context is Dossier dossier)
                {
                    // The long form ("dddd dd MMMM yyyy, HH:mm") goes in the tooltip and the short
                    // form ("dd/MM/yyyy HH:mm") in the cell. Day and month names come from the
                    // current culture.
                    builder.AddContent(0, ContenuDate(dossier, dossier.DateCreation.ToString("dddd dd MMMM yyyy, HH:mm"), dossier.DateCreation.ToString("dd/MM/yyyy HH:mm")));
                }
            };
        }

        private RenderFragment TemplateDateModification(object context)
        {
            return builder =>
            {
                if (context is Dossier dossier)
                {
                    builder.AddContent(0, ContenuDate(dossier, dossier.DateModification.ToString("dddd dd MMMM yyyy, HH:mm"), dossier.DateModification.ToString("dd/MM/yyyy HH:mm")));
                }
            };
        }

        /// <summary>
        /// Wraps the short date in a clickable, highlighted text, with the long date as the
        /// tooltip.
        /// </summary>
        private RenderFragment ContenuDate(Dossier dossier, string dateLongue, string dateCourte)
        {
            return builder =>
            {
                builder.OpenComponent<MudTooltip>(0);
                builder.AddAttribute(1, "Text", dateLongue);
                builder.AddAttribute(2, "ChildContent", ContenuTexteOuvrable(dossier, dateCourte));
                builder.CloseComponent();
            };
        }

        /// <summary>
        /// A centred avatar whose tooltip shows the person's name, highlighted against the search
        /// text. The image URL comes from Avatar.ObtenirUrl for the given identifier. The innermost
        /// fragment restarts its sequence numbers at 0, which is allowed because it is a separate
        /// RenderFragment.
        /// </summary>
        private RenderFragment ContenuAvatar(string libelle, long identifiant)
        {
            return builder =>
            {
                builder.OpenComponent<MudItem>(0);
                builder.AddAttribute(1, "Class", "colonne-tableau-center");
                builder.AddAttribute(2, "ChildContent", (RenderFragment)(element =>
                {
                    element.OpenComponent<MudTooltip>(3);
                    element.AddAttribute(4, "TooltipContent", Surligner(libelle));
                    element.AddAttribute(5, "ChildContent", (RenderFragment)(contenu =>
                    {
                        contenu.OpenComponent<MudAvatar>(6);
                        contenu.AddAttribute(7, "ChildContent", (RenderFragment)(image =>
                        {
                            // The image is built in its own fragment, so its sequence numbers do
                            // not clash with those of the avatar builder.
                            image.OpenComponent<MudImage>(0);
                            image.AddAttribute(1, "Src", Avatar.ObtenirUrl(identifiant, true));
                            image.CloseComponent();
                        }));
                        contenu.AddAttribute(8, "Size", Size.Medium);
                        contenu.CloseComponent();
                    }));
                    element.CloseComponent();
                }));
                builder.CloseComponent();
            };
        }

        /// <summary>
        /// Builds a click callback with this component as receiver, wrapping the base open action
        /// for the dossier. The dossier is cast to TItem, so a Dossier that is not a TItem reaches
        /// ObtenirOpenAction as null.
        /// </summary>
        private EventCallback<MouseEventArgs> ObtenirClic(Dossier dossier)
        {
            return EventCallback.Factory.Create<MouseEventArgs>(this, EventUtil.AsNonRenderingEventHandler<MouseEventArgs>(ObtenirOpenAction(dossier as TItem)));
        }

        /// <summary>
        /// Puts any content inside a MudItem with the "row-openable" class and a click handler that
        /// opens the dossier. Cells whose text has no click of its own use this wrapper.
        /// </summary>
        private RenderFragment ElementOuvrable(Dossier dossier, RenderFragment contenu)
        {
            return builder =>
            {
                builder.OpenComponent<MudItem>(0);
                builder.AddAttribute(1, "Class", "row-openable");
                builder.AddAttribute(2, "onclick", ObtenirClic(dossier));
                builder.AddAttribute(3, "ChildContent", contenu);
                builder.CloseComponent();
            };
        }

        /// <summary>
        /// Plain highlighted text with no click handler. To open the dossier, it has to be placed
        /// inside ElementOuvrable.
        /// </summary>
        private RenderFragment ContenuTexte(string texte)
        {
            return builder =>
            {
                builder.OpenComponent<MudText>(0);
                builder.AddAttribute(1, "Typo", Typo.body2);
                builder.AddAttribute(2, "Style", "font-weight:500");
                builder.AddAttribute(3, "ChildContent", Surligner(texte));
                builder.CloseComponent();
            };
        }

        /// <summary>
        /// Text that carries the "row-openable" class and click handler itself. Used where the text
        /// sits inside a tooltip and is not wrapped by ElementOuvrable.
        /// </summary>
        private RenderFragment ContenuTexteOuvrable(Dossier dossier, string texte)
        {
            return builder =>
            {
                builder.OpenComponent<MudText>(0);
                builder.AddAttribute(1, "Class", "row-openable");
                builder.AddAttribute(2, "onclick", ObtenirClic(dossier));
                builder.AddAttribute(3, "Typo", Typo.body2);
                builder.AddAttribute(4, "Style", "font-weight:500");
                builder.AddAttribute(5, "ChildContent", Surligner(texte));
                builder.CloseComponent();
            };
        }

        /// <summary>
        /// Highlights occurrences of the page's current search text (Page.Recherche) within the
        /// given text.
        /// </summary>
        private RenderFragment Surligner(string texte)
        {
            return builder =>
            {
                builder.OpenComponent<MudHighlighter>(0);
                builder.AddAttribute(1, "Text", texte);
                builder.AddAttribute(2, "HighlightedText", Page.Recherche);
                builder.CloseComponent();
            };
        }

        /// <summary>
        /// Shared header for fixed and dynamic columns: the label is shown inside a tooltip
        /// repeating the same label, styled by the "liste-dossier-…" classes.
        /// </summary>
        private RenderFragment ContenuHeaderTemplate(string label)
        {
            return builder => 
            { 
                builder.OpenComponent<MudTooltip>(0);
                builder.AddAttribute(1, "RootClass", "liste-dossier-root-header-tooltip");
                builder.AddAttribute(2, "Class", "liste-dossier-header-tooltip");
                builder.AddAttribute(3, "Text", label);
                builder.AddAttribute(4, "ChildContent", (RenderFragment)(element =>
                {
                    element.OpenComponent<MudItem>(5);
                    element.AddAttribute(6, "ChildContent", (RenderFragment)(contenu => contenu.AddContent(7, label)));
                    element.CloseComponent();
                }));
                builder.CloseComponent();
            };
        }

        /// <summary>
        /// Dynamic cell. It reads the key's value through the dossier's indexer and shows it as
        /// clickable text with the same value as tooltip. Null and empty values are shown as an
        /// empty string.
        /// </summary>
        private RenderFragment ContenuTemplate(Dossier dossier, string cle)
        {
            return builder =>
            {
                var value = string.Empty;
                try
                {
                    // The null-conditional check covers a dossier with no dynamic properties,
                    // which leaves the value empty.
                    if (dossier.DynamicProperties?.ContainsKey(cle) == true)
                    {
                        value = dossier[cle]?.ToString();
                    }
                    else if (dossier.DynamicProperties != null)
                    {
                        // When the dossier has dynamic properties but not this key, an empty
                        // string is written under the key through the indexer. The dossier then
                        // has the key on later renders.
                        dossier[cle] = value;
                    }

                    // Turns a null from ToString, or a null stored value, into an empty string for
                    // the tooltip and the text.
                    if (string.IsNullOrEmpty(value))
                    {
                        value = string.Empty;
                    }
                }
                catch (Exception)
                {
                    // Writes the failing key to the console before rethrowing. The bare throw
                    // keeps the original exception and its stack trace.
                    Console.WriteLine("Erreur : " + cle);
                    throw;
                }

                builder.OpenComponent<MudTooltip>(0);
                builder.AddAttribute(1, "Text", value);
                builder.AddAttribute(2, "ChildContent", ContenuTexteOuvrable(dossier, value));
                builder.CloseComponent();
            };
        }

        #endregion Override
    }

}
