/*
 * Pairs a render fragment with an option name and a label, all three set through the constructor.
 */
using Microsoft.AspNetCore.Components;

namespace Module.Parapheur.Preparer.Modeles;

public class ComposantPreparer
{
	public RenderFragment Composant { get; set; }

	public string NomOption { get; set; }

	public string Libelle { get; set; }

	public ComposantPreparer(RenderFragment composant, string nomOption, string libelle)
	{
		Composant = composant;
		NomOption = nomOption;
		Libelle = libelle;
	}
}
