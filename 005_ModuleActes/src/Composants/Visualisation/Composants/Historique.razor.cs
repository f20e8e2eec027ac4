/*
 * Renders one step of a history list in one of two layouts, chosen by Ui.EstTablette. On tablets
 * it is a plain full-width MudItem. Otherwise it is a MudTimelineItem whose dot is an icon with a
 * state tooltip. Both layouts share ContenuEtape, a tooltip showing the step's comment around a
 * MudAlert that holds the description and the state label. Colour and severity come from the
 * step's IdEtat together with the whole EtapesHistoriques list. A small style block follows either
 * layout.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Actes.ClientApi;
using Module.Actes.Helpers;
using Module.Actes.Modeles;
using MudBlazor;
using Partage.Composants.Helpers;
using Partage.Helpers;
using System.Collections.Generic;
namespace Module.Actes.Composants.Visualisation.Composants
{
    public class Historique : ComponentBase
    {
        /// <summary>
        /// CSS emitted after every render: it stretches each step to full width and makes the
        /// inline tooltip root inherit that width, so the tooltip wrapping the alert does not
        /// shrink it to its content.
        /// </summary>
        private const string StyleEtapes = "<style>\r\n    .etape-historique {\r\n        width: 100%;\r\n    }\r\n\r\n    .mud-tooltip-root.mud-tooltip-inline {\r\n        width: inherit;\r\n    }\r\n</style>";

        [Parameter]
        public Modeles.Historique EtapeHistorique { get; set; }

        [Inject]
        private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// All steps of the history, given to the Etat lookups next to the current step; it
        /// defaults to an empty list, so the lookups get null only if the parent explicitly passes
        /// null.
        /// </summary>
        [Parameter]
        public List<Modeles.Historique> EtapesHistoriques { get; set; } = new List<Modeles.Historique>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Ui.EstTablette)
            {
                // Sequence numbers 0–3 here and 4–11 in the other branch stay distinct, so the
                // renderer's diff can tell the two layouts apart; nested fragments keep their own
                // numbering.
                builder.OpenComponent<MudItem>(0);
                builder.AddComponentParameter(1, "Class", "etape-historique");
                builder.AddComponentParameter(2, "Style", "margin-left: 8px;");
                // The tablet layout passes true, so a line break follows the alert; the timeline
                // layout passes false.
                builder.AddComponentParameter(3, "ChildContent", ContenuEtape(true));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<MudTimelineItem>(4);
                // The colour depends on both the step's state and the full list of steps, not on
                // IdEtat alone.
                builder.AddComponentParameter(5, "Color", Etat.ObtenirCouleur(EtapeHistorique.IdEtat, EtapesHistoriques));
                builder.AddComponentParameter(6, "Variant", Variant.Filled);
                // The method group is cast to RenderFragment so the dot is drawn by RenduPastille
                // from the same EtapeHistorique.
                builder.AddComponentParameter(7, "ItemDot", (RenderFragment)RenduPastille);
                builder.AddComponentParameter(8, "ItemContent", (RenderFragment)(contenu =>
                {
                    contenu.OpenComponent<MudItem>(9);
                    contenu.AddComponentParameter(10, "Class", "etape-historique");
                    contenu.AddComponentParameter(11, "ChildContent", ContenuEtape(false));
                    contenu.CloseComponent();
                }));
                builder.CloseComponent();
            }

            builder.AddMarkupContent(12, StyleEtapes);
        }

        private void RenduPastille(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTooltip>(0);
            // The tooltip text is the state label, the same one RenduTextesEtape prints under the
            // description.
            builder.AddComponentParameter(1, "Text", Etat.ObtenirLibelle(EtapeHistorique.IdEtat));
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(infobulle =>
            {
                infobulle.OpenElement(3, "div");
                infobulle.AddAttribute(4, "class", "text-center");
                infobulle.OpenComponent<MudIcon>(5);
                infobulle.AddComponentParameter(6, "Size", Size.Small);
                infobulle.AddComponentParameter(7, "Icon", Etat.ObtenirIcone(EtapeHistorique.IdEtat));
                infobulle.CloseComponent();
                infobulle.CloseElement();
            }));
            builder.CloseComponent();
        }

        private RenderFragment ContenuEtape(bool avecSautDeLigne) => builder =>
        {
            builder.OpenComponent<MudTooltip>(0);
            // With a null, empty or whitespace comment the tooltip still wraps the alert but gets
            // the hidden-tooltip class, and its content fragment below renders nothing.
            builder.AddComponentParameter(1, "Class", string.IsNullOrWhiteSpace(EtapeHistorique.Commentaire) ? "hidden-tooltip" : "");
            builder.AddComponentParameter(2, "TooltipContent", (RenderFragment)(infobulle =>
            {
                if (!string.IsNullOrWhiteSpace(EtapeHistorique.Commentaire))
                {
                    infobulle.OpenComponent<MudText>(3);
                    infobulle.AddComponentParameter(4, "Typo", Typo.button);
                    // The comment is inserted as HTML markup rather than escaped text, so tags
                    // inside Commentaire are rendered as elements.
                    infobulle.AddComponentParameter(5, "ChildContent", (RenderFragment)(texte => texte.AddContent(6, (MarkupString)EtapeHistorique.Commentaire)));
                    infobulle.CloseComponent();
                }
            }));
            builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(alerte =>
            {
                alerte.OpenComponent<MudAlert>(8);
                alerte.AddComponentParameter(9, "NoIcon", true);
                // Severity, like the timeline colour, is looked up from the step's state and the
                // full list of steps.
                alerte.AddComponentParameter(10, "Severity", Etat.ObtenirSeveritee(EtapeHistorique.IdEtat, EtapesHistoriques));
                alerte.AddComponentParameter(11, "ChildContent", (RenderFragment)RenduTextesEtape);
                alerte.CloseComponent();
                if (avecSautDeLigne)
                {
                    alerte.AddMarkupContent(12, "\r\n<br>");
                }
            }));
            builder.CloseComponent();
        };

        private void RenduTextesEtape(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.body2);
            builder.AddComponentParameter(2, "Class", "mud-text-secondary");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(texte => texte.AddContent(4, DescriptionEtape())));
            builder.CloseComponent();
            builder.AddMarkupContent(5, "\r\n");
            builder.OpenComponent<MudText>(6);
            builder.AddComponentParameter(7, "Typo", Typo.body2);
            builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(texte => texte.AddContent(9, Etat.ObtenirLibelle(EtapeHistorique.IdEtat))));
            builder.CloseComponent();
        }

        /// <summary>
        /// Returns object because the result is either a sentence or the bare local date, and
        /// AddContent renders either one as text. For example, a non-empty Utilisateur gives the
        /// sentence naming that user with the local date, while a null or empty Utilisateur gives
        /// only the date value.
        /// </summary>
        private object DescriptionEtape()
        {
            if (!string.IsNullOrEmpty(EtapeHistorique.Utilisateur))
            {
                return $"L'étape de {EtapeHistorique.Utilisateur} a été réalisée le {EtapeHistorique.Date.ToLocalTime()}";
            }

            return EtapeHistorique.Date.ToLocalTime();
        }
    }
}
