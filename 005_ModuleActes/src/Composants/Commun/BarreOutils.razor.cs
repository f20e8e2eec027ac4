/*
 * Renders a toolbar of action components for a list of folders, and the folder state decides which
 * actions appear. The render tree passes the page down again as a cascaded value. It then wraps
 * the actions in a BarreOutilsBase whose instance is stored on the page. Each action receives the
 * same parameters: a completion callback, the toolbar's icon mode, the folders and a setter that
 * writes a changed selection back into Dossiers. When any action finishes, ActionTermine reloads
 * folders if the stamping component reports stamped folders, then refreshes the page.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Actes.Composants.Pages;
using Module.Actes.Historique.Actions;
using Module.Actes.Modeles;
using Module.Actes.Nomenclature.Modeles;
using Module.Actes.Preparer.Actions;
using Module.Actes.Viser.Actions;
using Module.Actes.Signer.Actions;
using MudBlazor;
using Partage.Composants.BarreOutils;
using Partage.Composants.Helpers;
using Module.Actes.Composants.Actions;

namespace Module.Actes.Composants.Commun;

public partial class BarreOutils : ComponentBase
{
#pragma warning disable BL0007 // Le composant a des propriétés paramètres avec setter public
	#region Parameters 
	[Parameter]
	public List<Dossier>? Dossiers { get; set; }

	[Parameter]
	[EditorRequired]
	public EtatDossier Etat { get; set; }

	[Parameter]
	public List<Classification> MatieresEnfants { get; set; } = [];

	[Parameter]
	public List<Classification> CategorieMatieres { get; set; } = [];

	[Parameter]
	public List<Classification> Natures { get; set; } = [];

	[CascadingParameter]
	PageBase? Page { get; set; }
	#endregion

	#region Inject
	[Inject]
	ResourcesHelper ResourcesHelper { get; set; } = null!;
	#endregion

	/// <summary>
	/// Reference to the stamping component, captured only in the history and follow-up states. It
	/// stays null elsewhere, which makes ActionTermine skip the reload.
	/// </summary>
	Tamponner? composantTamponner;

	/// <summary>
	/// Actualisée après une action sur un dossier.
	/// </summary>
	private async Task ActionTermine()
	{
		// A null reference counts as false, so folders are reloaded only when a stamping component
		// exists and reports stamped folders.
		if (composantTamponner?.IsDossiersTamponnes ?? false)
		{
			await Page!.ChargerDossiers();
		}
		// The refresh runs in every case and comes after any reload, so it shows the reloaded
		// folders.
		await Page!.Actualiser(true);
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// IsFixed true passes the page to the child actions without change tracking on the
		// cascaded value.
		builder.OpenComponent<CascadingValue<PageBase>>(0);
		builder.AddComponentParameter(1, "Value", Page);
		builder.AddComponentParameter(2, "IsFixed", true);
		builder.AddAttribute(3, "ChildContent", (RenderFragment)ConstruireBarre);
		builder.CloseComponent();
	}

	private void ConstruireBarre(RenderTreeBuilder builder)
	{
		builder.OpenComponent<BarreOutilsBase<Dossier>>(0);
		builder.AddAttribute(1, "ChildContent", (RenderFragment)ConstruireActions);
		// Stores the toolbar instance on the page, which is where the actions and the circuit
		// viewer later read IsIcon from.
		builder.AddComponentReferenceCapture(2, valeur => Page!.BarreOutilsBase = (BarreOutilsBase<Dossier>)valeur);
		builder.CloseComponent();
	}

	private void ConstruireActions(RenderTreeBuilder builder)
	{
		// Each state block uses its own sequence range (0–4, 10–11, 20–22, 30–35), so the render
		// diff keeps components apart when Etat changes.
		if (Etat == EtatDossier.Preparer)
		{
			AjouterAction<Module.Actes.Preparer.Actions.Creer>(builder, 0,
				("MatieresEnfants", MatieresEnfants),
				("Natures", Natures),
				("CategorieMatieres", CategorieMatieres),
				("Desactiver", Page!.ChargementNatures));
			AjouterAction<Module.Actes.Preparer.Actions.Transmettre>(builder, 1, ("Etat", 15));
			AjouterAction<Module.Actes.Preparer.Actions.Copier>(builder, 2);
			AjouterAction<Module.Actes.Preparer.Actions.Supprimer>(builder, 3);
			AjouterVisionerCircuits(builder, 4);
		}
		if (Etat == EtatDossier.Viser)
		{
			AjouterAction<Module.Actes.Viser.Actions.Viser>(builder, 10);
			AjouterAction<Module.Actes.Composants.Actions.Refuser>(builder, 11);
		}
		if (Etat == EtatDossier.Signer)
		{
			AjouterAction<Module.Actes.Signer.Actions.Signer>(builder, 20);
			AjouterAction<Module.Actes.Composants.Actions.Refuser>(builder, 21);
			AjouterVisionerCircuits(builder, 22);
		}
		if (Etat == EtatDossier.Historique || Etat == EtatDossier.Suivi)
		{
			// In history and follow-up, no action is added at all when the page flags its
			// received-elements menu.
			if (!Page!.EstMenuElementsRecus)
			{
				// MudHidden with SmAndDown hides only the stamping action on small screens. The
				// copy, cancel and actions entries after it still render.
				builder.OpenComponent<MudHidden>(30);
				builder.AddComponentParameter(31, "Breakpoint", Breakpoint.SmAndDown);
				builder.AddAttribute(32, "ChildContent", (RenderFragment)(contenu =>
				{
					contenu.OpenComponent<Tamponner>(0);
					contenu.AddComponentParameter(1, "OnActionTermine", EventCallback.Factory.Create(this, ActionTermine));
					contenu.AddComponentParameter(2, "IsIcon", Page!.BarreOutilsBase.IsIcon);
					contenu.AddComponentParameter(3, "Dossiers", Dossiers);
					contenu.AddComponentParameter(4, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, (List<Dossier> valeur) => Dossiers = valeur));
					contenu.AddComponentReferenceCapture(5, valeur => composantTamponner = (Tamponner)valeur);
					contenu.CloseComponent();
				}));
				builder.CloseComponent();
				AjouterAction<Module.Actes.Historique.Actions.Copier>(builder, 33);
				AjouterAction<Module.Actes.Historique.Actions.Annuler>(builder, 34);
				AjouterAction<Module.Actes.Historique.Actions.Actions>(builder, 35);
			}
		}
	}

	/// <summary>
	/// Each action is wrapped in its own region, so its inner sequence numbers 0–5 never clash with
	/// sibling actions. The loop reuses sequence 5 for every extra parameter. For example, Creer
	/// gets its four extra parameters all at sequence 5.
	/// </summary>
	private void AjouterAction<TAction>(RenderTreeBuilder builder, int sequence, params (string Nom, object? Valeur)[] parametres) where TAction : IComponent
	{
		builder.OpenRegion(sequence);
		builder.OpenComponent<TAction>(0);
		builder.AddComponentParameter(1, "OnActionTermine", EventCallback.Factory.Create(this, ActionTermine));
		builder.AddComponentParameter(2, "IsIcon", Page!.BarreOutilsBase.IsIcon);
		builder.AddComponentParameter(3, "Dossiers", Dossiers);
		builder.AddComponentParameter(4, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, (List<Dossier> valeur) => Dossiers = valeur));
		foreach (var (nom, valeur) in parametres)
		{
			builder.AddComponentParameter(5, nom, valeur);
		}
		builder.CloseComponent();
		builder.CloseRegion();
	}

	/// <summary>
	/// The circuit viewer receives only the folder state and the icon mode, with no folder list and
	/// no completion callback.
	/// </summary>
	private void AjouterVisionerCircuits(RenderTreeBuilder builder, int sequence)
	{
		builder.OpenRegion(sequence);
		builder.OpenComponent<VisionerCircuits>(0);
		builder.AddComponentParameter(1, "EtatDossier", Etat);
		builder.AddComponentParameter(2, "IsIcon", Page!.BarreOutilsBase.IsIcon);
		builder.CloseComponent();
		builder.CloseRegion();
	}
#pragma warning restore BL0007 // Le composant a des propriétés paramètres avec setter public
}
