/*
 * Shows a MudBlazor dialog, built by hand in BuildRenderTree, that lets the user pick one or more
 * email recipients from the users of the connected user's organisation and service.
 * OnInitializedAsync loads those users once, keeps only those with an email who are not in
 * UtilisateursDejaSelectionne, and shows a loading view until then. The Syncfusion grid's select
 * and deselect events copy the grid's SelectedRecords into utilisateursSelectionnes. Valider turns
 * that set into Destinataire objects and closes the dialog with them, while Cancel closes it with
 * no result. The search text both drives the grid search and highlights matches in the text cells.
 */
using Authentification.Modeles;
using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Actes.ClientApi;
using Module.Actes.Historique.Modeles;
using Module.Actes.Helpers;
using Module.Actes.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Syncfusion.Blazor.Grids;
using Utilisateur = Module.Actes.Historique.Modeles.Utilisateur;

namespace Module.Actes.Composants.Tampon.Dialogs;

public class UtilisateursEmail : ComponentBase
{
    [Inject] private Avatar Avatar { get; set; } = null!;
    [Inject] private ClientApi.Historique ClientHistorique { get; set; } = null!;
    [Inject] private IState<AuthentificationState> AuthentificationState { get; set; } = null!;
    [Inject] private ResourcesHelper ResourcesHelper { get; set; } = null!;

    /// <summary>
    /// Filled by the component reference capture in ConstruireListe, so it stays null until the
    /// grid has rendered, which only happens once chargement is false.
    /// </summary>
    public SfGrid<Utilisateur>? DefaultGrid { get; set; }
    /// <summary>
    /// Set by the search field's ValueChanged and passed as HighlightedText to every cell built by
    /// ModeleTexte.
    /// </summary>
    public string ValeurRecherche { get; set; } = "";

    [Parameter] public EventCallback OnSelectionChanged { get; set; }
    [Parameter] public bool AutofocusRecherche { get; set; } = true;
    [Parameter] public bool SelectionMultiple { get; set; } = true;
    /// <summary>
    /// Identifiers compared with Utilisateur.Identifiant during OnInitializedAsync. It is read only
    /// at initialization, so changing it later does not filter the list again.
    /// </summary>
    [Parameter] public List<int> UtilisateursDejaSelectionne { get; set; } = new();
    /// <summary>
    /// Any CSS length string. It is spliced into the style block as the grid content height, e.g.
    /// "50vh" renders as "height: 50vh !important;".
    /// </summary>
    [Parameter] public string MaxHeightGrid { get; set; } = "50vh";

    /// <summary>
    /// Cascaded by the dialog host. It is used to close or cancel the dialog and is handed to the
    /// title component.
    /// </summary>
    [CascadingParameter] MudDialogInstance MudDialog { get; set; } = null!;

    /// <summary>
    /// While true, ConstruireContenu renders a loading spinner instead of the grid. It starts true
    /// so the first render, before the users arrive, shows the spinner.
    /// </summary>
    private bool chargement = true;
    private List<Utilisateur> utilisateurs = new();
    /// <summary>
    /// Replaced as a whole on every select or deselect event, never edited in place.
    /// </summary>
    private HashSet<Utilisateur> utilisateursSelectionnes = new();
    /// <summary>
    /// Reused across calls to Valider and cleared at the start of each one.
    /// </summary>
    private List<Destinataire> utilisateursFormate = new();

    private void Cancel()
    {
        MudDialog.Cancel();
    }

    /// <summary>
    /// Maps each selected user to a Destinataire with the same identifier, names and email, then
    /// closes with an Ok result. With no selection, the dialog still closes with Ok and an empty
    /// list. Both chargement assignments happen within one synchronous handler, so no loading state
    /// is rendered in between.
    /// </summary>
    private void Valider()
    {
        chargement = true;
        utilisateursFormate.Clear();

        foreach (var utilisateur in utilisateursSelectionnes)
        {
            var utilisateurFormate = new Destinataire
            {
                Identifiant = utilisateur.Identifiant,
                Nom = utilisateur.Nom,
                Prenom = utilisateur.Prenom,
                Email = utilisateur.Email
            };
            utilisateursFormate.Add(utilisateurFormate);
        }

        chargement = false;
        // ToList hands the caller a separate list, so a later Valider clearing the field does not
        // empty the returned result.
        MudDialog.Close(DialogResult.Ok(utilisateursFormate.ToList()));
    }

    /// <summary>
    /// Raised on each keystroke because the text field is Immediate. The text and the grid
    /// reference go to the shared Tableau helper.
    /// </summary>
    private Task SearchKeyUp(string text)
    {
        return Tableau.SearchKeyUp(text, DefaultGrid);
    }

