/*
 * Lists a document's response files in a MudTable, one row per file with its icon, its name, a
 * download button and, unless DesactiverSupression is set, a delete button. The table is bound
 * directly to Document.Suivi.DocumentsReponse, so rendering needs Document.Suivi to be non-null.
 * Download passes the document and file identifiers to ClientSuivi. Deletion asks ClientSuivi
 * first. Only on success does it remove the file from that same list, raise DocumentChanged and
 * re-render. On failure it leaves the list untouched and shows an error snackbar.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Module.Actes.ClientApi;
using Module.Actes.Helpers;
using Module.Actes.Modeles;
using MudBlazor;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Module.Actes.Composants.Visualisation.Composants
{
	public class TableauFichiersReponses : ComponentBase
	{
		/// <summary>
		/// Inner SVG markup used as the Icon string of the download button, in the form MudBlazor
		/// accepts for icons.
		/// </summary>
		private const string IconeTelechargement = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5,20h14v-2H5V20z M19,9h-4V3H9v6H5l7,7L19,9z\"/></g>";

		private const string IconeSuppression = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>";

		[Inject]
		private ClientApi.Suivi ClientSuivi { get; set; }

		/// <summary>
		/// Defaults to an empty DocumentActes; Supprimer edits the list held by this object and
		/// then hands the same object to DocumentChanged.
		/// </summary>
		[Parameter]
		public DocumentActes Document { get; set; } = new DocumentActes();

		[Inject]
		private IDialogService DialogService { get; set; }

		[Inject]
		private HttpClient HttpClient { get; set; }

		[Parameter]
		public EventCallback<DocumentActes> DocumentChanged { get; set; }

		/// <summary>
		/// When true, only the delete button is omitted; download stays available.
		/// </summary>
		[Parameter]
		public bool DesactiverSupression { get; set; }

		[Inject]
		private ISnackbar Snackbar { get; set; }

		[Inject]
		private IJSRuntime JsRuntime { get; set; }

		[Inject]
		private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }

		/// <summary>
		/// The first argument receives the document's Identifiant (see the row buttons), the second
		/// the file's Identifiant.
		/// </summary>
		private async Task TelechargerDocumentReponse(int idMessage, int idAnnexe, string nomFichier)
		{
			await ClientSuivi.TelechargerDocumentReponse(idMessage, idAnnexe, nomFichier);
		}

		private async Task Supprimer(Modeles.Fichier fichier)
		{
			// The server call comes first: if it reports failure, the method returns before
			// touching the local list, so the table and the parent keep showing the file.
			if (!await ClientSuivi.SupprimerAnnexe(fichier.Identifiant))
			{
				Snackbar.Add($"Une erreur est survenu lors de la supression du document : {fichier.Nom}.", Severity.Error);
				return;
			}

			Document.Suivi.DocumentsReponse.Remove(fichier);
			await DocumentChanged.InvokeAsync(Document);
			Snackbar.Add($"Le document {fichier.Nom} a été supprimé avec succès.", Severity.Success);
			// The list was changed in place and no parameter changed, so an explicit re-render is
			// needed for the row to disappear.
			StateHasChanged();
		}

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudText>(0);
			builder.AddComponentParameter(1, "Typo", Typo.h6);
			builder.AddComponentParameter(2, "Color", Color.Primary);
			builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(titre => titre.AddContent(4, "Fichier")));
			builder.CloseComponent();

			// Items receives the list object itself, which is why Supprimer's in-place Remove
			// followed by StateHasChanged updates the rows.
			builder.OpenComponent<MudTable<Modeles.Fichier>>(5);
			builder.AddComponentParameter(6, "Items", Document.Suivi.DocumentsReponse);
			builder.AddComponentParameter(7, "Hover", true);
			builder.AddComponentParameter(8, "Dense", true);
			builder.AddComponentParameter(9, "Striped", true);
			builder.AddComponentParameter(10, "Breakpoint", Breakpoint.None);
			builder.AddComponentParameter(11, "Bordered", true);
			builder.AddComponentParameter(12, "Elevation", 0);
			// Column widths follow header order: 80% for the name, 20% for the actions.
			builder.AddComponentParameter(13, "ColGroup", (RenderFragment)(colonnes => colonnes.AddMarkupContent(14, "<col style=\"width: 80%;\">\r\n<col style=\"width: 20%;\">")));
			builder.AddComponentParameter(15, "HeaderContent", (RenderFragment)RenduEntete);
			// The method group RenduLigne is converted to RenderFragment<Fichier>, so MudTable
			// calls it once per item of Items.
			builder.AddComponentParameter(16, "RowTemplate", (RenderFragment<Modeles.Fichier>)RenduLigne);
			builder.CloseComponent();
		}

		private void RenduEntete(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudTh>(0);
			builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(entete => entete.AddContent(2, "Nom")));
			builder.CloseComponent();
			builder.OpenComponent<MudTh>(3);
			builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(entete => entete.AddContent(5, "Actions")));
			builder.CloseComponent();
		}

		private RenderFragment RenduLigne(Modeles.Fichier fichier) => builder =>
		{
			builder.OpenComponent<MudTd>(0);
			builder.AddComponentParameter(1, "Class", "placementContenu");
			builder.AddComponentParameter(2, "DataLabel", "Nom");
			// Each cell lambda captures the row's fichier, so the name and the buttons always act
			// on their own row.
			builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(cellule => RenduNomFichier(cellule, fichier)));
			builder.CloseComponent();
			builder.OpenComponent<MudTd>(4);
			builder.AddComponentParameter(5, "DataLabel", Resources.Actions);
			builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(cellule => RenduActions(cellule, fichier)));
			builder.CloseComponent();
		};

		private void RenduNomFichier(RenderTreeBuilder builder, Modeles.Fichier fichier)
		{
			builder.OpenComponent<MudItem>(0);
			builder.AddComponentParameter(1, "Class", "styleLibelle");
			builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(libelle =>
			{
				libelle.OpenComponent<MudItem>(3);
				libelle.AddComponentParameter(4, "Style", "display: inline-flex");
				libelle.AddComponentParameter(5, "ChildContent", (RenderFragment)(ligne =>
				{
					ligne.OpenComponent<MudIcon>(6);
					// Both the icon and its CSS class are derived by FichierHelper from this file.
					ligne.AddComponentParameter(7, "Icon", FichierHelper.IconFichier(fichier));
					ligne.AddComponentParameter(8, "Class", FichierHelper.ClassIcon(fichier, ""));
					ligne.CloseComponent();
					ligne.OpenComponent<MudItem>(9);
					ligne.AddComponentParameter(10, "Style", "margin-top: auto; margin-bottom: auto;");
					ligne.AddComponentParameter(11, "ChildContent", (RenderFragment)(nom => nom.AddContent(12, fichier.Nom)));
					ligne.CloseComponent();
				}));
				libelle.CloseComponent();
			}));
			builder.CloseComponent();
		}

		private void RenduActions(RenderTreeBuilder builder, Modeles.Fichier fichier)
		{
			builder.OpenComponent<MudTooltip>(0);
			builder.AddComponentParameter(1, "Text", "Telecharger le document");
			builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(infobulle =>
			{
				infobulle.OpenComponent<MudIconButton>(3);
				infobulle.AddComponentParameter(4, "Class", "telechargement placementBoutonActions");
				infobulle.AddComponentParameter(5, "Icon", IconeTelechargement);
				infobulle.AddComponentParameter(6, "Size", Size.Small);
				// The same download is wired both to touch start and to click. It passes the
				// document Identifiant as the message id, the file Identifiant as the annex id,
				// and the file name.
				infobulle.AddComponentParameter(7, "ontouchstart", EventCallback.Factory.Create<TouchEventArgs>(this, () => TelechargerDocumentReponse(Document.Identifiant, fichier.Identifiant, fichier.Nom)));
				infobulle.AddComponentParameter(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => TelechargerDocumentReponse(Document.Identifiant, fichier.Identifiant, fichier.Nom)));
				infobulle.CloseComponent();
			}));
			builder.CloseComponent();

			// Unlike download, the delete button has no tooltip, and it is skipped entirely when
			// DesactiverSupression is true.
			if (!DesactiverSupression)
			{
				builder.OpenComponent<MudIconButton>(9);
				builder.AddComponentParameter(10, "Class", "placementBoutonActions");
				builder.AddComponentParameter(11, "Icon", IconeSuppression);
				builder.AddComponentParameter(12, "aria-label", "delete");
				// Creating the callback with this as receiver makes Blazor re-render this
				// component once Supprimer completes.
				builder.AddComponentParameter(13, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Supprimer(fichier)));
				builder.CloseComponent();
			}
		}
	}
}
