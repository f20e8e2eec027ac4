/*
 * Renders the body of a dialog for creating or editing a user form. The user picks a form model,
 * names it, and sees the form itself in an iframe. The iframe URL is built from the current theme
 * colours and a ticketed URL from the compatibility service. Picking a model goes through
 * SelectionIdModele and the SelectedIdModele setter, which notify the parent and rebuild the
 * iframe. The `chargement` flag shows a loader until DefinirIframe finishes. On save, Enregistrer
 * copies the local edits into the dossier, checks the iframe's mandatory fields through JS, stores
 * the dossier through the API client and closes the dialog with the new identifier.
 */
using Authentification.Store;
using Compatibilite;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Module.Formulaire.Modeles;
using Module.Parapheur.Helpers;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Dialog;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Partage.Helpers.Modeles;

namespace Module.Formulaire.Composants.Visualisation;

/// <summary>
/// Builds its markup by hand in BuildRenderTree and its helpers, not from a Razor template.
/// </summary>
public class Formulaire : ComponentBase
{
    [Parameter]
    public Modeles.Fichier Fichier { get; set; }

    /// <summary>
    /// The iframe element gets this id, and the JS calls, the API client's Enregistrer and the
    /// Apercu action use it to reach that same iframe.
    /// </summary>
    [Parameter]
    public string IdIframe { get; set; }

    /// <summary>
    /// Null is replaced at initialisation by a placeholder dossier with Identifiant -1.
    /// </summary>
    [Parameter]
    public Dossier DossierCourant { get; set; }

    [Parameter]
    public EventCallback<string> OnLibelleChanged { get; set; }

    /// <summary>
    /// Raised by the SelectedIdModele setter on every assignment, including when the select is
    /// cleared.
    /// </summary>
    [Parameter]
    public EventCallback<int> OnIdentifiantFormulaireChanged { get; set; }

    /// <summary>
    /// Chooses between building the iframe from a model or from the existing dossier, and decides
    /// whether the action buttons are rendered.
    /// </summary>
    [Parameter]
    public bool IsCreation { get; set; }

    [Parameter]
    public MudDialogInstance MudDialog { get; set; }

    /// <summary>
    /// A value of 2 disables both inputs and opens the iframe in consultation mode.
    /// </summary>
    [Parameter]
    public int Etat { get; set; }

    /// <summary>
    /// When true the model select is disabled, whatever the value of Etat.
    /// </summary>
    [Parameter]
    public bool ActiverSelection { get; set; } = true;

    /// <summary>
    /// Replaced by the choice made in OnClickReferent; copied into the dossier at save only when
    /// the chosen model includes a referent.
    /// </summary>
    [Parameter]
    public Utilisateur Referent { get; set; }

    /// <summary>
    /// Looked up by SelectedIdModele with First in several places, which throws
    /// InvalidOperationException if a positive selected id has no matching model.
    /// </summary>
    [Parameter]
    public List<ModeleFormulaire> ModelesFormulaire { get; set; }

    [Inject]
    protected IState<AuthentificationState> AuthentificationState { get; set; }

    [Inject]
    public IJSRuntime JsRuntime { get; set; }

    [Inject]
    protected V4 CompatibiliteV4 { get; set; }

    [Inject]
    public ClientApi.ModeleFormulaire ClientModeleFormulaire { get; set; }

    [Inject]
    public ClientApi.Utilisateur ClientUtilisateur { get; set; }

    [Inject]
    public ISnackbar Snackbar { get; set; }

    [Inject]
    public IDialogService DialogService { get; set; }

    [Inject]
    public Avatar Avatar { get; set; }

