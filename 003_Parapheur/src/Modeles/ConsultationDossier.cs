/*
 * Records one consultation of a dossier: who, under which role, and when. The constructor sets -1
 * identifiers, an empty label and DateTime.MinValue.
 */
using System;
using System.Xml.Serialization;

namespace Module.Parapheur.Modeles
{

 	
 	[Serializable]
 	public class ConsultationDossier
	{

		public DateTime DateConsultation { get; set; }

		public int IdentifiantRole { get; set; }

		public int IdentifiantUtilisateur { get; set; }

		public string LibelleUtilisateur { get; set; }

		public ConsultationDossier()
		{
			DateConsultation = new DateTime();
			IdentifiantUtilisateur = -1;
			IdentifiantRole = -1;
			LibelleUtilisateur = string.Empty;
		}

	}

}
