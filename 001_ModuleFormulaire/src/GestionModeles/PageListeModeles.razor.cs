/*
 * Shows form models in a Syncfusion grid whose markup is built by hand in BuildRenderTree, and
 * lets the user open each model in a MudBlazor dialog. Recharger loads natures, models and
 * associations through the injected clients. It then gives each model a click callback and its
 * nature labels, and OnInitializedAsync runs it once before handing it to Ui.ActualiserLien. A
 * cell click goes through Open: a Ctrl-click toggles a popover holding the model's identifier, and
 * a plain click edits the model in a dialog and puts the result back into the list. The grid's
 * selection events keep a set of selected rows and the flag that disables the action buttons,
 * which the toolbar reads through the page cascaded to it.
 */
using System.Linq;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Syncfusion.Blazor.Grids;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Authorization;
using Module.Formulaire.Composants.Commun;
using Module.Formulaire.Composants.Dialogs;
using Module.Formulaire.Modeles;

#nullable disable
namespace Module.Formulaire.GestionModeles
{
    /// <summary>
    /// The ASP.NET Core authorization attribute limits the page to users in this role; the route
    /// maps it to the URL below.
    /// </summary>
    [Authorize(Roles = "128-gestion_modeles")]
    [Route("/formulaire/gestionModeles")]
    public class PageListeModeles : ComponentBase
    {
        [Inject] private ResourcesHelper ResourcesHelper { get; set; }
        [Inject] public IJSRuntime JsRuntime { get; set; }
        [Inject] public ClientApi.ModeleFormulaire ClientModele { get; set; }
        [Inject] public ClientApi.Nature ClientNature { get; set; }
        [Inject] public ClientApi.Association ClientAssociation { get; set; }
        [Inject] public IDialogService DialogService { get; set; }
        public List<Nature> Natures = new List<Nature>();
        public List<Association> Associations = new List<Association>();
        public bool DesactiverBoutonsActions { get; set; } = true;
        /// <summary>
        /// Set by the component reference capture in ContenuPage, so it is null until the grid has
        /// rendered once; Open, Rechercher, the selection handlers and the empty-record template
        /// all read it.
        /// </summary>
        public SfGrid<ModeleFormulaire> DefaultGrid;
        /// <summary>
        /// Identifier of the model whose identifier popover is open; 0 means no popover is open,
        /// unless a model has identifier 0.
        /// </summary>
        private int idDossierAffiche = 0;
        /// <summary>
        /// True while Recharger runs; it shows the spinner and keeps the "no record" message hidden
        /// while data is still arriving.
        /// </summary>
        private bool chargement = false;

        /// <summary>
        /// Last text given to Rechercher; every cell passes it to MudHighlighter so the matching
        /// parts are highlighted.
        /// </summary>
        public string Recherche;

        public List<ModeleFormulaire> ModelesFormulaire { get; set; }
        public HashSet<ModeleFormulaire> ModelesFormulaireSelectionne { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // The data is loaded before Recharger is handed to Ui.ActualiserLien, so the first
            // render already has the natures, associations and models.
            await Recharger();
            Ui.ActualiserLien = Recharger;
            await base.OnInitializedAsync();
        }

        public async Task Open(MouseEventArgs e, int idFormulaire)
        {
            ModeleFormulaire modele = ModelesFormulaire.FirstOrDefault(m => m.Identifiant == idFormulaire);

            if (e.CtrlKey)
            {
                // Ctrl-click toggles: if no popover is open, it opens one for this model and
                // copies its identifier; otherwise it closes whichever is open. For example,
                // Ctrl-click on 12 sets 12, and a Ctrl-click on 34 after that sets 0, not 34.
                if (idDossierAffiche == 0)
                {
                    idDossierAffiche = modele.Identifiant;
                    // Not awaited: the clipboard call runs in the background and its result or
                    // error is discarded.
                    _ = JsRuntime.InvokeVoidAsync("writeToClipboard", idDossierAffiche.ToString());
                }
                else
                {
                    idDossierAffiche = 0;
                }
            }
            else
            {
                // Clone's result is taken before the dialog receives modele itself, so a cancelled
                // dialog can put the list entry back to its state before opening.
                var clone = modele.Clone();
                // BackdropClick false stops a click outside the dialog from closing it; the dialog
                // must be closed through its own controls.
                var options = new DialogOptions() { MaxWidth = MaxWidth.ExtraLarge, BackdropClick = false };
                var parameters = new DialogParameters()
                {
                    { "Natures", Natures },
                    {"Associations", Associations},
                    {"ModeleFormulaire", modele}
                };
                var dialog = DialogService.Show<DialogModeleFormulaire>(string.Empty, parameters, options);
                var result = await dialog.Result;

                // The index is looked up again after the await because Recharger may have replaced
                // the list while the dialog was open; if the model is no longer there, nothing is
                // written back.
                var indexModele = ModelesFormulaire.FindIndex(m => m.Identifiant == idFormulaire);
                if (indexModele < 0) return;
                if (result.Canceled)
                {
                    ModelesFormulaire[indexModele] = clone;
                    await DefaultGrid.Refresh();
                    return;
                }

                // The list entry is replaced only when the dialog returns a ModeleFormulaire; any
                // other result leaves the entry as the dialog left it.
                if (result.Data is ModeleFormulaire modeleEdite)
                {
                    ModelesFormulaire[indexModele] = modeleEdite;
                    await DefaultGrid.Refresh();
                }
            }
        }

