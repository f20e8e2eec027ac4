/*
 * Renders a person picker: a small avatar of the selected person sits beside an autocomplete, and
 * each suggestion shows an avatar and its label. The parent supplies Items and binds Value.
 * Picking an entry goes through the Value setter, which stores it and raises ValueChanged only
 * when it differs from the current one. SearchItems orders the suggestions so that matches come
 * first.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Parapheur.Modeles;
using MudBlazor;
using Partage.Helpers;

namespace Module.Parapheur.Composants.Champs;

public class AvatarAutoComplete : ComponentBase
{
	private Personne value;

	[Inject]
	private Partage.Helpers.Avatar Avatar { get; set; }

	[Inject]
	private Microsoft.Extensions.Configuration.IConfiguration Configuration { get; set; }

	[Inject]
	private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }

	[Parameter]
	public Personne Value
	{
		get => value;
		set
		{
			// This equality check stops repeated notifications when the same person is set again,
			// including when the parent passes the value back as a parameter.
			if (this.value == value)
				return;

			this.value = value;
			ValueChanged.InvokeAsync(value);
		}
	}

	[Parameter]
	public EventCallback<Personne> ValueChanged { get; set; }

	[Parameter]
	public List<Personne> Items { get; set; }

	/// <summary>
	/// Returns every item when the query is empty. Otherwise, items whose Libelle contains the
	/// query (ignoring case) come first, followed by the rest. Example: Items Alice Martin, Bob,
	/// Martine with the query "mart" gives Alice Martin, Martine, Bob. Except works on sets, so
	/// duplicate non-matching items appear only once.
	/// </summary>
	private async Task<IEnumerable<Personne>> SearchItems(string recherche)
	{
		// There is no real asynchronous work here; the await only satisfies the Task-returning
		// signature that SearchFunc expects.
		await Task.CompletedTask;

		if (String.IsNullOrEmpty(recherche))
		{
			return Items;
		}

		var nomsParTexte = Items.Where(n => n.Libelle.Contains(recherche, StringComparison.InvariantCultureIgnoreCase));
		var autres = Items.Except(nomsParTexte);

		return nomsParTexte.Concat(autres);
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudItem>(0);
		builder.AddAttribute(1, "Class", "avatar-autocomplete");
		builder.AddAttribute(2, "ChildContent", (RenderFragment)(contenu =>
		{
			// The selected avatar is drawn only when a person is chosen. The style block below
			// places it absolutely over the input's left padding.
			if (Value != null)
			{
				contenu.OpenComponent<MudAvatar>(3);
				contenu.AddAttribute(4, "Style", "vertical-align: bottom;");
				contenu.AddAttribute(5, "Image", Avatar.ObtenirUrl((long)Value.Identifiant, true));
				contenu.AddAttribute(6, "Size", Size.Small);
				contenu.CloseComponent();
			}

			contenu.OpenComponent<MudAutocomplete<Personne>>(7);
			contenu.AddAttribute(8, "MaxItems", (int?)null);
			contenu.AddAttribute(9, "SelectValueOnTab", true);
			contenu.AddAttribute(10, "SearchFunc", new Func<string, Task<IEnumerable<Personne>>>(SearchItems));
			contenu.AddAttribute(11, "OffsetY", true);
			contenu.AddAttribute(12, "Variant", Variant.Text);
			contenu.AddAttribute(13, "Label", Resources.PreparerReferent);
			contenu.AddAttribute(14, "ToStringFunc", new Func<Personne, string>(n => n?.Libelle));
			contenu.AddAttribute(15, "Value", Value);
			contenu.AddAttribute(16, "ValueChanged", EventCallback.Factory.Create<Personne>(this, personne => Value = personne));
			contenu.AddAttribute(17, "ItemTemplate", (RenderFragment<Personne>)(personne => element =>
			{
				element.OpenComponent<MudAvatar>(18);
				element.AddAttribute(19, "Style", "vertical-align: bottom;");
				element.AddAttribute(20, "Image", Avatar.ObtenirUrl((long)personne.Identifiant, true));
				element.AddAttribute(21, "Size", Size.Small);
				element.CloseComponent();
				element.AddMarkupContent(22, "\r\n                ");
				element.AddContent(23, personne.Libelle);
			}));
			contenu.CloseComponent();
		}));
		builder.CloseComponent();
		builder.AddMarkupContent(24, "<style>\r\n    .avatar-autocomplete .mud-select-input {\r\n        padding-left: 30px;\r\n    }\r\n\r\n    .avatar-autocomplete .mud-avatar {\r\n        margin-top: 19px;\r\n        position: absolute;\r\n    }\r\n</style>");
	}
}
