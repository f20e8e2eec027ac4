using Module.Helios.Composants;
using Module.Helios.Modeles;
using System;
using System.Linq;

namespace Module.Helios.Helpers
{
	public class Tableau
	{
		/// <summary>
		/// Méthode de filtre des collections de dossiers
		/// </summary>
		/// <param name="element"></param>
		/// <param name="recherche"></param>
		/// <returns></returns>
		public static bool Filtrer(Dossier element, string recherche)
		{
			// A null element never matches, and a blank search matches every element.
			if (element == null)
			{
				return false;
			}

			if (string.IsNullOrWhiteSpace(recherche))
			{
				return true;
			}

			// This is a case-insensitive substring match on Libelle only.
			if (element.Libelle.Contains(recherche, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}

			return false;
		}
	}
}
