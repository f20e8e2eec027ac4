using System.Runtime.Serialization;

namespace Module.Parapheur.Modeles;

public class Historique
{
	[DataMember(Name = "code")]
	public int Code { get; set; }

	[DataMember(Name = "date")]
	public DateTime Date { get; set; }

	[DataMember(Name = "utcDate")]
	public DateTime UtcDate { get; set; }

	[DataMember(Name = "type")]
	public int Type { get; set; }

	[DataMember(Name = "utilisateur")]
	public Element Utilisateur { get; set; }
}