    /// <summary>
    /// Rebuilds the set from the grid's full SelectedRecords instead of removing the single row in
    /// args, so the set mirrors whatever the grid reports. The null-forgiving operator relies on
    /// the event coming from the captured grid.
    /// </summary>
    public Task DeselectionChanged(RowDeselectEventArgs<Utilisateur> args)
    {
        utilisateursSelectionnes = new(DefaultGrid!.SelectedRecords);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Same rebuild as DeselectionChanged, so selecting and deselecting keep the set consistent in
    /// the same way.
    /// </summary>
    public Task SelectionChanged(RowSelectEventArgs<Utilisateur> args)
    {
        utilisateursSelectionnes = new(DefaultGrid!.SelectedRecords);
        return Task.CompletedTask;
    }
    
    
    /// <summary>
    /// Example: if the server returns users 1 (with email), 2 (empty email) and 3 (with email) and
    /// UtilisateursDejaSelectionne is [3], only user 1 ends up in utilisateurs.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        chargement = true;

        var utilisateurConnecte = AuthentificationState.Value.Authentification;
        // The organisation and service identifiers come from the Fluxor authentication state of
        // the connected user.
        var utilisateursTemp = await ClientHistorique.ObtenirUtilisateurs(utilisateurConnecte.Organisation.Identifiant,
            utilisateurConnecte.Service.Identifiant);

        // Seuls les utilisateurs avec un email sont sélectionnables.
        var utilisateursAvecEmail = utilisateursTemp.Where(u => !string.IsNullOrEmpty(u.Email));

        // N'inclure que les utilisateurs non déjà sélectionnés.
        foreach (var utilisateur in utilisateursAvecEmail)
        {
            // List.Contains is a linear scan, so the cost grows with users times already-selected
            // identifiers.
            if (!UtilisateursDejaSelectionne.Contains(utilisateur.Identifiant))
            {
                utilisateurs.Add(utilisateur);
            }
        }

        // Turning the flag off lets the next render replace the spinner with the search field and
        // grid.
        chargement = false;
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Wraps the title, content and action fragments in a MudDialog. A style element follows whose
    /// grid height is split into two markup pieces around MaxHeightGrid.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudDialog>(0);
        builder.AddAttribute(1, "TitleContent", (RenderFragment)ConstruireTitre);
        builder.AddAttribute(2, "DialogContent", (RenderFragment)ConstruireContenu);
        builder.AddAttribute(3, "DialogActions", (RenderFragment)ConstruireActions);
        builder.CloseComponent();

        builder.OpenElement(4, "style");
        builder.AddMarkupContent(5, "\r\n    .avatar > .mud-tooltip-root > .mud-avatar:hover {\r\n        cursor: pointer;\r\n    }\r\n\r\n    #utilisateurs .e-gridcontent {\r\n        height: ");
        builder.AddContent(6, MaxHeightGrid);
        builder.AddMarkupContent(7, " !important;\r\n        overflow-y: auto;\r\n    }\r\n\r\n    .liste-utilisateurs-grid .e-row {\r\n        cursor: pointer;\r\n    }\r\n");
        builder.CloseElement();
    }

    private void ConstruireTitre(RenderTreeBuilder titre)
    {
        titre.OpenComponent<CustomDialogTitle>(0);
        titre.AddAttribute(1, "MudDialog", MudDialog);
        titre.AddAttribute(2, "OnClickCloseButton", EventCallback.Factory.Create(this, Cancel));
        titre.CloseComponent();
    }

    /// <summary>
    /// The loading branch and the grid branch use different sequence numbers (0–3 versus 4–7), so
    /// the renderer treats the spinner item and the list item as distinct.
    /// </summary>
    private void ConstruireContenu(RenderTreeBuilder contenu)
    {
        if (chargement)
        {
            contenu.OpenComponent<MudItem>(0);
            contenu.AddAttribute(1, "xs", 12);
            contenu.AddAttribute(2, "Style", "height:50vh; width:70vw;");
            contenu.AddAttribute(3, "ChildContent", (RenderFragment)(attente =>
            {
                attente.OpenComponent<Chargement>(0);
                attente.CloseComponent();
            }));
            contenu.CloseComponent();
            return;
        }

        contenu.OpenComponent<MudItem>(4);
        contenu.AddAttribute(5, "xs", 12);
        contenu.AddAttribute(6, "Style", "width:70vw;");
        contenu.AddAttribute(7, "ChildContent", (RenderFragment)ConstruireListe);
        contenu.CloseComponent();
    }

