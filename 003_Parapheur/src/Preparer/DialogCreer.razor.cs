/*
 * Hosts the multi-step folder creation form (the Creer component) inside a MudBlazor dialog and
 * builds the title, content and action bar by hand with a RenderTreeBuilder. The Creer instance is
 * captured as pageCreer on the first render, so the first folder is loaded from
 * OnAfterRenderAsync, guarded by mustInitializeParapheur. The action bar reads Creer's state, and
 * Creer does not always notify the dialog, so a timer polls that state and re-renders only when a
 * snapshot differs. When a list of folders is given, arrow buttons reload Creer with the previous
 * or next folder in the list and retitle the dialog.
 */
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Module.Helios;
using Module.Parapheur.Modeles;
using Module.Parapheur.Preparer.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Partage.Helpers.Services;

namespace Module.Parapheur.Preparer;

public class DialogCreer : ComponentBase, IDisposable
{
    /// <summary>
    /// SVG path markup passed as the Icon parameter of the buttons below. The strings are inserted
    /// as-is, so they must stay valid SVG fragments.
    /// </summary>
    private const string IconePrecedent = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.41 7.41L14 6l-6 6 6 6 1.41-1.41L10.83 12z\"/>";
    private const string IconeSuivant = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M10 6L8.59 7.41 13.17 12l-4.58 4.59L10 18l6-6z\"/>";
    private const string IconeSauvegarder = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17 3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V7l-4-4zm-5 16c-1.66 0-3-1.34-3-3s1.34-3 3-3 3 1.34 3 3-1.34 3-3 3zm3-10H5V5h10v4z\"/>";
    private const string IconeTransmettre = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 8V4l8 8-8 8v-4H4V8z\"/>";
    private const string IconeAnnuler = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>";
    private const string IconeDossierPrecedent = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M7.41 15.41L12 10.83l4.59 4.58L18 14l-6-6-6 6z\"/>";
    private const string IconeDossierSuivant = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M7.41 8.59L12 13.17l4.59-4.58L18 10l-6 6-6-6 1.41-1.41z\"/>";

    /// <summary>
    /// Snapshot of Creer's state from the last timer tick. Each tick compares these fields with the
    /// live values and re-renders only on a difference.
    /// </summary>
    private string libelleDossier;
    private string nature;
    private int nombreActeurs;
    private int nombreFichiers;
    private int nombreFichiersPrincipaux;
    /// <summary>
    /// Counts files whose UploadEnCours flag is set. This is the only snapshot refreshed while
    /// pageCreer is still null, and it reads as 0 then.
    /// </summary>
    private int nombreFichiersEnUpload;
    private int nombreMotClefChaineObligatoireVide;
    private int nombreMotClefDateObligatoireVide;
    private int nombreMotClefNombreObligatoireVide;
    /// <summary>
    /// Set by the reference capture in RenderContenu, so it is null until the first render
    /// completes. Any method that dereferences it must run after that.
    /// </summary>
    private Creer pageCreer;
    /// <summary>
    /// Raised in OnInitializedAsync and cleared after the first load in OnAfterRenderAsync, so the
    /// current folder is loaded into Creer exactly once.
    /// </summary>
    private bool mustInitializeParapheur = false;
    /// <summary>
    /// Polling timer whose Elapsed events arrive on a thread-pool thread, not on the renderer's
    /// context.
    /// </summary>
    private System.Timers.Timer aTimer;
    [Inject] private IDialogService DialogService { get; set; }
    [Inject] private ISnackbar Snackbar { get; set; }
    [Inject] private ResourcesHelper ResourcesHelper { get; set; }

    [Parameter] public List<Dossier> Dossiers { get; set; } = new();
    [Parameter] public Dossier DossierCourant { get; set; }
    [Parameter] public bool FullScreen { get; set; } = false;
    [CascadingParameter] private MudDialogInstance MudDialog { get; set; }
    [Inject] public BrowserService BrowserService { get; set; }
    [Inject] public IJSRuntime JsRuntime { get; set; }

