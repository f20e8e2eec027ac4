/*
 * Previews one file of a dossier and lets the user annotate it. When parameters change, the
 * component loads a file only if its effective identifier differs from the last one loaded. The
 * file name picks the rendering path: XML annex content is fetched as HTML, PDFs get a viewer URL,
 * and anything else is marked unknown. An annotation dialog can report changes that trigger a
 * reload of this file or of the enclosing visualisation dialog. The Chargement flag and
 * StateHasChanged calls bracket each load so the view shows a loading state.
 */
using System.Runtime.CompilerServices;
using System.Text.Json;
using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using Module.Parapheur.Composants.Dialog;
using Module.Parapheur.Modeles;
using MudBlazor;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Partage.Helpers.Extensions;
using Partage.Helpers.Services;
using Syncfusion.Blazor.PdfViewer;

namespace Module.Parapheur.Composants.Dossier
{
	public partial class Apercu : ComponentBase
	{
		/// <summary>
		/// Starts true and is cleared only after the mobile PDF viewer has loaded and fitted the
		/// document to its width.
		/// </summary>
		public bool ChargementMobile { get; set; } = true;
		public enum Document
		{
			Pdf,
			Html,
			Doc,
			Inconnu = 9999
		}
		[Inject] private ClientApi.Fichier ClientFichier { get; set; }
		[Inject] private ClientApi.Emplacement ClientEmplacement { get; set; }
		[Inject] private ClientApi.AnnotationPdf ClientAnnotationPdf { get; set; }
		[Inject] private BrowserService BrowserService { get; set; }
		[Inject] private IDialogService DialogService { get; set; }
		[Inject] private IConfiguration Configuration { get; set; }
		[Inject] private HttpClient HttpClient { get; set; }
		[Inject] private IState<AuthentificationState> AuthentificationState { get; set; }
		[Inject] private IJSRuntime JsRuntime { get; set; }
		[Inject] private ISnackbar Snackbar { get; set; }
		[Inject] private ResourcesHelper ResourcesHelper { get; set; }
		[Parameter]
		public bool AfficherBoutonPleinEcran { get; set; }
		[Parameter] public EventCallback AfficherPleinEcran { get; set; }
		
		public bool Chargement { get; set; }
		[CascadingParameter] public DialogVisualisation DiaVisualisation { get; set; }
		[Parameter] public Modeles.Dossier Dossier { get; set; }
		[Parameter] public EventCallback<List<Modeles.Dossier>> DossiersSelectionnesChanged { get; set; }
		[Parameter] public List<Modeles.Dossier> DossiersSelectionnes { get; set; } = new();
		[Parameter] public Fichier Fichier { get; set; }
		[Parameter] public List<Fichier> Fichiers { get; set; } = new();
		public int Identifiant { get; set; }
		public int IdFile { get; set; }

		/// <summary>
		/// Filled once in OnInitialized, so it carries the bearer token held at that moment and
		/// does not follow later changes to the authentication state.
		/// </summary>
		private List<AjaxHeader> ajaxHeaders = new List<AjaxHeader>();


		private Modeles.Parapheur parapheur;
		[Parameter]
		public Modeles.Parapheur Parapheur
		{
			get => parapheur;
			set
			{
				parapheur = value;
			}
		}
		public string PathFile { get; set; }
		public Document TypeDocument { get; private set; }
		[Parameter] public EventCallback<Modeles.Dossier> UpdateDossier { get; set; }
		[Inject] public ClientApi.Dossier ClientDossier { get; set; }

		private string ServiceUrl => $"{Configuration.ObtenirUrlSocleWeb()}api/PdfViewer";
		private string ServiceUrlApercu => $"{Configuration.ObtenirUrlSocleWeb()}api/PdfViewer/Apercu";

		protected override void OnInitialized()
		{
			ajaxHeaders.Add(new AjaxHeader()
			{
				HeaderName = "Authorization",
				HeaderValue = $"Bearer {AuthentificationState.Value.Authentification.Bearer}"
			});
			base.OnInitialized();
		}


