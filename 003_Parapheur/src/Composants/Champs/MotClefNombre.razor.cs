/*
 * Wraps a numeric field for a keyword whose value travels as a string. Each parameter pass parses
 * NombreValue into the private nombre field, and user edits are written back as text through
 * NombreValueChanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Module.Parapheur.Composants.Champs;

public class MotClefNombre : ComponentBase
{
	[Inject]
	private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }

	[Parameter]
	public bool Required { get; set; }

	[Parameter]
	public string Label { get; set; }

	[Parameter]
	public string NombreValue { get; set; }

	protected override void OnParametersSet()
	{
		int? leNombre = null;

		// Text that is not a whole number leaves the field empty: "42" gives 42, while "4.2" or
		// "abc" gives null.
		if (int.TryParse(NombreValue, out int valeur))
		{
			leNombre = valeur;
		}

		// Ne rien faire si c'est la même valeur
		if (nombre == leNombre)
			return;

		// Sets the field directly, so an update from the parent does not raise NombreValueChanged
		// in return.
		nombre = leNombre;
		base.OnParametersSet();
	}

	private int? nombre = null;
	public int? Nombre
	{
		get { return nombre; }
		set
		{
			// Ne rien faire si c'est la même valeur
			if (nombre == value)
				return;

			nombre = value;
			NombreValueChanged.InvokeAsync(value.ToString());
		}
	}

	[Parameter]
	public EventCallback<string> NombreValueChanged { get; set; }

	/// <summary>
	/// Appends an asterisk when Required is set; for example, the label "Montant" becomes
	/// "Montant*".
	/// </summary>
	private string ObtenirLabel()
	{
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
			contenu.OpenComponent<MudNumericField<int?>>(2);
			contenu.AddAttribute(3, "Required", Required);
			contenu.AddAttribute(4, "Label", ObtenirLabel());
			contenu.AddAttribute(5, "title", "Mot clé " + Label);
			contenu.AddAttribute(6, "Value", Nombre);
			contenu.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<int?>(this, valeur => Nombre = valeur));
			contenu.CloseComponent();
		}));
		builder.CloseComponent();
	}
}
