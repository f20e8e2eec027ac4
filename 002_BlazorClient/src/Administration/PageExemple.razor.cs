/*
 * Administration page restricted to the three listed roles, served at the fixed route, with the
 * resources helper injected by the framework.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Module.Template.Administration;
using Partage.Composants.Helpers;

namespace Module.Template.Administration;

[Authorize(Roles = "Administrateur, SuperAdministrateur,AdministrateurFonctionnel")]
[Route("/template/administration/exemple")]
public partial class PageExemple : ComponentBase
{
    /// <summary>
    /// Filled in by dependency injection before rendering.
    /// </summary>
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = null!;
}
