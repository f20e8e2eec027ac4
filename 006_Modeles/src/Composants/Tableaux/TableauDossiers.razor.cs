/*
 * Renders a Syncfusion grid of Dossier rows whose columns are built in code, and applies state and
 * nature filters taken from the owning page. OnInitialized derives the grid Id and the column
 * options from the page's current state before base initialization runs. On each render,
 * BuildRenderTree sets ChildContent to ConstruireColonnes, which adds one GridColumn per enabled
 * option, each with a tooltip header and a cell template. Cell templates share helpers that render
 * clickable text highlighted with the page's search text, and popovers opened by comparing a row
 * identifier with idDossierAffiche or idDossierPourEtatAffiche. AppliquerLesFiltres acts only in
 * table mode, filtering first by state and then by nature.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Module.Helios.Composants.Pages;
using Module.Helios.Helpers;
using Module.Helios.Modeles;
using Partage.Composants.Helpers;
using Partage.Composants.Tableau;
using Partage.Helpers;
using Syncfusion.Blazor.Grids;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Partage.Composants.Modeles;
using Module.Helios.Composants.Commun;

namespace Module.Helios.Composants.Tableaux
{
    public class TableauDossiers<TItem> : TableauDossiersBase<TItem> where TItem : Dossier
    {
        /// <summary>
        /// CSS class for cell text that opens the dossier on click; the right-aligned variant below
        /// is used for numeric and code columns.
        /// </summary>
        private const string ClasseOuvrable = "row-openable";
        private const string ClasseOuvrableDroite = "row-openable colonne-tableau-right";
        private const string StyleTexte = "font-weight:500";

        #region Propriétés

        [Inject] private ResourcesHelper ResourcesHelper { get; set; }

        /// <inheritdoc cref="TableauBase{TItem}.Page" />
        private PageBase Page
        {
            // The getter uses an as cast, so it yields null when the base page is of another type;
            // members below dereference Page without a null check, so the base page must be a
            // PageBase.
            get => base.Page as PageBase;
            set => base.Page = value as Partage.Composants.PageBase<TItem>;
        }

        /// <summary>
        /// Hides the base Options with the list-specific type; ConstruireColonnes reads its flags
        /// directly, so it must hold an OptionsListeDossiers, which OnInitialized ensures.
        /// </summary>
        public new OptionsListeDossiers Options
        {
            get => base.Options as OptionsListeDossiers;
            set => base.Options = value;
        }

        #endregion



        /// <summary>
        /// Nothing is filtered outside table mode, and the page's filter values are left untouched
        /// in that case.
        /// </summary>
        public override async Task AppliquerLesFiltres()
        {
            if (!Page.ModeTableau)
            {
                return;
            }
            // Existing grid filters are cleared only when at least one state or nature filter is
            // requested, so a page with neither keeps whatever filtering the grid already has.
            if (Page.FiltreEtatsTextuels.Any() || !string.IsNullOrEmpty(Page.FiltreNature))
            {
                await DefaultGrid.ClearFilteringAsync();
            }

            // State goes before nature; each call targets its own column, so both filters combine
            // on the grid.
            await FiltrerSurEtats();
            await FiltreSurNatureMetiers();
        }

        /// <summary>
        /// Does nothing when the list is null or empty. Otherwise the decoded list is written back
        /// to the page, so later reads see plain spaces, e.g. "En%20cours" becomes "En cours".
        /// </summary>
        private async Task FiltrerSurEtats()
        {
            if (Page.FiltreEtatsTextuels?.Count > 0)
            {
                // Décodage des espaces encodés dans les états textuels
                Page.FiltreEtatsTextuels = Page.FiltreEtatsTextuels.Select(f => f.Replace("%20"," ")).ToList();
                // With "equal" and the "or" predicate, a row matches when its EtatLibelle equals
                // any one of the listed states.
                await DefaultGrid.FilterByColumnAsync(Partage.Helpers.PropertyUtils.GetPropertyName(() => new Dossier().EtatLibelle), "equal", Page.FiltreEtatsTextuels, "or");
            }
               
        }
        
        /// <summary>
        /// Does nothing when the nature filter is null or empty.
        /// </summary>
        private async Task FiltreSurNatureMetiers()
        {
            if (!string.IsNullOrEmpty(Page.FiltreNature))
            {
                if (Page.FiltreNature != Resources.PESV2)
                {
                    // The value is split on commas and each part is matched with "contains" under
                    // "or", so "A,B" keeps rows whose NatureMetier contains A or contains B.
                    await DefaultGrid.FilterByColumnAsync(Partage.Helpers.PropertyUtils.GetPropertyName(() => new Dossier().NatureMetier), "contains", Page.FiltreNature?.Split(",")?.ToList() ?? new List<string>(), "or", false, false);
                }
                else
                {
                    // This branch is reached only when the value equals Resources.PESV2; the
                    // decoded text is stored back on the page, while the filter below uses the
                    // fixed PES V2 list rather than this string.
                    Page.FiltreNature = Page.FiltreNature.Replace("%20"," ");
                    // Exact match against any nature returned by
                    // NatureMetier.ObtenirNatureMetiersPesV2().
                    await DefaultGrid.FilterByColumnAsync(PropertyUtils.GetPropertyName(() => new Dossier().NatureMetier), "equal", NatureMetier.ObtenirNatureMetiersPesV2(), "or", false, false);
                }
                
            }
        }

        /// <summary>
        /// Initialise le composant.
        /// </summary>
        protected override void OnInitialized()
        {
            // Id and Options both depend on the page's current state and are set before
            // base.OnInitialized, so the base class sees them when it initializes.
            Id = ObtenirId(Page.EtatEnum);
            Options = Page.ObtenirOptions(Page.EtatEnum);
            base.OnInitialized();
        }

        /// <summary>
        /// Récupère l'id du tableau en fonction de l'état en cours d'affichage
        /// </summary>
        /// <param name="etat"> état à partir duquel on souhaite le code </param>
        /// <returns> le code de l'état utilisé</returns>
        private string ObtenirId(EtatDossier etat)
        {
            // The enum's name is appended, so a state value X gives "heliosTableauX" and each
            // state gets its own grid id.
            return $"heliosTableau{etat}";
        }

        #region Rendu

        /// <summary>
        /// Construit le tableau avec les colonnes à afficher.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // ChildContent is reassigned on every render before the base grid renders, so the
            // column set always follows the current Options.
            ChildContent = ConstruireColonnes;
            base.BuildRenderTree(builder);
        }

        /// <summary>
        /// Ajoute les colonnes activées dans les options.
        /// </summary>
        private void ConstruireColonnes(RenderTreeBuilder builder)
        {
            // Columns appear in the order of these checks, and a false flag simply omits its
            // column.
            if (Options.Libelle)
            {
                AjouterColonne(builder, "Libelle", Resources.NomDossier, "250", CelluleLibelle);
            }
            if (Options.DateReception)
            {
                // The cell template shows the same "dd/MM/yyyy HH:mm" text as this column format,
                // and the Date type lets the grid filter and sort the column as dates.
                AjouterColonne(builder, "DateReception", Resources.DateCreation, "75", CelluleDateReception, format: "dd/MM/yyyy HH:mm", type: ColumnType.Date);
            }
            if (Options.Expediteur)
            {
                // The Expediteur option adds two columns: the avatar, then the sender label.
                AjouterColonne(builder, "NomExpediteur", Resources.ListeImgExpediteur, "60", CelluleAvatarExpediteur);
                AjouterColonne(builder, "Expediteur", Resources.ListeNomExpediteur, "50", CelluleTexte(ClasseOuvrable, dossier => dossier.ObtenirLibelleExpediteur()));
            }
            if (Options.Etat)
            {
                AjouterColonne(builder, "EtatLibelle", Resources.EtatDossier, "95", CelluleEtat);
            }
            if (Options.NatureMetier)
            {
                AjouterColonne(builder, "NatureMetier", Resources.NatureMetier, "50", CelluleTexte(ClasseOuvrable, dossier => dossier.NatureMetier));
            }
            if (Options.NombreBordereau)
            {
                AjouterColonne(builder, "NombreBordereau", Resources.NombreBordereau, "50", CelluleTexte(ClasseOuvrableDroite, dossier => dossier.NombreBordereau?.ToString()));
            }
            if (Options.CodeCollectivite)
            {
                AjouterColonne(builder, "CodCol", Resources.CodeCollectivite, "50", CelluleTexte(ClasseOuvrableDroite, dossier => dossier.CodCol));
            }
            if (Options.CodeBudget)
            {
                AjouterColonne(builder, "CodBud", Resources.CodeBudget, "50", CelluleTexte(ClasseOuvrableDroite, dossier => dossier.CodBud));
            }
            if (Options.MontantTotal)
            {
                // A null amount gives an empty cell; otherwise the value's default string form is
                // followed by " € HT".
                AjouterColonne(builder, "MontantTotal", Resources.MontantTotal, "50", CelluleTexte(ClasseOuvrableDroite, dossier => dossier.MontantTotal.HasValue ? dossier.MontantTotal + " € HT" : ""));
            }
            if (Options.NumeroBordereau)
            {
                AjouterColonne(builder, "NumeroBordereau", Resources.NumeroBordereau, "50", CelluleTexte(ClasseOuvrableDroite, dossier => dossier.NumeroBordereau?.ToString()));
            }
            if (Options.Informations)
            {
                // The column is bound to NombreAnnexes but its cell shows IconesInformations, so
                // filtering and sorting are turned off for it.
                AjouterColonne(builder, "NombreAnnexes", Resources.Informations, "100", CelluleInformations, filtrableEtTriable: false);
            }
        }

        /// <summary>
        /// Ajoute une colonne de la grille avec son en-tête et le modèle de ses cellules.
        /// </summary>
        private void AjouterColonne(RenderTreeBuilder builder, string champ, string titre, string largeur, RenderFragment<object> cellule, bool filtrableEtTriable = true, string format = null, ColumnType? type = null)
        {
            // Each parameter keeps a fixed sequence number whether or not its optional branch
            // runs, which keeps the render tree stable for Blazor's diffing across renders.
            builder.OpenComponent<GridColumn>(0);
            builder.AddComponentParameter(1, "Field", champ);
            builder.AddComponentParameter(2, "HeaderText", titre);
            if (!filtrableEtTriable)
            {
                builder.AddComponentParameter(3, "AllowFiltering", false);
                builder.AddComponentParameter(4, "AllowSorting", false);
            }
            builder.AddComponentParameter(5, "IsPrimaryKey", false);
            builder.AddComponentParameter(6, "Width", largeur);
            if (format != null)
            {
                builder.AddComponentParameter(7, "Format", format);
            }
            if (type.HasValue)
            {
                builder.AddComponentParameter(8, "Type", type.Value);
            }
            // The header and cell templates are passed as attributes; the header repeats the title
            // inside a tooltip.
            builder.AddAttribute(9, "HeaderTemplate", EnTete(titre));
            builder.AddAttribute(10, "Template", cellule);
            builder.CloseComponent();
        }

        /// <summary>
        /// En-tête de colonne avec infobulle reprenant le titre.
        /// </summary>
        private static RenderFragment<object> EnTete(string titre)
        {
            // The context is ignored; the tooltip text and the visible header text are both the
            // column title.
            return context => builder =>
            {
                builder.OpenComponent<MudTooltip>(0);
                builder.AddComponentParameter(1, "RootClass", "liste-dossier-root-header-tooltip");
                builder.AddComponentParameter(2, "Class", "liste-dossier-header-tooltip");
                builder.AddComponentParameter(3, "Text", titre);
                builder.AddAttribute(4, "ChildContent", (RenderFragment)(contenu =>
                {
                    contenu.OpenComponent<MudItem>(0);
                    contenu.AddAttribute(1, "ChildContent", (RenderFragment)(texte => texte.AddContent(0, titre)));
                    contenu.CloseComponent();
                }));
                builder.CloseComponent();
            };
        }

        /// <summary>
        /// Cellule affichant un texte surligné qui ouvre le dossier au clic.
        /// </summary>
        private RenderFragment<object> CelluleTexte(string classe, Func<Dossier, string> texte)
        {
            // Rows whose context is not a Dossier render nothing, and the text delegate is
            // evaluated for each row at render time.
            return context => builder =>
            {
                if (context is Dossier dossier)
                {
                    AjouterTexteOuvrable(builder, dossier, classe, texte(dossier));
                }
            };
        }

        /// <summary>
        /// The popover shows the row's Identifiant and is open only for the row matching
        /// idDossierAffiche; sequence numbers start at 10 to stay distinct from the 0 to 4 used by
        /// AjouterPopover in the same builder.
        /// </summary>
        private RenderFragment CelluleLibelle(object context) => builder =>
        {
            if (context is Dossier dossier)
            {
                AjouterPopover(builder, idDossierAffiche == dossier.Identifiant, dossier.Identifiant);
                builder.OpenComponent<MudItem>(10);
                builder.AddComponentParameter(11, "Class", ClasseOuvrable);
                builder.AddComponentParameter(12, "onclick", CreerOuverture(dossier));
                builder.AddAttribute(13, "ChildContent", (RenderFragment)(contenu =>
                {
                    contenu.OpenComponent<MudText>(0);
                    contenu.AddComponentParameter(1, "Typo", Typo.body2);
                    contenu.AddComponentParameter(2, "Style", StyleTexte);
                    contenu.AddAttribute(3, "ChildContent", (RenderFragment)(texte => AjouterSurlignage(texte, dossier.Libelle)));
                    contenu.CloseComponent();
                }));
                builder.CloseComponent();
            }
        };

        /// <summary>
        /// The tooltip shows the long form with day and month names, formatted with the current
        /// culture, while the cell shows the short form used as the column format.
        /// </summary>
        private RenderFragment CelluleDateReception(object context) => builder =>
        {
            if (context is Dossier dossier)
            {
                builder.OpenComponent<MudTooltip>(0);
                builder.AddComponentParameter(1, "Text", dossier.DateReception.ToString("dddd dd MMMM yyyy, HH:mm"));
                builder.AddAttribute(2, "ChildContent", (RenderFragment)(contenu => AjouterTexteOuvrable(contenu, dossier, ClasseOuvrable, dossier.DateReception.ToString("dd/MM/yyyy HH:mm"))));
                builder.CloseComponent();
            }
        };

        /// <summary>
        /// Unlike the text cells, the avatar carries no click handler; the tooltip shows the
        /// highlighted sender label and the image URL comes from the sender's identifier.
        /// </summary>
        private RenderFragment CelluleAvatarExpediteur(object context) => builder =>
        {
            if (context is Dossier dossier)
            {
                builder.OpenComponent<MudItem>(0);
                builder.AddComponentParameter(1, "Class", "colonne-tableau-center");
                builder.AddAttribute(2, "ChildContent", (RenderFragment)(contenu =>
                {
                    contenu.OpenComponent<MudTooltip>(0);
                    contenu.AddAttribute(1, "TooltipContent", (RenderFragment)(infobulle => AjouterSurlignage(infobulle, dossier.ObtenirLibelleExpediteur())));
                    contenu.AddAttribute(2, "ChildContent", (RenderFragment)(avatar =>
                    {
                        avatar.OpenComponent<MudAvatar>(0);
                        avatar.AddComponentParameter(1, "ChildContent", (RenderFragment)(image =>
                        {
                            image.OpenComponent<MudImage>(0);
                            image.AddComponentParameter(1, "Src", Avatar.ObtenirUrl(dossier.IdentifiantExpediteur, true));
                            image.CloseComponent();
                        }));
                        avatar.AddComponentParameter(2, "Size", Size.Medium);
                        avatar.CloseComponent();
                    }));
                    contenu.CloseComponent();
                }));
                builder.CloseComponent();
            }
        };

        /// <summary>
        /// A click on the wrapping div calls AfficherEtat with the row; the popover shows
        /// dossier.Etat and is open only for the row matching idDossierPourEtatAffiche. Numbering
        /// starts at 10 for the same reason as in CelluleLibelle.
        /// </summary>
        private RenderFragment CelluleEtat(object context) => builder =>
        {
            if (context is Dossier dossier)
            {
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, e => AfficherEtat(e, dossier as TItem)));
                AjouterPopover(builder, idDossierPourEtatAffiche == dossier.Identifiant, dossier.Etat);
                builder.OpenComponent<MudChipDossierEtat>(12);
                builder.AddComponentParameter(13, "Dossier", dossier);
                builder.CloseComponent();
                builder.CloseElement();
            }
        };

        /// <summary>
        /// Rendering of the information icons is left entirely to IconesInformations.
        /// </summary>
        private RenderFragment CelluleInformations(object context) => builder =>
        {
            if (context is Dossier dossier)
            {
                builder.OpenComponent<IconesInformations>(0);
                builder.AddComponentParameter(1, "Dossier", dossier);
                builder.CloseComponent();
            }
        };

        /// <summary>
        /// Popover ancré en bas à gauche de la cellule.
        /// </summary>
        private static void AjouterPopover(RenderTreeBuilder builder, bool ouvert, object contenu)
        {
            // The content is added as an object, so the popover shows its string form; being
            // static, this helper depends only on its arguments.
            builder.OpenComponent<MudPopover>(0);
            builder.AddComponentParameter(1, "Class", "pr-2 pl-2");
            builder.AddComponentParameter(2, "AnchorOrigin", Origin.BottomLeft);
            builder.AddComponentParameter(3, "Open", ouvert);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(texte => texte.AddContent(0, contenu)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Shared by CelluleTexte and CelluleDateReception: styled body text that opens the dossier
        /// on click and highlights the page's search text.
        /// </summary>
        private void AjouterTexteOuvrable(RenderTreeBuilder builder, Dossier dossier, string classe, string texte)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Class", classe);
            builder.AddComponentParameter(2, "onclick", CreerOuverture(dossier));
            builder.AddComponentParameter(3, "Typo", Typo.body2);
            builder.AddComponentParameter(4, "Style", StyleTexte);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(contenu => AjouterSurlignage(contenu, texte)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Highlights the occurrences of Page.Recherche within the given text.
        /// </summary>
        private void AjouterSurlignage(RenderTreeBuilder builder, string texte)
        {
            builder.OpenComponent<MudHighlighter>(0);
            builder.AddComponentParameter(1, "Text", texte);
            builder.AddComponentParameter(2, "HighlightedText", Page.Recherche);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the click callback from the open action for this row; the handler is wrapped with
        /// EventUtil.AsNonRenderingEventHandler so the click does not by itself trigger a re-render
        /// of this component.
        /// </summary>
        private EventCallback<MouseEventArgs> CreerOuverture(Dossier dossier)
        {
            return EventCallback.Factory.Create<MouseEventArgs>(this, EventUtil.AsNonRenderingEventHandler<MouseEventArgs>(ObtenirOpenAction(dossier as TItem)));
        }

        #endregion
    }
}
