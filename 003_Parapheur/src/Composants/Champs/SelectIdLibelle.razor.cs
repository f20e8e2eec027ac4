/*
 * Multi-select over IdLibelle options, bound to the parent through a list of integer identifiers.
 * The Identifiants setter maps incoming ids to the matching option objects for display.
 * OnChangeValues maps the user's selection back to ids before raising IdentifiantsChanged. This
 * keeps SelectedValues and identifiants in step in both directions.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Core.Modeles;
using MudBlazor;
using Partage.Composants.Helpers;

namespace Module.Parapheur.Composants.Champs;

public class SelectIdLibelle : ComponentBase
{
	private List<int> identifiants;

	[Parameter]
	public List<int> Identifiants
	{
		get => identifiants;
		set
		{
			identifiants = value;
			// Reads Options, so Options must be non-null when this runs. The result keeps the
			// order of Options: options 1:A, 2:B, 3:C with ids [3, 1] give [A, C]. An id with no
			// matching option is dropped.
			this.SelectedValues = Options.Where(o => identifiants.Contains(o.Identifiant)).ToList();
		}
	}

	[Parameter]
	public List<IdLibelle> Options { get; set; } = null;

	[Parameter] public string Label { get; set; }

	[Parameter] public EventCallback<List<int>> IdentifiantsChanged { get; set; }

	[Parameter]
	public bool IsDisabled { get; set; }

	private List<IdLibelle> SelectedValues { get; set; }

	private void OnChangeValues(IEnumerable<IdLibelle> values)
	{
		this.SelectedValues = values.ToList();
		// Ids are taken in the order the select reports them. The field is set directly, bypassing
		// the Identifiants setter and its lookup in Options.
		identifiants = values.Select(c => c.Identifiant).ToList();
		IdentifiantsChanged.InvokeAsync(identifiants);
	}

	[Inject]
	private ResourcesHelper ResourcesHelper { get; set; }

	Func<IdLibelle, string> idLibelleDisplayConverter = (c) => c?.Libelle;

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudSelect<IdLibelle>>(0);
		builder.AddAttribute(1, "ToStringFunc", idLibelleDisplayConverter);
		builder.AddAttribute(2, "AnchorOrigin", Origin.BottomCenter);
		builder.AddAttribute(3, "Label", Label);
		builder.AddAttribute(4, "Dense", true);
		builder.AddAttribute(5, "MultiSelection", true);
		builder.AddAttribute(6, "Clearable", true);
		// SelectedValues is only filled by the Identifiants setter or OnChangeValues, so one of
		// them must have run before the first render.
		builder.AddAttribute(7, "SelectedValues", (IEnumerable<IdLibelle>)SelectedValues.ToHashSet());
		builder.AddAttribute(8, "SelectedValuesChanged", EventCallback.Factory.Create<IEnumerable<IdLibelle>>(this, OnChangeValues));
		builder.AddAttribute(9, "Disabled", IsDisabled);
		builder.AddAttribute(10, "aria-label", Label);
		builder.AddAttribute(11, "ChildContent", (RenderFragment)(contenu =>
		{
			foreach (IdLibelle item in this.Options)
			{
				contenu.OpenComponent<MudSelectItem<IdLibelle>>(12);
				contenu.AddAttribute(13, "Value", item);
				contenu.AddAttribute(14, "ChildContent", (RenderFragment)(texte => texte.AddContent(15, item.Libelle)));
				contenu.CloseComponent();
			}
		}));
		builder.CloseComponent();
	}
}
