
namespace Module.Parapheur.Preparer.Modeles;

/// <summary>
/// Permet de charger un fichier csv pour des signatures websignataire
/// </summary>
public class CsvWebsignataire
{
#pragma warning disable CS8618

	/// <summary>
	/// Prénom du signataire
	/// </summary>
	public string PrenomSignataire { get; set; }

	/// <summary>
	/// Nom du signataire
	/// </summary>
	public string NomSignataire { get; set; }

	/// <summary>
	/// Adresse mail du signataire
	/// </summary>
	public string MailSignataire { get; set; }

	/// <summary>
	/// Préfixe téléphonique du signataire
	/// </summary>
	public string IndicatifTelephoneSignataire { get; set; }

	/// <summary>
	/// Telephone du signataire
	/// </summary>
	public string TelephoneSignataire { get; set; }

	/// <summary>
	/// Langue du signataire
	/// </summary>
	public string LangueSignataire { get; set; }

	/// <summary>
	/// Numéro de la page où le signataire doit signé
	/// </summary>
	public string NumeroPageSignature { get; set; }

	/// <summary>
	/// Emplacement de la signature
	/// </summary>
	public string EmplacementSignature { get; set; }

#pragma warning restore CS8618
}
