/*
 * Keeps PES flows in memory, read from helios.json, and the constructor makes the newest store the
 * static Courant. Each seeded flow gets a minimal generated PES_Aller, whose header and bordereaux
 * LireEntete then reads back into the flow. It also gets PDF attachments and an Importé history
 * entry, plus one for its state unless that is 15, and an acknowledgement XML when Acquittement is
 * set. Ajouter and Copier number flows under the lock, and Copier restarts a copy in state 15
 * without attachments, signature or acknowledgement. Sortie inserts the signature before the last
 * closing tag, and Empreinte is the Base64 SHA-256 of the UTF-8 content.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Xml.Linq;

namespace Api.Donnees;

/// <summary>
/// Flux PES du module Helios en mémoire, semés depuis helios.json : chaque flux garde son fichier PES,
/// ses pièces jointes, son historique, sa transmission et son acquittement.
/// </summary>
public class MagasinHelios
{
    private static readonly JsonSerializerOptions optionsJson = new(JsonSerializerDefaults.Web);
    private readonly object verrou = new();
    private int dernierIdentifiant;
    private int dernierFichier;

    /// <summary>
    /// Magasin du bouchon en service : les exports d'iXParapheur y déposent leurs flux.
    /// </summary>
    public static MagasinHelios Courant { get; private set; }

    public MagasinHelios(string dossier)
    {
        Courant = this;
        var semis = JsonSerializer.Deserialize<SemisHelios>(File.ReadAllText(Path.Combine(dossier, "helios.json")), optionsJson);
        Certificats = semis.Certificats;
        Circuits = semis.Circuits;
        Domaines = semis.Domaines;
        foreach (var f in semis.Flux)
        {
            var flux = new FluxHelios
            {
                Identifiant = ++dernierIdentifiant,
                Libelle = f.Libelle,
                Etat = f.Etat,
                Nature = f.Nature,
                NatureMetier = f.NatureMetier,
                DateReception = DateTime.Today.AddDays(-f.IlYaJours).AddHours(9),
                IsReception = f.Reception,
                Circuit = f.Circuit,
                CertificatRequis = f.CertificatRequis,
                Commentaire = f.Commentaire,
                Acquittement = f.Acquittement,
                Contenu = GenererPes(f),
            };
            flux.LireEntete();
            foreach (var piece in f.Pieces)
                flux.Pieces.Add(new PieceHelios(++dernierFichier, piece, Api.Points.Actes.Pdf([$"Pièce jointe {piece}", $"Flux {f.Libelle}"])));
            flux.Historiser(1, "Importé", flux.DateReception);
            if (f.Etat != 15)
                flux.Historiser(f.Etat, null, flux.DateReception.AddHours(1));
            if (f.Acquittement != null)
                flux.FichierAcquittement = new PieceHelios(++dernierFichier, $"ACK_{f.Libelle}.xml", Encoding.UTF8.GetBytes(
                    $"<PES_ACQUIT><Acquit V=\"{f.Acquittement}\"/><NomFic V=\"{f.Libelle}.xml\"/></PES_ACQUIT>"));
            Flux.Add(flux);
        }
    }

    public List<FluxHelios> Flux { get; } = new();
    public List<CertificatSeme> Certificats { get; }
    public List<CircuitSeme> Circuits { get; }
    public List<JsonElement> Domaines { get; }

    public FluxHelios Trouver(int identifiant)
    {
        lock (verrou)
            return Flux.FirstOrDefault(f => f.Identifiant == identifiant);
    }

    public FluxHelios Ajouter(FluxHelios flux)
    {
        lock (verrou)
        {
            flux.Identifiant = ++dernierIdentifiant;
            Flux.Add(flux);
            return flux;
        }
    }

    public FluxHelios Copier(FluxHelios source)
    {
        var copie = new FluxHelios
        {
            Libelle = source.Libelle, Etat = 15, Nature = source.Nature, NatureMetier = source.NatureMetier,
            DateReception = DateTime.Now, Circuit = source.Circuit, CertificatRequis = source.CertificatRequis, Contenu = source.Contenu
        };
        copie.LireEntete();
        copie.Historiser(1, $"Copié du flux {source.Identifiant}", DateTime.Now);
        return Ajouter(copie);
    }

    public bool Supprimer(FluxHelios flux)
    {
        lock (verrou)
            return Flux.Remove(flux);
    }

    public PieceHelios TrouverFichier(int identifiant) =>
        Flux.SelectMany(f => f.Pieces.Append(f.FichierAcquittement)).FirstOrDefault(p => p?.Identifiant == identifiant);

    public int NouvelIdentifiantFichier() => Interlocked.Increment(ref dernierFichier);

    /// <summary>
    /// Un fichier PES_Aller minimal : entête, puis un bordereau par entrée du semis.
    /// </summary>
    private static string GenererPes(FluxSeme f)
    {
        var bordereaux = string.Concat(f.Bordereaux.Select(b =>
            $"<Bordereau><BlocBordereau><NumBord V=\"{b.Numero}\"/><MtBordHT V=\"{b.Montant.ToString(System.Globalization.CultureInfo.InvariantCulture)}\"/></BlocBordereau></Bordereau>"));
        return $"<?xml version=\"1.0\" encoding=\"UTF-8\"?><PES_Aller><EnTetePES><DteStr V=\"{DateTime.Today.AddDays(-f.IlYaJours):yyyy-MM-dd}\"/><IdPost V=\"{f.IdPost}\"/><IdColl V=\"21000001\"/><CodCol V=\"{f.CodCol}\"/><CodBud V=\"{f.CodBud}\"/><LibelleColBud V=\"Budget {f.CodBud}\"/></EnTetePES><PES_DepenseAller>{bordereaux}</PES_DepenseAller></PES_Aller>";
    }
}

public class FluxHelios
{
    public int Identifiant { get; set; }
    public string Libelle { get; set; }
    public int Etat { get; set; }
    public string Nature { get; set; }
    public string NatureMetier { get; set; }
    public DateTime DateReception { get; set; }
    public bool IsReception { get; set; }
    public bool Circuit { get; set; }
    public bool CertificatRequis { get; set; }
    public string Commentaire { get; set; }
    public string Acquittement { get; set; }
    public string Contenu { get; set; }
    public string Signature { get; set; }
    public string CodCol { get; set; }
    public string CodBud { get; set; }
    public string IdPost { get; set; }
    public string DateEmission { get; set; }
    public List<(string Numero, double Montant)> Bordereaux { get; set; } = new();
    public List<PieceHelios> Pieces { get; } = new();
    public PieceHelios FichierAcquittement { get; set; }
    public List<(int Etat, string Description, DateTime Date)> Historique { get; } = new();

    public void Historiser(int etat, string description, DateTime date) => Historique.Add((etat, description, date));

    /// <summary>
    /// Lit l'entête et les bordereaux du fichier PES ; faux si ce n'est pas un PES_Aller.
    /// </summary>
    public bool LireEntete()
    {
        XDocument document;
        try { document = XDocument.Parse(Contenu); }
        catch (System.Xml.XmlException) { return false; }
        if (document.Root?.Name.LocalName != "PES_Aller")
            return false;
        string Valeur(string nom) => document.Descendants().FirstOrDefault(e => e.Name.LocalName == nom)?.Attribute("V")?.Value;
        CodCol = Valeur("CodCol");
        CodBud = Valeur("CodBud");
        IdPost = Valeur("IdPost");
        DateEmission = Valeur("DteStr");
        Bordereaux = document.Descendants().Where(e => e.Name.LocalName == "Bordereau").Select(b =>
        {
            string V(string nom) => b.Descendants().FirstOrDefault(e => e.Name.LocalName == nom)?.Attribute("V")?.Value;
            double.TryParse(V("MtBordHT"), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double montant);
            return (V("NumBord"), montant);
        }).ToList();
        return true;
    }

    /// <summary>
    /// Fichier PES de sortie : signé, la signature est enveloppée dans la racine du PES.
    /// </summary>
    public string Sortie() => Signature == null ? Contenu : Contenu.Insert(Contenu.LastIndexOf("</", StringComparison.Ordinal), Signature);

    public string Empreinte() => Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(Contenu ?? string.Empty)));
}

public record PieceHelios(int Identifiant, string Nom, byte[] Contenu);

public class SemisHelios
{
    public List<CertificatSeme> Certificats { get; set; } = new();
    public List<CircuitSeme> Circuits { get; set; } = new();
    public List<JsonElement> Domaines { get; set; } = new();
    public List<FluxSeme> Flux { get; set; } = new();
}

public class CertificatSeme
{
    public string Identifiant { get; set; }
    public string Libelle { get; set; }
    public string MotdePasse { get; set; }
    public bool Local { get; set; }
}

public class CircuitSeme
{
    public int Etat { get; set; }
    public string Libelle { get; set; }
}

public class FluxSeme
{
    public string Libelle { get; set; }
    public int Etat { get; set; }
    public string Nature { get; set; }
    public string NatureMetier { get; set; }
    public int IlYaJours { get; set; }
    public string CodCol { get; set; }
    public string CodBud { get; set; }
    public string IdPost { get; set; }
    public bool Reception { get; set; }
    public bool Circuit { get; set; }
    public bool CertificatRequis { get; set; }
    public string Commentaire { get; set; }
    public string Acquittement { get; set; }
    public List<BordereauSeme> Bordereaux { get; set; } = new();
    public List<string> Pieces { get; set; } = new();
}

public class BordereauSeme
{
    public string Numero { get; set; }
    public double Montant { get; set; }
}