    /// <summary>
    /// Given to Creer as its OnActualiser callback, so the child can ask the dialog to redraw the
    /// action bar after its own state changes.
    /// </summary>
    public void Actualiser()
    {
        StateHasChanged();
    }

    /// <summary>
    /// Unhooks the handler before stopping and disposing the timer, so no tick touches a component
    /// that has left the page. The null check covers disposal before initialization.
    /// </summary>
    public void Dispose()
    {
        if (aTimer == null) return;
        aTimer.Elapsed -= OnTimedEvent;
        aTimer.Stop();
        aTimer.Dispose();
    }

    protected override async Task OnInitializedAsync()
    {
        // No Interval is set, so the timer keeps the System.Timers.Timer default of 100
        // milliseconds and polls about ten times a second.
        aTimer = new System.Timers.Timer();
        aTimer.Elapsed += OnTimedEvent;

        aTimer.Enabled = true;
        aTimer.Start();
        mustInitializeParapheur = true;
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// The caller must pass a valid index into Dossiers; both callers check the bounds first. The
    /// first StateHasChanged queues a render before loading starts. DossierCourant and the title
    /// change before the awaited load, and the second StateHasChanged refreshes the arrows and the
    /// position text afterwards.
    /// </summary>
    private async Task ChargerParapheur(int index)
    {
        StateHasChanged();
        DossierCourant = Dossiers[index];
        MudDialog.SetTitle(DossierCourant.Libelle);

        await pageCreer.ChargerParapheur(DossierCourant);

        StateHasChanged();
    }

    private async void Close()
    {
        await pageCreer.Annuler();
    }

    /// <summary>
    /// Filters Creer's step list down to visible steps. The assistant's last step is measured
    /// against this filtered count, not against the full list.
    /// </summary>
    private List<ComposantPreparer> ComposantsVisible()
    {
        return pageCreer.ListComposantPreparer.Where(c => Creer.EstComposantVisible(c.NomOption)).ToList();
    }

    /// <summary>
    /// Next is disabled on the last visible step, for example IndexAssistant 3 with four visible
    /// steps. Otherwise it follows Creer's prerequisite check for the current step.
    /// </summary>
    private bool DisabledSuivant()
    {
        if (pageCreer.IndexAssistant == ComposantsVisible().Count - 1) return true;
        var prerequis = pageCreer.PrerequisOk(null, false, true);
        return !prerequis;
    }

    private async Task DossierPrecedent()
    {
        // Folders are matched by Identifiant, not by reference. A current folder at index 0 gives
        // -1 and nothing loads; one missing from the list gives -2, which is also ignored.
        var index = Dossiers.FindIndex(d => d.Identifiant == DossierCourant.Identifiant) - 1;
        if (index > -1)
        {
            await ChargerParapheur(index);
        }
    }

    private async Task OuvrirDialogDetailsVersions()
    {
        // BackdropClick is false, so clicking outside the versions dialog does not close it. The
        // method waits until the user closes it.
        var options = new DialogOptions { MaxWidth = MaxWidth.ExtraExtraLarge, BackdropClick = false };

        var dialogRef = DialogService.Show<DialogDetailsVersions>("Détail versions et contact", options);

        var result = await dialogRef.Result;

        var annule = result.Canceled;
    }

    private async Task DossierSuivant()
    {
        // With five folders and the current one at index 2, index becomes 3, which is below Count,
        // so folder 3 loads. From index 4 the result 5 fails the check and nothing happens.
        var index = Dossiers.FindIndex(d => d.Identifiant == DossierCourant.Identifiant) + 1;
        if (index < Dossiers.Count)
        {
            await ChargerParapheur(index);
        }
    }

    /// <summary>
    /// Each check compares one piece of Creer's state with its snapshot, stores the new value and
    /// sets the redraw flag. A single render then covers every change found in the tick.
    /// </summary>
    private void OnTimedEvent(object? source, System.Timers.ElapsedEventArgs e)
    {
        var mustStateHasChanged = false;
        try
        {
            // Evaluated before the null check, so the upload count still resolves to 0 while Creer
            // is not captured.
            var nombre = pageCreer?.Fichiers.Count(f => f.UploadEnCours) ?? 0;
            if (nombre != nombreFichiersEnUpload)
            {
                nombreFichiersEnUpload = nombre;
                mustStateHasChanged = true;
            }

            // Returning here still runs the finally block, so an upload count change found above
            // still triggers a render.
            if (pageCreer == null) return;

            if (pageCreer.Fichiers.Count != nombreFichiers)
            {
                nombreFichiers = pageCreer.Fichiers.Count;
                mustStateHasChanged = true;
            }

            var nombreDoc = pageCreer.Fichiers.Count(f => f.EstPrincipal);
            if (nombreDoc != nombreFichiersPrincipaux)
            {
                nombreFichiersPrincipaux = nombreDoc;
                mustStateHasChanged = true;
            }

            if (pageCreer.Parapheur.Libelle != libelleDossier)
            {
                libelleDossier = pageCreer.Parapheur.Libelle;
                mustStateHasChanged = true;
            }

            if (pageCreer.ActeursCircuit.Count != nombreActeurs)
            {
                nombreActeurs = pageCreer.ActeursCircuit.Count;
                mustStateHasChanged = true;
            }

            if (pageCreer.NatureSelectionne?.Libelle != nature)
            {
                if (pageCreer.NatureSelectionne != null) nature = pageCreer.NatureSelectionne.Libelle;
                mustStateHasChanged = true;
            }

            // Counts mandatory text keywords whose value is null or empty. For example, two
            // mandatory text keywords, one holding "abc" and one holding "", give 1. The result is
            // an int? because of the null-conditional chain, and the ??= below turns a missing
            // nature into 0.
            var nbc = pageCreer?.NatureSelectionne?.MotsClefs.Count(m => m.Obligatoire &&
                                                                         m.Type ==
                                                                         TypeMotClef.Chaine.ToDescription() &&
                                                                         string.IsNullOrEmpty(m.Contenu.Valeur));
            nbc ??= 0;

            if (nombreMotClefChaineObligatoireVide != nbc)
            {
                nombreMotClefChaineObligatoireVide = (int)nbc;
                mustStateHasChanged = true;
            }

            // A mandatory number keyword counts as empty whenever its value does not parse as an
            // int. "12" passes, while "", "1.5" or "abc" each add 1.
            var nbn = pageCreer?.NatureSelectionne?.MotsClefs.Count(m => m.Obligatoire &&
                                                                         m.Type ==
                                                                         TypeMotClef.Nombre.ToDescription() &&
                                                                         !int.TryParse(m.Contenu.Valeur,
                                                                             out var _));
            nbn ??= 0;

            if (nombreMotClefNombreObligatoireVide != nbn)
            {
                nombreMotClefNombreObligatoireVide = (int)nbn;
                mustStateHasChanged = true;
            }

            // Date keywords are checked through ValeurDate rather than the text value, and a
            // keyword counts as empty when ValeurDate has no value.
            var nbd = pageCreer?.NatureSelectionne?.MotsClefs.Count(m =>
                m.Obligatoire && m.Type == TypeMotClef.Date.ToDescription() && !m.Contenu.ValeurDate.HasValue);
            nbd ??= 0;


            if (nombreMotClefDateObligatoireVide != nbd)
            {
                nombreMotClefDateObligatoireVide = (int)nbd;
                mustStateHasChanged = true;
            }
        }
        finally
        {
            // The tick runs off the renderer's thread, so StateHasChanged is routed through
            // InvokeAsync. The returned task is discarded deliberately so the timer thread does
            // not block.
            if (mustStateHasChanged) _ = InvokeAsync(StateHasChanged);
        }
    }

    private string CssDialogCreerWidth()
    {
        // Full-screen mode or portrait orientation uses the whole width; otherwise the content
        // takes 70 percent of the viewport width.
        return FullScreen || Ui.EstModePortrait() ? "100%;" : "70vw;";
    }

    private string CssDialogCreerHeight()
    {
        return Ui.EstMobileOuPortrait() ? "56vh" : "70vh";
    }

    /// <summary>
    /// IndexOf relies on Dossier equality, unlike the Identifiant match used by DossierPrecedent.
    /// An empty list disables the arrow outright.
    /// </summary>
    public bool DisablePrecedent()
    {
        if (!Dossiers.Any()) return true;

        return Dossiers.IndexOf(DossierCourant) == 0;
    }

    public bool DisableSuivant()
    {
        if (!Dossiers.Any()) return true;
        return Dossiers.IndexOf(DossierCourant) == Dossiers.Count - 1;
    }

    /// <summary>
    /// The aria label is set only once, on the first render, from the dialog id and title. The
    /// radio role script and the dialog height adjustment run after every render because the
    /// content can change between renders.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            await JsRuntime.InvokeVoidAsync("setDialogAriaLabel", MudDialog.Id.ToString(), "Dialog " + MudDialog.Title);
        }

