/*
 * Routable Blazor component for the options administration page. It renders one fixed markup frame
 * holding a heading and an empty style block.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Partage.Composants.Helpers;

namespace Module.Parapheur.Administration
{
    [Authorize(Roles = "86, Administrateur, SuperAdministrateur,AdministrateurFonctionnel")]
    [Route("/parapheur/administration/options")]
    public class PageOptions : ComponentBase
    {
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; } = default!;

        /// <summary>
        /// All the output is a single static frame, so nothing here depends on state or parameters.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h1>Options</h1>\r\n\r\n\r\n<style></style>");
        }
    }
}
