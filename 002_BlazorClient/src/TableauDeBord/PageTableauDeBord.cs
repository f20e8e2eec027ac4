/*
 * Dashboard page reached at both /template and /template/tableauDeBord with role "200". It only
 * renders the module's TableauDeBord component with NomModule set to "Template".
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Module.Template.TableauDeBord;

[Authorize(Roles = "200")]
[Route("/template/tableauDeBord")]
[Route("/template")]
public class PageTableauDeBord : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Composants.TableauDeBord>(0);
        builder.AddComponentParameter(1, "NomModule", "Template");
        builder.CloseComponent();
    }
}
