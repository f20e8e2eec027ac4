/*
 * Models an external participant in a signing step, with identity, contact, language and the
 * step's outcome, serialized with Newtonsoft so that members marked JsonIgnore stay out of the
 * payload. Origine holds a raw country code, and Pays resolves it against the localisation list,
 * falling back to the default country. The phone check and the edit clone both go through Pays.
 * EstValide and EstVide test the same three fields, so a partly filled actor is neither valid nor
 * empty.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Partage.Helpers;

namespace Module.Parapheur.Modeles;

[Serializable]
public class EtapeActeurExterne
{
	public string DateAction { get; set; }

	public string Email { get; set; }

	public string Emplacement { get; set; }

	public int Id { get; set; }

	public long IdentifiantEtape { get; set; }

	public bool IsRefuse { get; set; }

	public bool IsSigne { get; set; }

	public bool EstObservateur { get; set; }

	[JsonIgnore]
	public bool IsFavori { get; set; }

	[JsonIgnore]
	public CodeLibelle Lang { get; set; }

	[JsonIgnore]
	public bool Selectionne { get; set; }

	public string Langue { get; set; }

	public string Nom { get; set; }

	public string Origine { get; set; }

	public int Page { get; set; }

	[JsonIgnore]
	public CodeLibelle Pays
	{
		get
		{
			if (string.IsNullOrEmpty(Origine))
			{
				return Localisation.PAYS_DEFAUT;
			}
			// A code that is not in the list also yields the default, so Pays.Code can differ from
			// Origine.
			CodeLibelle codeLibelle = Localisation.Pays().FirstOrDefault((CodeLibelle l) => l.Code == Origine);
			if (codeLibelle == null)
			{
				return Localisation.PAYS_DEFAUT;
			}
			return codeLibelle;
		}
		set
		{
			// Only the code is kept, and a null value throws here.
			Origine = value.Code;
		}
	}

	public string Prenom { get; set; }

	public string Telephone { get; set; }

	public EtapeActeurExterne()
	{
		Id = -1;
		IdentifiantEtape = -1L;
		Langue = "fr";
		// Lang stays null if the localisation list has no entry for this code.
		Lang = Localisation.Langues().FirstOrDefault((CodeLibelle l) => l.Code == Langue);
		Emplacement = "0;0";
	}

	public bool NumeroTelephoneValide()
	{
		return Partage.Helpers.Telephone.VerifierTelehpone(Telephone, Pays.Code);
	}

	public bool EstValide()
	{
		if (string.IsNullOrWhiteSpace(Nom) || string.IsNullOrWhiteSpace(Prenom) || string.IsNullOrWhiteSpace(Email))
		{
			return false;
		}
		return new EmailAddressAttribute().IsValid(Email);
	}

	public bool EstVide()
	{
		return string.IsNullOrWhiteSpace(Nom) && string.IsNullOrWhiteSpace(Prenom) && string.IsNullOrWhiteSpace(Email);
	}

	public EtapeActeurExterne ClonePourEdition()
	{
		// Origine is assigned after Pays so the raw code survives even when Pays fell back to the
		// default. Id and IdentifiantEtape keep the constructor's -1, Emplacement gets the
		// constructor's value, and DateAction, IsSigne, IsRefuse and Selectionne are not copied.
		return new EtapeActeurExterne
		{
			Prenom = Prenom,
			Nom = Nom,
			Email = Email,
			Pays = Pays,
			Page = Page,
			Telephone = Telephone,
			Lang = Lang,
			Origine = Origine,
			IsFavori = IsFavori,
			EstObservateur = EstObservateur,
			Langue = Langue
		};
	}

	public override string ToString()
	{
		// Both Nom and Prenom are needed, otherwise the name part is empty. For example, Nom
		// "dupont" and Prenom "marie" give "DUPONT Marie". If both flags are set, signed wins over
		// refused.
		string text = ((!string.IsNullOrEmpty(Nom) && !string.IsNullOrEmpty(Prenom)) ? (Nom.ToUpperInvariant() + " " + Prenom[0].ToString().ToUpperInvariant() + Prenom.Substring(1)) : string.Empty);
		if (IsSigne || IsRefuse)
		{
			string text2 = (IsSigne ? "signé" : "refusé");
			text += $" a {text2} le {DateAction:dd/MM/yyyy HH:mm:ss}";
		}
		return text;
	}
}
