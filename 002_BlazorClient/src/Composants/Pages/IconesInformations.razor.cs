/*
 * Shows an attachment icon for one Dossier and passes it the attachment count; when that count is
 * zero or less, nothing is rendered.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Template.Modeles;
using Partage.Composants.Helpers;
using Partage.Composants.Informations;

namespace Module.Template.Composants.Pages;


public class IconesInformations : ComponentBase
{
    [Parameter]
    public Dossier Dossier { get; set; }

    [Inject] private ResourcesHelper ResourcesHelper { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Dossier.NombrePiecesJointes > 0)
        {
            // The sequence numbers 0 and 1 are constants at this call site, so Blazor's diff can
            // match the icon frame from one render to the next.
            builder.OpenComponent<IconePiecesJointes>(0);
            builder.AddComponentParameter(1, "NombrePiecesJointes", Dossier.NombrePiecesJointes);
            builder.CloseComponent();
        }
    }
}
