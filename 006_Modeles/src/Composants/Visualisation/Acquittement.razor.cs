/*
 * Renders, in code rather than Razor markup, a read-only view of a document's acknowledgement: a
 * first grid with its date, comment and file name, then four titled grids for parameters, sender,
 * receiver and PES header fields, each followed by a divider. BuildRenderTree drives the layout
 * through four helpers, each of which wraps its output in a render-tree region. Clicking the file
 * name row runs TelechargerAcquittement, which asks the file client for the download and reports
 * the outcome in a snackbar. Column widths switch between two pairs depending on Ui.EstMobile().
 */
using MudBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Module.Helios.ClientApi;
using Module.Helios.Modeles;
using System.Net.Http;
using Newtonsoft.Json;
using Partage.Composants.Helpers;
using Microsoft.JSInterop;
using MudBlazor.Extensions;
using Partage.Helpers;

namespace Module.Helios.Composants.Visualisation
{
    public class Acquittement : ComponentBase
    {
        #region Injections
        [Inject]
        private ISnackbar Snackbar { get; set; }

        [Inject]
        private ClientApi.Fichier ClientFichier { get; set; }

        [Inject]
        private HttpClient HttpClient { get; set; }

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }
        #endregion

        #region Parameters
        /// <summary>
        /// Defaults to an empty instance, so BuildRenderTree can read Document.Acquittement when
        /// the parent sets no value.
        /// </summary>
        [Parameter]
        public DocumentHelios Document { get; set; } = new DocumentHelios();

        /// <summary>
        /// When true, an h6 heading in the primary colour is drawn above the first grid.
        /// </summary>
        [Parameter]
        public bool AfficherTitre { get; set; }
        #endregion

        #region HeightGrid
        /// <summary>
        /// Returns a CSS height: "100%" when Ui.EstMobile() is true, otherwise 83% of the viewport
        /// height.
        /// </summary>
        private string HeightGridInfo()
        {
            return Ui.EstMobile() ? "100%" : "83vh";
        }
        #endregion

        #region TelechargerAcquittement
        /// <summary>
        /// Only reachable from the clickable file row, which is rendered only when
        /// Document.Acquittement is not null. The client returns a boolean, and that boolean alone
        /// picks the success or error snackbar.
        /// </summary>
        private async Task TelechargerAcquittement()
        {
            var success = await ClientFichier.TelechargerAcquittement(Document.Acquittement.Fichier);
            if (success)
            {
                Snackbar.Add("L'acquittement a été téléchargé avec succès.", Severity.Success);
            }
            else
            {
                Snackbar.Add("Une erreur est survenue lors de l'obtention de l'acquittement.", Severity.Error);
            }
        }
        #endregion

        #region Rendu
        /// <summary>
        /// Added as raw markup after the content, so class names such as text-bold, used on the
        /// labels in AjouterLigne, resolve for this component.
        /// </summary>
        private const string Style = "<style>\r\n    .text-bold {\r\n        font-weight: bold;\r\n    }\r\n\r\n    .champ-info-mobile {\r\n        text-align: right;\r\n    }\r\n\r\n    .grid-transfert-acquittement {\r\n        overflow: auto !important;\r\n        height: 100%;\r\n        width: 100%;\r\n        margin: 0 !important;\r\n    }\r\n\r\n    .etape-hors-circuit, .etape-hors-circuit-realisee {\r\n        padding-top: 2px;\r\n        padding-bottom: 2px;\r\n        background-color: #efefef;\r\n        color: var(--text-color-drag-and-drop-documents) !important;\r\n        border-radius: var(--mud-default-borderradius);\r\n    }\r\n</style>";

