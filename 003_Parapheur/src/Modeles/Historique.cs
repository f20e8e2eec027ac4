/*
 * History entry with a code, local and UTC dates, a numeric type and the acting user, with wire
 * names set by DataMember.
 */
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

	/// <summary>
	/// Valeurs de <see cref="Type"/>, alignées sur <see cref="Modeles.TypeHistorique"/> ; les appelants nomment
	/// certaines de plusieurs façons.
	/// </summary>
	public static class TypeHistorique
	{
		public const int Document = (int)Modeles.TypeHistorique.Document;
		/// <summary>
		/// Aliases share a value, so a switch over these constants cannot list two aliases of the
		/// same value as separate cases.
		/// </summary>
		public const int HistoriquePublique = Document;
		public const int ModificationCircuit = (int)Modeles.TypeHistorique.CircuitVisa;
		public const int ModifierCircuit = ModificationCircuit;
		public const int HistoriqueCircuit = ModificationCircuit;
		public const int ModificationCircuitSignature = (int)Modeles.TypeHistorique.CircuitSignature;
		public const int Circuit = ModificationCircuitSignature;
		/// <summary>
		/// This is a literal, not a value read from the enum.
		/// </summary>
		public const int AjouterObservateur = 4;
	}
}