		/// <summary>
		/// Opens the Annoter dialog with the current parapheur and files, then uses its result to
		/// update the dossier's placement count and reload whatever the dialog reports as changed;
		/// a cancelled dialog changes nothing.
		/// </summary>
		public async Task Annoter(bool isPlacement = false)
		{
			var options = new DialogOptions
			{
				FullScreen = false,
				MaxWidth = MaxWidth.ExtraSmall
			};
			// Phones and non-HD tablets get a full-screen dialog; every other device keeps the
			// extra-small one.
			if (Ui.EstMobileOuTablette() && !Ui.EstTabletteHD())
			{
				options = new DialogOptions()
				{
					FullScreen = true
				};
			}
			DialogParameters parameters = new()
			{
				{ nameof(Dialog.Annoter.Parapheur), Parapheur },
				{ nameof(Dialog.Annoter.Fichiers), Fichiers },
				{ nameof(Dialog.Annoter.FichierSelectionne), Fichier },
				{ nameof(Dialog.Annoter.AfficherSigner), isPlacement }
			};
			var titre = isPlacement ? Resources.TitreFenetrePlacementSignature : Resources.TitreFenetreAnnoter;
			var diaContent = DialogService.Show<Annoter>(titre, parameters, options);
			var result = await diaContent.Result;
			if (result.Canceled)
				return;
			// Identifiant is refreshed before any reload so that a later OnParametersSetAsync for
			// the same file sees no change and does not load it again.
			Identifiant = Fichier.IdentifiantFusion ?? Fichier.IdentifiantPdf ?? Fichier.Identifiant;
			// The dialog must return a 3-item tuple of (List<Fichier>, bool, bool); any other
			// shape ends the method here, after Identifiant was already set.
			if (result.Data is not ITuple data || data.Length != 3 || data[0] is not List<Fichier> fichiers || data[1] is not bool || data[2] is not bool) return;
			var modificationAnnotation = (bool)data[1];
			var modificationAnnotationNonPDF = (bool)data[2];
			// Counts placements across all returned files, for example two files with 3 and 1
			// placements give 4.
			Dossier.NombreEmplacements = fichiers.Sum(f => f.Emplacements.Count);
			//Si on est dans la visualisation, il ne faut pas mettre à jour le dossier
			if (DiaVisualisation == null)
			{
				await UpdateDossier.InvokeAsync(Dossier);
			}

			//Dans le cas d'une gestion de fichiers
			if (modificationAnnotation)
			{
				await ChargerFichier();
				StateHasChanged();
			}
			//Dans le cas de la visualisation du dossier
			if (modificationAnnotationNonPDF && DiaVisualisation != null)
			{
				await DiaVisualisation.ChargerParapheur();
				StateHasChanged();
			}
		}


		/// <summary>
		/// The checks run in order: a name ending in .xml (any case, e.g. "Annexe.XML") is rendered
		/// as HTML; a .pdf name, or any file that has a PDF identifier, goes to the viewer;
		/// everything else is Inconnu.
		/// </summary>
		public async Task ChargerFichier()
		{
			Chargement = true;
			StateHasChanged();
			if (Fichier.Libelle.ToLower().EndsWith(".xml"))
			{
				TypeDocument = Document.Html;
				await ChargerXml();
			}
			else if (Fichier.Libelle.ToLower().EndsWith(".pdf") ||
					 Fichier.IdentifiantPdf.HasValue)
			{
				TypeDocument = Document.Pdf;
				// Prefers the merged identifier, then the PDF one, then the file's own, so a file
				// with IdentifiantFusion 12 and IdentifiantPdf 7 opens as 12.
				IdFile = Fichier.IdentifiantFusion ?? Fichier.IdentifiantPdf ?? Fichier.Identifiant;
				var urlFichier = await ClientFichier.ObtenirUrlFichier(Fichier, Configuration);
				// An empty URL leaves PathFile at its previous value.
				if (!string.IsNullOrEmpty(urlFichier))
				{
					PathFile = urlFichier;
				}
			}
			else
			{
				TypeDocument = Document.Inconnu;
			}

			Chargement = false;
			StateHasChanged();
		}

