/*
 * Lays out one input per keyword in MotsClefs. It picks the text, date or number component by
 * comparing the keyword's Type string with the description of each TypeMotClef value. Each child
 * edits through its own callback, which writes straight into that keyword's Contenu.Valeur. The
 * caller's list is therefore updated in place, and all values stay strings.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Parapheur.Composants.Champs;
using Module.Parapheur.Modeles;
using MudBlazor;
using Partage.Helpers;

namespace Module.Parapheur.Composants.Structures;

public class MotsClefsStructure : ComponentBase
{
	[Parameter]
	public List<MotClef> MotsClefs { get; set; }

	[Parameter]
	public bool AfficherObligatoire { get; set; } = true;

	[Inject]
	private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }

	/// <summary>
	/// A field is marked required only when both the component flag and the keyword's own flag are
	/// true. With AfficherObligatoire false, no field is marked required.
	/// </summary>
	bool EstObligatoire(MotClef motClef) => AfficherObligatoire && motClef.Obligatoire;

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudItem>(0);
		builder.AddAttribute(1, "xs", 12);
		builder.AddAttribute(2, "Class", "w-100 d-flex flex-column");
		builder.AddAttribute(3, "ChildContent", (RenderFragment)(contenu =>
		{
			foreach (MotClef item in MotsClefs)
			{
				// The three checks are independent; a Type that matches none of them renders
				// nothing for that keyword.
				if (item.Type == EnumUtils.ToDescription(TypeMotClef.Chaine))
				{
					contenu.OpenComponent<MotClefTexte>(4);
					contenu.AddAttribute(5, "Label", item.Libelle);
					contenu.AddAttribute(6, "Required", EstObligatoire(item));
					contenu.AddAttribute(7, "Value", item.Contenu.Valeur);
					// Each iteration's lambda captures its own item, so an edit updates only the
					// keyword it was rendered for.
					contenu.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<string>(this, valeur => item.Contenu.Valeur = valeur));
					contenu.CloseComponent();
				}

				if (item.Type == EnumUtils.ToDescription(TypeMotClef.Date))
				{
					contenu.OpenComponent<MotClefDate>(9);
					contenu.AddAttribute(10, "Label", item.Libelle);
					contenu.AddAttribute(11, "Required", EstObligatoire(item));
					contenu.AddAttribute(12, "DateValue", item.Contenu.Valeur);
					contenu.AddAttribute(13, "DateValueChanged", EventCallback.Factory.Create<string>(this, valeur => item.Contenu.Valeur = valeur));
					contenu.CloseComponent();
				}

				if (item.Type == EnumUtils.ToDescription(TypeMotClef.Nombre))
				{
					contenu.OpenComponent<MotClefNombre>(14);
					contenu.AddAttribute(15, "Label", item.Libelle);
					contenu.AddAttribute(16, "Required", EstObligatoire(item));
					contenu.AddAttribute(17, "NombreValue", item.Contenu.Valeur);
					contenu.AddAttribute(18, "NombreValueChanged", EventCallback.Factory.Create<string>(this, valeur => item.Contenu.Valeur = valeur));
					contenu.CloseComponent();
				}
			}
		}));
		builder.CloseComponent();
	}
}
