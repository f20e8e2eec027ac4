/*
 * Form template entry with a label, a token and whether the referent is included, named by
 * DataMember.
 */
using System.Runtime.Serialization;

namespace Module.Parapheur.Modeles;

[Serializable]
public class ModeleFormulaire
{
	[DataMember(Name = "libelle")]
	public string Libelle { get; set; }

	[DataMember(Name = "token")]
	public string Token { get; set; }

	[DataMember(Name = "isReferentIncluded")]
	public bool EstReferentInclu { get; set; }
}