		public async Task EnvoiAnnotationsPriveesAssistants()
		{
			// A null result is the only failure signal; on success the returned annotations
			// replace the parapheur's current ones and its signature mode is switched.
			var result = await ClientDossier.EnvoyerAnnotationPriveeAssistants(AuthentificationState.Value.Authentification.Organisation, parapheur.Identifiant, AuthentificationState.Value.Authentification.Utilisateur);
			if (result == null)
			{
				Snackbar.Add(Resources.ErreurEnvoiAnnotationsPriveesAssistants, Severity.Error);
				return;
			}
			Snackbar.Add(Resources.SuccesEnvoiAnnotationsPriveesAssistants, Severity.Success);
			Parapheur.Configuration.Signature = Module.Parapheur.Parapheur.Configuration.SignatureAnnotationsPriveesAssistants;
			Parapheur.Annotations.Clear();
			Parapheur.Annotations = result;
		}

		protected string Auteur()
		{
			var utilisateur = AuthentificationState.Value.Authentification.Utilisateur;
			return $"{utilisateur.Prenom} {utilisateur.Nom}";
		}

		protected override async Task OnAfterRenderAsync(bool firstRender)
		{
			// Runs after every render, not only the first, so dimensions track the current browser
			// size.
			dimensions = await BrowserService.GetDimensions();
			await base.OnAfterRenderAsync(firstRender);
		}

		protected override async Task OnParametersSetAsync()
		{
			// Same precedence as in ChargerFichier; when the identifier matches the one already
			// loaded, the method returns without resetting PathFile or reloading.
			var id = Fichier.IdentifiantFusion ?? Fichier.IdentifiantPdf ?? Fichier.Identifiant;
			if (id == Identifiant)
			{
				return;
			}

			PathFile = null;
			Identifiant = id;
			StateHasChanged();
			await ChargerFichier();
			await base.OnParametersSetAsync();
			StateHasChanged();
		}

		private BrowserDimension dimensions;
		string html;

		/// <summary>
		/// The mobile check comes first, so on a phone or tablet the dialog-mobile class wins even
		/// outside a visualisation dialog.
		/// </summary>
		private string ApercuDocumentClass()
		{
			if (Ui.EstMobileOuTablette())
			{
				return "apercu-document-dialog-mobile";
			}
			if (DiaVisualisation == null)
			{
				return "apercu-document";
			}

			return "apercu-document-dialog";
		}

		public Syncfusion.Blazor.PdfViewer.PdfViewerToolbarSettings ToolbarSettings = new Syncfusion.Blazor.PdfViewer.PdfViewerToolbarSettings()
		{
			ToolbarItems = new List<ToolbarItem>{ToolbarItem.MagnificationTool}
		};
		public Syncfusion.Blazor.PdfViewer.PdfViewerToolbarSettings ToolbarSettingsMobile = new Syncfusion.Blazor.PdfViewer.PdfViewerToolbarSettings()
		{
			ToolbarItems = new List<ToolbarItem> { ToolbarItem.MagnificationTool }
		};

		private SfPdfViewer pdfViewer;
		private async Task ChargerXml()
		{
			Chargement = true;
			StateHasChanged();
			// Uses Identifiant, not IdFile, as the annex id, so callers must set Identifiant
			// before ChargerFichier reaches this point.
			var request = await HttpClient.GetAsync($"ParapheurDossiers/ObtenirAnnexeXml?idAnnexe={Identifiant}");
			var contenu = await request.Content.ReadAsStringAsync();
			var baseUrl = Configuration.ObtenirUrlSocleWeb();
			// Relative temp paths in the returned markup are prefixed with the web base URL, so
			// "Modules/Temp/Utilisateurs/a.png" becomes that URL followed by the same path.
			html = contenu.Replace("Modules/Temp/Utilisateurs/", baseUrl + "Modules/Temp/Utilisateurs/");
			Chargement = false;
			StateHasChanged();
		}

		/// <summary>
		/// Fits the loaded PDF to the viewer width, then clears the mobile loading flag.
		/// </summary>
		private async void OnDocumentMobileLoaded()
		{
			await pdfViewer.FitToWidthAsync();
			ChargementMobile = false;
			StateHasChanged();
		}

		/// <summary>
		/// Lets a parent show the loading state before it starts its own work.
		/// </summary>
		public void ActiverChargement()
		{
			Chargement = true;
			StateHasChanged();
		}
	}
}
