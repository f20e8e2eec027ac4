/*
 * Renders a row of small status icons for one Dossier, each shown only when its own condition on
 * that dossier holds: a stamped marker, an attachment count, a follow-up marker, and markers for
 * two Etat values. Each marker except the attachment one is a MudIcon wrapped in a MudTooltip
 * whose text comes from Resources. The render tree is built by hand, so each call site has a fixed
 * sequence number that Blazor uses to diff renders.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Module.Actes.Modeles;
using Module.Actes.Services.Enumerations;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Composants.Informations;

namespace Module.Actes.Composants
{
    /// <summary>
    /// Dossier must be set by the parent: BuildRenderTree reads its members with no null check, so
    /// rendering with a null Dossier throws.
    /// </summary>
    public class IconesInformation : ComponentBase
    {
        [Parameter]
        public Dossier Dossier { get; set; }

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// The blocks are independent, so several icons can appear together; for example a stamped
        /// dossier with 2 annexes shows the stamp icon followed by an attachment icon with count 2.
        /// Sequence numbers 0 to 25 are each used once; a new block needs fresh numbers, not reused
        /// ones.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            if (Dossier.ActesTamponne)
            {
                __builder.OpenComponent<MudTooltip>(0);
                __builder.AddComponentParameter(1, "Text", string.Format(Resources.ActesTamponne));
                // ChildContent is a RenderFragment lambda that MudTooltip runs later, which is why
                // it writes through its own builder parameter instead of the outer one.
                __builder.AddComponentParameter(2, "ChildContent", (RenderFragment)((__builder2) =>
                {
                    __builder2.OpenComponent<MudIcon>(3);
                    __builder2.AddComponentParameter(4, "id", "icone-info-acte-tamponne");
                    // Icon receives raw SVG markup as a string rather than a named icon constant.
                    __builder2.AddComponentParameter(5, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g>" +
                        "<g><g><path d=\"M4,14v8h16v-8H4z M18,18H6v-2h12V18z M12,2C9.24,2,7,4.24,7,7l5,7l5-7C17,4.24,14.76,2,12,2z\"/></g></g>");
                    __builder2.CloseComponent();
                }));
                __builder.CloseComponent();
            }

            // A count of zero or below renders nothing here.
            if (Dossier.NombreAnnexes > 0)
            {
                __builder.OpenComponent<IconePiecesJointes>(6);
                __builder.AddComponentParameter(7, "NombrePiecesJointes", Dossier.NombreAnnexes);
                __builder.CloseComponent();
            }

            if (Dossier.ActesSuivi)
            {
                __builder.OpenComponent<MudTooltip>(8);
                __builder.AddComponentParameter(9, "Text", string.Format(Resources.RetourPrefecture));
                __builder.AddComponentParameter(10, "ChildContent", (RenderFragment)((__builder2) =>
                {
                    __builder2.OpenComponent<MudIcon>(11);
                    __builder2.AddComponentParameter(12, "id", "icone-info-acte-tamponne");
                    __builder2.AddComponentParameter(13, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M13 3c-4.97 0-9 4.03-9 9H1l3.89 3.89.07.14L9 12H6c0-3.87 3.13-7 7-7s7 3.13 7 7-3.13 7-7 7c-1.93 0-3.68-.79-4.94-2.06l-1.42 1.42C8.27 19.99 10.51 21 13 21c4.97 0 9-4.03 9-9s-4.03-9-9-9zm-1 5v5l4.25 2.52.77-1.29-3.52-2.09V8H12z\"/>");
                    __builder2.CloseComponent();
                }));
                __builder.CloseComponent();
            }
            // Etat is stored as an int, so the enum member is cast before comparing; since both
            // tests are equality on one value, at most one of these last two blocks renders.
            if (Dossier.Etat == (int)EtatDossierTdt.AccuseReceptionRetire)
            {
                __builder.OpenComponent<MudTooltip>(14);
                __builder.AddComponentParameter(15, "Text", Resources.EtatAccuseReceptionRetire);
                __builder.AddComponentParameter(16, "ChildContent", (RenderFragment)((__builder2) =>
                {
                    __builder2.OpenComponent<MudIcon>(17);
                    __builder2.AddComponentParameter(18, "id", "icone-info-accuse-reception-retire");
                    __builder2.AddComponentParameter(19, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\" x=\"0\"/></g>" +
                        "<g><g><g><path d=\"M3,8.41l9,9l7-7V15h2V7h-8v2h4.59L12,14.59L4.41,7L3,8.41z\"/></g></g></g>");
                    __builder2.CloseComponent();
                }));
                __builder.CloseComponent();
            }
            // Reuses the previous block's icon markup and element id; only the tooltip text
            // differs.
            if (Dossier.Etat == (int)EtatDossierTdt.Anomalie)
            {
                __builder.OpenComponent<MudTooltip>(20);
                __builder.AddComponentParameter(21, "Text", Resources.AnomalieRetire);
                __builder.AddComponentParameter(22, "ChildContent", (RenderFragment)((__builder2) =>
                {
                    __builder2.OpenComponent<MudIcon>(23);
                    __builder2.AddComponentParameter(24, "id", "icone-info-accuse-reception-retire");
                    __builder2.AddComponentParameter(25, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\" x=\"0\"/></g>" +
                        "<g><g><g><path d=\"M3,8.41l9,9l7-7V15h2V7h-8v2h4.59L12,14.59L4.41,7L3,8.41z\"/></g></g></g>");
                    __builder2.CloseComponent();
                }));
                __builder.CloseComponent();
            }
        }
    }
}
