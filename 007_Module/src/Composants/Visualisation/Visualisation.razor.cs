/*
 * Shows a dossier's preview next to its documents and history, with action buttons that depend on
 * the dossier state. OnInitializedAsync first builds three render fragments for the menu and
 * button slots, then loads the dossier when an identifier is already set. ChargerDossier fetches
 * the visualisation model through the API client, fills DocumentsList with the main document
 * followed by the annexes, and turns the preview URL from ObtenirUrl into the preview fragment.
 * Every action button reports back through ActionTermine, which either moves the dialog to the
 * next dossier or closes it. DocumentsList and VisualisationModel drive both the right-hand menu
 * and the style rule written in BuildRenderTree.
 */
using Humanizer;

using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;

using Module.Facture.Modeles;

using MudBlazor;
using MudBlazor.Services;

using Partage.Composants.Helpers;
using Partage.Helpers.Extensions;
using Partage.Helpers.Services;

namespace Module.Facture.Composants.Visualisation;

public class Visualisation : Partage.Composants.Visualisation<Dossier>
{
    /// <summary>
    /// Holds the MenuDocuments instance captured when the documents block renders, and is replaced
    /// on each capture; it starts as a fresh instance, so it is never null before the first render.
    /// </summary>
    private MenuDocuments menuDocuments = new();

    [Inject]
    private BrowserService BrowserService { get; set; } = null!;

    [Inject]
    private IBrowserViewportService ResizeListener { get; set; } = null!;

    [Inject]
    private IConfiguration Configuration { get; set; } = null!;

    [Inject]
    private HttpClient HttpClient { get; set; } = null!;

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = null!;

    /// <summary>
    /// The main document comes first, then the annexes. ChargerDossier clears and refills this same
    /// instance, which is also passed to MenuDocuments. Its count decides whether the documents
    /// block renders and feeds GetHeightVisualisationHistoriques.
    /// </summary>
    public List<Document> DocumentsList { get; set; } = new List<Document>();

    /// <summary>
    /// Stays null until a load returns a model, so readers such as AfficherHistorique use the
    /// null-conditional operator.
    /// </summary>
    public Modeles.Visualisation VisualisationModel { get; set; } = null!;

    /// <summary>
    /// Every action button receives this as OnActionTermine. Without a dialog it does nothing.
    /// Otherwise it clears every selection flag, then asks the dialog for the next dossier; when
    /// Suivant returns true the new current dossier is appended to Dossiers, and when it returns
    /// false the dialog is closed.
    /// </summary>
    private async Task ActionTermine()
    {

        if (DialogVisualisation == null)
            return;

        // Selection flags are reset on every dossier in the list before advancing, whatever
        // Suivant then returns.
        Dossiers.ForEach(d => d.Selectionne = false);

        if (await DialogVisualisation.Suivant())
        {
            // Earlier entries are kept, so the list handed to the buttons grows by one for each
            // successful advance.
            Dossiers.Add(DialogVisualisation.DossierCourant);
        }
        else
        {
            // When MudDialog is null the null-conditional call makes closing a no-op.
            MudDialog?.Close();
        }
    }

