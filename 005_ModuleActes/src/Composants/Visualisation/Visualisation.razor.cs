/*
 * Drives a Blazor viewer for an act's file (dossier): it loads the file's data and history through
 * the injected API client, builds the list of documents to preview, and renders the side menus and
 * the action buttons that match the file's state. ChargerDossier is the central path: it fills
 * VisualisationModel, Historiques and DocumentsList, picks the first preview, and then refreshes
 * the captured child components. The render fragments for the actions menu, right menu and main
 * buttons are created once in OnInitializedAsync. Their lambdas read the component's state each
 * time they render, so they show current values. In the "elements received" mode, data is read
 * from the parent file and the response documents replace the main document and annexes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Module.Actes.ClientApi;
using Module.Actes.Composants.Actions;
using Module.Actes.Historique.Actions;
using Module.Actes.Modeles;
using Module.Actes.Nomenclature.Modeles;
using Module.Actes.Preparer;
using Module.Actes.Signer.Actions;
using MudBlazor;
using MudBlazor.Services;
using Partage.Composants.Dialog;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Partage.Helpers.Services;
using Humanizer;
using System.Diagnostics.CodeAnalysis;
using Fichier = Module.Actes.Modeles.Fichier;

namespace Module.Actes.Composants.Visualisation
{
    /// <summary>
    /// Viewer for act files, built on the shared generic viewer. It supplies this module's loading
    /// logic, preview components and state-dependent buttons.
    /// </summary>
    public class Visualisation : Partage.Composants.Visualisation<Modeles.Dossier>
    {
        /// <summary>
        /// Reference to the rendered document list, captured in RenderMenuDroite. It stays null
        /// until that fragment has rendered, so every call on it uses the null-conditional
        /// operator.
        /// </summary>
        private VisualisationListeDocuments? menuDocuments;
        /// <summary>
        /// Reference to the rendered history panel, captured in RenderMenuDroite. ChargerDossier
        /// feeds it Historiques in its finally block.
        /// </summary>
        private VisualisationHistorique? visualisationHistorique;
        /// <summary>
        /// In received-elements mode, this holds the identifier that was actually requested, while
        /// IdentifiantDossier is switched to the parent. AccepterReponse and RefuserReponse receive
        /// it as IdentifiantDossierBase.
        /// </summary>
        private int IdentifiantDossierBase;

        [Parameter]
        public List<Classification> CategoriesMatieres { get; set; }

        [Parameter]
        public EventCallback<List<Classification>> CategoriesMatieresChanged { get; set; }

        /// <summary>
        /// Set to the first document in ChargerDossier. That is the main act, or the return
        /// document when in received-elements mode.
        /// </summary>
        public Fichier? DocumentPrincipal { get; set; }

        [Parameter]
        public List<Classification> MatieresEnfants { get; set; }

        [Parameter]
        public EventCallback<List<Classification>> MatieresEnfantsChanged { get; set; }

        [Parameter]
        public List<Classification>? Natures { get; set; }

        [Parameter]
        public EventCallback<List<Classification>> NaturesChanged { get; set; }

        /// <summary>
        /// When true, the viewer works on a response received for an act. Loading then goes through
        /// the parent file, and the response documents, history title and accept/refuse buttons
        /// change to suit.
        /// </summary>
        [Parameter]
        public bool EstMenuElementsRecus { get; set; } = false;

        /// <summary>
        /// Filled by the reference capture in RenderBoutonsPrincipaux. It is only set when the
        /// stamp button has actually been rendered.
        /// </summary>
        public Tamponner ComposantTamponner { get; set; }

        /// <summary>
        /// Loads a file and resets the viewer around it; identifiantDossierParent defaults to -1,
        /// which means no parent. Every early return still goes through the finally block, so the
        /// loading flag is cleared, the history panel is refreshed and a render is requested.
        /// </summary>
        public async Task ChargerDossier(int identifiantDossier, int identifiantDossierParent = -1)
        {
            try
            {
                IdentifiantDossier = identifiantDossier;

                // Negative identifiers stop here before any API call, and the previous model,
                // history and documents are left as they were.
                if (identifiantDossier < 0)
                {
                    Chargement = false;

                    return;
                }

                Chargement = true;

                // In normal mode the requested file itself is fetched. In received-elements mode
                // the parent is fetched instead, and a missing parent (below zero) aborts the
                // load.
                if (!EstMenuElementsRecus)
                {
                    VisualisationModel = await ClientVisualisation.ChargerDossier(identifiantDossier, false);

                    Historiques = await ClientVisualisation.ChargerHistorique(identifiantDossier);
                }
                else
                {
                    if (identifiantDossierParent < 0)
                    {
                        Chargement = false;

                        return;
                    }

                    // Example: a received element 42 with parent 17 sets IdentifiantDossierBase to
                    // 42 and IdentifiantDossier to 17, and the API is then queried for 17.
                    IdentifiantDossierBase = identifiantDossier;
                    IdentifiantDossier = identifiantDossierParent;

                    VisualisationModel = await ClientVisualisation.ChargerDossier(identifiantDossierParent, false);

                    Historiques = await ClientVisualisation.ChargerHistorique(identifiantDossierParent);
                }

                // The state id of each history step is normalised from its text. Steps labelled
                // "Visé" or "Signé" get the Vise or Signe id. A deliberated step whose text and
                // comment mark an acknowledged, stamped act is turned into Tamponne. The last
                // entry's IdEtat is later passed as the file state to Informations.
                foreach (Modeles.Historique h in Historiques)
                {
                    if (h.Etat == "Visé")
                    {
                        h.IdEtat = (int)Etats.EtatDossier.Vise;
                    }

                    if (h.Etat == "Signé")
                    {
                        h.IdEtat = (int)Etats.EtatDossier.Signe;
                    }

                    if (h.IdEtat == (int)Etats.EtatDossier.Delibere && h.Etat == "Accusé de réception reçu" && h.Commentaire == "Acte tamponné")
                    {
                        h.IdEtat = (int)Etats.EtatDossier.Tamponne;
                    }
                }

                // The document list is refreshed before the null check on the model, so it is
                // updated even when the file could not be loaded.
                menuDocuments?.Actualiser();

                if (VisualisationModel is null)
                {
                    return;
                }

                // The list is rebuilt from scratch on each load, so documents of a previous file
                // never remain.
                DocumentsList.Clear();

                Fichier? document = VisualisationModel.Document;
                List<Fichier> annexes = VisualisationModel.Annexes;

                // Pour les documents de réponse, on a besoin de récupérer le suivi correspondant pour afficher
                // Le document de retour et les annexes selon le dossier sélectionné
                if (EstMenuElementsRecus)
                {
                    document = VisualisationModel.Suivi.DocumentRetour;
                    annexes = VisualisationModel.Suivi.DocumentsReponse;
                }

                // The chosen main document always goes first in DocumentsList, followed by its
                // annexes in the order the API returned them.
                DocumentPrincipal = document;

                DocumentsList.Add(document);
                DocumentsList.AddRange(annexes);

                // With no main document, the method stops before numbering, selection and preview.
                if (document is null)
                {
                    return;
                }

                // Positions are written into each file's Index. Example: a main document with two
                // annexes gets indexes 0, 1 and 2.
                int index = 0;

                foreach (Fichier d in DocumentsList)
                {
                    d.Index = index;
                    index++;
                }

                // The current file is looked up with the identifier originally requested, not the
                // parent used for loading. If no file matches, FirstOrDefault yields null.
                if (Dossiers is not null && Dossiers.Any())
                {
                    DossierCourant = Dossiers.FirstOrDefault(ds => ds.Identifiant == identifiantDossier);
                }

                // The preview area starts on the main document. SetComposant later swaps it when
                // the user picks another document or menu.
                Composant = ComposantApercu(document);

                // When hosted in the dialog, the dialog is told which file is current and that
                // file is flagged as selected.
                if (DialogVisualisation is not null)
                {
                    DialogVisualisation.DossierCourant = DossierCourant;
                    DialogVisualisation.DossierCourant.Selectionne = true;
                }

                // A render is requested before the mobile callback, so the parent sees the new
                // content when it reacts.
                StateHasChanged();

                // On mobile or tablet layouts the host is also notified through OnStateHasChanged.
                if (Ui.EstMobileOuTablette())
                {
                    await OnStateHasChanged.InvokeAsync();
                }
            }
            finally
            {
                Chargement = false;

                // The history panel only gets its data here, after the normalisation loop has run.
                visualisationHistorique?.Actualiser(Historiques);

                StateHasChanged();
            }

        }

        /// <summary>
        /// Resetting only asks the document list to refresh itself; the loaded model, history and
        /// documents are kept.
        /// </summary>
        public override void Reset()
        {
            menuDocuments?.Actualiser();
        }

        /// <summary>
        /// Reloads the current file, passing its parent so that received-elements mode can resolve
        /// the parent file.
        /// </summary>
        protected override Task OnChargerDossier()
        {
            return ChargerDossier(DossierCourant.Identifiant, DossierCourant.IdentifiantParent);
        }

        /// <summary>
        /// The three fragments are assigned before any await, so the host can render menus and
        /// buttons while the first load is still running.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            ComposantMenuActions = RenderMenuActions();
            ComposantMenuDroite = RenderMenuDroite();
            ComposantBoutonsPrincipaux = RenderBoutonsPrincipaux();

            // Automatic loading on startup happens only for a positive identifier in the Prepare
            // state. In other cases loading waits for ChargerDossier or OnChargerDossier to be
            // called.
            if (IdentifiantDossier > 0 && Etat == (int)Etats.EtatDossier.Prepare)
            {
                await ChargerDossier(IdentifiantDossier);
            }

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Default completion handler for the action buttons; it asks to move on to the next file.
        /// </summary>
        private Task ActionTermine()
        {
            return ActionTermine(true);
        }

        /// <summary>
        /// Runs after an action finishes. It clears the selection flag on every file in Dossiers,
        /// then either moves to the next file or closes the dialog. Without a dialog it does
        /// nothing, selection included.
        /// </summary>
        private async Task ActionTermine(bool naviguerVersDossierSuivant)
        {
            if (DialogVisualisation is null)
            {
                return;
            }

            Dossiers.ForEach(d => d.Selectionne = false);

            // When navigation is requested and the dialog's Suivant reports success, the dialog
            // stays open on the next file. A false result, or a call with
            // naviguerVersDossierSuivant false, closes it.
            if (naviguerVersDossierSuivant && await DialogVisualisation.Suivant())
            {
                return;
            }

            DialogVisualisation.Close();
        }

        /// <summary>
        /// Asks the API for a PDF summary of the current file. A null result is reported as an
        /// error snackbar. Otherwise the bytes are passed to the page's telechargerFichier
        /// JavaScript function with a file name built from the file's label, a generic binary MIME
        /// type and "_blank" as target.
        /// </summary>
        private async Task GenererResumePDF()
        {
            byte[]? bytes = await ClientVisualisation.GenererResumePDF(DossierCourant.Identifiant);

            if (bytes is null)
            {
                Snackbar.Add("Impossible de générer le rapport de signature du document.", Severity.Error);

                return;
            }

            await JsRuntime.InvokeVoidAsync("telechargerFichier", $"Résumé de l'acte - {DossierCourant.Libelle}.pdf", "application/octet-stream", bytes, "_blank");
        }

        /// <summary>
        /// Replaces the fragment shown in the main area. The menus use it to switch between
        /// preview, follow-up and information views.
        /// </summary>
        private void SetComposant(RenderFragment comp)
        {
            Composant = comp;
        }

        /// <summary>
        /// Callback for the follow-up view. A null result is ignored, so the current model is kept.
        /// Otherwise the model is replaced and the component re-rendered.
        /// </summary>
        private void ActualiserDocumentActes(DocumentActes? actes)
        {
            if (actes is null)
            {
                return;
            }

            VisualisationModel = actes;

            StateHasChanged();
        }

        /// <summary>
        /// The base layout is rendered first, then the style block. These classes size the document
        /// list (at most 35% of the height) and limit the action areas to 16vh with their own
        /// scrolling.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            base.BuildRenderTree(__builder);
            __builder.AddMarkupContent(0, "<style>\r\n    .visualisation-grid {\r\n        height: 100%;\r\n    }\r\n\r\n    .visualisation-documents-container {\r\n        flex: 0 1 auto;\r\n        display: flex;\r\n        flex-direction: column;\r\n        height: auto;\r\n        max-height: 35%;\r\n    }\r\n\r\n    .visualisation-documents {\r\n        flex: 1 1 auto;\r\n        overflow-x: hidden;\r\n        overflow-y: auto;\r\n    }\r\n\r\n    .visualisation-partie-droite {\r\n        padding-right: 5px;\r\n    }\r\n\r\n    .visualisation-actions-container {\r\n        margin-top: auto;\r\n        margin-bottom: auto;\r\n    }\r\n\r\n    .visualisation-actions {\r\n        overflow-y: hidden;\r\n        overflow-x: hidden;\r\n        max-height: 16vh !important;\r\n    }\r\n\r\n    .visualisation-actions-liste {\r\n        overflow-y: auto;\r\n        overflow-x: hidden;\r\n        max-height: 16vh !important;\r\n    }\r\n\r\n    .visualisation-circuits-container {\r\n        overflow-x: hidden;\r\n        flex: 1 1 auto;\r\n    }\r\n\r\n    .visualisation-circuits {\r\n        flex: 1 1 auto;\r\n        overflow-x: hidden;\r\n    }\r\n\r\n    .boutons-principaux {\r\n        margin-top: auto;\r\n        margin-bottom: auto;\r\n    }\r\n\r\n</style>");
        }

        /// <summary>
        /// Builds the information view. Lists are passed together with Changed callbacks, so edits
        /// in the child are written back to this component.
        /// </summary>
        private RenderFragment ComposantInformations()
        {
            return __builder =>
            {
                __builder.OpenComponent<Informations>(0);
                __builder.AddComponentParameter(1, "EstMenuElementsRecus", EstMenuElementsRecus);
                __builder.AddComponentParameter(2, "EtapeHistoriques", Historiques);
                // The file state shown is the IdEtat of the last history entry, after
                // normalisation. With no history it falls back to default, which is 0.
                __builder.AddComponentParameter(3, "EtatDossier", Historiques.Count > 0 ? Historiques[^1].IdEtat : default);
                __builder.AddComponentParameter(4, "DossierCourant", DossierCourant);
                __builder.AddComponentParameter(5, "Document", VisualisationModel);
                __builder.AddComponentParameter(6, "DocumentsList", DocumentsList);
                __builder.AddComponentParameter(7, "Dossiers", Dossiers);
                __builder.AddComponentParameter(8, "DossiersChanged", EventCallback.Factory.Create<List<Modeles.Dossier>>(this, valeur => Dossiers = valeur));
                __builder.AddComponentParameter(9, "MatieresEnfants", MatieresEnfants);
                __builder.AddComponentParameter(10, "MatieresEnfantsChanged", EventCallback.Factory.Create<List<Classification>>(this, valeur => MatieresEnfants = valeur));
                __builder.AddComponentParameter(11, "Natures", Natures);
                __builder.AddComponentParameter(12, "NaturesChanged", EventCallback.Factory.Create<List<Classification>>(this, valeur => Natures = valeur));
                __builder.CloseComponent();
            };
        }

        /// <summary>
        /// Builds the follow-up view. The child can push a reloaded model either through
        /// ActualiserDocumentActes, which ignores null and re-renders, or through DocumentChanged,
        /// which assigns directly.
        /// </summary>
        private RenderFragment ComposantSuivi()
        {
            return __builder =>
            {
                __builder.OpenComponent<Suivi>(0);
                __builder.AddComponentParameter(1, "DossierCourant", DossierCourant);
                __builder.AddComponentParameter(2, "EstMenuElementsRecus", EstMenuElementsRecus);
                __builder.AddComponentParameter(3, "ActualiserDocumentActes", EventCallback.Factory.Create<DocumentActes>(this, actes => ActualiserDocumentActes(actes)));
                __builder.AddComponentParameter(4, "Document", VisualisationModel);
                __builder.AddComponentParameter(5, "DocumentChanged", EventCallback.Factory.Create<DocumentActes>(this, valeur => VisualisationModel = valeur));
                __builder.AddComponentParameter(6, "Dossiers", Dossiers);
                __builder.AddComponentParameter(7, "DossiersChanged", EventCallback.Factory.Create<List<Modeles.Dossier>>(this, valeur => Dossiers = valeur));
                __builder.CloseComponent();
            };
        }

        /// <summary>
        /// Builds the creation view in non-table mode. It shares this component's matters, natures
        /// and file list, and the list is two-way bound.
        /// </summary>
        private RenderFragment ComposantCreer()
        {
            return __builder =>
            {
                __builder.OpenComponent<Creer>(0);
                __builder.AddComponentParameter(1, "ModeTableau", false);
                __builder.AddComponentParameter(2, "MatieresEnfants", MatieresEnfants);
                __builder.AddComponentParameter(3, "Natures", Natures);
                __builder.AddComponentParameter(4, "Dossiers", Dossiers);
                __builder.AddComponentParameter(5, "DossiersChanged", EventCallback.Factory.Create<List<Modeles.Dossier>>(this, valeur => Dossiers = valeur));
                __builder.CloseComponent();
            };
        }

        /// <summary>
        /// Builds the preview for one file. The preview is told whether it sits inside the dialog
        /// and which file identifier to use. In received-elements mode that identifier is the
        /// parent's.
        /// </summary>
        private RenderFragment ComposantApercu(Fichier fichier)
        {
            return __builder =>
            {
                __builder.OpenComponent<Apercu>(0);
                __builder.AddComponentParameter(1, "IsDialogVisualisation", DialogVisualisation is not null);
                __builder.AddComponentParameter(2, "Fichier", fichier);
                __builder.AddComponentParameter(3, "IdentifiantDossier", IdentifiantDossier);
                __builder.AddComponentParameter(4, "EstMenuElementsRecus", EstMenuElementsRecus);
                __builder.CloseComponent();
            };
        }

        [Inject]
        IJSRuntime JsRuntime { get; set; }

        [Inject]
        private ISnackbar Snackbar { get; set; }

        [Inject]
        private IDialogService DialogService { get; set; }

        [Inject]
        private BrowserService BrowserService { get; set; }

        [Inject]
        private IBrowserViewportService ResizeListener { get; set; }

        [Inject]
        private Microsoft.Extensions.Configuration.IConfiguration Configuration { get; set; }

        [Inject]
        private HttpClient HttpClient { get; set; }

        [Inject]
        private ClientApi.Visualisation ClientVisualisation { get; set; }

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        private BrowserDimension dimensions = new BrowserDimension();

        private double zoom = 1d;

        /// <summary>
        /// Main document first, then annexes. Rebuilt by ChargerDossier and shared by reference
        /// with the document list and the information view.
        /// </summary>
        public List<Fichier> DocumentsList { get; set; } = new();

        /// <summary>
        /// History of the loaded file (or of the parent in received-elements mode), with state ids
        /// normalised by ChargerDossier.
        /// </summary>
        public List<Modeles.Historique> Historiques { get; set; } = new();

        /// <summary>
        /// Starts as an empty instance rather than null, so fragments rendered before the first
        /// load still get an object.
        /// </summary>
        public DocumentActes VisualisationModel { get; set; } = new();

        /// <summary>
        /// Actions menu. The dialog is published as a cascading value with IsFixed set, so Blazor
        /// sends it to descendants once and does not notify them of later changes. The menu's
        /// callbacks switch the main area between follow-up and information views, or start the PDF
        /// summary.
        /// </summary>
        private RenderFragment RenderMenuActions()
        {
            return __builder =>
            {
                __builder.OpenComponent<CascadingValue<Partage.Composants.Dialog.DialogVisualisation<Modeles.Dossier>>>(0);
                __builder.AddComponentParameter(1, "Value", DialogVisualisation);
                __builder.AddComponentParameter(2, "IsFixed", true);
                __builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<MenuActions>(4);
                    // Etat is stored as an int and cast to the module's enum for the menu.
                    __builder2.AddComponentParameter(5, "Etat", (Modeles.EtatDossier)Etat);
                    __builder2.AddComponentParameter(6, "Dossiers", Dossiers);
                    __builder2.AddComponentParameter(7, "EstMenuElementsRecus", EstMenuElementsRecus);
                    __builder2.AddComponentParameter(8, "VisualisationModel", VisualisationModel);
                    __builder2.AddComponentParameter(9, "DialogVisualisation", DialogVisualisation);
                    __builder2.AddComponentParameter(10, "OnActionTermine", EventCallback.Factory.Create(this, (Func<Task>)ActionTermine));
                    __builder2.AddComponentParameter(11, "OnClickSuivi", EventCallback.Factory.Create(this, () => SetComposant(ComposantSuivi())));
                    __builder2.AddComponentParameter(12, "OnClickInformations", EventCallback.Factory.Create(this, () => SetComposant(ComposantInformations())));
                    __builder2.AddComponentParameter(13, "OnClickResumePDF", EventCallback.Factory.Create(this, (Func<Task>)GenererResumePDF));
                    __builder2.CloseComponent();
                }));
                __builder.CloseComponent();
            };
        }

        /// <summary>
        /// Right-hand column with two sections: the file's documents, whose click opens a preview,
        /// and the history. Both child components are captured by reference so ChargerDossier can
        /// refresh them directly. Sequence numbers stay fixed per source position so the renderer
        /// can match elements between renders.
        /// </summary>
        private RenderFragment RenderMenuDroite()
        {
            return __builder =>
            {
                __builder.OpenComponent<MudItem>(0);
                __builder.AddComponentParameter(1, "Class", "flex-grow-1 d-flex flex-column visualisation-documents-container");
                __builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<MudItem>(3);
                    __builder2.AddComponentParameter(4, "Class", "flex-grow-0 w-100");
                    __builder2.AddComponentParameter(5, "ChildContent", (RenderFragment)(__builder3 => __builder3.AddMarkupContent(6, "<hr>")));
                    __builder2.CloseComponent();

                    __builder2.OpenComponent<MudItem>(7);
                    __builder2.AddComponentParameter(8, "xs", 12);
                    __builder2.AddComponentParameter(9, "Class", "flex-grow-0 d-flex");
                    __builder2.AddComponentParameter(10, "Style", "justify-content: center; flex:0");
                    __builder2.AddComponentParameter(11, "ChildContent", (RenderFragment)(__builder3 =>
                    {
                        __builder3.OpenComponent<MudText>(12);
                        __builder3.AddComponentParameter(13, "Typo", Typo.h6);
                        __builder3.AddComponentParameter(14, "Color", Color.Primary);
                        __builder3.AddComponentParameter(15, "Style", "margin-top: auto; margin-bottom: auto; text-align: center;");
                        __builder3.AddComponentParameter(16, "ChildContent", (RenderFragment)(__builder4 => __builder4.AddContent(17, Resources.PreparerTitreDocument)));
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();

                    __builder2.OpenComponent<MudItem>(18);
                    __builder2.AddComponentParameter(19, "Class", "visualisation-documents");
                    __builder2.AddComponentParameter(20, "ChildContent", (RenderFragment)(__builder3 =>
                    {
                        __builder3.OpenElement(21, "div");
                        __builder3.OpenComponent<VisualisationListeDocuments>(22);
                        __builder3.AddComponentParameter(23, "DocumentsList", DocumentsList);
                        __builder3.AddComponentParameter(24, "EstMenuElementsRecus", EstMenuElementsRecus);
                        __builder3.AddComponentParameter(25, "IdentifiantDossier", IdentifiantDossier);
                        __builder3.AddComponentParameter(26, "OnClickDocument", EventCallback.Factory.Create<Fichier>(this, fichier => SetComposant(ComposantApercu(fichier))));
                        __builder3.AddComponentParameter(27, "OnActionTermine", EventCallback.Factory.Create(this, (Func<Task>)ActionTermine));
                        __builder3.AddComponentReferenceCapture(28, reference => menuDocuments = (VisualisationListeDocuments)reference);
                        __builder3.CloseComponent();
                        __builder3.CloseElement();
                    }));
                    __builder2.CloseComponent();
                }));
                __builder.CloseComponent();

                __builder.OpenComponent<MudItem>(29);
                __builder.AddComponentParameter(30, "Class", "flex-grow-1 d-flex flex-column visualisation-circuits-container");
                __builder.AddComponentParameter(31, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<MudItem>(32);
                    __builder2.AddComponentParameter(33, "Class", "flex-grow-0 w-100");
                    __builder2.AddComponentParameter(34, "ChildContent", (RenderFragment)(__builder3 => __builder3.AddMarkupContent(35, "<hr>")));
                    __builder2.CloseComponent();

                    __builder2.OpenComponent<MudItem>(36);
                    __builder2.AddComponentParameter(37, "xs", 12);
                    __builder2.AddComponentParameter(38, "Class", "flex-grow-0 d-flex");
                    __builder2.AddComponentParameter(39, "Style", "justify-content: center; flex:0");
                    __builder2.AddComponentParameter(40, "ChildContent", (RenderFragment)(__builder3 =>
                    {
                        // The history header text depends on the mode. In received-elements mode
                        // it names the history of the original act.
                        if (!EstMenuElementsRecus)
                        {
                            __builder3.OpenComponent<MudText>(41);
                            __builder3.AddComponentParameter(42, "Typo", Typo.h6);
                            __builder3.AddComponentParameter(43, "Color", Color.Primary);
                            __builder3.AddComponentParameter(44, "Style", "margin-top: auto; margin-bottom: auto; text-align: center;");
                            __builder3.AddComponentParameter(45, "ChildContent", (RenderFragment)(__builder4 => __builder4.AddContent(46, Resources.Historique)));
                            __builder3.CloseComponent();
                        }
                        else
                        {
                            __builder3.OpenComponent<MudText>(47);
                            __builder3.AddComponentParameter(48, "Typo", Typo.h6);
                            __builder3.AddComponentParameter(49, "Color", Color.Primary);
                            __builder3.AddComponentParameter(50, "Style", "margin-top: auto; margin-bottom: auto; text-align: center;");
                            __builder3.AddComponentParameter(51, "ChildContent", (RenderFragment)(__builder4 => __builder4.AddContent(52, Resources.HistoriqueActeOrigine)));
                            __builder3.CloseComponent();
                        }
                    }));
                    __builder2.CloseComponent();

                    __builder2.OpenComponent<MudItem>(53);
                    __builder2.AddComponentParameter(54, "Class", "visualisation-circuits");
                    __builder2.AddComponentParameter(55, "ChildContent", (RenderFragment)(__builder3 =>
                    {
                        __builder3.OpenComponent<VisualisationHistorique>(56);
                        __builder3.AddComponentReferenceCapture(57, reference => visualisationHistorique = (VisualisationHistorique)reference);
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();
                }));
                __builder.CloseComponent();
            };
        }

        /// <summary>
        /// Main buttons chosen from Etat. "To sign" shows sign and refuse, "to review" shows review
        /// and refuse. "Transmitted" or "elements received" shows either the stamp button or the
        /// response buttons, depending on the mode. Any other state renders no button.
        /// </summary>
        private RenderFragment RenderBoutonsPrincipaux()
        {
            return __builder =>
            {
                if (Etat == (int)Etats.EtatDossier.ASigner)
                {
                    __builder.OpenComponent<Signer.Actions.Signer>(0);
                    __builder.AddComponentParameter(1, "BoutonId", "icon-bouton-visualisation-signer");
                    __builder.AddComponentParameter(2, "OnActionTermine", EventCallback.Factory.Create(this, (Func<Task>)ActionTermine));
                    __builder.AddComponentParameter(3, "OnSupprimerDossier", EventCallback.Factory.Create<Modeles.Dossier>(this, OnSupprimerDossier));
                    __builder.AddComponentParameter(4, "Dossiers", Dossiers);
                    __builder.AddComponentParameter(5, "DossiersChanged", EventCallback.Factory.Create<List<Modeles.Dossier>>(this, valeur => Dossiers = valeur));
                    __builder.CloseComponent();

                    __builder.OpenComponent<Refuser>(6);
                    __builder.AddComponentParameter(7, "BoutonId", "icon-bouton-visualisation-refuser");
                    __builder.AddComponentParameter(8, "OnActionTermine", EventCallback.Factory.Create(this, (Func<Task>)ActionTermine));
                    __builder.AddComponentParameter(9, "OnSupprimerDossier", EventCallback.Factory.Create<Modeles.Dossier>(this, OnSupprimerDossier));
                    __builder.AddComponentParameter(10, "Dossiers", Dossiers);
                    __builder.AddComponentParameter(11, "DossiersChanged", EventCallback.Factory.Create<List<Modeles.Dossier>>(this, valeur => Dossiers = valeur));
                    __builder.CloseComponent();
                }

                if (Etat == (int)Etats.EtatDossier.AViser)
                {
                    __builder.OpenComponent<Viser.Actions.Viser>(12);
                    __builder.AddComponentParameter(13, "BoutonId", "icon-bouton-visualisation-viser");
                    __builder.AddComponentParameter(14, "OnActionTermine", EventCallback.Factory.Create(this, (Func<Task>)ActionTermine));
                    __builder.AddComponentParameter(15, "OnSupprimerDossier", EventCallback.Factory.Create<Modeles.Dossier>(this, OnSupprimerDossier));
                    __builder.AddComponentParameter(16, "Dossiers", Dossiers);
                    __builder.AddComponentParameter(17, "DossiersChanged", EventCallback.Factory.Create<List<Modeles.Dossier>>(this, valeur => Dossiers = valeur));
                    __builder.CloseComponent();

                    __builder.OpenComponent<Refuser>(18);
                    __builder.AddComponentParameter(19, "BoutonId", "icon-bouton-visualisation-refuser");
                    __builder.AddComponentParameter(20, "OnActionTermine", EventCallback.Factory.Create(this, (Func<Task>)ActionTermine));
                    __builder.AddComponentParameter(21, "OnSupprimerDossier", EventCallback.Factory.Create<Modeles.Dossier>(this, OnSupprimerDossier));
                    __builder.AddComponentParameter(22, "Dossiers", Dossiers);
                    __builder.AddComponentParameter(23, "DossiersChanged", EventCallback.Factory.Create<List<Modeles.Dossier>>(this, valeur => Dossiers = valeur));
                    __builder.CloseComponent();
                }

                // Both branches are wrapped in MudHidden with SmAndDown, so these buttons are not
                // shown on small screens.
                if (Etat == (int)Etats.EtatDossier.Transmis || Etat == (int)Etats.EtatDossier.ElementsRecus)
                {
                    if (!EstMenuElementsRecus)
                    {
                        __builder.OpenComponent<MudHidden>(24);
                        __builder.AddComponentParameter(25, "Breakpoint", Breakpoint.SmAndDown);
                        __builder.AddComponentParameter(26, "ChildContent", (RenderFragment)(__builder2 =>
                        {
                            __builder2.OpenComponent<Tamponner>(27);
                            __builder2.AddComponentParameter(28, "BoutonId", "icon-bouton-visualisation-tamponner");
                            // After stamping, ActionTermine is called with false, so the dialog
                            // closes instead of moving on to the next file.
                            __builder2.AddComponentParameter(29, "OnActionTermine", EventCallback.Factory.Create(this, () => ActionTermine(false)));
                            __builder2.AddComponentParameter(30, "OnSupprimerDossier", EventCallback.Factory.Create<Modeles.Dossier>(this, OnSupprimerDossier));
                            __builder2.AddComponentParameter(31, "Dossiers", Dossiers);
                            __builder2.AddComponentParameter(32, "DossiersChanged", EventCallback.Factory.Create<List<Modeles.Dossier>>(this, valeur => Dossiers = valeur));
                            __builder2.AddComponentReferenceCapture(33, reference => ComposantTamponner = (Tamponner)reference);
                            __builder2.CloseComponent();
                        }));
                        __builder.CloseComponent();
                    }
                    else
                    {
                        __builder.OpenComponent<MudHidden>(34);
                        __builder.AddComponentParameter(35, "Breakpoint", Breakpoint.SmAndDown);
                        __builder.AddComponentParameter(36, "ChildContent", (RenderFragment)(__builder2 =>
                        {
                            // Accepting a response needs a loaded follow-up that is not flagged
                            // EstDTA. Refusing also requires it not to be flagged EstCS, so such
                            // responses can only be accepted.
                            if (VisualisationModel != null && VisualisationModel.Suivi != null && !VisualisationModel.Suivi.EstDTA)
                            {
                                __builder2.OpenComponent<AccepterReponse>(37);
                                // The received element's own identifier is passed here, not the
                                // parent identifier held in IdentifiantDossier.
                                __builder2.AddComponentParameter(38, "IdentifiantDossierBase", IdentifiantDossierBase);
                                __builder2.AddComponentParameter(39, "BoutonId", "icon-bouton-visualisation-accepter-reponse");
                                __builder2.AddComponentParameter(40, "OnActionTermine", EventCallback.Factory.Create(this, (Func<Task>)ActionTermine));
                                __builder2.AddComponentParameter(41, "OnSupprimerDossier", EventCallback.Factory.Create<Modeles.Dossier>(this, OnSupprimerDossier));
                                __builder2.AddComponentParameter(42, "Document", VisualisationModel);
                                __builder2.AddComponentParameter(43, "DocumentChanged", EventCallback.Factory.Create<DocumentActes>(this, valeur => VisualisationModel = valeur));
                                __builder2.AddComponentParameter(44, "Dossiers", Dossiers);
                                __builder2.AddComponentParameter(45, "DossiersChanged", EventCallback.Factory.Create<List<Modeles.Dossier>>(this, valeur => Dossiers = valeur));
                                __builder2.CloseComponent();

                                if (!VisualisationModel.Suivi.EstCS)
                                {
                                    __builder2.OpenComponent<RefuserReponse>(46);
                                    __builder2.AddComponentParameter(47, "IdentifiantDossierBase", IdentifiantDossierBase);
                                    __builder2.AddComponentParameter(48, "BoutonId", "icon-bouton-visualisation-refuser-reponse");
                                    __builder2.AddComponentParameter(49, "OnActionTermine", EventCallback.Factory.Create(this, (Func<Task>)ActionTermine));
                                    __builder2.AddComponentParameter(50, "OnSupprimerDossier", EventCallback.Factory.Create<Modeles.Dossier>(this, OnSupprimerDossier));
                                    __builder2.AddComponentParameter(51, "Document", VisualisationModel);
                                    __builder2.AddComponentParameter(52, "DocumentChanged", EventCallback.Factory.Create<DocumentActes>(this, valeur => VisualisationModel = valeur));
                                    __builder2.AddComponentParameter(53, "Dossiers", Dossiers);
                                    __builder2.AddComponentParameter(54, "DossiersChanged", EventCallback.Factory.Create<List<Modeles.Dossier>>(this, valeur => Dossiers = valeur));
                                    __builder2.CloseComponent();
                                }
                            }
                        }));
                        __builder.CloseComponent();
                    }
                }
            };
        }
    }
}
