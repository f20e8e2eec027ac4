/*
 * Lets the user choose a form model, shows that form in an iframe, and on confirmation collects
 * the annex files produced for the message. The models are loaded and sorted at initialisation.
 * Choosing a model builds a ticketed URL that becomes the iframe source. Submit asks page script
 * to save the iframe form, then fetches the user's form annexes and, when the model includes a
 * referent, the dossier's emitter. It closes the dialog with both. Chargement drives the dark
 * loading overlay throughout.
 */
using Fluxor;
using Compatibilite;
using Authentification.Store;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using Partage.Composants.Helpers;
using Module.Parapheur.Modeles;

namespace Module.Parapheur.Preparer;

public class DialogFormulaire : ComponentBase
{
    [Inject]
    private V4 CompatibiliteV4 { get; set; } = null!;

    [Inject]
    private IConfiguration Configuration { get; set; } = null!;

    [Inject]
    private ClientApi.Dossier DossierApi { get; set; } = null!;

    [Inject]
    private ClientApi.Preparer ClientPreparer { get; set; } = null!;
    [Inject]
    private IState<AuthentificationState> AuthentificationState { get; set; } = null!;

    [Inject]
    private HttpClient HttpClient { get; set; } = null!;

    [Inject]
    private IJSRuntime JsRuntime { get; set; } = null!;

    [Inject]
    private ISnackbar Snackbar { get; set; } = null!;
    
    [Inject]
    private IDialogService DialogServices { get; set; } = null!;
    
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = null!;
    
    [Parameter]
    public int IdMessage { get; set; }
    
    /// <summary>
    /// Starts true so the overlay covers the dialog until the models are loaded; Submit sets it
    /// again while it works.
    /// </summary>
    public bool Chargement { get; set; } = true;

    /// <summary>
    /// Stays null while no model is chosen; the iframe is rendered only when this and
    /// ModeleFormulaireChoisi are both non-null.
    /// </summary>
    public string? IframeFormulaireUrl { get; set;}

    public ModeleFormulaire? ModeleFormulaireChoisi { get; set; }
    
    /// <summary>
    /// Null until OnInitializedAsync assigns it; the search function reads it.
    /// </summary>
    public List<ModeleFormulaire> ModelesFormulaire { get; set; } = null!;
    
    [CascadingParameter]
    private MudDialogInstance MudDialog { get; set; } = null!;

    /// <summary>
    /// Bound to the autocomplete's ValueChanged, so it runs for each selection and for a cleared
    /// selection.
    /// </summary>
    public async Task ChangementModeleFormulaireChoisi(ModeleFormulaire nouveauModele)
    {
        ModeleFormulaireChoisi = nouveauModele;

        // Si on a désélectionné le modèle lors du reset
        if (nouveauModele == null)
        {
            IframeFormulaireUrl = null;
            return;
        }

        Authentification.Modeles.Authentification authentification = AuthentificationState.Value.Authentification;
        // The boolean interpolations render as "True". For Token "abc" and IdMessage 42 the
        // relative path is
        // "Form/abc?mode=iframe&idMsg=42&genererSeulementAnnexes=1&isV5=True&isParapheur=True". It
        // is passed with the user's NomUtilisateur to ConstruireUrlCompleteAvecTicket.
        string url = await CompatibiliteV4.ConstruireUrlCompleteAvecTicket(authentification.Utilisateur.NomUtilisateur, 
            $"Form/{nouveauModele.Token}?mode=iframe&idMsg={IdMessage}&genererSeulementAnnexes=1&isV5={true}&isParapheur={true}");
        IframeFormulaireUrl = url;
    }
    
    protected override async Task OnInitializedAsync()
    {
        ModelesFormulaire = await ClientPreparer.RecupererLesModelesDeFormulaire();
        // Sorting happens once here, so an empty search can return the list as stored and still be
        // alphabetical.
        if (ModelesFormulaire.Any())
        {
            ModelesFormulaire = ModelesFormulaire.OrderBy(m => m.Libelle).ToList();
        }
        // Cleared after the await so the overlay hides on the render that follows initialisation.
        Chargement = false;
        await base.OnInitializedAsync();
    }