        public Task Rechercher(string text)
        {
            Recherche = text;
            // The grid search follows GridSearchSettings: it ignores case and accents and matches
            // on "contains".
            return DefaultGrid.SearchAsync(text);
        }

        public async Task Recharger()
        {
            // The first StateHasChanged shows the spinner before the three awaited loads; the
            // second one shows the filled grid.
            chargement = true;
            StateHasChanged();
            Natures = await ClientNature.ChargerNature(DroitEnum.gestion_modeles);
            ModelesFormulaire = await ClientModele.ChargerModelesGestion();
            Associations = await ClientAssociation.ChargerAssociations();
            ModelesFormulaire.ForEach(m =>
            {
                // The callback captures the identifier, not the instance, so Open finds whatever
                // entry currently holds that identifier, including one swapped in after an edit.
                m.OpenAction = async e => await Open(e, m.Identifiant);
                // Nature ids come from the associations that point at this model. For example, the
                // associations (form 5, nature 2) and (form 5, nature 7) give model 5 the list [2,
                // 7].
                m.IdsNature = Associations.Where(a => a.IdentifiantFormulaire == m.Identifiant).Select(a => a.IdentifiantNature).ToList();
                m.LibelleNatures = Helpers.ModeleFormulaire.ObtenirLibelleNature(m, Natures);
            });
            chargement = false;
            StateHasChanged();
        }

        public Task DeselectionChanged(RowDeselectEventArgs<ModeleFormulaire> args)
        {
            // The set is rebuilt from the grid's SelectedRecords rather than from args, so it
            // reflects the whole multiple selection, including rows kept by PersistSelection.
            ModelesFormulaireSelectionne =
                new HashSet<ModeleFormulaire>(DefaultGrid.SelectedRecords);
            DesactiverBoutonsActions = ModelesFormulaireSelectionne.Count <= 0;
            return Task.CompletedTask;
        }

