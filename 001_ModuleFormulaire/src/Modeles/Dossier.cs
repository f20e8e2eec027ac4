/*
 * Holds one form record both as typed properties and as name-keyed dictionaries, so it can be
 * shown as a dynamic row. Most typed setters store the value in a field and, through AddProperty,
 * in StaticProperties and DynamicProperties. The indexer and dynamic member access reach
 * DynamicProperties only. Properties with plain accessors, such as Etat, Token or Valeurs, appear
 * in neither dictionary.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Text.Json.Serialization;
namespace Module.Formulaire.Modeles;

public class Dossier : DynamicObject, Partage.Composants.Modeles.IDossier
{
	#region Propriétés
	#region Variables dynamiques
	/// <summary>
	/// Filled only by the typed setters, so it lists the fixed columns; DynamicProperties also
	/// holds these plus every extra value.
	/// </summary>
	public Dictionary<string, object> StaticProperties = new();
	public Dictionary<string, object> DynamicProperties = new();
	public Dictionary<string, string> KeysLabels = new();
	#endregion
	#region Variables
	bool selectionne;
	string libelle, libelleModele;
	bool estEnLectureSeule, estExporte;
	DateTime dateCreation, dateModification;
	int identifiant;

	public bool Selectionne { get => selectionne; set { selectionne = value; AddProperty(nameof(Selectionne), value, true); } }
	public string EtatLibelle { get => string.Empty; }
	public int Identifiant { get => identifiant; set { identifiant = value; AddProperty(nameof(Identifiant), value, true); } }
	/// <summary>
	/// System.Text.Json reads and writes this value under the name identifiantSpecifique.
	/// Deserializing still runs the setter, so the dictionaries get the value too.
	/// </summary>
	[JsonPropertyName("identifiantSpecifique")]
	public string Libelle { get => libelle; set { libelle = value; AddProperty(nameof(Libelle), value, true); } }
	public int Etat { get; set; }
	public bool EstEnLectureSeule { get => estEnLectureSeule; set { estEnLectureSeule = value; AddProperty(nameof(EstEnLectureSeule), value, true); } }
	public bool EstExporte { get => estExporte; set { estExporte = value; AddProperty(nameof(EstExporte), value, true); } }
	public int IdentifiantPlugin { get; set; }
	int identifiantDestinataire;
	public int IdentifiantDestinataire { get => identifiantDestinataire; set { identifiantDestinataire = value; AddProperty(nameof(IdentifiantDestinataire), value, true); } }
	string libelleRedacteur;
	public string LibelleRedacteur { get => libelleRedacteur; set { libelleRedacteur = value; AddProperty(nameof(LibelleRedacteur), value, true); } }
	public string LibelleModele { get => libelleModele; set { libelleModele = value; AddProperty(nameof(LibelleModele), value, true); } }
	public string Token { get; set; }
	public int IdentifiantFormulaire { get; set; }
	public string Valeurs { get; set; }
	public DateTime DateCreation { get => dateCreation; set { dateCreation = value; AddProperty(nameof(DateCreation), value, true); } }
	public DateTime DateModification { get => dateModification; set { dateModification = value; AddProperty(nameof(DateModification), value, true); } }
	int identifiantReferent;
	public int IdentifiantReferent { get => identifiantReferent; set { identifiantReferent = value; AddProperty(nameof(IdentifiantReferent), value, true); } }
	string libelleReferent;
	public string LibelleReferent { get => libelleReferent; set { libelleReferent = value; AddProperty(nameof(LibelleReferent), value, true); } }
	public string LibelleNature { get; set; }
	public List<int> IdsNature { get; set; }
	/// <summary>
	/// Reading a name that was never set throws KeyNotFoundException. Writing goes through
	/// AddProperty, so a null value becomes an empty string.
	/// </summary>
	public dynamic this[string propertyName] { get { return DynamicProperties[propertyName]; } set { AddProperty(propertyName, value); } }
	#endregion
	#endregion
	#region Méthodes publiques
	#region Méthodes de DynamicObject à redéfinir
	/// <summary>
	/// Called only for names that are not real members of the type. An unknown name returns false,
	/// which makes the dynamic access fail at runtime.
	/// </summary>
	public override bool TryGetMember(GetMemberBinder binder, out object result)
	{
		var name = binder.Name;
		return DynamicProperties.TryGetValue(name, out result);
	}

	public override bool TrySetMember(SetMemberBinder binder, object value)
	{
		// Unlike AddProperty, this stores null as is and does not touch StaticProperties.
		DynamicProperties[binder.Name] = value;

		return true;
	}
	#endregion

	#region Ajouter une propriété dynamique
	/// <summary>
	/// For example, setting Libelle = null leaves the field null but stores an empty string under
	/// "Libelle" in both dictionaries.
	/// </summary>
	public void AddProperty(string name, object value, bool isStatic = false)
	{
		if (value == null)
			value = string.Empty;

		if (isStatic)
			StaticProperties[name] = value;

		DynamicProperties[name] = value;
	}
	#endregion
	#region GetDynamicMemberNames
	public override IEnumerable<string> GetDynamicMemberNames() => DynamicProperties?.Keys;
	#endregion
	#endregion
}
