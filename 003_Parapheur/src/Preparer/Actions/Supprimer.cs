/*
 * Toolbar action that deletes the dossiers selected in the base button: after a confirmation
 * dialog it sends one DELETE request per dossier, in turn, and reports each outcome in a snackbar.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Partage.Composants.Helpers;
using System.Net.Http;
using System.Net.Http.Json;

namespace Module.Parapheur.Preparer.Actions;

public class Supprimer : Partage.Composants.BoutonAction<Module.Parapheur.Modeles.Dossier>
{
	[Inject]
	private IDialogService DialogService { get; set; }

	[Inject]
	private HttpClient HttpClient { get; set; }

	[Inject]
	private ResourcesHelper ResourcesHelper { get; set; }


	protected override void BuildRenderTree(RenderTreeBuilder __builder)
	{
		base.BuildRenderTree(__builder);
	}

	/// <summary>
	/// Label, icon, colour and type are set before base.OnInitialized so the inherited button
	/// renders with them.
	/// </summary>
	protected override void OnInitialized()
	{
		Libelle = Resources.Supprimer;
		Icone = Icons.Material.Filled.Delete;
		Color = Color.Default;
		Type = Partage.Composants.IconBouton.TypeBouton.Action;

		base.OnInitialized();
	}

	private bool AutoriseAction(Module.Parapheur.Modeles.Dossier dossier)
	{
		return dossier is { Etat: 15 };
	}

	public override async Task<bool> Executer()
	{
		if (DossiersSelectionnes is null || !DossiersSelectionnes.Any())
		{
			Snackbar.Add(Resources.AucunDossierSelectionne, Severity.Warning);
			return false;
		}

		// The confirmation text carries the number of selected dossiers; cancelling ends the
		// action with false.
		bool confirm = await DemanderValidation(Resources.SuppressionDossier, ResourcesHelper.AdapterEtesVousSur(string.Format(Resources.SuppressionDossierValidation, DossiersSelectionnes.Count)));
		if (!confirm)
		{
			return false;
		}

		foreach (Module.Parapheur.Modeles.Dossier dossier in DossiersSelectionnes)
		{
			HttpResponseMessage response = await HttpClient.DeleteAsync($"api/Message/{dossier.Identifiant}");
			string result = await response.Content.ReadAsStringAsync();
			// A dossier is removed locally only when the response body parses as an integer; any
			// other body reports an error and the loop moves on to the next dossier.
			if (!int.TryParse(result, out int id))
			{
				Snackbar.Add(string.Format(Resources.SuppressionDossierImpossible, dossier.Libelle), Severity.Error);
			}
			else
			{
				await SupprimerDossier(dossier);
				Snackbar.Add(string.Format(Resources.SuppressionDossierSuccess, dossier.Libelle), Severity.Success);
			}
		}

		// Returns true once confirmed, even if some deletions failed.
		return true;
	}
}