        await JsRuntime.InvokeVoidAsync("setRadioRole");
       
        // Creer's reference only exists after a render, so the load happens here instead of in
        // OnInitializedAsync. Clearing the flag afterwards stops later renders from reloading the
        // folder and discarding edits.
        if (DossierCourant != null && mustInitializeParapheur)
        {
            await pageCreer.ChargerParapheur(DossierCourant);
            mustInitializeParapheur = false;
        }

        await DialogHelper.SetHeightDialogContent(BrowserService);

        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Sequence numbers are fixed per call site so Blazor's diff can match frames between renders.
    /// Renumbering them or generating them in a loop would break that matching.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudDialog>(0);
        builder.AddAttribute(1, "Class", Ui.EstMobile() ? "dialog-creer-mobile" : "dialog-creer");
        builder.AddAttribute(2, "TitleContent", (RenderFragment)RenderTitre);
        builder.AddAttribute(3, "DialogContent", (RenderFragment)RenderContenu);
        builder.AddAttribute(4, "DialogActions", (RenderFragment)RenderActions);
        builder.CloseComponent();

        // Emits a scoped style block whose height and width come from the layout helpers on every
        // render. A change of orientation or mode is therefore picked up at the next render.
        builder.OpenElement(5, "style");
        builder.AddMarkupContent(6, "\n    .content-dialog-creer {\n        height: ");
        builder.AddContent(7, CssDialogCreerHeight());
        builder.AddMarkupContent(8, ";\n        width: ");
        builder.AddContent(9, CssDialogCreerWidth());
        builder.AddMarkupContent(10, ";\n        margin-left: auto;\n        margin-right: auto;\n    }\n\n    .content-dialog-creer-mobile {\n        height: var(");
        builder.AddContent(11, DialogHelper.CssHeightDialogContent);
        builder.AddMarkupContent(12,
            ");\n        margin-left: 5%;\n        margin-right: 5%;\n    }\n\n" +
            "    .dialog-creer-mobile .outline-none {\n        height: 100% !important;\n    }\n\n" +
            "    .dialog-creer-mobile .mud-dialog-content {\n        height: 100% !important;\n    }\n\n" +
            "    @media screen and (max-width: 1280px) {\n" +
            "        .dialog-creer {\n            width: 100%;\n        }\n\n" +
            "        .mes-documents {\n            overflow-x: auto;\n        }\n\n" +
            "            .mes-documents .mud-table-root {\n                width: min-content !important;\n            }\n" +
            "    }\n");
        builder.CloseElement();
    }

    private void RenderTitre(RenderTreeBuilder builder)
    {
        // The title bar's close button goes through Close, the same path as the Cancel button, so
        // Creer's Annuler logic always runs.
        builder.OpenComponent<CustomDialogTitle>(0);
        builder.AddAttribute(1, "MudDialog", MudDialog);
        builder.AddAttribute(2, "OnClickCloseButton", EventCallback.Factory.Create(this, Close));
        builder.CloseComponent();
    }

    private void RenderContenu(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(0);
        builder.AddAttribute(1, "Class", Ui.EstMobile() ? "content-dialog-creer-mobile" : "content-dialog-creer");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(contenu =>
        {
            contenu.OpenComponent<Creer>(0);
            contenu.AddAttribute(1, "OnActualiser", EventCallback.Factory.Create(this, Actualiser));
            // The capture callback assigns pageCreer once the child exists. Until then, every
            // method that reads pageCreer without a null check must not run.
            contenu.AddComponentReferenceCapture(2, reference => pageCreer = (Creer)reference);
            contenu.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderActions(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(0);
        builder.AddAttribute(1, "Class", "d-flex w-100");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(ligne =>
        {
            ligne.OpenComponent<MudItem>(0);
            ligne.AddAttribute(1, "Class", "flex-grow-1 d-flex");
            ligne.AddAttribute(2, "ChildContent", (RenderFragment)RenderBoutons);
            ligne.CloseComponent();

            // The folder navigation column is rendered only when a folder list was supplied.
            if (Dossiers.Count > 0)
            {
                ligne.OpenComponent<MudItem>(3);
                ligne.AddAttribute(4, "Class", "flex-grow-0 d-flex flex-column mr-2");
                ligne.AddAttribute(5, "ChildContent", (RenderFragment)RenderNavigationDossiers);
                ligne.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The two flex-grow-1 items on either side act as spacers that centre the action buttons
    /// between them.
    /// </summary>
    private void RenderBoutons(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(0);
        builder.AddAttribute(1, "Class", "flex-grow-1");
        builder.CloseComponent();

        builder.OpenComponent<MudItem>(2);
        builder.AddAttribute(3, "Class", "flex-grow-0");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderBoutonsAction);
        builder.CloseComponent();

        builder.OpenComponent<MudItem>(5);
        builder.AddAttribute(6, "Class", "flex-grow-1");
        builder.CloseComponent();
    }

    private void RenderBoutonsAction(RenderTreeBuilder builder)
    {
        // Au premier rendu, la référence de Creer n'est pas encore capturée.
        if (pageCreer == null) return;

        if (pageCreer.ModeAssistant)
        {
            // On small and smaller breakpoints, MudHidden hides the assistant's Previous and Next
            // buttons, leaving only Save, Transmit and Cancel.
            builder.OpenComponent<MudHidden>(0);
            builder.AddAttribute(1, "Breakpoint", Breakpoint.SmAndDown);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)RenderBoutonsAssistant);
            builder.CloseComponent();
        }

        builder.OpenComponent<IconBouton>(3);
        // Save and Transmit share the same disabling rule: blocked while Creer disables its
        // buttons or while its action button is not visible. Cancel stays enabled at all times.
        builder.AddAttribute(4, "Disabled", pageCreer.DesactiverBoutons || !pageCreer.BoutonActionVisible());
        builder.AddAttribute(5, "Color", Color.Primary);
        builder.AddAttribute(6, "Libelle", Resources.Sauvegarder);
        builder.AddAttribute(7, "Type", IconBouton.TypeBouton.Principal);
        builder.AddAttribute(8, "Icon", IconeSauvegarder);
        builder.AddAttribute(9, "OnClick", EventCallback.Factory.Create(this, async () => await pageCreer.EnregistrerEtFermer()));
        builder.CloseComponent();

        builder.OpenComponent<IconBouton>(10);
        builder.AddAttribute(11, "Variant", Variant.Filled);
        builder.AddAttribute(12, "Disabled", pageCreer.DesactiverBoutons || !pageCreer.BoutonActionVisible());
        builder.AddAttribute(13, "Libelle", PartageResources.Transmettre);
        builder.AddAttribute(14, "Type", IconBouton.TypeBouton.Principal);
        builder.AddAttribute(15, "Icon", IconeTransmettre);
        builder.AddAttribute(16, "OnClick", EventCallback.Factory.Create(this, async () => await pageCreer.Transmettre()));
        builder.CloseComponent();

        builder.OpenComponent<IconBouton>(17);
        builder.AddAttribute(18, "Color", Color.Default);
        builder.AddAttribute(19, "Libelle", Resources.Annuler);
        builder.AddAttribute(20, "Type", IconBouton.TypeBouton.Annuler);
        builder.AddAttribute(21, "Icon", IconeAnnuler);
        builder.AddAttribute(22, "OnClick", EventCallback.Factory.Create(this, Close));
        builder.CloseComponent();
    }

    private void RenderBoutonsAssistant(RenderTreeBuilder builder)
    {
        builder.OpenComponent<IconBouton>(0);
        // Previous is disabled on the first step, IndexAssistant 0. Next follows DisabledSuivant,
        // which is re-evaluated whenever the timer or Creer triggers a render.
        builder.AddAttribute(1, "Disabled", pageCreer.IndexAssistant == 0);
        builder.AddAttribute(2, "Color", Color.Primary);
        builder.AddAttribute(3, "Libelle", Resources.Precedent);
        builder.AddAttribute(4, "Icon", IconePrecedent);
        builder.AddAttribute(5, "OnClick", EventCallback.Factory.Create(this, pageCreer.Precedent));
        builder.CloseComponent();

        builder.OpenComponent<IconBouton>(6);
        builder.AddAttribute(7, "Variant", Variant.Filled);
        builder.AddAttribute(8, "Disabled", DisabledSuivant());
        builder.AddAttribute(9, "Color", Color.Primary);
        builder.AddAttribute(10, "Libelle", "Suivant");
        builder.AddAttribute(11, "IconeFin", true);
        builder.AddAttribute(12, "Icon", IconeSuivant);
        builder.AddAttribute(13, "OnClick", EventCallback.Factory.Create(this, pageCreer.Suivant));
        builder.CloseComponent();
    }

    private void RenderNavigationDossiers(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(0);
        builder.AddAttribute(1, "xs", 12);
        builder.AddAttribute(2, "Style", " display: flex; justify-content: flex-end;");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(groupe =>
        {
            groupe.OpenComponent<MudButtonGroup>(0);
            groupe.AddAttribute(1, "Variant", Variant.Outlined);
            groupe.AddAttribute(2, "Class", "suivant-precedent");
            groupe.AddAttribute(3, "ChildContent", (RenderFragment)RenderFlechesDossiers);
            groupe.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudItem>(4);
        builder.AddAttribute(5, "Style", "text-align: end; white-space: nowrap;");
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(position =>
            position.AddContent(0, $"Dossier {Dossiers.IndexOf(DossierCourant) + 1} sur {Dossiers.Count}")));
        builder.CloseComponent();
    }

    private void RenderFlechesDossiers(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTooltip>(0);
        builder.AddAttribute(1, "Text", PartageResources.TooltipDossierPrecedent);
        // The hidden-tooltip class hides the tooltip whenever its arrow is disabled, so a
        // greyed-out arrow shows no hint.
        builder.AddAttribute(2, "Class", DisablePrecedent() ? "hidden-tooltip" : "");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(fleche =>
        {
            fleche.OpenComponent<MudIconButton>(0);
            fleche.AddAttribute(1, "id", "fleche-precedent");
            fleche.AddAttribute(2, "Disabled", DisablePrecedent());
            fleche.AddAttribute(3, "Size", Size.Medium);
            fleche.AddAttribute(4, "Icon", IconeDossierPrecedent);
            // The handler comes from EventCallback.Factory, so the component re-renders after the
            // async navigation completes.
            fleche.AddAttribute(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DossierPrecedent));
            fleche.AddAttribute(6, "aria-label", PartageResources.DossierPrecedent);
            fleche.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudTooltip>(4);
        builder.AddAttribute(5, "Text", PartageResources.TooltipDossierSuivant);
        builder.AddAttribute(6, "Class", DisableSuivant() ? "hidden-tooltip" : "");
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(fleche =>
        {
            fleche.OpenComponent<MudIconButton>(0);
            fleche.AddAttribute(1, "id", "fleche-suivant");
            fleche.AddAttribute(2, "Disabled", DisableSuivant());
            fleche.AddAttribute(3, "Size", Size.Medium);
            fleche.AddAttribute(4, "Icon", IconeDossierSuivant);
            fleche.AddAttribute(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DossierSuivant));
            fleche.AddAttribute(6, "aria-label", PartageResources.Suivant);
            fleche.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
