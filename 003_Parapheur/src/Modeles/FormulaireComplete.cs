/*
 * Data for a completed form, linking a user form token to one annex identifier and to a list of
 * annex identifiers, with wire names given by DataMember.
 */
using System.Runtime.Serialization;

namespace Module.Parapheur.Modeles;

[Serializable]
public class FormulaireComplete
{
	[DataMember(Name = "identifiantAnnexe")]
	public int IdentifiantAnnexe { get; set; }

	[DataMember(Name = "tokenFormulaireUtilisateur")]
	public string TokenFormulaireUtilisateur { get; set; }

	[DataMember(Name = "identifiantAnnexes")]
	public List<int> IdentifiantAnnexes { get; set; }
}