        /// <summary>
        /// Top-level blocks use spaced, fixed sequence numbers (10, 11, 20, 21 and so on), so the
        /// renderer's diff can match each block between renders. Each call site must keep its own
        /// unchanging number.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // With no acknowledgement, nothing but the style block is emitted.
            if (Document.Acquittement != null)
            {
                var acquittement = Document.Acquittement;

                if (AfficherTitre)
                {
                    builder.OpenComponent<MudText>(0);
                    builder.AddComponentParameter(1, "Typo", Typo.h6);
                    builder.AddComponentParameter(2, "Color", Color.Primary);
                    builder.AddComponentParameter(3, "Class", "pt-2");
                    builder.AddAttribute(4, "ChildContent", (RenderFragment)(b => b.AddContent(0, Resources.Acquittement)));
                    builder.CloseComponent();
                }

                // The first grid passes spacing 0 and tighter padding. Only its third row is made
                // clickable for download.
                AjouterGrille(builder, 10, "py-1", 0, grille =>
                {
                    AjouterLigne(grille, 0, Resources.AcquitDate, acquittement.Date, "date-acquittement");
                    AjouterLigne(grille, 1, Resources.Commentaire, acquittement.Commentaire, "commentaire-acquittement");
                    AjouterLigne(grille, 2, Resources.Fichier, acquittement.Fichier.Libelle, "libelle-fichier-acquittement", true);
                });
                AjouterSeparateur(builder, 11);

                AjouterTitreSection(builder, 20, Resources.Parametres);
                // Passing null leaves MudGrid's own default spacing, because AjouterGrille then
                // omits the parameter.
                AjouterGrille(builder, 21, "py-4", null, grille =>
                {
                    AjouterLigne(grille, 0, Resources.Version, acquittement.Details.Parametres.Version);
                    AjouterLigne(grille, 1, Resources.TypeFichier, acquittement.Details.Parametres.TypeFichier);
                    AjouterLigne(grille, 2, Resources.NomFichier, acquittement.Details.Parametres.NomFichier);
                });
                AjouterSeparateur(builder, 22);

                AjouterTitreSection(builder, 30, Resources.Emetteur);
                AjouterGrille(builder, 31, "py-4", null, grille =>
                {
                    AjouterLigne(grille, 0, Resources.Adresse, acquittement.Details.Emetteur.Adresse);
                    AjouterLigne(grille, 1, Resources.Sigle, acquittement.Details.Emetteur.Sigle);
                });
                AjouterSeparateur(builder, 32);

                AjouterTitreSection(builder, 40, Resources.Recepteur);
                AjouterGrille(builder, 41, "py-4", null, grille =>
                {
                    AjouterLigne(grille, 0, Resources.Adresse, acquittement.Details.Recepteur.Adresse);
                    AjouterLigne(grille, 1, Resources.Sigle, acquittement.Details.Recepteur.Sigle);
                });
                AjouterSeparateur(builder, 42);

                AjouterTitreSection(builder, 50, Resources.EnTetePES);
                AjouterGrille(builder, 51, "py-1", null, grille =>
                {
                    AjouterLigne(grille, 0, Resources.DateEmission, acquittement.Details.EntetePes.DateEmission);
                    AjouterLigne(grille, 1, Resources.IdentifiantPoste, acquittement.Details.EntetePes.IdentifiantPoste);
                    AjouterLigne(grille, 2, Resources.SIRET, acquittement.Details.EntetePes.Siret);
                    AjouterLigne(grille, 3, Resources.CodeCollectivite, acquittement.Details.EntetePes.CodeCollectivite);
                    AjouterLigne(grille, 4, Resources.CodeBudget, acquittement.Details.EntetePes.CodeBudget);
                    AjouterLigne(grille, 5, Resources.LibelleCodeBudget, acquittement.Details.EntetePes.LibelleCodeBudget);
                    AjouterLigne(grille, 6, Resources.VersionAcquittement, acquittement.Details.EntetePes.VersionAcquittement);
                });
                AjouterSeparateur(builder, 52);
            }

            // Sequence 60 sits outside the conditional, so the style is emitted whether or not an
            // acknowledgement exists.
            builder.AddMarkupContent(60, Style);
        }

        /// <summary>
        /// OpenRegion starts a fresh sequence scope, so the inner numbers 0 to 3 can repeat across
        /// calls without clashing with the caller's numbers. MudGrid later invokes contenu with its
        /// own builder, which is the grille passed to AjouterLigne.
        /// </summary>
        private void AjouterGrille(RenderTreeBuilder builder, int sequence, string classe, int? espacement, RenderFragment contenu)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudGrid>(0);
            builder.AddComponentParameter(1, "Class", classe);
            // The Spacing parameter is added only when a value is given. Sequence 2 is simply
            // skipped otherwise, which is allowed because the numbers stay fixed per line.
            if (espacement.HasValue)
            {
                builder.AddComponentParameter(2, "Spacing", espacement.Value);
            }
            builder.AddAttribute(3, "ChildContent", contenu);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Emits two MudItems per row, a bold label and a value. Their xs widths always sum to 12:
        /// 5 + 7 when EstMobile is true, 3 + 9 otherwise. valeur is typed object, so dates and
        /// strings both go through AddContent and are shown as text.
        /// </summary>
        private void AjouterLigne(RenderTreeBuilder builder, int sequence, string libelle, object valeur, string classeValeur = null, bool telechargeable = false)
        {
            builder.OpenRegion(sequence);

            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xs", Ui.EstMobile() ? 5 : 3);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(b =>
            {
                b.OpenComponent<MudText>(0);
                b.AddComponentParameter(1, "Class", "text-bold");
                b.AddAttribute(2, "ChildContent", (RenderFragment)(c => c.AddContent(0, libelle)));
                b.CloseComponent();
            }));
            builder.CloseComponent();

            // The value item starts at sequence 3 so its numbers follow the label item's 0 to 2
            // within the same region.
            builder.OpenComponent<MudItem>(3);
            // A null class adds no Class parameter at all, rather than an empty one.
            if (classeValeur != null)
            {
                builder.AddComponentParameter(4, "Class", classeValeur);
            }
            builder.AddComponentParameter(5, "xs", Ui.EstMobile() ? 7 : 9);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(b =>
            {
                b.OpenComponent<MudText>(0);
                // Only the download row gets a pointer cursor and a click handler. Creating the
                // callback with this as receiver makes this component re-render after the
                // asynchronous download finishes.
                if (telechargeable)
                {
                    b.AddComponentParameter(1, "Style", "cursor: pointer;");
                    b.AddComponentParameter(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, TelechargerAcquittement));
                }
                b.AddAttribute(3, "ChildContent", (RenderFragment)(c => c.AddContent(0, valeur)));
                b.CloseComponent();
            }));
            builder.CloseComponent();

            builder.CloseRegion();
        }

        /// <summary>
        /// Section heading in subtitle1 typography and the primary colour, wrapped in its own
        /// region like the other helpers.
        /// </summary>
        private void AjouterTitreSection(RenderTreeBuilder builder, int sequence, string titre)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.subtitle1);
            builder.AddComponentParameter(2, "Color", Color.Primary);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(b => b.AddContent(0, titre)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The divider is wrapped in a MudItem with width 100%, so it spans the whole row between
        /// grids.
        /// </summary>
        private void AjouterSeparateur(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "Style", "width:100%");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(b =>
            {
                b.OpenComponent<MudDivider>(0);
                b.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }
        #endregion
    }
}
