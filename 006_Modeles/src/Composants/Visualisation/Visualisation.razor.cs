/*
 * Shows a selected dossier's preview, document list, acknowledgement status and state-dependent
 * actions, on top of the shared generic Visualisation base for Dossier. When the base asks for a
 * load (OnChargerDossier), the component fetches the document through ClientDossier and its HTML
 * preview through ClientVisualisation, then stores a preview fragment in Composant. At
 * initialization it builds three render fragments (actions menu, right-hand menu, main buttons)
 * and hands them to base properties; because they are lambdas over this, they read Etat, Dossiers
 * and Document each time they render rather than when built. Child components call back into it:
 * document clicks swap Composant, list edits replace Dossiers, and finished actions run
 * ActionTermine, which advances or closes the dialog. BuildRenderTree appends a style block whose
 * flex sizing depends on whether an acknowledgement is shown.
 */
namespace Module.Helios.Composants.Visualisation
{
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using MudBlazor;
    using MudBlazor.Services;
    using Module.Helios.Modeles;
    using Module.Helios.Preparer.Actions;
    using Module.Helios.Viser.Actions;
    using Module.Helios.Signer.Actions;
    using Partage.Composants.Dialog;
    using Partage.Helpers.Services;
    using System.Net.Http;
    using Microsoft.Extensions.Configuration;
    using Module.Helios.Composants.Actions;
    using Partage.Composants.Helpers;

    /// <summary>
    /// Représente la boite de visualisation des informations et les actions possibles sur un dossier sélectionné.
    /// </summary>
    public class Visualisation : Partage.Composants.Visualisation<Dossier>
    {
        #region Parametres du composant

        /// <summary>
        /// Obtient l'object BrowserService correspondant à la session utilisateur en cours.
        /// </summary>
        [Inject] BrowserService BrowserService { get; set; } = null!;

        [Inject] IBrowserViewportService ResizeListener { get; set; } = null!;

        [Inject] IConfiguration Configuration { get; set; } = null!;

        [Inject] HttpClient HttpClient { get; set; } = null!;

        /// <summary>
        /// API client for the dossier itself; the two loading paths call different methods on it
        /// (ChargerDossier for the preparation path, ObtenirDossier otherwise).
        /// </summary>
        [Inject] ClientApi.Dossier ClientDossier { get; set; } = null!;

        /// <summary>
        /// API client supplying the HTML preview for a dossier identifier and the domain list
        /// loaded once at initialization.
        /// </summary>
        [Inject] ClientApi.Visualisation ClientVisualisation { get; set; } = null!;

        [Inject] ClientApi.Preparer PreparerClient { get; set; } = null!;

        [Inject] ResourcesHelper ResourcesHelper { get; set; } = null!;
        #endregion

        #region Champs privés
        /// <summary>
        /// Variable récupérant le composant du menu droit.
        /// </summary>
        private MenuDocuments? menuDocuments;

        /// <summary>
        /// Variable récupérant le composant du menu d'actions mobile.
        /// </summary>
        private MenuActions menuActions = new MenuActions();
        #endregion Champs privés

        #region Propriétés

        /// <summary>
        /// Document returned by the last load call. It is set to null when the API returns none,
        /// and every fragment then renders with a null Document; AfficherAcquittement compares
        /// through Document?. so the acknowledgement section is simply hidden in that case.
        /// </summary>
        public DocumentHelios? Document { get; set; }

        /// <summary>
        /// Filled once by ObtenirDomaines during initialization and passed unchanged to the
        /// Informations panel.
        /// </summary>
        private List<Domaine> Domaines { get; set; } = [];

        /// <summary>
        /// Variable d'instance contenant la pièce jointe du document de l'aperçu rendu
        /// </summary>
        private PieceJointe? DocPj { get; set; }

        /// <summary>
        /// Variable d'instance contenant l'aperçu HTML du document à afficher.
        /// </summary>
        private string? Html { get; set; }

        /// <summary>
        /// Variable d'instance contenant le texte de l'aperçu du document à afficher. 
        /// </summary>
        private string? Texte { get; set; }
        #endregion

        #region Méthodes publiques

