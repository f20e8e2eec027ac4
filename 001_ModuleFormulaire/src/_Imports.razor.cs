/*
 * Brings the listed namespaces into scope for the module and declares a component whose only
 * member is an injected ResourcesHelper, filled by dependency injection when the component is
 * created.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.AspNetCore.Localization;
using Microsoft.JSInterop;
using MudBlazor;
using Partage.Composants.Helpers;
using System.Net.Http.Json;
using Module.Formulaire;
using Authentification;
using Authentification.Modeles;
namespace Module.Formulaire;

public class _Imports : ComponentBase
{
	#region Propriétés
	[Inject] private ResourcesHelper ResourcesHelper { get; set; }
	#endregion
}