        public Task SelectionChanged(RowSelectEventArgs<ModeleFormulaire> args)
        {
            ModelesFormulaireSelectionne = new HashSet<ModeleFormulaire>(DefaultGrid.SelectedRecords);
            DesactiverBoutonsActions = ModelesFormulaireSelectionne.Count <= 0;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Clears only the page's own set and the button flag; the grid's selection is not touched.
        /// </summary>
        public Task ReinitialisationBoutonSelection()
        {
            ModelesFormulaireSelectionne = new HashSet<ModeleFormulaire>();
            DesactiverBoutonsActions = true;
            StateHasChanged();
            return Task.CompletedTask;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The sequence numbers are fixed per call site so Blazor's diffing matches the same
            // frames on every render.
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "Class", "d-flex flex-column");
            builder.AddAttribute(2, "Style", "height: 100%");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)ContenuPage);
            builder.CloseComponent();
            // Defines the pointer cursor for the row-openable class that each cell's clickable
            // MudItem carries.
            builder.AddMarkupContent(4, "<style>\r\n    .row-openable {\r\n        cursor: pointer;\r\n    }\r\n</style>");
        }

        private void ContenuPage(RenderTreeBuilder builder)
        {
            // Cascades the page itself to BarreOutilsGestionModeles; with IsFixed false, the
            // cascaded value is tracked for changes on later renders.
            builder.OpenComponent<CascadingValue<PageListeModeles>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", false);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(barre =>
            {
                barre.OpenComponent<BarreOutilsGestionModeles>(0);
                barre.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "ml-0 flex-grow-1");
            builder.AddAttribute(6, "style", "cursor: context-menu; overflow: auto; height: 100%");

            builder.OpenComponent<SfGrid<ModeleFormulaire>>(7);
            builder.AddAttribute(8, "ID", "TableauListeModeles");
            builder.AddAttribute(9, "AllowPaging", true);
            builder.AddAttribute(10, "AllowSorting", true);
            builder.AddAttribute(11, "Height", "100%");
            // The grid reads the list itself, which is why Open replaces entries in place and then
            // calls DefaultGrid.Refresh.
            builder.AddAttribute(12, "DataSource", ModelesFormulaire);
            builder.AddAttribute(13, "AllowFiltering", true);
            builder.AddAttribute(14, "AllowSelection", true);
            builder.AddAttribute(15, "AllowResizing", true);
            builder.AddAttribute(16, "AllowReordering", true);
            builder.AddAttribute(17, "AllowMultiSorting", true);
            builder.AddAttribute(18, "EnableHover", true);
            builder.AddAttribute(19, "EnableAltRow", true);
            builder.AddAttribute(20, "AllowTextWrap", true);
            builder.AddAttribute(21, "RowHeight", 45d);
            builder.AddAttribute(22, "ChildContent", (RenderFragment)ContenuGrille);
            builder.AddComponentReferenceCapture(23, reference => DefaultGrid = (SfGrid<ModeleFormulaire>)reference);
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void ContenuGrille(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridFilterSettings>(0);
            builder.AddAttribute(1, "Type", FilterType.Excel);
            builder.CloseComponent();

            builder.OpenComponent<GridPageSettings>(2);
            builder.AddAttribute(3, "PageCount", 5);
            builder.AddAttribute(4, "PageSize", 20);
            // The choices offered in the page-size selector; PageSize 20 is the starting one.
            builder.AddAttribute(5, "PageSizes", (object)new int[] { 10, 20, 30, 40, 50, 60, 70, 80, 90, 100 });
            builder.CloseComponent();

            builder.OpenComponent<GridEvents<ModeleFormulaire>>(6);
            builder.AddAttribute(7, "RowDeselected", EventCallback.Factory.Create<RowDeselectEventArgs<ModeleFormulaire>>(this, DeselectionChanged));
            builder.AddAttribute(8, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<ModeleFormulaire>>(this, SelectionChanged));
            builder.CloseComponent();

            builder.OpenComponent<GridSelectionSettings>(9);
            builder.AddAttribute(10, "EnableToggle", true);
            builder.AddAttribute(11, "CheckboxOnly", false);
            builder.AddAttribute(12, "PersistSelection", true);
            builder.AddAttribute(13, "Type", SelectionType.Multiple);
            builder.CloseComponent();

            builder.OpenComponent<GridSearchSettings>(14);
            builder.AddAttribute(15, "IgnoreCase", true);
            builder.AddAttribute(16, "IgnoreAccent", true);
            builder.AddAttribute(17, "Operator", Syncfusion.Blazor.Operator.Contains);
            builder.CloseComponent();

            builder.OpenComponent<GridTemplates>(18);
            builder.AddAttribute(19, "EmptyRecordTemplate", (RenderFragment<EmptyRecordTemplateContext>)(context => vide =>
            {
                // The message needs both loading to be finished and an empty result, so an empty
                // grid during Recharger shows only the spinner.
                if (!chargement && (ModelesFormulaire == null || DefaultGrid.TotalItemCount == 0))
                {
                    vide.OpenElement(0, "div");
                    vide.AddAttribute(1, "style", "text-align: center; margin-top: 33vh;");
                    vide.AddContent(2, PartageResources.AucunDossier);
                    vide.CloseElement();
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumns>(20);
            builder.AddAttribute(21, "ChildContent", (RenderFragment)Colonnes);
            builder.CloseComponent();

            builder.OpenComponent<Syncfusion.Blazor.Spinner.SfSpinner>(22);
            builder.AddAttribute(23, "CssClass", "e-customClass");
            builder.AddAttribute(24, "Visible", chargement);
            builder.AddAttribute(25, "ChildContent", (RenderFragment)(spinner =>
            {
                spinner.OpenComponent<Chargement>(0);
                spinner.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void Colonnes(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Type", ColumnType.CheckBox);
            builder.AddAttribute(2, "AllowFiltering", false);
            builder.AddAttribute(3, "AllowSorting", false);
            builder.AddAttribute(4, "TextAlign", TextAlign.Center);
            builder.AddAttribute(5, "Width", "25");
            builder.CloseComponent();

            // Only the Libelle column passes avecIdentifiant true, so the identifier popover
            // appears only in that column.
            AjouterColonne(builder, 6, "Libelle", Resources.Modele, m => m.Libelle, true);
            AjouterColonne(builder, 7, "LibelleNatures", PartageResources.Natures, m => m.LibelleNatures);
            AjouterColonne(builder, 8, "CreatedBy", Resources.CreePar, m => m.CreatedBy);
            AjouterColonne(builder, 9, "UpdatedBy", Resources.ModifiePar, m => m.UpdatedBy);
            // Years up to 2000 display as empty: a default DateTime (year 1) gives "". Format and
            // ColumnType.Date are still passed to the column, while the template supplies the
            // displayed text.
            AjouterColonne(builder, 10, "UpdatedAt", Resources.ModifieLe,
                m => m.UpdatedAt.Year > 2000 ? m.UpdatedAt.ToString("dd/MM/yyyy HH:mm:ss") : "",
                false, "dd/MM/yyyy HH:mm:ss", ColumnType.Date);
        }

        private void AjouterColonne(RenderTreeBuilder builder, int sequence, string champ, string entete,
            Func<ModeleFormulaire, string> texte, bool avecIdentifiant = false, string format = null, ColumnType? type = null)
        {
            // OpenRegion gives each call its own sequence space, so the inner numbers 0 to 8 can
            // repeat across columns.
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", champ);
            builder.AddAttribute(2, "HeaderText", entete);
            builder.AddAttribute(3, "IsPrimaryKey", false);
            builder.AddAttribute(4, "Width", "45");
            // Format and Type are added only when supplied; the skipped numbers 5 and 6 are
            // allowed inside the region.
            if (format != null)
                builder.AddAttribute(5, "Format", format);
            if (type.HasValue)
                builder.AddAttribute(6, "Type", type.Value);
            builder.AddAttribute(7, "HeaderTemplate", (RenderFragment<object>)(context => EnteteColonne(entete)));
            // The template context is cast to ModeleFormulaire; CelluleColonne renders nothing
            // when the cast gives null.
            builder.AddAttribute(8, "Template", (RenderFragment<object>)(context => CelluleColonne(context as ModeleFormulaire, texte, avecIdentifiant)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The header shows its text inside a MudTooltip that repeats the same text, so a header
        /// cut off by the column width can still be read.
        /// </summary>
        private static RenderFragment EnteteColonne(string entete) => builder =>
        {
            builder.OpenComponent<MudTooltip>(0);
            builder.AddAttribute(1, "RootClass", "liste-dossier-root-header-tooltip");
            builder.AddAttribute(2, "Class", "liste-dossier-header-tooltip");
            builder.AddAttribute(3, "Text", entete);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<MudItem>(0);
                contenu.AddAttribute(1, "ChildContent", (RenderFragment)(libelle => libelle.AddContent(0, entete)));
                contenu.CloseComponent();
            }));
            builder.CloseComponent();
        };

        private RenderFragment CelluleColonne(ModeleFormulaire dossier, Func<ModeleFormulaire, string> texte, bool avecIdentifiant) => builder =>
        {
            if (dossier == null)
                return;

            if (avecIdentifiant)
            {
                builder.OpenComponent<MudPopover>(0);
                builder.AddAttribute(1, "Class", "pr-2 pl-2");
                builder.AddAttribute(2, "AnchorOrigin", Origin.BottomLeft);
                // The popover is open only for the model whose identifier equals idDossierAffiche,
                // as set by a Ctrl-click in Open.
                builder.AddAttribute(3, "Open", idDossierAffiche == dossier.Identifiant);
                builder.AddAttribute(4, "ChildContent", (RenderFragment)(identifiant => identifiant.AddContent(0, dossier.Identifiant)));
                builder.CloseComponent();
            }

            builder.OpenComponent<MudItem>(5);
            builder.AddAttribute(6, "Class", "row-openable");
            // The model's OpenAction is wrapped as a non-rendering handler, so the click does not
            // re-render the page by itself; Open refreshes the grid after a dialog.
            builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EventUtil.AsNonRenderingEventHandler<MouseEventArgs>(dossier.OpenAction)));
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<MudText>(0);
                contenu.AddAttribute(1, "Typo", Typo.body2);
                contenu.AddAttribute(2, "Style", "font-weight:500");
                contenu.AddAttribute(3, "ChildContent", (RenderFragment)(surlignage =>
                {
                    surlignage.OpenComponent<MudHighlighter>(0);
                    // The text comes from the column's selector, and Recherche marks the parts of
                    // it that match the current search.
                    surlignage.AddAttribute(1, "Text", texte(dossier));
                    surlignage.AddAttribute(2, "HighlightedText", Recherche);
                    surlignage.CloseComponent();
                }));
                contenu.CloseComponent();
            }));
            builder.CloseComponent();
        };
    }
}
