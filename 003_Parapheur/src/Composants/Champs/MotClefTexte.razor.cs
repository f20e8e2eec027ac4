/*
 * Wraps a text field for a string keyword. Value from the parent is mirrored into the private
 * texte field. Edits through the Texte setter update that field and raise ValueChanged only when
 * the text actually changes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Module.Parapheur.Composants.Champs;

public class MotClefTexte : ComponentBase
{
	[Inject]
	private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }

	[Parameter]
	public bool Required { get; set; }

	[Parameter]
	public string Label { get; set; }

	[Parameter]
	public string Value { get; set; }

	[Parameter]
	public EventCallback<string> ValueChanged { get; set; }

	protected override void OnParametersSet()
	{
		if (texte == Value)
			return;

		// Copies into the field rather than the property, so an update driven by the parent is not
		// sent back as a change.
		texte = Value;
		base.OnParametersSet();
	}

	private string texte = null;

	public string Texte
	{
		get
		{
			return texte;
		}
		set
		{
			if (texte == value)
				return;


			texte = value;
			ValueChanged.InvokeAsync(value);
		}
	}

	private string ObtenirLabel()
	{
		// This local variable is separate from the texte field. With a null Label and Required
		// set, the result is just "*".
		string texte = Label;

		if (Required)
			texte += "*";

		return texte;
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudItem>(0);
		builder.AddAttribute(1, "ChildContent", (RenderFragment)(contenu =>
		{
			contenu.OpenComponent<MudTextField<string>>(2);
			contenu.AddAttribute(3, "Required", Required);
			contenu.AddAttribute(4, "Label", ObtenirLabel());
			contenu.AddAttribute(5, "RequiredError", Resources.ChampObligatoire);
			contenu.AddAttribute(6, "title", "Mot clé " + Label);
			contenu.AddAttribute(7, "Value", Texte);
			contenu.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<string>(this, valeur => Texte = valeur));
			contenu.CloseComponent();
		}));
		builder.CloseComponent();
	}
}
