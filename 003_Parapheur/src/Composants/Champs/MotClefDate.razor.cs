/*
 * Wraps a date picker for a keyword whose value travels as a string. OnParametersSet parses the
 * incoming DateValue into the private date field. User edits go through the Date setter, which
 * turns the date back into text and raises DateValueChanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Module.Parapheur.Composants.Champs;

public class MotClefDate : ComponentBase
{
	[Inject]
	private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }

	[Parameter]
	public bool Required { get; set; }

	[Parameter]
	public string Label { get; set; }

	[Parameter]
	public string DateValue { get; set; }

	protected override void OnParametersSet()
	{
		DateTime? laDate = null;

		try
		{
			// Conversion uses the current culture. An unparsable string is logged and leaves
			// laDate null, so the picker shows no date.
			laDate = (!String.IsNullOrEmpty(DateValue)) ? Convert.ToDateTime(DateValue) : null;
		}
		catch (Exception)
		{
			Console.WriteLine("Format de date incorrect : " + DateValue);
		}

		// Ne rien faire si c'est la même date
		if (this.date == laDate)
			return;

		// Assigns the field rather than the Date property, so a value coming from the parent is
		// not echoed back through DateValueChanged.
		this.date = laDate;
		base.OnParametersSet();
	}

	private DateTime? date = null;
	public DateTime? Date
	{
		get { return date; }
		set
		{
			// Ne rien faire si c'est la même date
			if (date == value)
				return;

			date = value;
			// ToString uses the current culture, the same one Convert.ToDateTime uses when this
			// text returns as DateValue on the next parameter pass.
			DateValueChanged.InvokeAsync(value.ToString());
		}
	}

	[Parameter]
	public EventCallback<string> DateValueChanged { get; set; }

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
			contenu.OpenComponent<MudDatePicker>(2);
			contenu.AddAttribute(3, "Required", Required);
			contenu.AddAttribute(4, "Editable", true);
			contenu.AddAttribute(5, "DateFormat", "dd/MM/yyyy");
			contenu.AddAttribute(6, "Label", ObtenirLabel());
			contenu.AddAttribute(7, "title", "Mot clé " + Label);
			contenu.AddAttribute(8, "Date", Date);
			contenu.AddAttribute(9, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, valeur => Date = valeur));
			contenu.CloseComponent();
		}));
		builder.CloseComponent();
	}
}