    /// <summary>
    /// Chargement des dossiers suivant leeur identifiant
    /// </summary>
    /// <param name="identifiantDossier">L'identifiant du dossier a charger</param>
    public async Task ChargerDossier(int identifiantDossier)
    {

        // The finally block always resets Chargement and requests a render, even when the API call
        // or the URL lookup throws; the exception still reaches the caller.
        try
        {
            // The identifier is stored before anything can fail, so it reflects the requested
            // dossier even after an unsuccessful load.
            IdentifiantDossier = identifiantDossier;

            Chargement = true;
            var preparerClientApi = new ClientApi.Preparer(HttpClient);
            var visulisationModel = await preparerClientApi.ChargerVisualisation(identifiantDossier);
            // The null-forgiving assignment can store null. The check below then skips all
            // updates, so DocumentsList and Composant keep their previous content.
            VisualisationModel = visulisationModel!;
            if (VisualisationModel is not null)
            {
                // The list is rebuilt in a fixed order: one main document and two annexes give
                // three entries, with the main document at index 0.
                DocumentsList.Clear();
                DocumentsList.Add(VisualisationModel.DocumentPrincipal);
                DocumentsList.AddRange(VisualisationModel.Annexes);

                // The lookup uses the preview's identifier and file hash; ObtenirUrl returns null
                // without an HTTP call when either is missing.
                var url = await ObtenirUrl(VisualisationModel.Apercu.Identifiant, VisualisationModel.Apercu.HashFichier);
                // The "#view=FitH" fragment is appended only to a non-empty URL, asking a PDF
                // viewer to fit the page width. An empty value makes ComposantApercu render the
                // no-preview block instead.
                var urlBase = string.IsNullOrEmpty(url) ? string.Empty : $"{url}?#view=FitH";
                Composant = ComposantApercu(urlBase);
                // This render shows the new content while Chargement is still true; the render in
                // finally follows once loading is cleared.
                StateHasChanged();
            }
        }
        finally
        {
            Chargement = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Récupère l'url d'un annexe a partir de l'identifiant de l'annexe et du hash
    /// </summary>
    /// <param name="identifiantAnnexe"></param>
    /// <param name="hash"></param>
    /// <returns></returns>
    public async Task<string?> ObtenirUrl(int identifiantAnnexe, string hash)
    {

        // A non-positive identifier or an empty hash returns null at once, without calling the
        // server.
        if (identifiantAnnexe <= 0 || string.IsNullOrEmpty(hash))
            return null;

        var annexesHelper = new Partage.Helpers.Annexes(HttpClient);
        var url = await annexesHelper.GetUrlAnnexe(identifiantAnnexe, hash);
        // The helper's answer can be a JSON-quoted string, so a reply of just two quote characters
        // is treated like an empty one and yields null.
        if (string.IsNullOrWhiteSpace(url) || url == "\"\"")
            return null;

        // The surrounding quotes are stripped before the path is made absolute through the
        // configuration, so a reply of "\"/a.pdf\"" becomes /a.pdf before ObtenirUrlAbsolue is
        // called.
        return Configuration.ObtenirUrlAbsolue(url.Replace("\"", ""));
    }

    /// <summary>
    /// Avant le rendu du composant
    /// </summary>
    /// <returns></returns>
    protected override async Task OnInitializedAsync()
    {
        // The fragments are created once, but as lambdas they read Etat, Dossiers, DocumentsList
        // and VisualisationModel when they render. Later loads are therefore shown without
        // rebuilding them.
        ComposantMenuActions = RenderMenuActions();
        ComposantMenuDroite = RenderMenuDroite();
        ComposantBoutonsPrincipaux = RenderBoutonsPrincipaux();

        // Loading happens here only for a positive identifier; otherwise the dossier is loaded
        // later through OnChargerDossier.
        if (IdentifiantDossier > 0)
        {
            await ChargerDossier(IdentifiantDossier);
        }

        // Base initialisation runs only after the dossier load has finished.
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Starts at 42vh outside a dialog or 28vh inside one, and adds a step of 4 or 5 for each
    /// document below six. For example, outside a dialog with 3 documents: 42 + 4 × 3 = 54, giving
    /// "54vh". Six documents add nothing, and seven or more skip the adjustment.
    /// </summary>
    private string GetHeightVisualisationHistoriques()
    {
        var wVH = DialogVisualisation == null ? 42 : 28;
        var dVH = DialogVisualisation == null ? 4 : 5;

        var cRegles = DocumentsList.Count;
        if (cRegles < 7)
            wVH += dVH * (6 - cRegles);

        return $"{wVH}vh";
    }

    /// <summary>
    /// Subtracts the title and bottom toolbar shares reported by BrowserService from the given
    /// percentage, then truncates the result. For example, 100 − 8.5 − 6.2 = 85.3 gives 85, so
    /// inside a dialog the result is "height: 85vh; max-height: 85vh; padding-top: 0". The two
    /// browser queries run one after the other.
    /// </summary>
    private async Task<string> GetVisualisationMenuStyle(double percentage = 100)
    {
        var percentageTitle = await BrowserService.GetPourcentageElement("mud-dialog-title");
        var percentageBottom = await BrowserService.GetPourcentageElement("bottom-toolbar");
        var topPadding = DialogVisualisation == null ? "2em" : "0";
        var height = (int)(percentage - percentageTitle - percentageBottom);
        return $"height: {height}vh; max-height: {height}vh; padding-top: {topPadding}";
    }

    /// <summary>
    /// Reloads for the current dossier's identifier through ChargerDossier, so the same reset of
    /// DocumentsList and the preview applies.
    /// </summary>
    protected override Task OnChargerDossier()
    {
        return ChargerDossier(DossierCourant.Identifiant);
    }

    private bool AfficherHistorique()
    {
        // True only when the model exists and holds at least one history entry.
        return !(VisualisationModel?.Historiques == null || VisualisationModel.Historiques.Count <= 0);
    }

    private string VisualisationDocumentsContainerFlex()
    {
        // With history shown, the documents block does not grow and leaves the space to the
        // history block; shown alone, it may grow.
        var flex = AfficherHistorique() ? 0 : 1;
        return $"{flex} 1 auto;";
    }

    private string VisualisationDocumentsContainerHeight()
    {
        // Without history the block starts at 1px and grows through flex, up to the full height
        // set below.
        if (!AfficherHistorique())
            return "1px";
        return "auto";
    }

    private string VisualisationDocumentsContainerMaxHeight()
    {
        // With history shown, the documents block is capped at 35% of the height so the history
        // keeps the rest.
        if (!AfficherHistorique())
            return "100%";
        return "35%";
    }

    /// <summary>
    /// The base output comes first, followed by one style element. Only the container rule
    /// interpolates values, taken from the three helpers; the other rules are fixed. Because this
    /// runs on every render, the container rule follows changes in AfficherHistorique after a load.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        base.BuildRenderTree(__builder);


        __builder.OpenElement(0, "style");
        __builder.AddMarkupContent(1, @"
    .visualisation-documents-container {
        flex: ");
        __builder.AddContent(2, VisualisationDocumentsContainerFlex());
        __builder.AddMarkupContent(3, @";
        display: flex;
        flex-direction: column;
        height: ");
        __builder.AddContent(4, VisualisationDocumentsContainerHeight());
        __builder.AddMarkupContent(5, @";
        max-height: ");
        __builder.AddContent(6, VisualisationDocumentsContainerMaxHeight());
        __builder.AddMarkupContent(7, @";
    }

    .visualisation-documents {
        flex: 1 1 auto;
        overflow-x: hidden;
        overflow-y: auto;
    }


    .visualisation-documents-titre {
        flex: 0 1 auto;
    }


    .aucun-apercu-container {
        overflow: auto;
        width: 100%;
        height: 100%;
        display: flex;
        align-items: center;
        flex-direction: column;
    }

    .aucun-apercu {
        text-align: center;
        flex: 1;
        align-items: center;
    }
");
        __builder.CloseElement();
    }

    /// <summary>
    /// An empty path renders a full-width block with an icon and the AucunApercu resource text. Any
    /// other path renders an object element whose data is the path, filling its container.
    /// </summary>
    private Microsoft.AspNetCore.Components.RenderFragment ComposantApercu(string pathFile)
    {
        return new Microsoft.AspNetCore.Components.RenderFragment((__builder) =>
        {
            if (string.IsNullOrEmpty(pathFile))
            {
                __builder.OpenComponent<MudBlazor.MudItem>(8);
                __builder.AddComponentParameter(9, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(12));
                __builder.AddComponentParameter(10, "Class", "aucun-apercu-container");
                __builder.AddAttribute(11, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                {
                    __builder2.OpenElement(12, "div");
                    __builder2.AddAttribute(13, "class", "d-flex aucun-apercu");


                    __builder2.OpenComponent<global::MudBlazor.MudIcon>(14);
                    __builder2.AddComponentParameter(15, "Icon", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("<path d=\"M12.96 9.12h5.28l-5.28-5.28v5.28zM6.24 2.4h7.68l5.76 5.76v11.52c0 1.060-0.86 1.92-1.92 1.92v0h-11.52c-1.066 0-1.92-0.864-1.92-1.920v-15.36c0-1.066 0.854-1.92 1.92-1.92zM14.88 17.76v-1.92h-8.64v1.92h8.64zM17.76 13.92v-1.92h-11.52v1.92h11.52z\"/>".Replace("1.920v-15.36", "1.92v-15.36")));
                    __builder2.AddComponentParameter(16, "Size", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Size>(MudBlazor.Size.Large));
                    __builder2.AddComponentParameter(17, "Style", "margin-top: -10px;");
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(18, "\r\n                        ");
                    __builder2.OpenComponent<MudBlazor.MudText>(19);
                    __builder2.AddAttribute(20, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.AddContent(21, Module.Facture.Resources.AucunApercu);
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();

                }
                ));
                __builder.CloseComponent();

            }
            else
            {
                __builder.OpenElement(22, "object");
                __builder.AddAttribute(23, "data", pathFile);
                __builder.AddAttribute(24, "style", "width:100%; height:100%");
                __builder.CloseElement();
            }

        }
        );
    }

    /// <summary>
    /// Renders a centred, full-width row holding VisualisationBoutons, which receives the current
    /// Etat cast to EtatDossier and the shared Dossiers list.
    /// </summary>
    private Microsoft.AspNetCore.Components.RenderFragment RenderMenuActions()
    {
        return new Microsoft.AspNetCore.Components.RenderFragment((__builder) =>
        {
            __builder.OpenComponent<MudBlazor.MudItem>(25);
            __builder.AddComponentParameter(26, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(12));
            __builder.AddComponentParameter(27, "Class", "d-flex");
            __builder.AddComponentParameter(28, "Style", "justify-content: center;");
            __builder.AddAttribute(29, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<VisualisationBoutons>(30);
                __builder2.AddComponentParameter(31, "Etat", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Module.Facture.Modeles.EtatDossier>((Module.Facture.Modeles.EtatDossier)Etat));
                __builder2.AddComponentParameter(32, "Dossiers", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.List<Module.Facture.Modeles.Dossier>>(Dossiers));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();


        }
        );
    }

    /// <summary>
    /// Nothing is rendered in the Controle state. Otherwise the documents block appears only when
    /// DocumentsList has entries, and the history block only when AfficherHistorique is true, so
    /// both, one or neither can appear.
    /// </summary>
    private Microsoft.AspNetCore.Components.RenderFragment RenderMenuDroite()
    {
        return new Microsoft.AspNetCore.Components.RenderFragment((__builder) =>
        {
            if (Etat != (int)EtatDossier.Controle)
            {
                if (DocumentsList.Count > 0)
                {
                    __builder.OpenComponent<MudBlazor.MudItem>(33);
                    __builder.AddComponentParameter(34, "Class", "visualisation-documents-container");
                    __builder.AddAttribute(35, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                    {
                        __builder2.OpenComponent<MudBlazor.MudItem>(36);
                        __builder2.AddComponentParameter(37, "Class", "flex-grow-0 justify-center w-100");


                        __builder2.AddAttribute(38, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                        {
                            __builder3.AddMarkupContent(39, "<hr>");
                        }
                        ));
                        __builder2.CloseComponent();
                        __builder2.AddMarkupContent(40, "\r\n                        ");
                        __builder2.OpenComponent<MudBlazor.MudItem>(41);
                        __builder2.AddComponentParameter(42, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(12));
                        __builder2.AddComponentParameter(43, "Class", "visualisation-documents-titre");
                        __builder2.AddComponentParameter(44, "Style", "justify-content: center;");
                        __builder2.AddAttribute(45, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                        {
                            __builder3.OpenComponent<MudBlazor.MudText>(46);
                            __builder3.AddComponentParameter(47, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(MudBlazor.Typo.h6));
                            __builder3.AddComponentParameter(48, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(MudBlazor.Color.Primary));
                            __builder3.AddComponentParameter(49, "Style", "margin-top: auto; margin-bottom: auto; text-align: center");
                            __builder3.AddAttribute(50, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                            {
                                __builder4.AddContent(51, Module.Facture.Resources.PreparerTitreDocument);
                            }
                            ));
                            __builder3.CloseComponent();
                        }
                        ));
                        __builder2.CloseComponent();
                        __builder2.AddMarkupContent(52, "\r\n                        ");
                        __builder2.OpenComponent<MudBlazor.MudItem>(53);
                        __builder2.AddComponentParameter(54, "Class", "visualisation-documents");
                        __builder2.AddAttribute(55, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                        {
                            __builder3.OpenElement(56, "div");
                            __builder3.OpenComponent<MenuDocuments>(57);
                            __builder3.AddComponentParameter(58, "ListItemFichiers", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.List<Module.Facture.Modeles.Document>>(DocumentsList));
                            // Each render of MenuDocuments overwrites menuDocuments with the live
                            // instance.
                            __builder3.AddComponentReferenceCapture(59, (__value) => {
                                menuDocuments = (MenuDocuments)__value;
                            }
                            );
                            __builder3.CloseComponent();
                            __builder3.CloseElement();
                        }
                        ));
                        __builder2.CloseComponent();

                    }
                    ));
                    __builder.CloseComponent();
                }

                if (AfficherHistorique())
                {
                    __builder.OpenComponent<MudBlazor.MudItem>(60);
                    __builder.AddComponentParameter(61, "Class", "flex-grow-1 d-flex flex-column");
                    __builder.AddAttribute(62, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                    {
                        __builder2.OpenComponent<MudBlazor.MudItem>(63);
                        __builder2.AddComponentParameter(64, "Class", "flex-grow-0 justify-center w-100");
                        __builder2.AddAttribute(65, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                        {
                            __builder3.AddMarkupContent(66, "<hr>");
                        }
                        ));
                        __builder2.CloseComponent();
                        __builder2.AddMarkupContent(67, "\r\n                        ");
                        __builder2.OpenComponent<MudBlazor.MudItem>(68);
                        __builder2.AddComponentParameter(69, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(12));
                        __builder2.AddComponentParameter(70, "Style", "flex: 0; justify-content: center;");
                        __builder2.AddAttribute(71, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                        {
                            __builder3.OpenComponent<MudBlazor.MudText>(72);
                            __builder3.AddComponentParameter(73, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(MudBlazor.Typo.h6));
                            __builder3.AddComponentParameter(74, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(MudBlazor.Color.Primary));
                            __builder3.AddComponentParameter(75, "Style", "margin-top: auto; margin-bottom: auto; text-align: center");
                            __builder3.AddAttribute(76, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                            {
                                // This heading is literal text, not taken from the resources like
                                // the documents title.
                                __builder4.AddMarkupContent(77, "\r\n                                Historique\r\n                            ");
                            }
                            ));
                            __builder3.CloseComponent();
                        }
                        ));
                        __builder2.CloseComponent();
                        __builder2.AddMarkupContent(78, "\r\n                        ");
                        __builder2.OpenComponent<MudBlazor.MudItem>(79);
                        __builder2.AddComponentParameter(80, "Class", "flex-grow-1");
                        __builder2.AddAttribute(81, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                        {

                            __builder3.OpenComponent<VisualisationHistorique>(82);
                            __builder3.AddComponentParameter(83, "VisualisationModel", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Module.Facture.Modeles.Visualisation>(VisualisationModel));
                            __builder3.CloseComponent();
                        }
                        ));
                        __builder2.CloseComponent();

                    }
                    ));
                    __builder.CloseComponent();
                }
            }


        }
        );
    }

    /// <summary>
    /// Controle shows Envoyer, Encours shows Cloturer, and Reception shows Valider followed by
    /// Refuser; any other state shows no button. Each button calls ActionTermine when done and
    /// binds Dossiers two ways.
    /// </summary>
    private Microsoft.AspNetCore.Components.RenderFragment RenderBoutonsPrincipaux()
    {
        return new Microsoft.AspNetCore.Components.RenderFragment((__builder) =>
        {

            if (Etat == (int)Module.Facture.Modeles.EtatDossier.Controle)
            {

                __builder.OpenComponent<Module.Facture.Preparer.Actions.Envoyer>(84);
                __builder.AddComponentParameter(85, "BoutonId", "icon-bouton-visualisation-envoyer");
                __builder.AddComponentParameter(86, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(MudBlazor.Color.Primary));
                __builder.AddComponentParameter(87, "Variant", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Variant>(MudBlazor.Variant.Filled));
                __builder.AddComponentParameter(88, "OnActionTermine", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, ActionTermine));
                __builder.AddComponentParameter(89, "Dossiers", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.List<Module.Facture.Modeles.Dossier>>(Dossiers));
                // When the button raises DossiersChanged, the list it sends replaces this
                // component's Dossiers.
                __builder.AddComponentParameter(90, "DossiersChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Collections.Generic.List<Module.Facture.Modeles.Dossier>>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Dossiers = __value, Dossiers)));
                __builder.CloseComponent();
            }
            else if (Etat == (int)EtatDossier.Encours)
            {
                __builder.OpenComponent<Module.Facture.Composants.Actions.Cloturer>(91);
                __builder.AddComponentParameter(92, "BoutonId", "icon-bouton-visualisation-cloturer");
                __builder.AddComponentParameter(93, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(MudBlazor.Color.Primary));
                __builder.AddComponentParameter(94, "OnActionTermine", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, ActionTermine));
                __builder.AddComponentParameter(95, "Dossiers", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.List<Module.Facture.Modeles.Dossier>>(Dossiers));
                __builder.AddComponentParameter(96, "DossiersChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Collections.Generic.List<Module.Facture.Modeles.Dossier>>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Dossiers = __value, Dossiers)));
                __builder.CloseComponent();
            }
            else if (Etat == (int)EtatDossier.Reception)
            {
                __builder.OpenComponent<Module.Facture.Reception.Actions.Valider>(97);
                // These buttons take their element identifier through Id, unlike Envoyer and
                // Cloturer, which use BoutonId.
                __builder.AddComponentParameter(98, "Id", "icon-bouton-visualisation-valider");
                __builder.AddComponentParameter(99, "OnActionTermine", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, ActionTermine));
                __builder.AddComponentParameter(100, "Dossiers", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.List<Module.Facture.Modeles.Dossier>>(Dossiers));
                __builder.AddComponentParameter(101, "DossiersChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Collections.Generic.List<Module.Facture.Modeles.Dossier>>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Dossiers = __value, Dossiers)));
                __builder.CloseComponent();
                __builder.AddMarkupContent(102, "\r\n                ");
                __builder.OpenComponent<Module.Facture.Reception.Actions.Refuser>(103);
                __builder.AddComponentParameter(104, "Id", "icon-bouton-visualisation-refuser");
                __builder.AddComponentParameter(105, "OnActionTermine", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, ActionTermine));
                __builder.AddComponentParameter(106, "Dossiers", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.List<Module.Facture.Modeles.Dossier>>(Dossiers));
                __builder.AddComponentParameter(107, "DossiersChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Collections.Generic.List<Module.Facture.Modeles.Dossier>>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Dossiers = __value, Dossiers)));
                __builder.CloseComponent();
            }
        }
        );
    }
}
