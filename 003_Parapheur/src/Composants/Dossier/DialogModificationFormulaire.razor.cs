/*
 * Shows a form-editing page inside a dialog and returns the user's form attachments for a message.
 * On initialization it builds the iframe address from the form token and the message id, with a
 * ticket for the signed-in user. On submit it asks the page script to save the iframe, reads the
 * attachments for the message and closes the dialog with them.
 */
using Authentification.Store;
using Compatibilite;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using Module.Parapheur.ClientApi;
using MudBlazor;
using Newtonsoft.Json;
using Partage.Composants;
using Partage.Composants.Helpers;
using System.Net.Http;

namespace Module.Parapheur.Composants.Dossier;

public partial class DialogModificationFormulaire : ComponentBase
{
	#region Paramètres

	[Parameter]
	public int IdMessage { get; set; }


	[Parameter]
	public string TokenFormulaire { get; set; }
	#endregion Paramètres

	#region Variables

		public string IframeFormulaireUrl { get; set; }

		[CascadingParameter] MudDialogInstance MudDialog { get; set; }

	#endregion Variables

	#region Fonctions

		protected override async Task OnInitializedAsync()
	{
		Authentification.Modeles.Authentification authentification = AuthentificationState.Value.Authentification;


		// The query asks for iframe mode and export only. The string returned for the user name
		// becomes the iframe address.
		string urlFormulaireSignature = await CompatibiliteV4.ConstruireUrlCompleteAvecTicket(authentification.Utilisateur.NomUtilisateur,
			"Form/Edit/" + TokenFormulaire + "?mode=iframe&idMsg=" + IdMessage + "&exportOnly=1"
			);


		IframeFormulaireUrl = urlFormulaireSignature;

		await base.OnInitializedAsync();
	}

	private void Cancel()
	{
		MudDialog.Cancel();
	}

	public bool Chargement { get; set; }

	private async void Submit()
	{
		Chargement = true;
		Authentification.Modeles.Authentification authentification = AuthentificationState.Value.Authentification;

		// The attachment fetch waits until this script call returns, so the list it reads comes
		// after the save request.
		await JsRuntime.InvokeVoidAsync("sauvegarderIframeFomulaireEdition", authentification.Utilisateur.Identifiant, IdMessage);
		var fichierFormulaires = await ClientPreparer.RecupererAnnexesFormulairesUtilisateur(IdMessage);
		

		// The caller gets the fetched attachment list as the data of an Ok result.
		MudDialog.Close(DialogResult.Ok(fichierFormulaires));
	}

		#endregion Fonctions
}