    private void Cancel() => MudDialog.Cancel();

    /// <summary>
    /// Never filters anything out: it reorders the full list. Case-insensitive matches on Libelle
    /// come first and the rest follow, each group alphabetical. For "Bail", "Achat" and "Contrat
    /// bail" with value "bail", the result is Bail, Contrat bail, Achat.
    /// </summary>
    private async Task<IEnumerable<ModeleFormulaire>> RechercheModelesFormulaire(string value)
    {
        // SearchFunc expects a Task, and nothing here is awaited for real.
        await Task.CompletedTask;
        if (string.IsNullOrEmpty(value))
        {
            // An empty search text clears the chosen model. The iframe then disappears because its
            // render condition also checks ModeleFormulaireChoisi.
            ModeleFormulaireChoisi = null;
            return ModelesFormulaire;
        }
        
        IEnumerable<ModeleFormulaire> result = ModelesFormulaire.Where(n => n.Libelle.Contains(value, StringComparison.InvariantCultureIgnoreCase));
        var difference = ModelesFormulaire.Except(result);
        return result.OrderBy(m => m.Libelle).Concat(difference.OrderBy(m => m.Libelle)).ToList();
    }

    /// <summary>
    /// As an async void handler it returns to the caller at its first await, so the overlay shows
    /// at once. Later renders are not automatic, which is why the catch block calls StateHasChanged
    /// itself.
    /// </summary>
    private async void Submit()
    {
        Chargement = true;
        try
        {
            Authentification.Modeles.Authentification authentification = AuthentificationState.Value.Authentification;
            // Awaited before the annex request, so the annexes are fetched only after the script
            // call has returned for this user and message.
            await JsRuntime.InvokeVoidAsync("sauvegarderIframeFomulaire", authentification.Utilisateur.Identifiant, IdMessage);
            List<Fichier>? fichiers = await ClientPreparer.RecupererAnnexesFormulairesUtilisateur(IdMessage);
            Personne? referent = null;
            // A null model or EstReferentInclu false leaves referent null without calling
            // ChargerParapheur.
            if (ModeleFormulaireChoisi?.EstReferentInclu ?? false)
            {
                var parapheur = await DossierApi.ChargerParapheur(IdMessage, pageVisualiser: false);
                if (parapheur != null)
                {
                    referent = parapheur.Emetteur;
                }
            }
            // The result is an anonymous object, so callers must read its Fichiers and
            // ReferentDocument members by name.
            MudDialog.Close(DialogResult.Ok(new
            {
                Fichiers = fichiers,
                ReferentDocument = referent
            }));
        }
        catch (Exception ex)
        {
            // On any failure the dialog stays open, the overlay is hidden and the exception
            // message is shown in a snackbar.
            Chargement = false;
            Snackbar.Add(ex.Message, Severity.Error);
            StateHasChanged();
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudDialog>(0);
        builder.AddComponentParameter(1, "Style", "max-width: 90%");
        builder.AddAttribute(2, "TitleContent", (RenderFragment)(titre =>
        {
            titre.OpenComponent<Partage.Composants.CustomDialogTitle>(3);
            titre.AddComponentParameter(4, "MudDialog", MudDialog);
            titre.AddComponentParameter(5, "OnClickCloseButton", EventCallback.Factory.Create(this, Cancel));
            titre.CloseComponent();
        }));
        builder.AddAttribute(6, "DialogContent", (RenderFragment)(contenu =>
        {
            contenu.OpenComponent<MudOverlay>(7);
            contenu.AddComponentParameter(8, "DarkBackground", true);
            contenu.AddComponentParameter(9, "Visible", Chargement);
            contenu.AddComponentParameter(10, "VisibleChanged", EventCallback.Factory.Create<bool>(this, valeur =>
            {
                Chargement = valeur;
            }));
            contenu.AddAttribute(11, "ChildContent", (RenderFragment)(surcouche =>
            {
                surcouche.OpenComponent<Partage.Composants.Chargement>(12);
                surcouche.AddComponentParameter(13, "CssColorText", "white");
                surcouche.AddComponentParameter(14, "Texte", Resources.AnnexesFormulairesCreation);
                surcouche.CloseComponent();
            }));
            contenu.CloseComponent();

            contenu.OpenComponent<MudGrid>(15);
            contenu.AddAttribute(16, "ChildContent", (RenderFragment)(grille =>
            {
                grille.OpenComponent<MudItem>(17);
                grille.AddComponentParameter(18, "xs", 12);
                grille.AddComponentParameter(19, "sm", 6);
                grille.AddAttribute(20, "ChildContent", (RenderFragment)(element =>
                {
                    element.OpenComponent<MudAutocomplete<ModeleFormulaire>>(21);
                    // A null MaxItems lifts the item cap, so the whole reordered list from
                    // RechercheModelesFormulaire is shown.
                    element.AddComponentParameter(22, "MaxItems", (int?)null);
                    element.AddComponentParameter(23, "SelectValueOnTab", true);
                    // The cancellation token is ignored; the search has no I/O to cancel.
                    element.AddComponentParameter(24, "SearchFunc", new Func<string, CancellationToken, Task<IEnumerable<ModeleFormulaire>>>((valeur, _) => RechercheModelesFormulaire(valeur)));
                    element.AddComponentParameter(25, "OffsetY", true);
                    element.AddComponentParameter(26, "Variant", Variant.Text);
                    element.AddComponentParameter(27, "Value", ModeleFormulaireChoisi);
                    element.AddComponentParameter(28, "Label", "Modèle de formulaire");
                    // Null-tolerant so an empty selection displays as no text.
                    element.AddComponentParameter(29, "ToStringFunc", new Func<ModeleFormulaire, string>(n => n?.Libelle));
                    element.AddComponentParameter(30, "ValueChanged", EventCallback.Factory.Create<ModeleFormulaire>(this, ChangementModeleFormulaireChoisi));
                    element.CloseComponent();
                }));
                grille.CloseComponent();

                grille.OpenComponent<MudItem>(31);
                grille.AddComponentParameter(32, "xs", 12);
                grille.AddAttribute(33, "ChildContent", (RenderFragment)(element =>
                {
                    if (ModeleFormulaireChoisi != null && IframeFormulaireUrl != null)
                    {
                        element.OpenElement(34, "iframe");
                        element.AddAttribute(35, "src", IframeFormulaireUrl);
                        element.AddAttribute(36, "id", "creationIxFormulaire");
                        element.AddAttribute(37, "style", "width:100%;height:500px;");
                        element.AddAttribute(38, "frameborder", "0");
                        element.AddAttribute(39, "scrolling", "yes");
                        element.CloseElement();
                    }
                }));
                grille.CloseComponent();
            }));
            contenu.CloseComponent();
        }));
        builder.AddAttribute(40, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<Partage.Composants.IconBouton>(41);
            actions.AddComponentParameter(42, "Variant", Variant.Filled);
            actions.AddComponentParameter(43, "Libelle", Resources.PreparerTerminerActeurExterne);
            actions.AddComponentParameter(44, "Type", Partage.Composants.IconBouton.TypeBouton.Primaire);
            actions.AddComponentParameter(45, "OnClick", EventCallback.Factory.Create(this, Submit));
            actions.CloseComponent();
            actions.OpenComponent<Partage.Composants.IconBouton>(46);
            actions.AddComponentParameter(47, "Libelle", Resources.PreparerRetourActeurExterne);
            actions.AddComponentParameter(48, "Type", Partage.Composants.IconBouton.TypeBouton.Tertiaire);
            actions.AddComponentParameter(49, "Icon", Icons.Material.Filled.Close);
            actions.AddComponentParameter(50, "OnClick", EventCallback.Factory.Create(this, Cancel));
            actions.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
