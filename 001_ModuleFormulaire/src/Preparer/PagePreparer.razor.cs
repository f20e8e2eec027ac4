/*
 * Page for preparing forms, reachable only with the 128-create_saisie role. It sets its state and
 * table key before the shared page initialization runs.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Module.Formulaire.Composants.Pages;
using Module.Formulaire.Modeles;
using MudBlazor;
using Partage.Composants.Helpers;
using System.Text.Json;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
namespace Module.Formulaire.Preparer;

[Authorize(Roles = "128-create_saisie")]
[Route("/formulaire/preparer")]
public class PagePreparer : PageBase
{
	#region Propriétés
	[Inject] private ResourcesHelper ResourcesHelper { get; set; }
	#endregion
	#region Hook
	protected override void OnInitialized()
	{
		// Assigned before base.OnInitialized, so the base initialization already sees these
		// values.
		EtatEnum = EtatDossier.Preparer;
		cleModeTableau = "formulairePreparerTableau";
		base.OnInitialized();
	}
	#endregion
}
