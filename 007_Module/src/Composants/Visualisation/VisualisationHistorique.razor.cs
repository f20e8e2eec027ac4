/*
 * Shows a dossier's history as a MudTimeline with entries placed on the right side. The entries
 * come from VisualisationModel.Historiques through Virtualize, so only items near the visible area
 * are built. Each entry has a dot with the state icon, whose tooltip holds the state label, and a
 * card with the comment, or a placeholder when there is none, above the date and time.
 */
using Module.Facture.Modeles;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using MudBlazor;
using Partage.Composants.Helpers;

namespace Module.Facture.Composants.Visualisation;

public partial class VisualisationHistorique : ComponentBase
{

    [Inject] private ResourcesHelper ResourcesHelper { get; set; }

    [Parameter]
    public Modeles.Visualisation VisualisationModel { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent(0, typeof(MudTimeline));
        // Hiding horizontal overflow keeps content wider than the timeline from producing a
        // sideways scrollbar.
        __builder.AddAttribute(1, "Style", "overflow-x: hidden;");
        __builder.AddAttribute(2, "TimelineAlign", TimelineAlign.Default);
        __builder.AddAttribute(3, "TimelinePosition", TimelinePosition.Right);
        __builder.AddAttribute(4, "ChildContent", (RenderFragment)(__builder2 =>
        {
            // Virtualize builds only the entries in or near view and measures their heights as
            // they appear, so a long history does not create every timeline item at once.
            __builder2.OpenComponent(5, typeof(Virtualize<Modeles.Historique>));
            // Virtualize takes an ICollection, and VisualisationModel must be set before the first
            // render because Historiques is read here with no null check.
            __builder2.AddAttribute(6, "Items", VisualisationModel.Historiques);
            __builder2.AddAttribute(7, "ChildContent", (RenderFragment<Modeles.Historique>)((historique) => (__builder3) =>
            {
                __builder3.OpenComponent(8, typeof(MudTimelineItem));
                __builder3.AddAttribute(9, "Variant", Variant.Filled);
                __builder3.AddAttribute(10, "ItemDot", (RenderFragment)(__builder4 =>
                {
                    // The dot itself shows only the small EtatIcon; the state's text label is
                    // reachable only by hovering it.
                    __builder4.OpenComponent(11, typeof(MudTooltip));
                    __builder4.AddAttribute(12, "Text", historique.EtatLibelle);
                    __builder4.AddAttribute(13, "ChildContent", (RenderFragment)(__builder5 =>
                    {
                        __builder5.OpenElement(14, "div");
                        __builder5.AddAttribute(15, "class", "text-center");
                        __builder5.OpenComponent(16, typeof(MudIcon));
                        __builder5.AddAttribute(17, "Size", Size.Small);
                        __builder5.AddAttribute(18, "Icon", historique.EtatIcon);
                        __builder5.CloseComponent();
                        __builder5.CloseElement();
                    }
                    ));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.AddAttribute(19, "ItemContent", (RenderFragment)(__builder4 =>
                {
                    __builder4.OpenComponent(20, typeof(MudItem));
                    __builder4.AddAttribute(21, "Class", "etape-historique");
                    __builder4.AddAttribute(22, "ChildContent", (RenderFragment)(__builder5 =>
                    {
                        __builder5.OpenComponent(23, typeof(MudAlert));
                        __builder5.AddAttribute(24, "NoIcon", true);
                        __builder5.AddAttribute(25, "Severity", Severity.Normal);
                        __builder5.AddAttribute(26, "ChildContent", (RenderFragment)(__builder6 =>
                        {
                            // Null, empty and whitespace-only comments all take the placeholder
                            // branch, so every card starts with a line of text in the same button
                            // style.
                            if (!string.IsNullOrWhiteSpace(historique.Commentaire))
                            {
                                __builder6.OpenComponent(27, typeof(MudText));
                                __builder6.AddAttribute(28, "Typo", Typo.button);
                                __builder6.AddAttribute(29, "ChildContent", (RenderFragment)(__builder7 =>
                                {
                                    // The MarkupString cast makes the renderer insert the comment
                                    // as raw HTML instead of encoding it, so a comment holding
                                    // <b>x</b> shows x in bold.
                                    __builder7.AddContent(30, (MarkupString)historique.Commentaire);
                                }
                                ));
                                __builder6.CloseComponent();
                            }
                            else
                            {
                                __builder6.OpenComponent(31, typeof(MudText));
                                __builder6.AddAttribute(32, "Typo", Typo.button);
                                __builder6.AddAttribute(33, "ChildContent", (RenderFragment)(__builder7 =>
                                {
                                    __builder7.AddContent(34, "Aucun commentaire");
                                }
                                ));
                                __builder6.CloseComponent();
                            }
                            __builder6.OpenComponent(35, typeof(MudText));
                            __builder6.AddAttribute(36, "Typo", Typo.body2);
                            __builder6.AddAttribute(37, "ChildContent", (RenderFragment)(__builder7 =>
                            {
                                // Prints a zero-padded day and month, a four-digit year and
                                // 24-hour time, so 2:07 pm shows as 14:07; each slash in the
                                // format becomes the current culture's date separator.
                                __builder7.AddContent(38, historique.Date.ToString("dd/MM/yyyy HH:mm"));
                            }
                            ));
                            __builder6.CloseComponent();
                        }
                        ));
                        __builder5.CloseComponent();
                    }
                    ));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(39, "\r\n\r\n");
        // The etape-historique rule stretches each entry's card to the full width of its side of
        // the timeline.
        __builder.AddMarkupContent(40, "<style>\r\n    .etape-historique {\r\n        width: 100%;\r\n    }\r\n\r\n</style>");
    }
}
