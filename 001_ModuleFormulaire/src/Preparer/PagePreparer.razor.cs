using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Module.Formulaire.Composants.Pages;
using Module.Formulaire.Modeles;
using MudBlazor;
using Partage.Composants.Helpers;
using System.Runtime.Intrinsics.Arm;
using Partage.Composants.Composants_Base.Modules.iXBlazor.Store.Features.Fonctionnalites.Configuration.Actions;
using System.Text.Json;
using System.Net.Http.Json;
using Module.Formulaire.Composants.Boitesdialogues;
using Module.Formulaire.Boitesdialogues.Questions;
using System.Text.Json.Nodes;
using Module.Formulaire.Composants.Commun.Feuilles_Style;
using Module.Core.Application.Modules.Composants.Servers;
using Composants.Core.Partage.Extensions;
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
		EtatEnum = EtatDossier.Preparer;
		cleModeTableau = "formulairePreparerTableau";
		base.OnInitialized();
	}
	#endregion
}
