/*
 * Details of one signature on a file: certificate, signer, date and a validity flag.
 */
using Partage.Helpers.Modeles;

namespace Module.Parapheur.Modeles;

public class InformationsSignature
{
	public Certificat Certificat { get; set; }

	public DateTime DateSignature { get; set; }

	public string FichierLibelle { get; set; }

	public Utilisateur Signataire { get; set; }

	public bool Valide { get; set; }
}
