/*
 * Displays folders as a list built on a generic base list, and adds sort options, sorting, a
 * filter on nature and a hand-built layout for each row. OnInitializedAsync fills the sort choices
 * and adds the deadline pair only outside the light version. OnInitialiser loads the nature
 * matching the cascading page's nature identifier and keeps it in natureRecherche, which
 * FiltrerSurNature then uses to filter by nature label. BuildRenderTree wraps ListeDossiersBase
 * and hands it this component and a row template. RenderLigne, RenderContenu, RenderTexte and
 * RenderSurlignage then draw each folder and highlight the current search text.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Partage.Composants.Listes;
using Partage.Composants.Listes.Modeles;
using Fluxor;
using Blazored.SessionStorage;
using MudBlazor.Services;
using Module.Parapheur.Modeles;
using Microsoft.Extensions.Configuration;
using Module.Parapheur.ClientApi;
using Partage.Composants.Helpers;
using Partage.Composants.Modeles;
using Module.Parapheur.Composants.Pages;
using Module.Parapheur.Composants.Dossier;

namespace Module.Parapheur.Composants.Listes;

using Dossier = global::Module.Parapheur.Modeles.Dossier;

public class ListeDossiers : Partage.Composants.Listes.ListeDossiers<Dossier>
{
    //pour neo non allégée : libelle, nature et date limite 
    //pour neo allégée     : libelle et nature

    private const string triDateLimite = "dateLimite";
    /// <summary>
    /// Serves both as the sort key placed in ElementsTris and as a case label in TrierDossiers, so
    /// the two stay in step.
    /// </summary>
    private const string triNature = "Nature";
    /// <summary>
    /// Stays null until OnInitialiser loads a nature. It is reused while the page's nature
    /// identifier stays the same.
    /// </summary>
    private Nature? natureRecherche;

    #region Inject

    [Inject]
    private Natures ClientNature { get; set; } = default!;

    [Inject]
    private ISessionStorageService SessionStorage { get; set; } = default!;


    [Inject]
    private Microsoft.Extensions.Configuration.IConfiguration Configuration { get; set; } = default!;

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = default!;

    #endregion

    #region Parameters

    /// <summary>
    /// Each flag in Options turns one part of the row on or off in RenderLigne and RenderContenu.
    /// </summary>
    [Parameter]
    public OptionsListeDossiers Options { get; set; } = new();

    #endregion

    #region Cascading

    /// <summary>
    /// Is null when the component is not inside a PageBase. Nature loading and filtering then do
    /// nothing.
    /// </summary>
    [CascadingParameter]
    private PageBase? Page { get; set; }

    #endregion

    protected override async Task OnInitializedAsync()
    {
        // The assignment below replaces the list anyway. Each sort key gets two entries, one for
        // each direction.
        ElementsTris.Clear();

        //choix du trie par défaut en premier
        //on initialise la liste des tries
        ElementsTris = new()
        {
            new() { Nom = "dateCreation", Libelle = "Date de création (du plus récent au plus ancien)", EstCroissant = false },
            new() { Nom = "dateCreation", Libelle = "Date de création (du plus ancien au plus récent)", EstCroissant = true },
            new() { Nom = "Libelle", Libelle = "Nom du dossier (ordre alphabétique décroissant)", EstCroissant = false },
            new() { Nom = "Libelle", Libelle = "Nom du dossier (ordre alphabétique croissant)", EstCroissant = true },
            new() { Nom = triNature, Libelle = "Nature (ordre alphabétique décroissant)", EstCroissant = false },
            new() { Nom = triNature, Libelle = "Nature (ordre alphabétique croissant)", EstCroissant = true },
        };

        // Deadline sorting is offered only outside the light version, the same condition that
        // shows the deadline in RenderContenu.
        if(!global::Module.Parapheur.Parapheur.VersionAllegee)
        {
            ElementsTris.Add(new() { Nom = triDateLimite, Libelle = "Date limite (du plus récent au plus ancien)", EstCroissant = false });
            ElementsTris.Add(new() { Nom = triDateLimite, Libelle = "Date limite (du plus ancien au plus récent)", EstCroissant = true });
        }

        // The sort choices are complete before the base initialization runs.
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// The direction must be exactly "asc" or "desc". Any other direction, or an empty or unknown
    /// key, returns the input list instance unchanged. For the name and nature keys, ties go to the
    /// newest creation date first. Example: two folders with nature "A", created on day 1 and day
    /// 3, sorted "asc" put day 3 first.
    /// </summary>
    public override List<Dossier> TrierDossiers(ObjetTri<Dossier> objetTri)
    {
        var libelleTri = objetTri.LibelleTri;
        var libelleSensTri = objetTri.LibelleSensTri;
        var dossiersAAfficher = objetTri.Dossiers;

        if (string.IsNullOrEmpty(libelleTri))
            return dossiersAAfficher;

        List<Dossier> Dossiers;
        switch (libelleTri)
        {
            case "Libelle":
                Dossiers = libelleSensTri == "asc"
                    ? dossiersAAfficher.OrderBy(d => d.Libelle).ThenByDescending(d => d.DateTimeCreation).ToList()
                    : libelleSensTri == "desc"
                    ? dossiersAAfficher.OrderByDescending(d => d.Libelle).ThenByDescending(d => d.DateTimeCreation).ToList()
                    : dossiersAAfficher;
                break;
            // No tie-breaker here. LINQ ordering is stable, so folders created at the same instant
            // keep their input order.
            case "dateCreation":
                Dossiers = libelleSensTri == "asc"
                    ? dossiersAAfficher.OrderBy(d => d.DateTimeCreation).ToList()
                    : libelleSensTri == "desc"
                    ? dossiersAAfficher.OrderByDescending(d => d.DateTimeCreation).ToList()
                    : dossiersAAfficher;
                break;
            case triNature:
                Dossiers = libelleSensTri == "asc"
                    ? dossiersAAfficher.OrderBy(d => d.LibelleNature).ThenByDescending(d => d.DateTimeCreation).ToList()
                    : libelleSensTri == "desc"
                    ? dossiersAAfficher.OrderByDescending(d => d.LibelleNature).ThenByDescending(d => d.DateTimeCreation).ToList()
                    : dossiersAAfficher;
                break;
            // Folders without a deadline are handled separately, so the ordering is delegated.
            case triDateLimite:
                Dossiers = libelleSensTri == "asc"
                    ? GestionTriDateLimite(dossiersAAfficher, true)
                    : libelleSensTri == "desc"
                    ? GestionTriDateLimite(dossiersAAfficher, false)
                    : dossiersAAfficher;
                break;
            default:
                Dossiers = dossiersAAfficher;
                break;
        }

        return Dossiers;
    }

    /// <summary>
    /// Splits the folders on whether the DateLimite string is empty. Folders with a deadline are
    /// ordered by DateTimeLimite in the requested direction. Folders without one always come last,
    /// newest creation first, whatever the direction. Example: deadlines on day 10 and day 5 plus
    /// one folder without a deadline give 5, 10, none for asc and 10, 5, none for desc.
    /// </summary>
    private List<Dossier> GestionTriDateLimite(List<Dossier> dossiers, bool asc)
    {
        var dossierSansDateLimite = dossiers.Where(d => string.IsNullOrEmpty(d.DateLimite))
            .OrderByDescending(d => d.DateTimeCreation).ToList();
        var dossierAvecDateLimite = dossiers.Where(d => !string.IsNullOrEmpty(d.DateLimite))
            .ToList();

        var listeTrieeDateLimite = new List<Dossier>();
        var listeComplete = new List<Dossier>();//contient les dossiers avec date limite puis les dossiers sans date limite

        listeTrieeDateLimite = asc ? dossierAvecDateLimite.OrderBy(d => d.DateTimeLimite).ToList() :
            dossierAvecDateLimite.OrderByDescending(d => d.DateTimeLimite).ToList();

        listeComplete.AddRange(listeTrieeDateLimite);
        listeComplete.AddRange(dossierSansDateLimite);

        return listeComplete;
    }

    /// <summary>
    /// Returns red when the deadline is already past or falls within seven days of now. Example: a
    /// deadline in 5 days gives 5 − 7 = −2 days, which is before now, so red. A deadline in 10 days
    /// gives 3 days ahead, so the default color.
    /// </summary>
    private MudBlazor.Color GetColorDateLimite(DateTime dateLimite)
    {
        //rouge
        if (dateLimite.AddDays(-7) <= DateTime.Now)
            return Color.Error;

        return Color.Default;
    }

    /// <summary>
    /// An empty excl.-tax amount is shown as "-". The piece count is shown as is.
    /// </summary>
    private string TextBordereauPiece(Dossier dossier)
    {
        return $"{Resources.TotalBordereaux} : {(string.IsNullOrEmpty(dossier.MontantHtBordereau) ? "-" : dossier.MontantHtBordereau)} / {Resources.TotalPieces} : {dossier.NombrePiece}";
    }

    /// <summary>
    /// The only filter applied is the nature filter.
    /// </summary>
    public override List<Dossier> AppliquerLesFiltres(List<Dossier> dossiers)
    {
        dossiers = FiltrerSurNature(dossiers);

        return dossiers;
    }

    /// <summary>
    /// Filters only when the page has a positive nature identifier and the loaded nature has a
    /// label. Folders are matched on the label text, not on the identifier. With no page, the null
    /// comparison with 0 is false, so every folder is kept.
    /// </summary>
    private List<Dossier> FiltrerSurNature(List<Dossier> dossiers)
    {
        if (Page?.IdentifiantNature > 0 && natureRecherche != null && !string.IsNullOrEmpty(natureRecherche.Libelle))
            return dossiers.Where(d => d.LibelleNature == natureRecherche.Libelle).ToList();

        return dossiers;
    }

    public override async Task OnInitialiser()
    {
        // Loads again only when the page identifier differs from the cached nature. An identifier
        // of 0 still triggers a load, but FiltrerSurNature ignores it.
        if (Page?.IdentifiantNature is not null && (natureRecherche == null || natureRecherche.Identifiant != Page.IdentifiantNature))
            this.natureRecherche = await this.ClientNature.ObtenirNature((int)Page.IdentifiantNature);

        await base.OnInitialiser();
    }

    /// <summary>
    /// Everything is delegated to ListeDossiersBase. Its selection, refresh and search events are
    /// wired back to this component, and its instance is captured into Liste.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ListeDossiersBase<Dossier>>(0);
        builder.AddComponentParameter(1, "MessageClick", EventCallback.Factory.Create<Dossier>(this, MessageClick));
        builder.AddComponentParameter(2, "ElementsTris", ElementsTris);
        // The refresh payload is cast with as, so ActionTermine receives null when it is not a
        // List<Dossier>.
        builder.AddComponentParameter(3, "OnActualiser", EventCallback.Factory.Create<object>(this, new Func<object, Task>(d => ActionTermine(d as List<Dossier>))));
        builder.AddComponentParameter(4, "ListeDossiers", this);
        builder.AddComponentParameter(5, "OnSelectAll", EventCallback.Factory.Create(this, new Func<Task>(() => OnSelectAll.InvokeAsync())));
        builder.AddComponentParameter(6, "Recherche", Recherche);
        // Only stores the new search text. RenderSurlignage reads Recherche to highlight matches.
        builder.AddComponentParameter(7, "RechercheChanged", EventCallback.Factory.Create<string>(this, new Action<string>(valeur => Recherche = valeur)));
        // Passes the per-folder row template, which draws each item through RenderLigne.
        builder.AddAttribute(8, "Ligne", (RenderFragment<Dossier>)(dossier => contenu => RenderLigne(contenu, dossier)));
        builder.AddComponentReferenceCapture(103, reference => Liste = (ListeDossiersBase<Dossier>)reference);
        builder.CloseComponent();
    }

    private void RenderLigne(RenderTreeBuilder builder, Dossier dossier)
    {
        // A full-width grid with two items: the optional selection checkbox, then the folder
        // content.
        builder.OpenComponent<MudGrid>(9);
        builder.AddComponentParameter(10, "Spacing", 0);
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(grille =>
        {
            grille.OpenComponent<MudItem>(12);
            grille.AddComponentParameter(13, "Class", "d-flex flex-column align-center");
            grille.AddComponentParameter(14, "Style", "align-self: center;");
            grille.AddComponentParameter(15, "xs", 12);
            grille.AddComponentParameter(16, "md", 12);
            grille.AddAttribute(17, "ChildContent", (RenderFragment)(selection =>
            {
                if (Options.Selection)
                {
                    selection.OpenComponent<MudCheckBox<bool>>(18);
                    selection.AddComponentParameter(19, "Class", "mb-0");
                    selection.AddComponentParameter(20, "Dense", true);
                    selection.AddComponentParameter(21, "Value", dossier.Selectionne);
                    // The ticked value is ignored. The checkbox shows dossier.Selectionne, and
                    // ActualiserDossierSelectionne receives the folder to update it.
                    selection.AddComponentParameter(22, "ValueChanged", EventCallback.Factory.Create<bool>(this, async (bool coche) => await ActualiserDossierSelectionne(dossier)));
                    selection.AddComponentParameter(23, "Label", $"{dossier.Identifiant} ({dossier.Libelle})");
                    selection.CloseComponent();
                }
            }));
            grille.CloseComponent();

            grille.OpenComponent<MudItem>(25);
            grille.AddComponentParameter(26, "xs", 12);
            grille.AddComponentParameter(27, "md", 12);
            grille.AddAttribute(28, "ChildContent", (RenderFragment)(contenu => RenderContenu(contenu, dossier)));
            grille.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderContenu(RenderTreeBuilder builder, Dossier dossier)
    {
        builder.OpenComponent<MudPopover>(29);
        builder.AddComponentParameter(30, "AnchorOrigin", Origin.BottomLeft);
        // Opens only for the folder whose Identifiant equals idDossierAffiche, and shows that
        // identifier.
        builder.AddComponentParameter(31, "Open", idDossierAffiche == dossier.Identifiant);
        builder.AddAttribute(32, "ChildContent", (RenderFragment)(popover => popover.AddContent(33, dossier.Identifiant)));
        builder.CloseComponent();

        if (Options.Nom)
        {
            builder.OpenComponent<MudTooltip>(34);
            builder.AddComponentParameter(35, "Text", dossier.Libelle);
            builder.AddAttribute(36, "ChildContent", (RenderFragment)(infobulle =>
            {
                infobulle.OpenComponent<MudText>(37);
                infobulle.AddComponentParameter(38, "Typo", Typo.body1);
                // The name is capped at 15vw on one line, so the tooltip carries the full libelle.
                infobulle.AddComponentParameter(39, "Style", "font-weight: 500;max-width: 15vw; white-space: nowrap; ");
                infobulle.AddAttribute(40, "ChildContent", (RenderFragment)(texte => RenderSurlignage(texte, 41, string.Format(Resources.NomDossier2, dossier.Libelle))));
                infobulle.CloseComponent();
            }));
            builder.CloseComponent();
        }

        // The model label appears only when the folder has at least one piece.
        if (Options.Modele && dossier.NombrePiece > 0)
            RenderTexte(builder, 44, Typo.body2, dossier.LibelleModele);

        // Redactor and referent lines are always shown, whatever the options.
        RenderTexte(builder, 50, Typo.body2, Resources.ListeDossierItemRedacteur + dossier.LibelleRedacteur);
        RenderTexte(builder, 57, Typo.body2, Resources.ListeDossierItemReferent + dossier.LibelleReferent);

        if (Options.Nature)
            RenderTexte(builder, 63, Typo.body2, string.Format(Resources.NatureDossier, dossier.LibelleNature));

        if (dossier.NombrePiece != 0)
            RenderTexte(builder, 69, Typo.body2, TextBordereauPiece(dossier));

        // Three conditions are needed: the full version, the DateLimite option and a folder that
        // has a deadline. The color comes from the parsed date through GetColorDateLimite.
        if (!global::Module.Parapheur.Parapheur.VersionAllegee && Options.DateLimite && dossier.PossedeDateLimite)
        {
            builder.OpenComponent<MudText>(75);
            builder.AddComponentParameter(76, "Color", GetColorDateLimite(dossier.DateLimiteDossierParse()));
            builder.AddComponentParameter(77, "Typo", Typo.body2);
            builder.AddAttribute(78, "ChildContent", (RenderFragment)(texte => RenderSurlignage(texte, 79, dossier.DateLimiteDossier())));
            builder.CloseComponent();
        }

        if (Options.DateCreation)
            RenderTexte(builder, 82, Typo.button, dossier.DateUtilisateur());

        // The footer row holds the optional state chip and information icons.
        builder.OpenComponent<MudItem>(88);
        builder.AddComponentParameter(89, "Class", "d-flex");
        builder.AddAttribute(90, "ChildContent", (RenderFragment)(pied =>
        {
            if (Options.EtatDossier)
            {
                pied.OpenComponent<MudItem>(91);
                pied.AddAttribute(92, "ChildContent", (RenderFragment)(etat =>
                {
                    etat.OpenComponent<MudChipDossierEtat>(93);
                    etat.AddComponentParameter(94, "Dossier", dossier);
                    etat.CloseComponent();
                }));
                pied.CloseComponent();
            }

            if (Options.Informations)
            {
                // A flexible empty item that pushes the icons to the right edge.
                pied.OpenComponent<MudItem>(95);
                pied.AddComponentParameter(96, "Style", "flex: 1 1 auto");
                pied.CloseComponent();

                pied.OpenComponent<MudItem>(98);
                pied.AddComponentParameter(99, "Style", "display: flex; flex: 0 1 auto; align-items: center;");
                pied.AddAttribute(100, "ChildContent", (RenderFragment)(icones =>
                {
                    icones.OpenComponent<IconesInformations>(101);
                    icones.AddComponentParameter(102, "Dossier", dossier);
                    icones.CloseComponent();
                }));
                pied.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Each call uses six sequence numbers, from sequence to sequence + 5, because the highlighter
    /// starts at sequence + 3. Callers therefore space their numbers at least six apart. Example:
    /// 50 uses 50 to 52 here and 53 to 55 in RenderSurlignage.
    /// </summary>
    private void RenderTexte(RenderTreeBuilder builder, int sequence, Typo typo, string texte)
    {
        builder.OpenComponent<MudText>(sequence);
        builder.AddComponentParameter(sequence + 1, "Typo", typo);
        builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(contenu => RenderSurlignage(contenu, sequence + 3, texte)));
        builder.CloseComponent();
    }

    private void RenderSurlignage(RenderTreeBuilder builder, int sequence, string texte)
    {
        // Marks each occurrence of the current search text inside texte.
        builder.OpenComponent<MudHighlighter>(sequence);
        builder.AddComponentParameter(sequence + 1, "Text", texte);
        builder.AddComponentParameter(sequence + 2, "HighlightedText", Recherche);
        builder.CloseComponent();
    }
}
