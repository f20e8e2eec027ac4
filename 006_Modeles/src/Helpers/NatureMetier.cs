using System.Collections.Generic;
using System.Linq;

namespace Module.Helios.Helpers
{

	/// <summary>
	/// Classe static des nature de Métier
	/// </summary>
	public static class NatureMetier
	{
		/// <summary>
		/// Retourne la liste des nature de métier
		/// </summary>
		/// <returns></returns>
		public static List<string> ObtenirNatureMetiers()
		{
			// The PES V2 natures come first, followed by the full list, which repeats those eight
			// names. Concat keeps duplicates, so the result holds 33 entries, with each PES V2
			// name appearing twice.
			List<string> natures = ObtenirNatureMetiersPesV2().Concat(new List<string>()
			{
				"Mandat",
				"Titre",
				"Mixte",
				"PJ",
				"Marché",
				"Facture",
				"PES Retour Dépense",
				"PES Retour Recette",
				"Fichier Hopayra",
				"Avis de prélevement",
				"SEPA",
				"Chèque du trésor",
				"Hre Comptabilité",
				"Hre Dépense",
				"Hre Recette",
				"Budget Indigo",
				"Inventaire Indigo",
				"Mandat Indigo",
				"Titre Indigo",
				"Mandat Ocre",
				"Tiers Ocre",
				"Titre Ocre",
				"Ordotip",
				"ROLMRE",
				"Comptabilité publique"
			}).ToList();
			return natures;
		}
           
                /// <summary>
                /// Retourne la liste des nature utilisées par le modules Pes V2
                /// </summary>
                /// <returns></returns>
                public static List<string> ObtenirNatureMetiersPesV2()
		{
			// A new list is built on each call, so callers can modify it without affecting later
			// calls.
			return new List<string>()
			{
				"Mandat",
				"Titre",
				"Mixte",
				"PJ",
				"Marché",
				"Facture",
				"PES Retour Dépense",
				"PES Retour Recette",
			};
		}
	}
}
