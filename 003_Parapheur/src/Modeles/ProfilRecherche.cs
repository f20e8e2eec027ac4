/*
 * Saved search profile with a label, a Recherche, a menu state and a predefined flag, copied
 * through a JSON round trip.
 */
using Newtonsoft.Json;

namespace Module.Parapheur.Modeles;

public class ProfilRecherche
{
	public int Identifiant { get; set; }

	public string Libelle { get; set; }

	public bool Predefini { get; set; }

	public Recherche Recherche { get; set; }

	public EtatDossier TypeMenu { get; set; }

	[JsonIgnore]
	public bool IsNouveau { get; set; }

	/// <summary>
	/// Leaves Recherche null; Clone's deserialization builds instances through this constructor.
	/// </summary>
	public ProfilRecherche()
	{
	}

	/// <summary>
	/// Marks the profile as predefined and leaves TypeMenu at its default.
	/// </summary>
	public ProfilRecherche(int identifiant, string libelle)
	{
		Identifiant = identifiant;
		Libelle = libelle;
		Recherche = new Recherche();
		Predefini = true;
	}

	/// <summary>
	/// New profiles get the identifier -1.
	/// </summary>
	public ProfilRecherche(string libelle, EtatDossier etat)
		: this(-1, libelle, etat)
	{
	}

	public ProfilRecherche(int identifiant, string libelle, EtatDossier etat)
	{
		Identifiant = identifiant;
		Libelle = libelle;
		Recherche = new Recherche();
		TypeMenu = etat;
	}

	public ProfilRecherche Clone()
	{
		// Makes a deep copy through Newtonsoft. IsNouveau is JsonIgnore, so the copy always has it
		// false.
		return JsonConvert.DeserializeObject<ProfilRecherche>(JsonConvert.SerializeObject(this));
	}
}
