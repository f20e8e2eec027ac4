/*
 * Code-behind of a chip that displays a folder's state from the required folder parameter.
 */
using Module.Template.Modeles;
using Module.Template.Helpers;
using Microsoft.AspNetCore.Components;
using Partage.Composants.Helpers;

namespace Module.Template.Composants.Commun;

public partial class MudChipDossierEtat
{
    [Inject] private ResourcesHelper? ResourcesHelper { get; set; }

    /// <summary>
    /// The null! initializer only silences the nullable warning, so the parent must supply a
    /// folder.
    /// </summary>
    [Parameter][EditorRequired] public Dossier Dossier { get; set; } = null!;
}
