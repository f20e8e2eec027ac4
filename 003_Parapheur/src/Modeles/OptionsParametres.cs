/*
 * Settings holder with no logic: eleven boolean switches that are all false by default, a
 * TypeSignature value, and three strings that stay null until set.
 */
namespace Module.Parapheur.Modeles;

public class OptionsParametres
{
	public bool ActiveDefautDroitRefusDelegue { get; set; }

	public bool ActiveGestionDossierParResponsableHierarchique { get; set; }

	public bool ActiverEnvoiAnnotationsPriveesAssistants { get; set; }

	public bool ActiverModificationMotsCles { get; set; }

	public bool ActiverMotifRefus { get; set; }

	public bool ActiverSignatureCachet { get; set; }

	public bool AfficherMenuDelegationTemporaire { get; set; }

	public bool AutoriserInterventionDossier { get; set; }

	public bool DepotViaURL { get; set; }

	public bool ModeLight { get; set; }

	public TypeSignature SignatureAnnotationsPriveesAssistants { get; set; }

	public string TexteAnnotationsPriveesAssistants { get; set; }

	/// <summary>
	/// Both Websignature values are kept as free text and are not checked here.
	/// </summary>
	public string WebsignatureCertificatType { get; set; }

	public string WebsignatureProvider { get; set; }

	public bool YouSignActiverConsentement { get; set; }
}
