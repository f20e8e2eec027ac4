/*
 * Pairs a model value with a MudBlazor list item reference.
 */
using MudBlazor;

namespace Module.Parapheur.Modeles;

public class ListItemModel<T>
{
	public T Model { get; set; }

	public MudListItem<object> Ref { get; set; }

	/// <summary>
	/// Ref is not set here and stays null until assigned.
	/// </summary>
	public ListItemModel(T model)
	{
		Model = model;
	}
}
