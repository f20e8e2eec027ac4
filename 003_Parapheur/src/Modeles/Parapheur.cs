/*
 * Holds a whole folder: its files, annotations, circuits, configuration, people, dates, state and
 * history. XmlIgnore keeps working data out of XML serialization, such as previews, history,
 * download links and step rights. Every list and nested object starts as a new empty instance, so
 * callers can add to them without null checks. The one exception is FormulaireCompletes, which
 * stays null until assigned.
 */
using System.Text.Json.Serialization;
using System.Xml.Serialization;

namespace Module.Parapheur.Modeles;

public class Parapheur
{
	[XmlIgnore]
	public bool AssistantDroitRefus { get; set; }

	public List<Fichier> Annexes { get; set; } = new List<Fichier>();

	public List<Annotation> Annotations { get; set; } = new List<Annotation>();

	[XmlIgnore]
	public Fichier Apercu { get; set; } = new Fichier();

	[XmlIgnore]
	public List<Fichier> ApercusPiecesJointes { get; set; } = new List<Fichier>();

	public List<Circuit> Circuits { get; set; } = new List<Circuit>();

	public Configuration Configuration { get; set; } = new Configuration();

	[XmlIgnore]
	public List<ConsultationDossier> Consultations { get; set; } = new List<ConsultationDossier>();

	public Personne Createur { get; set; } = new Personne();

	public DateTime DateCreation { get; set; }

	public string DateExport { get; set; }

	public DateTime? DateLimite { get; set; }

	/// <summary>
	/// The single DocumentPrincipal sits beside the DocumentsPrincipaux list; both are initialized,
	/// and this class does not keep them in sync.
	/// </summary>
	public Fichier DocumentPrincipal { get; set; } = new Fichier();

	public List<Fichier> DocumentsPrincipaux { get; set; } = new List<Fichier>();

	[XmlIgnore]
	public bool DroitsEtapeEnCours { get; set; }

	public Personne Emetteur { get; set; } = new Personne();

	[XmlIgnore]
	public List<Emplacement> Emplacements { get; set; } = new List<Emplacement>();

	[XmlIgnore]
	public Circuit EtapeEnCours { get; set; } = new Circuit();

	[XmlIgnore]
	public bool EstModificationPlacementSignature { get; set; }

	public int Etat { get; set; }

	public int Identifiant { get; set; }

	public string Libelle { get; set; }

	[XmlIgnore]
	public List<Historique> Historiques { get; set; } = new List<Historique>();

	[XmlIgnore]
	public List<HistoriqueRelance> HistoriquesRelance { get; set; } = new List<HistoriqueRelance>();

	[XmlIgnore]
	public List<Telechargement> LiensTelechargement { get; set; } = new List<Telechargement>();

	public string MotifRefus { get; set; }

	public Element Modele { get; set; } = new Element();

	public List<Nature> Natures { get; set; } = new List<Nature>();

	[XmlIgnore]
	public bool PossedeFormulaire { get; set; }

	[XmlIgnore]
	public List<FormulaireComplete> FormulaireCompletes { get; set; }

	/// <summary>
	/// This is System.Text.Json's attribute, so only that serializer skips the member; Newtonsoft
	/// and XmlSerializer still include it.
	/// </summary>
	[JsonIgnore]
	public int NbEmplacementTags { get; set; }

	[JsonIgnore]
	public int NbEmplacementManuels { get; set; }

	public List<ActeurHorsCircuitParapheur> UtilisateursAInformer { get; set; } = new List<ActeurHorsCircuitParapheur>();

	/// <summary>
	/// A new folder counts as valid until this is set otherwise.
	/// </summary>
	public bool Valide { get; set; } = true;
}
