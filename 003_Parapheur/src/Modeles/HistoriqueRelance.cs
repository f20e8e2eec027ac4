/*
 * Reminder history line with a label, state and creation date, plus an Action callback that is
 * kept out of JSON.
 */
using Newtonsoft.Json;

namespace Module.Parapheur.Modeles;

public class HistoriqueRelance
{
	public DateTime DateCreation { get; set; }

	public string Etat { get; set; }

	public string FicheCirculation { get; set; }

	public int IdentifiantParent { get; set; }

	public string Libelle { get; set; }

	[JsonIgnore]
	public Action Method { get; set; }

	/// <summary>
	/// IdentifiantParent and FicheCirculation are not set here.
	/// </summary>
	public HistoriqueRelance(string libelle, string etat, DateTime dateCreation, Action method)
	{
		Libelle = libelle;
		Etat = etat;
		DateCreation = dateCreation;
		Method = method;
	}
}
