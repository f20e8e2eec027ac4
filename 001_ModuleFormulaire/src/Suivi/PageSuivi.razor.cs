/*
 * Page for following forms, reachable only with the 128-visualisation role. It differs from the
 * preparation page only in its state value and table key.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Module.Formulaire.Composants.Pages;
using Module.Formulaire.Modeles;
using MudBlazor;
using Partage.Composants.Helpers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Nodes;
using Blazored.LocalStorage;
namespace Module.Formulaire.Suivi;

[Authorize(Roles = "128-visualisation")]
[Route("/formulaire/suivi")]
public class PageSuivi : PageBase
{
	#region Propriétés
	[Inject] private ResourcesHelper ResourcesHelper { get; set; }
	#endregion
	#region Hook
	protected override void OnInitialized()
	{
		// Set before base.OnInitialized, so the base initialization runs with them in place.
		EtatEnum = EtatDossier.Suivi;
		cleModeTableau = "formulaireSuiviTableau";
		base.OnInitialized();
	}
	#endregion
}
