/*
 * Holds a string Valeur alongside integer Identifiant, Message, MotClef and Plugin fields, with no
 * logic.
 */
using System.Xml.Serialization;

namespace Module.Parapheur.Modeles
{

	public class Contenu
	{

		public int Identifiant { get; set; }

		public int Message { get; set; }

		public int MotClef { get; set; }

		public int Plugin { get; set; }

		public string Valeur { get; set; }

		public Contenu()
		{
		}

	}

}
