/*
 * Describes a signature placement on a document page: target, signer, position and the circuit
 * category it applies to.
 */
using System;
using System.Security.Permissions;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace Module.Parapheur.Modeles
{
 	[Serializable]
 	public class Emplacement
	{

		/// <summary>
		/// Cible, Coordonnees and Signataire are created up front, so the second constructor can
		/// assign Signataire.Identifiant directly.
		/// </summary>
		public Element Cible { get; set; } = new Element();

		public int Code { get; set; } = -1;

		public Coordonnees Coordonnees { get; set; } = new Coordonnees();

		public bool Determine { get; set; }
		public int Ordre { get; set; }

		public int Page { get; set; }

		public Element Signataire { get; set; } = new Element();

		public string Tag { get; set; }

		public string Texte { get; set; }

		public Circuit.CategorieDestinataire Type { get; set; }

		public bool Utilise { get; set; }

		public bool EstPlaceAutomatiquement { get; set; }

		public string AnnotationId { get; set; }

		/// <summary>
		/// Not written to Newtonsoft JSON; the placement only keeps the source SignatairePdf in
		/// memory.
		/// </summary>
		[JsonIgnore]
		public SignatairePdf InfoSignataire { get; set; }

		public Emplacement()
		{
		}

		/// <summary>
		/// Copies the order, the step category and the step identifier from the signer. The signer
		/// must not be null and must have an Etape.
		/// </summary>
		public Emplacement(SignatairePdf signataire)
		{
			Ordre = signataire.Ordre;
			Type = signataire.Etape.Destinataire;
			Signataire.Identifiant = signataire.Etape.Identifiant;
			// Page is still 0 at this point, so this line leaves it at -1.
			Page = Page - 1;
			InfoSignataire = signataire;
		}

		/// <summary>
		/// Also true for Individu, which shares Utilisateur's value. A signer identifier of -1 is
		/// the Element default, meaning no user has been assigned.
		/// </summary>
		public bool IsEmplacementLibre()
		{
			return Type == Circuit.CategorieDestinataire.Utilisateur && Signataire.Identifiant == -1;
		}
	}

}