    [Inject]
    private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }

    [Inject]
    public ClientApi.FormulaireUtilisateur ClientFormulaireUtilisateur { get; set; }

    /// <summary>
    /// Identifier of the dossier the current iframe was built for; OnAfterRenderAsync compares it
    /// to detect that a different dossier was passed in.
    /// </summary>
    private int idDossierCourant;
    /// <summary>
    /// Local edit buffer for the name; it reaches DossierCourant only in Enregistrer.
    /// </summary>
    private string libelle;
    /// <summary>
    /// Written directly during initialisation so the setter's side effects (parent notification,
    /// iframe rebuild) do not run.
    /// </summary>
    private int selectedIdModele;
    /// <summary>
    /// Null or empty means no iframe is rendered.
    /// </summary>
    private string iframeFormulaireUrl;

    public int SelectedIdModele
    {
        get => selectedIdModele;
        set
        {
            selectedIdModele = value;
            OnIdentifiantFormulaireChanged.InvokeAsync(value);

            // Only a positive id rebuilds the iframe, and the rebuild is forced into model mode so
            // the URL comes from the model token. The task is not awaited, so the setter returns
            // at the first await inside DefinirIframe.
            if (value > 0)
                DefinirIframe(true);
        }
    }

    protected override async Task OnInitializedAsync()
    {
        // The placeholder lets later reads of Identifiant, EstExporte and Token work without null
        // checks.
        if(DossierCourant == null)
            DossierCourant = new Dossier { Identifiant = -1 };

        idDossierCourant = DossierCourant.Identifiant;
        selectedIdModele = DossierCourant.IdentifiantFormulaire;
        libelle = DossierCourant.Libelle;

        // Initial build without the model flag, so an existing dossier opens its own saved form.
        await DefinirIframe();
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Builds iframeFormulaireUrl. The finally block clears `chargement` and re-renders even after
    /// the early return or an exception, so the loader never stays up because of this method.
    /// </summary>
    private async Task DefinirIframe(bool isModificationModele = false)
    {
        try
        {
            // A new form with no model chosen yet has nothing to show; in creation mode the empty
            // zone renders no placeholder.
            if (IsCreation && SelectedIdModele <= 0)
            {
                iframeFormulaireUrl = null;
                return;
            }

            var auth = AuthentificationState.Value.Authentification;

            // Theme colours are read from CSS variables through JS. '#' is replaced by '_' because
            // a raw '#' in the query string would start a URL fragment and cut off the remaining
            // parameters.
            var textColor = (await JsRuntime.InvokeAsync<string>("getCssValue", "--mud-palette-text-primary"))?.Replace("#", "_");
            var backgroundColor = (await JsRuntime.InvokeAsync<string>("getCssValue", "--mud-palette-surface"))?.Replace("#", "_");
            var primaryColor = (await JsRuntime.InvokeAsync<string>("getCssValue", "--mud-palette-primary"))?.Replace("#", "_");
            var primaryDarkenColor = (await JsRuntime.InvokeAsync<string>("getCssValue", "--mud-palette-primary-darken"))?.Replace("#", "_");

            // Creation or a model change opens a blank form from the model token. Interpolating
            // `{true}` writes "True" into the URL.
            if (IsCreation | isModificationModele)
            {
                var modele = ModelesFormulaire.First(m => m.Identifiant == SelectedIdModele);
                iframeFormulaireUrl = await CompatibiliteV4.ConstruireUrlCompleteAvecTicket(auth.Utilisateur.NomUtilisateur, $"Form/{modele.Token}?mode=iframe&idMsg={modele.Identifiant}&genererSeulementAnnexes=1&textColor={textColor}&backgroundColor={backgroundColor}&primaryColor={primaryColor}&primaryDarkenColor={primaryDarkenColor}&isV5={true}");
            }
            else
            {
                // Read-only display when Etat is 2 or the dossier is already exported; the bool is
                // written as "True" or "False".
                var isConsultation = Etat == 2 || DossierCourant.EstExporte;
                var urlFramaForms = $"Form/Edit/{DossierCourant.Token}?mode=iframe&idMsg={DossierCourant.Identifiant}&exportOnly=1&textColor={textColor}&backgroundColor={backgroundColor}&primaryColor={primaryColor}&primaryDarkenColor={primaryDarkenColor}&isConsultation={isConsultation}&isV5={true}";
                iframeFormulaireUrl = await CompatibiliteV4.ConstruireUrlCompleteAvecTicket(auth.Utilisateur.NomUtilisateur, urlFramaForms);
            }

            // Awaited before the finally block clears the loader flag.
            await JsRuntime.InvokeVoidAsync("attendreIframe", IdIframe);
        }
        finally
        {
            chargement = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Order matters: the local name, model and referent are copied into DossierCourant first, then
    /// the iframe's mandatory fields are checked. A failed check returns and keeps the dialog open.
    /// A null identifier from the client cancels the dialog; otherwise the dialog closes with Ok
    /// carrying the new identifier.
    /// </summary>
    public async void Enregistrer()
    {
        var modele = ModelesFormulaire.First(m => m.Identifiant == SelectedIdModele);

        DossierCourant.Libelle = libelle;
        DossierCourant.IdentifiantFormulaire = SelectedIdModele;

        // Without a chosen referent, -1 is stored.
        if (modele.IsReferentIncluded)
            DossierCourant.IdentifiantReferent = Referent?.Identifiant ?? -1;

        if (DossierCourant is not null)
        {
            DossierCourant.Selectionne = false;
        }
        
        if (!await VerifierChampsObligatoires())
        {
            return;
        }

        // The iframe id and JS runtime are handed over so the client can work with the form inside
        // the iframe.
        var nouvelIdentifiant = await ClientFormulaireUtilisateur.Enregistrer(DossierCourant, modele, IdIframe, JsRuntime, Snackbar,false);

        if (!nouvelIdentifiant.HasValue)
        {
            MudDialog.Cancel();
            return;
        }

        MudDialog.Close(DialogResult.Ok(nouvelIdentifiant));

    }

    /// <summary>
    /// Asks the JS side whether the iframe's required fields are filled. Any interop exception
    /// becomes an error snackbar and a false result, so the save stops instead of throwing.
    /// </summary>
    private async Task<bool> VerifierChampsObligatoires()
    {
        try
        {
            var champsObligatoiresValides = await JsRuntime.InvokeAsync<bool>("verifierChampsObligatoiresValides", IdIframe);

            if (!champsObligatoiresValides)
            {
                Snackbar.Add("Veuillez remplir les champs obligatoires", Severity.Error);
                return false;
            }

            return true;
        }
        catch (Exception)
        {
            Snackbar.Add("Erreur lors de la vérification des champs obligatoires", Severity.Error);
            return false;
        }
    }

    /// <summary>
    /// Only the identifier is compared. If the parent swaps in a dossier with another Identifiant,
    /// the iframe is rebuilt once and the new id is remembered so the rebuild is not repeated on
    /// the next render.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (idDossierCourant != DossierCourant.Identifiant)
        {
            idDossierCourant = DossierCourant.Identifiant;
            await DefinirIframe();
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||. With referent 12 on dossier -1 (not saved yet) the result
    /// is false and the referent can still change; with referent 12 on dossier 40 it is true. Any
    /// exported dossier is locked.
    /// </summary>
    private bool ChangerReferentInterdit() => DossierCourant.IdentifiantReferent > 0 && DossierCourant.Identifiant > 0 || DossierCourant.EstExporte;

    /// <summary>
    /// Uses the nature ids of the selected model, or an empty list if the model is not found, to
    /// fetch users holding the create_saisie right.
    /// </summary>
    private async Task<List<Utilisateur>> ObtenirUtilisateursParDroitSurNature()
    {
        var idsNature = ModelesFormulaire.FirstOrDefault(m => m.Identifiant == SelectedIdModele)?.IdsNature ?? new List<int>();
        var utilisateursParDroitSurNature = await ClientUtilisateur.ObtenirUtilisateursParDroitSurNature(DroitEnum.create_saisie.ToString(), idsNature);

        return UtilisateurHelper.ConvertUtilisateurRecherche(utilisateursParDroitSurNature);
    }

    /// <summary>
    /// Returns at once when the referent is locked, which also covers clicks on the displayed
    /// referent name.
    /// </summary>
    private async Task OnClickReferent()
    {
        if (ChangerReferentInterdit())
            return;

        var options = new DialogOptions { MaxWidth = MaxWidth.Small, FullWidth = true };
        // The current referent is excluded from the list. The loading task is started here, while
        // the parameters are built, and the dialog receives the running task.
        var parameters = new DialogParameters<DialogListeUtilisateurs>
        {
            { x => x.UtilisateursExclus, new List<int> { DossierCourant.IdentifiantReferent } },
            { x => x.TaskChargerUtilisateurs, ObtenirUtilisateursParDroitSurNature() }
        };

        var dialog = await DialogService.Show<DialogListeUtilisateurs>("Sélection du référent", parameters, options).Result;

        if (dialog.Canceled)
            return;

        // Only a HashSet<Utilisateur> result is accepted; its first element becomes the referent
        // and gets its avatar URL.
        if (dialog.Data is not HashSet<Utilisateur> selectionnes)
            return;

        Referent = selectionnes.First();
        Referent.Avatar = Avatar.ObtenirUrl(Referent.Identifiant, true);
    }

    /// <summary>
    /// Starts true so the loader shows until the first DefinirIframe call completes.
    /// </summary>
    private bool chargement = true;

    /// <summary>
    /// Raises the loader flag before the setter starts the rebuild, so the next render shows
    /// Chargement instead of the old iframe.
    /// </summary>
    private void SelectionIdModele(int id)
    {
        chargement = true;
        SelectedIdModele = id;
    }

    /// <summary>
    /// Each sequence number is a fixed constant tied to its source position. Blazor diffs renders
    /// by these numbers, so they must stay stable. The loop in AfficherConfiguration reuses 28 for
    /// every item, which is allowed.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "Class", "d-flex flex-column h-100");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(contenu =>
        {
            contenu.OpenComponent<MudItem>(3);
            contenu.AddComponentParameter(4, "Class", "dialog-creer-formulaire-content d-flex flex-grow-1 flex-column");
            contenu.AddAttribute(5, "ChildContent", (RenderFragment)(zone =>
            {
                AfficherConfiguration(zone);
                AfficherZoneFormulaire(zone);
            }));
            contenu.CloseComponent();

            // Save, preview and cancel buttons appear only when creating.
            if (IsCreation)
                AfficherBoutons(contenu);
        }));
        builder.CloseComponent();

        builder.OpenElement(148, "style");
        builder.AddMarkupContent(149, "\r\n\r\n    .formulaire-iframe {\r\n        background-color: var(--mud-palette-surface);\r\n    }\r\n\r\n    .formulaire-referent:hover {\r\n        cursor: ");
        // The referent name shows a pointer cursor only when it can still be changed.
        builder.AddContent(150, ChangerReferentInterdit() ? "default" : "pointer");
        builder.AddMarkupContent(151, ";\r\n    }\r\n");
        builder.CloseElement();
    }

    /// <summary>
    /// Renders the model select and the name field. The select's ToStringFunc returns null for an
    /// id with no model, for example 0 after clearing.
    /// </summary>
    private void AfficherConfiguration(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(6);
        builder.AddComponentParameter(7, "Class", "d-flex flex-column flex-grow-0");
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(configuration =>
        {
            configuration.OpenComponent<MudText>(9);
            configuration.AddComponentParameter(10, "Typo", Typo.h6);
            configuration.AddComponentParameter(11, "Color", Color.Primary);
            configuration.AddAttribute(12, "ChildContent", (RenderFragment)(titre => titre.AddContent(13, "Configuration du formulaire")));
            configuration.CloseComponent();

            configuration.OpenComponent<MudSelect<int>>(15);
            configuration.AddComponentParameter(16, "Disabled", Etat == 2 || ActiverSelection);
            configuration.AddComponentParameter(17, "Class", "pl-1 pr-1");
            configuration.AddComponentParameter(18, "ToStringFunc", new Func<int, string>(i => ModelesFormulaire.FirstOrDefault(n => n.Identifiant == i)?.Libelle));
            configuration.AddComponentParameter(19, "Value", SelectedIdModele);
            // Routed through SelectionIdModele rather than the property so the loader flag is
            // raised first.
            configuration.AddComponentParameter(20, "ValueChanged", EventCallback.Factory.Create<int>(this, SelectionIdModele));
            configuration.AddComponentParameter(21, "AnchorOrigin", Origin.BottomCenter);
            configuration.AddComponentParameter(22, "Label", Resources.ModeleFormulaire);
            configuration.AddComponentParameter(23, "Dense", true);
            configuration.AddComponentParameter(24, "Clearable", true);
            configuration.AddComponentParameter(25, "Required", true);
            configuration.AddComponentParameter(26, "RequiredError", PartageResources.SaisieObligatoire);
            configuration.AddAttribute(27, "ChildContent", (RenderFragment)(choix =>
            {
                // Options are listed in label order; the select shows each model's Libelle.
                foreach (var item in ModelesFormulaire.OrderBy(f => f.Libelle).ToList())
                {
                    choix.OpenComponent<MudSelectItem<int>>(28);
                    choix.AddComponentParameter(29, "Value", item.Identifiant);
                    choix.AddAttribute(30, "ChildContent", (RenderFragment)(libelleItem => libelleItem.AddContent(31, item.Libelle)));
                    choix.CloseComponent();
                }
            }));
            configuration.CloseComponent();

            configuration.OpenComponent<MudTextField<string>>(33);
            configuration.AddComponentParameter(34, "id", "libelle-formulaire");
            // Updates the value on every keystroke, so the save button's enabled state follows the
            // name while typing.
            configuration.AddComponentParameter(35, "Immediate", true);
            configuration.AddComponentParameter(36, "Disabled", Etat == 2);
            configuration.AddComponentParameter(37, "Label", "Nom du formulaire");
            configuration.AddComponentParameter(38, "Variant", Variant.Text);
            configuration.AddComponentParameter(39, "Class", "mb-4 pl-1 pr-1");
            configuration.AddComponentParameter(40, "Required", true);
            configuration.AddComponentParameter(41, "RequiredError", PartageResources.SaisieObligatoire);
            configuration.AddComponentParameter(42, "Value", libelle);
            // Writes only the local buffer; no callback is raised to the parent here.
            configuration.AddComponentParameter(43, "ValueChanged", EventCallback.Factory.Create<string>(this, valeur => libelle = valeur));
            configuration.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Shows the loader while `chargement` is set. Otherwise it shows the iframe (with the referent
    /// block above it when the model includes one), or a "no preview" placeholder for an existing
    /// dossier without a URL.
    /// </summary>
    private void AfficherZoneFormulaire(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(45);
        builder.AddComponentParameter(46, "Class", "pt-4 d-flex flex-column flex-grow-1");
        builder.AddAttribute(47, "ChildContent", (RenderFragment)(zone =>
        {
            zone.OpenComponent<MudText>(48);
            zone.AddComponentParameter(49, "Class", "flex-grow-0 mb-2");
            zone.AddComponentParameter(50, "Typo", Typo.h6);
            zone.AddComponentParameter(51, "Color", Color.Primary);
            zone.AddAttribute(52, "ChildContent", (RenderFragment)(titre => titre.AddContent(53, "Formulaire")));
            zone.CloseComponent();

            zone.OpenComponent<MudItem>(55);
            zone.AddComponentParameter(56, "Class", "flex-grow-1");
            zone.AddAttribute(57, "ChildContent", (RenderFragment)(corps =>
            {
                if (chargement)
                {
                    corps.OpenComponent<Chargement>(58);
                    corps.CloseComponent();
                    return;
                }

                corps.OpenComponent<MudItem>(59);
                corps.AddComponentParameter(60, "Style", "height: " + (chargement ? "0" : "100%"));
                corps.AddAttribute(61, "ChildContent", (RenderFragment)(apercu =>
                {
                    if (!string.IsNullOrEmpty(iframeFormulaireUrl))
                    {
                        apercu.OpenComponent<MudItem>(62);
                        apercu.AddComponentParameter(63, "Class", "d-flex flex-column h-100");
                        apercu.AddAttribute(64, "ChildContent", (RenderFragment)(cadre =>
                        {
                            // First throws if SelectedIdModele matches no model, so a non-empty
                            // URL implies a valid selected model.
                            if (ModelesFormulaire.First(m => m.Identifiant == SelectedIdModele).IsReferentIncluded)
                                AfficherReferent(cadre);

                            cadre.OpenElement(109, "iframe");
                            cadre.AddAttribute(110, "src", iframeFormulaireUrl);
                            cadre.AddAttribute(111, "id", IdIframe);
                            cadre.AddAttribute(112, "class", "formulaire-iframe flex-grow-1 w-100");
                            cadre.AddAttribute(113, "frameborder", "0");
                            cadre.AddAttribute(114, "scrolling", "yes");
                            cadre.CloseElement();
                        }));
                        apercu.CloseComponent();
                        return;
                    }

                    // In creation mode with no URL nothing is drawn, since a model simply has not
                    // been picked yet.
                    if (!chargement && !IsCreation)
                    {
                        apercu.OpenComponent<MudItem>(115);
                        apercu.AddComponentParameter(116, "xs", 6);
                        apercu.AddComponentParameter(117, "Class", "d-flex");
                        apercu.AddComponentParameter(118, "Style", "text-align: center; margin-top: 70px;margin-left: 20em;");
                        apercu.AddAttribute(119, "ChildContent", (RenderFragment)(vide =>
                        {
                            vide.OpenComponent<MudIcon>(120);
                            vide.AddComponentParameter(121, "Icon", "<path d=\"M12.96 9.12h5.28l-5.28-5.28v5.28zM6.24 2.4h7.68l5.76 5.76v11.52c0 1.060-0.86 1.92-1.92 1.92v0h-11.52c-1.066 0-1.92-0.864-1.92-1.92v-15.36c0-1.066 0.854-1.92 1.92-1.92zM14.88 17.76v-1.92h-8.64v1.92h8.64zM17.76 13.92v-1.92h-11.52v1.92h11.52z\"/>");
                            vide.AddComponentParameter(122, "Size", Size.Large);
                            vide.AddComponentParameter(123, "Style", "margin-top: -10px;");
                            vide.CloseComponent();

                            vide.OpenComponent<MudText>(125);
                            vide.AddAttribute(126, "ChildContent", (RenderFragment)(texte => texte.AddContent(127, PartageResources.AucunApercu)));
                            vide.CloseComponent();
                        }));
                        apercu.CloseComponent();
                    }
                }));
                corps.CloseComponent();
            }));
            zone.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// With no referent (null or id ≤ 0) it renders a select button, disabled for exported
    /// dossiers. Otherwise it renders the clickable avatar and name. The tooltip explaining the
    /// lock stays hidden through the hidden-tooltip class unless ChangerReferentInterdit is true.
    /// </summary>
    private void AfficherReferent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(65);
        builder.AddComponentParameter(66, "Class", "flex-grow-0 pb-4");
        builder.AddComponentParameter(67, "Style", "margin-left: 15px; margin-right: 15px;");
        builder.AddAttribute(68, "ChildContent", (RenderFragment)(affectation =>
        {
            affectation.AddMarkupContent(69, "<h5 style=\"color: var(--mud-palette-primary)\">Affectation à un référent</h5>");

            affectation.OpenComponent<MudItem>(70);
            affectation.AddAttribute(71, "ChildContent", (RenderFragment)(consigne =>
                consigne.AddMarkupContent(72, "\r\n                                            Veuillez indiquer la personne qui sera référente dans la gestion de ce formulaire :\r\n                                        ")));
            affectation.CloseComponent();

            affectation.OpenComponent<MudItem>(74);
            affectation.AddComponentParameter(75, "Class", "d-flex pt-4");
            affectation.AddAttribute(76, "ChildContent", (RenderFragment)(selection =>
            {
                if (Referent == null || Referent.Identifiant <= 0)
                {
                    selection.OpenComponent<IconBouton>(77);
                    selection.AddComponentParameter(78, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 12c2.21 0 4-1.79 4-4s-1.79-4-4-4-4 1.79-4 4 1.79 4 4 4zm0 2c-2.67 0-8 1.34-8 4v2h16v-2c0-2.66-5.33-4-8-4z\"/>");
                    selection.AddComponentParameter(79, "Libelle", "Sélectionner un référent");
                    selection.AddComponentParameter(80, "Color", Color.Primary);
                    selection.AddComponentParameter(81, "OnClick", EventCallback.Factory.Create(this, OnClickReferent));
                    selection.AddComponentParameter(82, "Disabled", DossierCourant.EstExporte);
                    selection.CloseComponent();
                    return;
                }

                selection.OpenComponent<MudItem>(83);
                selection.AddComponentParameter(84, "xs", 6);
                selection.AddComponentParameter(85, "Class", "mt-auto mb-auto");
                selection.AddAttribute(86, "ChildContent", (RenderFragment)(colonne =>
                {
                    colonne.OpenComponent<MudTooltip>(87);
                    colonne.AddComponentParameter(88, "Class", ChangerReferentInterdit() ? "" : "hidden-tooltip");
                    colonne.AddComponentParameter(89, "Text", "Le référent n'est plus modifiable");
                    colonne.AddAttribute(90, "ChildContent", (RenderFragment)(infobulle =>
                    {
                        infobulle.OpenComponent<MudText>(91);
                        infobulle.AddComponentParameter(92, "Class", "formulaire-referent");
                        infobulle.AddComponentParameter(93, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClickReferent));
                        infobulle.AddAttribute(94, "ChildContent", (RenderFragment)(texte =>
                        {
                            texte.OpenComponent<MudItem>(95);
                            texte.AddComponentParameter(96, "Class", "d-flex");
                            texte.AddAttribute(97, "ChildContent", (RenderFragment)(ligne =>
                            {
                                ligne.OpenComponent<MudAvatar>(98);
                                ligne.AddComponentParameter(99, "Style", "vertical-align: bottom;");
                                ligne.AddComponentParameter(100, "Size", Size.Small);
                                ligne.AddAttribute(101, "ChildContent", (RenderFragment)(image =>
                                {
                                    image.OpenComponent<MudImage>(102);
                                    image.AddComponentParameter(103, "Src", Referent.Avatar);
                                    image.CloseComponent();
                                }));
                                ligne.CloseComponent();

                                ligne.OpenComponent<MudItem>(105);
                                ligne.AddComponentParameter(106, "Class", "pl-2 mt-auto mb-auto");
                                ligne.AddAttribute(107, "ChildContent", (RenderFragment)(nom => nom.AddContent(108, Referent?.ToString())));
                                ligne.CloseComponent();
                            }));
                            texte.CloseComponent();
                        }));
                        infobulle.CloseComponent();
                    }));
                    colonne.CloseComponent();
                }));
                selection.CloseComponent();
            }));
            affectation.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Save stays disabled until the name is non-empty and a model id above 0 is selected. Apercu
    /// gets the same model and iframe ids, and cancel closes the dialog with a Cancel result.
    /// </summary>
    private void AfficherBoutons(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(128);
        builder.AddComponentParameter(129, "Class", "d-flex flex-grow-0 pt-2 pb-2 justify-content-center");
        builder.AddAttribute(130, "ChildContent", (RenderFragment)(boutons =>
        {
            boutons.OpenComponent<IconBouton>(131);
            boutons.AddComponentParameter(132, "Disabled", string.IsNullOrEmpty(libelle) || !(SelectedIdModele > 0));
            boutons.AddComponentParameter(133, "Color", Color.Primary);
            boutons.AddComponentParameter(134, "Variant", Variant.Filled);
            boutons.AddComponentParameter(135, "Libelle", PartageResources.Enregistrer);
            boutons.AddComponentParameter(136, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17 3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V7l-4-4zm-5 16c-1.66 0-3-1.34-3-3s1.34-3 3-3 3 1.34 3 3-1.34 3-3 3zm3-10H5V5h10v4z\"/>");
            boutons.AddComponentParameter(137, "OnClick", EventCallback.Factory.Create(this, Enregistrer));
            boutons.CloseComponent();

            boutons.OpenComponent<Actions.Apercu>(139);
            boutons.AddComponentParameter(140, "SelectedIdModele", SelectedIdModele);
            boutons.AddComponentParameter(141, "IdIframe", IdIframe);
            boutons.CloseComponent();

            boutons.OpenComponent<IconBouton>(143);
            boutons.AddComponentParameter(144, "Libelle", PartageResources.Annuler);
            boutons.AddComponentParameter(145, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>");
            boutons.AddComponentParameter(146, "OnClick", EventCallback.Factory.Create(this, () => MudDialog.Close(DialogResult.Cancel())));
            boutons.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