    /// <summary>
    /// The div's "utilisateurs" id is what the #utilisateurs selector in the style block targets.
    /// TextChanged triggers the grid search, while ValueChanged only stores the text used for
    /// highlighting.
    /// </summary>
    private void ConstruireListe(RenderTreeBuilder liste)
    {
        liste.OpenElement(0, "div");
        liste.AddAttribute(1, "id", "utilisateurs");
        liste.AddAttribute(2, "style", "cursor: context-menu");

        liste.OpenComponent<MudTextField<string>>(3);
        liste.AddAttribute(4, "Class", "mb-2 pl-1 pr-1");
        liste.AddAttribute(5, "AdornmentIcon", Icons.Material.Filled.Search);
        liste.AddAttribute(6, "Adornment", Adornment.Start);
        liste.AddAttribute(7, "Placeholder", PartageResources.Recherche);
        liste.AddAttribute(8, "Immediate", true);
        liste.AddAttribute(9, "AutoFocus", AutofocusRecherche);
        liste.AddAttribute(10, "TextChanged", EventCallback.Factory.Create<string>(this, SearchKeyUp));
        liste.AddAttribute(11, "Value", ValeurRecherche);
        liste.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<string>(this, valeur => ValeurRecherche = valeur));
        liste.CloseComponent();

        liste.OpenComponent<SfGrid<Utilisateur>>(13);
        liste.AddAttribute(14, "CssClass", "liste-utilisateurs-grid");
        liste.AddAttribute(15, "DataSource", utilisateurs);
        liste.AddAttribute(16, "AllowPaging", true);
        liste.AddAttribute(17, "AllowSorting", true);
        liste.AddAttribute(18, "AllowFiltering", true);
        liste.AddAttribute(19, "AllowSelection", true);
        liste.AddAttribute(20, "EnableHover", false);
        liste.AddAttribute(21, "EnableAltRow", true);
        liste.AddAttribute(22, "RowHeight", 55d);
        liste.AddAttribute(23, "ChildContent", (RenderFragment)ConstruireGrille);
        // Captures the rendered grid so the selection handlers and the search can reach it.
        liste.AddComponentReferenceCapture(24, grille => DefaultGrid = (SfGrid<Utilisateur>)grille);
        liste.CloseComponent();