        /// <summary>
        /// Méthode permettant de charger un document par son identifiant
        /// </summary>
        /// <param name="identifiantDossier"></param>
        /// <returns></returns>
        public async Task ChargerDossier(int identifiantDossier)
        {
            // The finally block clears Chargement whether the load succeeds, returns early on a
            // null document or throws.
            try
            {
                // The identifier is stored before the API call, so ComposantInformations and
                // MenuDocuments see the requested dossier even when no document comes back.
                this.IdentifiantDossier = identifiantDossier;

                Chargement = true;

                // Pour les Dossier qui sont à l'état préparé on charge directement le document. Pour les autres on passe par le dossier
                this.Document = await ClientDossier.ChargerDossier(identifiantDossier);

                // Early return keeps Html, Texte and Composant from the previously shown dossier;
                // the finally block also skips StateHasChanged because Document is null.
                if (this.Document == null)
                {                    
                    return;
                }

                // Must run after Document is assigned, since it fills a missing Entete.Nature from
                // the currently selected dossier.
                VerifierNatureDocument();

                this.Html = string.Empty;

                // On obtient l’aperçu HTML
                this.Html = await this.ClientVisualisation.ObtenirApercuHtml(identifiantDossier);

                // Composant is replaced only when a preview was returned. The HTML string is
                // passed as the object, so inside ComposantApercu it is not a PieceJointe and the
                // PieceJointe parameter stays null.
                if (!string.IsNullOrEmpty(this.Html))
                {
                    this.Composant = ComposantApercu(this.Html);
                }
            }
            finally
            {
                // On enlève l'affichage du chargement
                this.Chargement = false;

                // A re-render is requested only when a document was actually loaded.
                if (this.Document != null)
                {
                    StateHasChanged();
                }
            }
        }

        /// <summary>
        /// Clear empties the old list instance, which a previously rendered Informations component
        /// still references, before the field is pointed at the freshly fetched list.
        /// </summary>
        public async Task ObtenirDomaines()
        {
            this.Domaines.Clear();

            this.Domaines = await this.ClientVisualisation.ObtenirDomaines();
        }

