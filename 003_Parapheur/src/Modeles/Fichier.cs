/*
 * Describes a file attached to a folder, with its content, signing flags, placement areas, and
 * identifiers for display and download. Members marked JsonIgnore are client-side state left out
 * of Newtonsoft output. EstPrincipal and EstPublique share hidden fields, so marking a file as
 * main also makes it to be signed and public.
 */
using Newtonsoft.Json;

namespace Module.Parapheur.Modeles;

[Serializable]
public class Fichier
{
	private bool estPrincipal;

	private bool estPublique;

	[JsonIgnore]
	public bool Chargement { get; set; }

	public byte[]? Contenu { get; set; }

	[JsonIgnore]
	public bool ContientSignature { get; set; }

	public bool ConvertirPdf { get; set; }

	[JsonIgnore]
	public bool Corrompu { get; set; }

	public bool EstASigner { get; set; }

	[JsonIgnore]
	public bool EstConverti { get; set; }

	public bool EstPrincipal
	{
		get
		{
			return estPrincipal;
		}
		set
		{
			estPrincipal = value;
			// Clearing the flag does not undo EstASigner or estPublique.
			if (estPrincipal)
			{
				EstASigner = true;
				estPublique = true;
			}
		}
	}

	public bool EstPublique
	{
		get
		{
			// A file that is to be signed reads as public even after EstPublique was set to false.
			return EstASigner || estPublique;
		}
		set
		{
			estPublique = value;
		}
	}

	public int Identifiant { get; set; }

	public int? IdentifiantFusion { get; set; }

	public int? IdentifiantPdf { get; set; }

	[JsonIgnore]
	public int IdentifiantPourAffichage
	{
		get
		{
			// Whatever the extension, the result is IdentifiantPdf when it is set, else
			// Identifiant. For example, "note.docx" with IdentifiantPdf 42 gives 42, and with no
			// IdentifiantPdf gives Identifiant.
			if (!EstExtension(".pdf") && !IdentifiantPdf.HasValue)
			{
				return Identifiant;
			}
			return IdentifiantPdf ?? Identifiant;
		}
	}

	[JsonIgnore]
	public int IdentifiantPourTelechargement => Identifiant;

	public long Taille { get; set; }

	public SignatureType Type { get; set; }

	[JsonIgnore]
	public bool UploadEnCours { get; set; }

	[JsonIgnore]
	public string UrlFichier { get; set; }

	[JsonIgnore]
	public bool IsFormulaire { get; set; }

	public List<Emplacement> Emplacements { get; set; } = new List<Emplacement>();

	public string Libelle { get; set; } = string.Empty;

	public string HashFichier { get; set; } = string.Empty;

	public bool EstExtension(string extension)
	{
		// Only Libelle is lowercased, so the extension must be passed in lower case, for example
		// ".pdf".
		return Libelle.ToLower().EndsWith(extension);
	}
}
