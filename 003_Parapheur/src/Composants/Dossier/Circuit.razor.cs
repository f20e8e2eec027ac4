/*
 * Renders a document's circuit as a MudBlazor timeline. It shows a fixed first entry for the
 * preparation of the document, then one Etape component per circuit step. OnParametersSetAsync
 * rebuilds the etapes field from Parapheur.Circuits each time parameters are set, and
 * BuildRenderTree hands that list to a Virtualize component. Until a Parapheur with at least one
 * circuit is present, a Chargement placeholder is rendered instead. The private Render methods
 * build the fixed preparation entry, and they spread their sequence numbers so that no two calls
 * overlap.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Module.Parapheur.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace  Module.Parapheur.Composants.Dossier
{
    public class Circuit : ComponentBase
    {
        #region Paramètres

        /// <summary>
        /// Source of both the preparation details and the circuit steps; while it is null the
        /// component shows only the loading placeholder.
        /// </summary>
        [Parameter]
        public Modeles.Parapheur? Parapheur { get; set; }

        #endregion
        
        #region Override

        /// <summary>
        /// Orders the steps for display: steps that EstRealise reports as done come first, then
        /// those whose action is Attente, then those whose action is AFaire, each group keeping its
        /// order from Parapheur.Circuits.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (Parapheur == null)
            {
                return;
            }

            // A new list is built on every parameter set, so steps from an earlier Parapheur never
            // carry over.
            etapes = new List<Modeles.Circuit>();
            
            // The query is deferred, so EstRealise runs once for Any and again for AddRange.
            var etapesRealise = Parapheur.Circuits.Where(e => e.EstRealise(Parapheur));
            if (etapesRealise.Any())
            {
                etapes.AddRange(etapesRealise);
            }

            // A step that is neither done nor Attente nor AFaire is left out of the timeline.
            etapes.AddRange(Parapheur.Circuits.Where(e => e.ObtenirActionEtape(Parapheur) == Modeles.Circuit.TypeAction.Attente));

            var etapesAFaire = Parapheur.Circuits.Where(e => e.ObtenirActionEtape(Parapheur) == Modeles.Circuit.TypeAction.AFaire);
            if (etapesAFaire.Any())
            {
                etapes.AddRange(etapesAFaire);
            }
            
            // Runs only when Parapheur is set, because the null check above returns before this
            // call.
            await base.OnParametersSetAsync();
        }

        /// <summary>
        /// The loading check also covers a Parapheur with no circuits, so an empty timeline is
        /// never drawn.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Parapheur == null || !Parapheur.Circuits.Any())
            {
                builder.OpenComponent<Chargement>(0);
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<MudTimeline>(1);
            builder.AddComponentParameter(2, "Class", "w-100");
            builder.AddComponentParameter(3, "Style", "overflow-x: hidden;");
            builder.AddComponentParameter(4, "TimelineAlign", TimelineAlign.Default);
            builder.AddComponentParameter(5, "TimelinePosition", TimelinePosition.Right);
            // The timeline content is the preparation item followed by the virtualized steps, so
            // the preparation always appears above them.
            builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(timeline =>
            {
                timeline.OpenComponent<MudTimelineItem>(7);
                timeline.AddComponentParameter(8, "Color", Color.Success);
                timeline.AddComponentParameter(9, "Variant", Variant.Filled);
                timeline.AddComponentParameter(10, "ItemDot", (RenderFragment)RenderPoint);
                // Sequence 20 follows RenderPoint, which uses 11 to 19, so the dot and the content
                // of the item have separate number ranges.
                timeline.AddComponentParameter(20, "ItemContent", (RenderFragment)RenderPreparation);
                timeline.CloseComponent();

                // Virtualize renders only the Etape rows near the visible area, and it reads the
                // same etapes list that OnParametersSetAsync filled.
                timeline.OpenComponent<Virtualize<Modeles.Circuit>>(48);
                timeline.AddComponentParameter(49, "Items", etapes);
                // Each row receives the whole Parapheur along with its own step as EtapeEnCours.
                timeline.AddComponentParameter(50, "ChildContent", (RenderFragment<Modeles.Circuit>)(etape => ligne =>
                {
                    ligne.OpenComponent<Etape>(51);
                    ligne.AddComponentParameter(52, "Parapheur", Parapheur);
                    ligne.AddComponentParameter(53, "EtapeEnCours", etape);
                    ligne.CloseComponent();
                }));
                timeline.CloseComponent();
            }));
            builder.CloseComponent();
        }
        
        #endregion

        #region Rendu

        /// <summary>
        /// Draws the dot of the preparation item: a small add icon, centred, with a tooltip naming
        /// the writer/referent role.
        /// </summary>
        private static void RenderPoint(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTooltip>(11);
            builder.AddComponentParameter(12, "Text", "Rédacteur/Référent");
            builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(contenu =>
            {
                contenu.OpenElement(14, "div");
                contenu.AddAttribute(15, "class", "text-center");
                contenu.OpenComponent<MudIcon>(16);
                contenu.AddComponentParameter(17, "Class", "icon-etape");
                contenu.AddComponentParameter(18, "Size", Size.Small);
                contenu.AddComponentParameter(19, "Icon", Icons.Material.Filled.Add);
                contenu.CloseComponent();
                contenu.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the text of the preparation item: the creation date, then one or two actor lines,
        /// depending on whether the creator and the sender are the same identifier.
        /// </summary>
        private void RenderPreparation(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudAlert>(21);
            builder.AddComponentParameter(22, "NoIcon", true);
            builder.AddComponentParameter(23, "Severity", Severity.Success);
            builder.AddComponentParameter(24, "ChildContent", (RenderFragment)(alerte =>
            {
                alerte.OpenComponent<MudText>(25);
                alerte.AddComponentParameter(26, "Typo", Typo.body2);
                alerte.AddComponentParameter(27, "Class", "mud-text-secondary");
                alerte.AddComponentParameter(28, "ChildContent", (RenderFragment)(texte =>
                {
                    texte.AddMarkupContent(29, "Préparé le ");
                    // The stored date is converted to local time and shown with a 24-hour clock,
                    // seconds included, day first.
                    texte.AddContent(30, Parapheur!.DateCreation.ToLocalTime().ToString("dd/MM/yyyy HH:mm:ss"));
                }));
                alerte.CloseComponent();

                // When both identifiers match, a single combined line is shown; otherwise the
                // creator and the sender each get their own line.
                if (Parapheur!.Createur.Identifiant == Parapheur.Emetteur.Identifiant)
                {
                    RenderActeur(alerte, 31, "Rédacteur/Référent : ", Parapheur.Createur.Libelle);
                }
                else
                {
                    RenderActeur(alerte, 36, "Rédacteur : ", Parapheur.Createur.Libelle);
                    RenderActeur(alerte, 42, "Référent : ", Parapheur.Emetteur.Libelle);
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Uses five sequence numbers starting at sequence, so callers space their starts by at
        /// least five: 36 takes 36 to 40, and 42 takes 42 to 46.
        /// </summary>
        private static void RenderActeur(RenderTreeBuilder builder, int sequence, string titre, object? libelle)
        {
            builder.OpenComponent<MudText>(sequence);
            builder.AddComponentParameter(sequence + 1, "Typo", Typo.body2);
            builder.AddComponentParameter(sequence + 2, "ChildContent", (RenderFragment)(texte =>
            {
                // The title is written as markup inside a styled span, while libelle is added as
                // plain content after it.
                texte.AddMarkupContent(sequence + 3, $"<span Class=\"mud-text-secondary\">{titre}</span>");
                texte.AddContent(sequence + 4, libelle);
            }));
            builder.CloseComponent();
        }

        #endregion
        
        #region Variables
        
        /// <summary>
        /// Holds the ordered steps that the virtualized list displays; it starts empty and keeps
        /// its last contents while Parapheur is null.
        /// </summary>
        private List<Modeles.Circuit> etapes = new List<Modeles.Circuit>();
        
        #endregion
        
        #region Injections
        
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; } = null!;
        
        #endregion
    }
}