        /// <summary>
        /// Méthode d'instance permettant de récupérer le dossier pour le positionner dans le dossier sélectionné.
        /// </summary>
        /// <param name="identifiantDossier"></param>
        public async Task ObtenirDossier(int identifiantDossier)
        {
            // Same try/finally shape as ChargerDossier: Chargement is always reset, and here the
            // component is always re-rendered in the finally block.
            try
            {
                this.IdentifiantDossier = identifiantDossier;

                Chargement = true;

                // Pour les Dossier qui sont à l'état préparé on charge directement le document. Pour les autres on passe par le dossier
                this.Document = await ClientDossier.ObtenirDossier(identifiantDossier);

                if (this.Document == null)
                {

                    return;
                }

                VerifierNatureDocument();

                this.Html = string.Empty;

                // On obtient l’aperçu HTML
                this.Html = await this.ClientVisualisation.ObtenirApercuHtml(identifiantDossier);

                // Texte is reset so plain text from the previous dossier does not carry over into
                // this preview.
                this.Texte = null;

                // Non-empty preview content outside the Preparation state that contains neither
                // "table" nor ".contenuTexte" is treated as plain text. Example: Html "Bonjour" in
                // state Vise gives Texte "Bonjour" and Html "aucunApercu"; Html containing
                // "<table>" is kept as HTML and Texte stays null.
                if (!string.IsNullOrEmpty(Html) && (EtatDossier)Etat != EtatDossier.Preparation && !Html.Contains("table") && !Html.Contains(".contenuTexte"))
                {
                    this.Texte = Html;
                    this.Html = "aucunApercu";
                }
                // When the preview contains this specific marker text it is also replaced by the
                // "aucunApercu" value; Texte keeps whatever the previous test set.
                if(Html.Contains("Aucun aperÃ§u"))
                {
                    this.Html = "aucunApercu";
                }

                // Unlike ChargerDossier, the fragment is replaced even when Html is empty, so the
                // Apercu component decides what to show from the current Html and Texte values.
                this.Composant = ComposantApercu(this.Document);
            }
            finally
            {
                // On enlève l'affichage du chargement
                this.Chargement = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Méthode de réinitialisation de la sélection du menu des documents
        /// </summary>
        public override void Reset()
        {
            // menuDocuments is captured only once a MenuDocuments has rendered, so before that
            // Reset does nothing. Clearing SelectedItem leaves no document highlighted for the
            // next dossier.
            if (this.menuDocuments != null)
            {
                this.menuDocuments.SelectedItem = null;
            }
        }

        #endregion

        #region Méthodes surchargées

        /// <summary>
        /// Dossiers in the Preparation state are first loaded through ChargerDossier.
        /// ObtenirDossier runs for every other state, and also as a fallback when the preparation
        /// path left Document null. Example: Etat Preparation and ChargerDossier returning null
        /// makes both calls, one after the other.
        /// </summary>
        protected override async Task OnChargerDossier()
        {
            if ((EtatDossier)Etat == EtatDossier.Preparation)
            {
                await ChargerDossier(DossierCourant.Identifiant);
            }

            if ((EtatDossier)Etat != EtatDossier.Preparation || Document == null)
            {
                await ObtenirDossier(DossierCourant.Identifiant);
            }

            // Final refresh after whichever path ran; both loading methods may already have
            // refreshed inside their finally blocks.
            StateHasChanged();
        }

        /// <summary>
        /// Méthode d'initialisation du composant.
        /// </summary>
        /// <returns></returns>
        protected override async Task OnInitializedAsync()
        {
            // The three fragments are built once. Because they read component state when rendered,
            // they do not need rebuilding when the dossier or its state changes.
            this.ComposantMenuActions = RenderMenuActions();
            this.ComposantMenuDroite = RenderMenuDroite();
            this.ComposantBoutonsPrincipaux = RenderBoutonsPrincipaux();

            // Awaited before base.OnInitializedAsync, so Domaines is already filled when the base
            // initialization runs.
            await ObtenirDomaines();
            // Methode du composant de base
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Shared completion callback given to every action child (MenuActions, Transmettre, Viser,
        /// Signer, Refuser).
        /// </summary>
        private async Task ActionTermine()
        {
            // Without a dialog there is nothing to advance or close, so the selection is left
            // untouched too.
            if (this.DialogVisualisation == null)
            {
                return;
            }

            // Clears the Selectionne flag on every dossier in the list before moving on.
            // VerifierNatureDocument reads this flag, so no selection is left over from the
            // finished action.
            this.Dossiers.ForEach(d =>
            {
                d.Selectionne = false;
            });

            // When Suivant reports true the dialog stays open on the next item; otherwise the
            // dialog is closed.
            if (await this.DialogVisualisation.Suivant())
            {
                return;
            }

            this.MudDialog?.Close();
        }

        /// <summary>
        /// Méthode permettant de déterminer s'il faut afficher l'acquittement
        /// </summary>
        /// <returns></returns>
        private bool AfficherAcquittement()
        {
            // True only when the document's message state is one of these five
            // acknowledgement-related states. A null Document compares as null against every entry
            // and yields false.
            return new EtatMessage[] { EtatMessage.AccuseReceptionRecu, EtatMessage.AccuseReceptionRetire, EtatMessage.AnomalieRecu, EtatMessage.AnomalieRetire, EtatMessage.Envoye }.Any(e => e == Document?.EtatMessage);
        }

        /// <summary>
        /// Méthode permettant de déterminer s'il y a une erreur dans l'acquittement
        /// </summary>
        /// <returns></returns>
        private bool IsNack()
        {
            // A NACK is any detail element carrying an anomaly number. It expects Document,
            // Acquittement and Details to be set; in this file it is reached only from the
            // acknowledgement section, which renders only when AfficherAcquittement is true.
            return Document.Acquittement.Details.Elements.Any(e => e.NumeroAnoAck != null);
        }

        /// <summary>
        /// Méthode permettant d'afficher le composant dans le menu droit
        /// </summary>
        /// <param name="comp"></param>
        private void SetComposant(RenderFragment comp)
        {
            // The mobile documents/actions menu is closed before the swap, so the newly chosen
            // panel is visible on small screens.
            this.FermerMenuDocEtActionsMobile();
            Composant = comp;
        }

        /// <summary>
        /// Méthode permettant de déterminer la sévérité de l'acquittement 
        /// </summary>
        /// <returns></returns>
        private Severity SeverityAcquittement()
        {
            // Error styling for a NACK, success styling otherwise; this drives the colour of the
            // status alert in the right-hand menu.
            if (IsNack())
            {
                return Severity.Error;
            }
            else
            {
                return Severity.Success;
            }
        }

        /// <summary>
        /// Méthode permettant de déterminer le texte du statut de l'acquittement 
        /// </summary>
        /// <returns></returns>
        private string? TexteAcquittement()
        {
            // Label shown inside the same status alert, chosen by the same NACK test as
            // SeverityAcquittement.
            if (IsNack())
            {
                return "Erreur acquittement";
            }
            else
            {
                return "Acquitté";
            }
        }

        /// <summary>
        /// Méthode comtrolant vérifiant si la nature du dossier est bien renseignée.
        /// </summary>
        private void VerifierNatureDocument()
        {
            // Si la nature du document en cours n'est pas renseigné on la récupère du dossier en cours
            if (this.Document?.Entete != null && string.IsNullOrEmpty(this.Document.Entete.Nature))
            {
                // The nature comes from the first dossier flagged Selectionne; with no selected
                // dossier it becomes null.
                this.Document.Entete.Nature = this.Dossiers?.FirstOrDefault(d => d.Selectionne)?.Nature;
            }
        }
        #endregion

        #region Helper

        /// <summary>
        /// Méthode permettant d'obtenir les classes CSS du conteneur de documents en fonction de l'affichage de l'acquittement.
        /// </summary>
        /// <returns></returns>
        private string VisualisationDocumentsContainerFlex()
        {
            // With the acknowledgement shown, the documents block must not grow, so the
            // acknowledgement section beneath it gets the remaining space.
            bool expand = AfficherAcquittement();

            // Produces the flex shorthand value: "0 1 auto;" when the acknowledgement is shown, "1
            // 1 auto;" otherwise.
            return $@"{(expand ? 0 : 1)} 1 auto;";
        }

        /// <summary>
        /// Méthode permettant d'obtenir la hauteur du conteneur de documents en fonction de l'affichage de l'acquittement.
        /// </summary>
        /// <returns></returns>
        private string VisualisationDocumentsContainerHeight()
        {
            // Without the acknowledgement, the 1px base height combined with flex-grow 1 lets the
            // documents block stretch to fill the column. With the acknowledgement, it sizes to
            // its content.
            return AfficherAcquittement() ? @"auto" : @"1px";
        }

        /// <summary>
        /// Méthode permettant d'obtenir la hauteur maximale du conteneur de documents en fonction de l'affichage de l'acquittement.
        /// </summary>
        private string VisualisationDocumentsContainerMaxHeight()
        {
            // Caps the documents block at 35% of the column when the acknowledgement is shown,
            // leaving the rest for acknowledgement details; otherwise it may take the full height.
            return AfficherAcquittement() ? @"35%" : @"100%";
        }

        /// <summary>
        /// Méthode permettant d'afficher le style CSS du composant
        /// </summary>
        /// <param name="__builder"></param>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // The base layout is rendered first, and the style element is appended after it.
            base.BuildRenderTree(__builder);

            __builder.OpenElement(0, "style");
            __builder.AddMarkupContent(1, @"

    .visualisation-documents-container {
        flex: ");

            // The three computed values are evaluated on every render, so the CSS follows the
            // current document's message state without extra wiring.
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

    .visualisation-documents-titre {
        flex: 0 1 auto;
    }

    .visualisation-documents {
        flex: 1 1 auto;
        overflow-x: hidden;
        overflow-y: auto;
    }

    .visualisation-acquittement-container {
        overflow-x: hidden;
    }

    .visualisation-acquittement-hr {
        flex: 0 1 auto;
    }

    .visualisation-acquittement-titre {
        flex: 0 1 auto;
    }

    .visualisation-acquittement {
        overflow-x: hidden;
    }

    .apercu-html .Titre * {
        border-style: inset;
        border-width: 1px;
    }

    .statut-acquittement {
        font-weight: bold;
        margin-bottom: 5px;
        cursor: pointer;
    }
");
            __builder.CloseElement();
        }

        #endregion

        #region Composants de rendu

        /// <summary>
        /// doc is either a PieceJointe, when a document is clicked in MenuDocuments, or another
        /// object (the HTML string or the document). Only a PieceJointe is forwarded as the
        /// PieceJointe parameter. Html and Texte are read when the fragment renders, not when it is
        /// created.
        /// </summary>
        private RenderFragment? ComposantApercu(object doc)
        {
            return __builder =>
            {
                PieceJointe? piece = null;
                if (doc is PieceJointe pj)
                {
                    piece = pj;
                }

                // Sequence numbers continue across all fragments in this class and stay constant
                // per source position; Blazor's diffing relies on that, so new elements need new,
                // unused numbers.
                __builder.OpenComponent<Apercu>(8);
                __builder.AddComponentParameter(9, "Document", Document);
                __builder.AddComponentParameter(10, "PieceJointe", piece);
                __builder.AddComponentParameter(11, "Html", Html);
                __builder.AddComponentParameter(12, "Texte", Texte);

                __builder.CloseComponent();
            };
        }
        /// <summary>
        /// Side panel with dossier details. The selected dossier is looked up by IdentifiantDossier
        /// in Dossiers and is null if it is not in the list.
        /// </summary>
        private RenderFragment? ComposantInformations()
        {
            return __builder =>
            {
                __builder.OpenComponent<Informations>(13);
                __builder.AddComponentParameter(14, "DossierSelectionne", this.Dossiers.FirstOrDefault(d => d.Identifiant == IdentifiantDossier));
                __builder.AddComponentParameter(15, "EtatDossier", (EtatDossier)Etat);
                __builder.AddComponentParameter(16, "Document", Document);
                __builder.AddComponentParameter(17, "Domaines", Domaines);
                __builder.AddComponentParameter(18, "Dossiers", Dossiers);
                // Two-way binding: changes the Informations panel makes to the list replace this
                // component's Dossiers.
                __builder.AddComponentParameter(19, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, __value => Dossiers = __value));
                __builder.CloseComponent();
            };
        }

        /// <summary>
        /// Composant d'affichage de l'acquittement
        /// </summary>
        /// <returns></returns>
        private RenderFragment? ComposantAcquittement()
        {
            // Detail panel for the acknowledgement, opened from the actions menu or by clicking
            // the status alert.
            return __builder =>
            {
                __builder.OpenComponent<TransfertAcquittement>(20);
                __builder.AddComponentParameter(21, "Document", Document);

                __builder.CloseComponent();
            };
        }

        /// <summary>
        /// Composant d'affichage du menu d'actions
        /// </summary>
        /// <returns></returns>
        private RenderFragment RenderMenuActions()
        {
            // Desktop actions menu. AfficherAcquittement is evaluated at each render, so the
            // acknowledgement entry follows the current document.
            return __builder =>
            {
                __builder.OpenComponent<MenuActions>(22);
                __builder.AddComponentParameter(23, "Etat", (EtatDossier)this.Etat);
                __builder.AddComponentParameter(24, "Dossiers", this.Dossiers);
                __builder.AddComponentParameter(25, "AfficherAcquittement", AfficherAcquittement());
                __builder.AddComponentParameter(26, "OnActionTermine", EventCallback.Factory.Create(this, ActionTermine));
                // The Informations and acknowledgement entries do not navigate; they swap the
                // central Composant through SetComposant.
                __builder.AddComponentParameter(27, "OnClickInformations", EventCallback.Factory.Create(this, () => SetComposant(ComposantInformations())));
                __builder.AddComponentParameter(28, "OnClickAcquittement", EventCallback.Factory.Create(this, () => SetComposant(ComposantAcquittement())));
                __builder.CloseComponent();
            };
        }

        /// <summary>
        /// Composant d'affichage du menu de droite contenant les documents et l'acquittement.
        /// </summary>
        /// <returns></returns>
        private RenderFragment RenderMenuDroite()
        {
            // Right-hand column: a documents block, always rendered, followed by an
            // acknowledgement block that appears only for the message states listed in
            // AfficherAcquittement.
            return __builder =>
            {
                // Contenu de la div menu de droite
                // Documents
                __builder.OpenComponent<MudItem>(29);
                __builder.AddComponentParameter(30, "Class", "visualisation-documents-container");
                __builder.AddComponentParameter(31, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<MudItem>(32);
                    __builder2.AddComponentParameter(33, "Class", "flex-grow-0 justify-center w-100");
                    __builder2.AddComponentParameter(34, "ChildContent", (RenderFragment)(__builder3 =>
                    {
                        __builder3.AddMarkupContent(35, "<hr>");
                    }));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(36, "\r\n                ");

                    // Titre Mes documents
                    __builder2.OpenComponent<MudItem>(37);
                    __builder2.AddComponentParameter(38, "xs", 12);
                    __builder2.AddComponentParameter(39, "Class", "visualisation-documents-titre");
                    __builder2.AddComponentParameter(40, "Style", "justify-content: center;");
                    __builder2.AddComponentParameter(41, "ChildContent", (RenderFragment)(__builder3 =>
                    {
                        __builder3.OpenComponent<MudText>(42);
                        __builder3.AddComponentParameter(43, "Typo", Typo.h6);
                        __builder3.AddComponentParameter(44, "Color", Color.Primary);
                        __builder3.AddComponentParameter(45, "Style", "margin-top: auto; margin-bottom: auto; text-align: center");
                        __builder3.AddComponentParameter(46, "ChildContent", (RenderFragment)(__builder4 =>
                        {
                            __builder4.AddMarkupContent(47, "\r\n                        Mes documents\r\n                    ");
                        }));
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(48, "\r\n                ");

                    // Liste des documents
                    __builder2.OpenComponent<MudItem>(49);
                    __builder2.AddComponentParameter(50, "Class", "visualisation-documents");
                    __builder2.AddComponentParameter(51, "ChildContent", (RenderFragment)(__builder3 =>
                    {
                        __builder3.OpenElement(52, "div");
                        __builder3.OpenComponent<MenuDocuments>(53);
                        __builder3.AddComponentParameter(54, "Etat", (EtatDossier)this.Etat);
                        __builder3.AddComponentParameter(55, "Document", Document);
                        __builder3.AddComponentParameter(56, "IdentifiantDossier", IdentifiantDossier);
                        // A click on a document replaces the central preview with that document's
                        // preview.
                        __builder3.AddComponentParameter(57, "OnClickApercu", EventCallback.Factory.Create<object>(this, doc => SetComposant(ComposantApercu(doc))));
                        __builder3.AddComponentParameter(58, "Dossiers", Dossiers);
                        __builder3.AddComponentParameter(59, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, __value => Dossiers = __value));             
                        // The reference is kept so Reset can clear the selection. The mobile menu
                        // captures into the same field, so it points at whichever MenuDocuments
                        // rendered last.
                        __builder3.AddComponentReferenceCapture(60, __value => menuDocuments = (MenuDocuments)__value);
                        __builder3.CloseComponent();
                        __builder3.CloseElement();
                    }));
                    __builder2.CloseComponent();
                }));
                __builder.CloseComponent();

                #region Acquittement
                // Evaluated at each render; when it is false, none of the acknowledgement helpers
                // that dereference Document.Acquittement are called.
                if (AfficherAcquittement())
                {
                    // Acquittement
                    __builder.OpenComponent<MudItem>(61);
                    __builder.AddComponentParameter(62, "Class", "flex-grow-1 d-flex flex-column visualisation-acquittement-container");
                    __builder.AddComponentParameter(63, "ChildContent", (RenderFragment)(__builder2 =>
                    {
                        __builder2.OpenComponent<MudItem>(64);
                        __builder2.AddComponentParameter(65, "Class", "visualisation-acquittement-hr");
                        __builder2.AddComponentParameter(66, "Style", " width:100%");
                        __builder2.AddComponentParameter(67, "ChildContent", (RenderFragment)(__builder3 =>
                        {
                            __builder3.AddMarkupContent(68, "<hr>");
                        }));
                        __builder2.CloseComponent();
                        __builder2.AddMarkupContent(69, "\r\n                    ");

                        // Titre Acquittement
                        __builder2.OpenComponent<MudItem>(70);
                        __builder2.AddComponentParameter(71, "xs", 12);
                        __builder2.AddComponentParameter(72, "Class", "visualisation-acquittement-titre");
                        __builder2.AddComponentParameter(73, "Style", "justify-content: center;");
                        __builder2.AddComponentParameter(74, "ChildContent", (RenderFragment)(__builder3 =>
                        {
                            __builder3.OpenComponent<MudText>(75);
                            __builder3.AddComponentParameter(76, "Typo", Typo.h6);
                            __builder3.AddComponentParameter(77, "Color", Color.Primary);
                            __builder3.AddComponentParameter(78, "Style", "margin-top: auto; margin-bottom: auto; text-align: center");
                            __builder3.AddComponentParameter(79, "ChildContent", (RenderFragment)(__builder4 =>
                            {
                                __builder4.AddContent(80, Resources.Acquittement);
                            }));
                            __builder3.CloseComponent();
                            __builder3.AddMarkupContent(81, "\r\n                        ");

                            __builder3.OpenComponent<MudAlert>(82);
                            // Clicking the status alert opens the acknowledgement detail panel,
                            // like the matching actions-menu entry.
                            __builder3.AddComponentParameter(83, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetComposant(ComposantAcquittement())));
                            __builder3.AddComponentParameter(84, "Class", "statut-acquittement");
                            __builder3.AddComponentParameter(85, "Severity", this.SeverityAcquittement());
                            __builder3.AddComponentParameter(86, "Variant", Variant.Outlined);
                            __builder3.AddComponentParameter(87, "ChildContent", (RenderFragment)(__builder4 =>
                            {
                                __builder4.AddContent(88, this.TexteAcquittement());
                            }));
                            __builder3.CloseComponent();
                        }));
                        __builder2.CloseComponent();

                        // Détails de l'acquittement
                        if (IsNack())
                        {
                            __builder2.OpenComponent<MudItem>(89);
                            __builder2.AddComponentParameter(90, "Class", "visualisation-acquittement");
                            __builder2.AddComponentParameter(91, "ChildContent", (RenderFragment)(__builder3 =>
                            {
                                __builder3.OpenElement(92, "div");
                                __builder3.AddAttribute(93, "style", "height: auto; overflow-y: auto; overflow-x: hidden");
                                __builder3.OpenComponent<ElementsAcquittement>(94);
                                // Only elements whose Etat equals "0" are passed to the list.
                                __builder3.AddComponentParameter(95, "Elements", Document.Acquittement.Details.Elements.Where(e => e.Etat == "0").ToList());
                                __builder3.CloseComponent();
                                __builder3.CloseElement();
                            }));
                            __builder2.CloseComponent();
                        }
                    }));
                    __builder.CloseComponent();
                }
                #endregion
            };
        }

        /// <summary>
        /// Composant définissant les boutons d'actions possibles sur le dossier sélectionné.
        /// </summary>
        /// <returns></returns>
        private RenderFragment RenderBoutonsPrincipaux()
        {
            // Buttons depend on the dossier state: Preparation shows Transmettre, Vise shows Viser
            // and Refuser, Signe shows Signer and Refuser, and any other state renders no buttons.
            return __builder =>
            {
                if ((EtatDossier)Etat == EtatDossier.Preparation)
                {
                    // On peut transmettre
                    __builder.OpenComponent<Transmettre>(96);
                    __builder.AddComponentParameter(97, "BoutonId", "icon-bouton-visualisation-transmettre");
                    // The state is passed here as an int, while the other children receive the
                    // EtatDossier enum.
                    __builder.AddComponentParameter(98, "Etat", (int)EtatDossier.Preparation);
                    __builder.AddComponentParameter(99, "Variant", Variant.Filled);
                    __builder.AddComponentParameter(100, "Color", Color.Primary);
                    __builder.AddComponentParameter(101, "OnActionTermine", EventCallback.Factory.Create(this, ActionTermine));
                    // Deletion requests from the action are forwarded to the base class handler.
                    __builder.AddComponentParameter(102, "OnSupprimerDossier", EventCallback.Factory.Create<Dossier>(this, base.OnSupprimerDossier));
                    __builder.AddComponentParameter(103, "Dossiers", Dossiers);
                    // Each action child gets the same two-way binding on Dossiers, so list changes
                    // made by the action replace this component's list.
                    __builder.AddComponentParameter(104, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, __value => Dossiers = __value));
                    __builder.CloseComponent();
                }

                if ((EtatDossier)Etat == EtatDossier.Vise)
                {
                    // On peut viser
                    __builder.OpenComponent<Viser>(105);
                    __builder.AddComponentParameter(106, "BoutonId", "icon-bouton-visualisation-viser");
                    __builder.AddComponentParameter(107, "Variant", Variant.Filled);
                    __builder.AddComponentParameter(108, "Color", Color.Primary);
                    __builder.AddComponentParameter(109, "OnActionTermine", EventCallback.Factory.Create(this, ActionTermine));
                    __builder.AddComponentParameter(110, "OnSupprimerDossier", EventCallback.Factory.Create<Dossier>(this, base.OnSupprimerDossier));
                    __builder.AddComponentParameter(111, "Dossiers", Dossiers);
                    __builder.AddComponentParameter(112, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, __value => Dossiers = __value));
                    __builder.CloseComponent();
                    __builder.AddMarkupContent(113, "\r\n                ");

                    // On peut refuser
                    __builder.OpenComponent<Refuser>(114);
                    __builder.AddComponentParameter(115, "OnActionTermine", EventCallback.Factory.Create(this, ActionTermine));
                    __builder.AddComponentParameter(116, "OnSupprimerDossier", EventCallback.Factory.Create<Dossier>(this, base.OnSupprimerDossier));
                    __builder.AddComponentParameter(117, "Dossiers", Dossiers);
                    __builder.AddComponentParameter(118, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, __value => Dossiers = __value));
                    __builder.CloseComponent();
                }

                // Si le Dossier est à l'état signé on peut signer ou refuser
                if ((EtatDossier)Etat == EtatDossier.Signe)
                {
                    // On peut signer
                    __builder.OpenComponent<Signer>(119);
                    __builder.AddComponentParameter(120, "BoutonId", "icon-bouton-visualisation-signer");
                    __builder.AddComponentParameter(121, "Variant", Variant.Filled);
                    __builder.AddComponentParameter(122, "Color", Color.Primary);
                    __builder.AddComponentParameter(123, "OnActionTermine", EventCallback.Factory.Create(this, ActionTermine));
                    __builder.AddComponentParameter(124, "OnSupprimerDossier", EventCallback.Factory.Create<Dossier>(this, base.OnSupprimerDossier));
                    __builder.AddComponentParameter(125, "Dossiers", Dossiers);
                    __builder.AddComponentParameter(126, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, __value => Dossiers = __value));
                    __builder.CloseComponent();
                    __builder.AddMarkupContent(127, "\r\n                ");

                    // On peut refuser
                    __builder.OpenComponent<Refuser>(128);
                    __builder.AddComponentParameter(129, "BoutonId", "icon-bouton-visualisation-refuser");
                    __builder.AddComponentParameter(130, "OnActionTermine", EventCallback.Factory.Create(this, ActionTermine));
                    __builder.AddComponentParameter(131, "OnSupprimerDossier", EventCallback.Factory.Create<Dossier>(this, base.OnSupprimerDossier));
                    __builder.AddComponentParameter(132, "Dossiers", Dossiers);
                    __builder.AddComponentParameter(133, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, __value => Dossiers = __value));
                    __builder.CloseComponent();
                }
            };
        }  
        #endregion    

        #region Méthodes Mobiles
        
        /// <summary>
        /// Mobile variant: one MudMenu holding the document list, a divider and the actions menu.
        /// It takes the place of the separate right-hand menu and desktop actions menu.
        /// </summary>
        public override RenderFragment BoutonsActionsMobileSupplement()
        {
            return __builder =>
            {
                __builder.OpenComponent<MudMenu>(134);
                __builder.AddComponentParameter(135, "PopoverClass", "popup-visualisation-documents");
                __builder.AddComponentParameter(136, "Class", "menu-visualisation-documents");
                __builder.AddComponentParameter(137, "Size", Size.Small);
                // The icon is given as inline SVG path markup.
                __builder.AddComponentParameter(138, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 8c1.1 0 2-.9 2-2s-.9-2-2-2-2 .9-2 2 .9 2 2 2zm0 2c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm0 6c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z\"/>");
                __builder.AddComponentParameter(139, "AnchorOrigin", Origin.BottomCenter);
                // The popover opens from its top-left corner on tablets and top-centre otherwise,
                // anchored below the menu button.
                __builder.AddComponentParameter(140, "TransformOrigin", Partage.Helpers.Ui.EstTablette ? Origin.TopLeft : Origin.TopCenter);
                __builder.AddAttribute(141, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<MudItem>(142);
                    __builder2.AddComponentParameter(143, "Class", "visualisation-documents");
                    __builder2.AddComponentParameter(144, "ChildContent", (RenderFragment)(__builder3 =>
                    {
                        __builder3.OpenComponent<MenuDocuments>(145);
                        __builder3.AddComponentParameter(146, "Etat", (EtatDossier)this.Etat);
                        __builder3.AddComponentParameter(147, "Document", Document);
                        __builder3.AddComponentParameter(148, "IdentifiantDossier", IdentifiantDossier);
                        // Same preview-switching callback as the desktop list; SetComposant also
                        // closes this menu.
                        __builder3.AddComponentParameter(149, "OnClickApercu", EventCallback.Factory.Create<object>(this, doc => SetComposant(ComposantApercu(doc))));
                        __builder3.AddComponentParameter(150, "Dossiers", Dossiers);
                        __builder3.AddComponentParameter(151, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, __value => Dossiers = __value));
                        // Shares the menuDocuments field with the desktop list so Reset works on
                        // mobile too.
                        __builder3.AddComponentReferenceCapture(152, __value => menuDocuments = (MenuDocuments)__value);
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();

                    __builder2.AddMarkupContent(153, "\r\n                ");
                    __builder2.OpenComponent<MudDivider>(154);
                    __builder2.AddComponentParameter(155, "Style", "background-color: var(--mud-palette-primary)");
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(156, "\r\n                ");

                    // The dialog is cascaded to MenuActions inside the popover.
                    __builder2.OpenComponent<CascadingValue<DialogVisualisation<Dossier>?>>(157);
                    __builder2.AddComponentParameter(158, "Value", DialogVisualisation);
                    // With IsFixed true, Blazor does not track later changes to
                    // DialogVisualisation, so descendants keep the value seen on first render.
                    __builder2.AddComponentParameter(159, "IsFixed", true);
                    __builder2.AddComponentParameter(160, "ChildContent", (RenderFragment)(__builder3 =>
                    {
                        __builder3.OpenComponent<MenuActions>(161);
                        __builder3.AddComponentParameter(162, "Etat", (EtatDossier)this.Etat);
                        __builder3.AddComponentParameter(163, "Dossiers", Dossiers);
                        __builder3.AddComponentParameter(164, "AfficherAcquittement", AfficherAcquittement());
                        __builder3.AddComponentParameter(165, "OnActionTermine", EventCallback.Factory.Create(this, ActionTermine));
                        __builder3.AddComponentParameter(166, "OnClickInformations", EventCallback.Factory.Create(this, () => SetComposant(ComposantInformations())));
                        __builder3.AddComponentParameter(167, "OnClickAcquittement", EventCallback.Factory.Create(this, () => SetComposant(ComposantAcquittement())));
                        // Replaces the placeholder instance created at field initialization with
                        // the rendered MenuActions.
                        __builder3.AddComponentReferenceCapture(168, __value => menuActions = (MenuActions)__value);
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();

                }));
                // Captured into the base field menuDocEtActionsMobile, which is the menu
                // SetComposant closes through FermerMenuDocEtActionsMobile.
                __builder.AddComponentReferenceCapture(169, __value => menuDocEtActionsMobile = (MudMenu)__value);
                __builder.CloseComponent();
            };
        }
        #endregion
    }
}