        liste.CloseElement();
    }

    /// <summary>
    /// Configures the grid as 15 rows per page with 5 page links, Excel-style filters, and a search
    /// that matches substrings ignoring case and accents. Multi-selection settings are only added
    /// when SelectionMultiple is true; otherwise the grid keeps its default selection behaviour.
    /// </summary>
    private void ConstruireGrille(RenderTreeBuilder grille)
    {
        grille.OpenComponent<GridEvents<Utilisateur>>(0);
        grille.AddAttribute(1, "RowDeselected", EventCallback.Factory.Create<RowDeselectEventArgs<Utilisateur>>(this, DeselectionChanged));
        grille.AddAttribute(2, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<Utilisateur>>(this, SelectionChanged));
        grille.CloseComponent();

        grille.OpenComponent<GridFilterSettings>(3);
        grille.AddAttribute(4, "Type", FilterType.Excel);
        grille.CloseComponent();

        grille.OpenComponent<GridPageSettings>(5);
        grille.AddAttribute(6, "PageCount", 5);
        grille.AddAttribute(7, "PageSize", 15);
        grille.CloseComponent();

        if (SelectionMultiple)
        {
            grille.OpenComponent<GridSelectionSettings>(8);
            grille.AddAttribute(9, "EnableToggle", true);
            grille.AddAttribute(10, "CheckboxOnly", false);
            grille.AddAttribute(11, "PersistSelection", true);
            grille.AddAttribute(12, "Type", SelectionType.Multiple);
            grille.CloseComponent();
        }

        grille.OpenComponent<GridSearchSettings>(13);
        grille.AddAttribute(14, "IgnoreCase", true);
        grille.AddAttribute(15, "IgnoreAccent", true);
        grille.AddAttribute(16, "Operator", Syncfusion.Blazor.Operator.Contains);
        grille.CloseComponent();

        grille.OpenComponent<GridColumns>(17);
        grille.AddAttribute(18, "ChildContent", (RenderFragment)ConstruireColonnes);
        grille.CloseComponent();
    }

    /// <summary>
    /// The checkbox column exists only in multiple-selection mode. The avatar column has no Field,
    /// so it cannot be sorted or filtered. The text columns' Field values name Utilisateur
    /// properties, which the grid uses for sorting, filtering and searching.
    /// </summary>
    private void ConstruireColonnes(RenderTreeBuilder colonnes)
    {
        if (SelectionMultiple)
        {
            colonnes.OpenComponent<GridColumn>(0);
            colonnes.AddAttribute(1, "Type", ColumnType.CheckBox);
            colonnes.AddAttribute(2, "AllowFiltering", false);
            colonnes.AddAttribute(3, "AllowSorting", false);
            colonnes.AddAttribute(4, "Width", "30");
            colonnes.CloseComponent();
        }

        colonnes.OpenComponent<GridColumn>(5);
        colonnes.AddAttribute(6, "AllowFiltering", false);
        colonnes.AddAttribute(7, "AllowSorting", false);
        colonnes.AddAttribute(8, "IsPrimaryKey", false);
        colonnes.AddAttribute(9, "Width", "70");
        colonnes.AddAttribute(10, "Template", ModeleAvatar());
        colonnes.CloseComponent();

        colonnes.OpenComponent<GridColumn>(11);
        colonnes.AddAttribute(12, "Field", "Nom");
        colonnes.AddAttribute(13, "HeaderText", "Nom");
        colonnes.AddAttribute(14, "TextAlign", TextAlign.Left);
        colonnes.AddAttribute(15, "Width", "120");
        colonnes.AddAttribute(16, "Template", ModeleTexte(u => u.Nom));
        colonnes.CloseComponent();

        colonnes.OpenComponent<GridColumn>(17);
        colonnes.AddAttribute(18, "Field", "Prenom");
        colonnes.AddAttribute(19, "HeaderText", "Prenom");
        colonnes.AddAttribute(20, "TextAlign", TextAlign.Left);
        colonnes.AddAttribute(21, "Width", "120");
        colonnes.AddAttribute(22, "Template", ModeleTexte(u => u.Prenom));
        colonnes.CloseComponent();

        colonnes.OpenComponent<GridColumn>(23);
        colonnes.AddAttribute(24, "Field", "Email");
        colonnes.AddAttribute(25, "HeaderText", "Email");
        colonnes.AddAttribute(26, "TextAlign", TextAlign.Left);
        colonnes.AddAttribute(27, "Width", "120");
        colonnes.AddAttribute(28, "Template", ModeleTexte(u => u.Email));
        colonnes.CloseComponent();
    }

    /// <summary>
    /// Casts the grid's row context to Utilisateur, or uses an empty Utilisateur if the cast fails.
    /// It shows an avatar whose tooltip reads first name, a space, then last name.
    /// </summary>
    private RenderFragment<object> ModeleAvatar() => context => cellule =>
    {
        var utilisateur = context as Utilisateur ?? new Utilisateur();

        cellule.OpenComponent<MudTooltip>(0);
        cellule.AddAttribute(1, "Text", utilisateur.Prenom + " " + utilisateur.Nom);
        cellule.AddAttribute(2, "ChildContent", (RenderFragment)(infobulle =>
        {
            infobulle.OpenComponent<MudAvatar>(0);
            infobulle.AddAttribute(1, "Image", Avatar.ObtenirUrl(utilisateur.Identifiant, true));
            infobulle.AddAttribute(2, "Size", Size.Medium);
            infobulle.CloseComponent();
        }));
        cellule.CloseComponent();
    };

    /// <summary>
    /// The selector picks which property the cell shows. A context that is not a Utilisateur yields
    /// null text. The current ValeurRecherche is passed so matching text is highlighted.
    /// </summary>
    private RenderFragment<object> ModeleTexte(Func<Utilisateur, string?> selecteur) => context => cellule =>
    {
        var texte = context is Utilisateur utilisateur ? selecteur(utilisateur) : null;

        cellule.OpenComponent<HighlightedAndTooltip>(0);
        cellule.AddAttribute(1, "Texte", (object?)texte);
        cellule.AddAttribute(2, "HighlightedText", ValeurRecherche);
        cellule.CloseComponent();
    };

    /// <summary>
    /// The primary button runs Valider and returns the selection. The cancel button runs Cancel,
    /// the same handler as the title's close button.
    /// </summary>
    private void ConstruireActions(RenderTreeBuilder actions)
    {
        actions.OpenComponent<IconBouton>(0);
        actions.AddAttribute(1, "Libelle", PartageResources.Valider);
        actions.AddAttribute(2, "Type", IconBouton.TypeBouton.Principal);
        actions.AddAttribute(3, "Color", Color.Primary);
        actions.AddAttribute(4, "Variant", Variant.Filled);
        actions.AddAttribute(5, "Icon", Icons.Material.Filled.Check);
        actions.AddAttribute(6, "OnClick", EventCallback.Factory.Create(this, Valider));
        actions.CloseComponent();

        actions.OpenComponent<IconBouton>(7);
        actions.AddAttribute(8, "Libelle", PartageResources.Annuler);
        actions.AddAttribute(9, "Type", IconBouton.TypeBouton.Annuler);
        actions.AddAttribute(10, "Icon", Icons.Material.Filled.Close);
        actions.AddAttribute(11, "OnClick", EventCallback.Factory.Create(this, Cancel));
        actions.CloseComponent();
    }
}
