/*
 * Keeps invoices in memory, read from facture.json in the given folder when the store is built.
 * Each seeded invoice is dated back from today, gets VAT of 20% of its amount before tax (100
 * gives 20 VAT and 120 with tax), PDF annexes, and a second history entry unless its state is 1 or
 * 111. Ajouter numbers the invoice under the lock and, when no content is given, builds the main
 * PDF from the amounts. It then logs state 1 for emitted invoices or 111 for received ones. Every
 * piece carries the lowercase hex SHA-256 of its content.
 */
using System.Security.Cryptography;
using System.Text.Json;
using Api.Points;
using Module.Facture.Modeles;

namespace Api.Donnees;

/// <summary>
/// Factures du module iXFacture en mémoire, semées depuis facture.json : les factures préparées et envoyées par la
/// collectivité (Emise) et celles reçues de la plateforme d'échange, chacune avec sa pièce principale, ses annexes
/// et son historique. Une facture clôturée passe dans l'historique.
/// </summary>
public class MagasinFacture
{
    private static readonly JsonSerializerOptions optionsJson = new(JsonSerializerDefaults.Web);
    private readonly object verrou = new();
    private int dernierIdentifiant;
    private int dernierFichier;

    public MagasinFacture(string dossier)
    {
        var semis = JsonSerializer.Deserialize<SemisFacture>(File.ReadAllText(Path.Combine(dossier, "facture.json")), optionsJson);
        Criteres = semis.Criteres;
        foreach (var f in semis.Factures)
        {
            var date = DateTime.Today.AddDays(-f.IlYaJours).AddHours(10);
            var facture = Ajouter(new Dossier
            {
                Reference = f.Reference,
                Nom = $"Facture {f.Reference}",
                Libelle = $"{f.Reference}.pdf",
                Etat = f.Etat,
                Fournisseur = f.Fournisseur,
                FournisseurLibelle = f.FournisseurLibelle,
                Destinataire = f.Destinataire,
                DestinataireLibelle = f.DestinataireLibelle,
                MontantHt = f.MontantHt,
                MontantTva = Math.Round(f.MontantHt * 0.2m, 2),
                MontantTtc = Math.Round(f.MontantHt * 1.2m, 2),
                MontantNetAPayer = Math.Round(f.MontantHt * 1.2m, 2),
                NumeroMarche = f.NumeroMarche,
                NumeroEngagement = f.NumeroEngagement,
                TypeDemandePaiement = "Facture",
                DateEmissionFacture = date.AddDays(-1),
                DateDepot = date,
                DateReception = date,
                DateReceptionMessage = date,
            }, f.Emise, null);
            facture.Cloturee = f.Cloturee;
            foreach (var annexe in f.Annexes)
                facture.Annexes.Add(new PieceFacture(++dernierFichier, annexe, Actes.Pdf([annexe, $"Annexe de la facture {f.Reference}"])));
            if (f.Etat != 1 && f.Etat != 111)
                facture.Historiser(f.Etat, f.Commentaire, date.AddHours(2));
        }
    }

    public List<FactureStockee> Factures { get; } = new();
    public List<CritereFacture> Criteres { get; }

    public FactureStockee Trouver(int identifiant)
    {
        lock (verrou)
            return Factures.FirstOrDefault(f => f.Dossier.Identifiant == identifiant);
    }

    public PieceFacture TrouverPiece(int identifiant)
    {
        lock (verrou)
            return Factures.SelectMany(f => f.Pieces()).FirstOrDefault(p => p.Identifiant == identifiant);
    }

    /// <summary>
    /// Ajoute une facture (semée ou importée) avec sa pièce principale ; sans contenu fourni, la pièce est un PDF
    /// qui reprend les montants.
    /// </summary>
    public FactureStockee Ajouter(Dossier dossier, bool emise, byte[] contenu)
    {
        lock (verrou)
        {
            dossier.Identifiant = ++dernierIdentifiant;
            contenu ??= Factures_Pdf(dossier);
            var facture = new FactureStockee(dossier, emise, new PieceFacture(++dernierFichier, dossier.Libelle, contenu));
            facture.Historiser(emise ? 1 : 111, null, dossier.DateDepot);
            Factures.Add(facture);
            return facture;
        }
    }

    public bool Supprimer(FactureStockee facture)
    {
        lock (verrou)
            return Factures.Remove(facture);
    }

    private static byte[] Factures_Pdf(Dossier d) => Actes.Pdf([
        $"Facture {d.Reference}", $"Fournisseur : {d.FournisseurLibelle}", $"Destinataire : {d.DestinataireLibelle}",
        $"Montant HT : {d.MontantHt:0.00} EUR", $"Montant TTC : {d.MontantTtc:0.00} EUR"]);
}

public class FactureStockee(Dossier dossier, bool emise, PieceFacture principale)
{
    public Dossier Dossier { get; } = dossier;
    /// <summary>Facture préparée et envoyée par la collectivité (sinon reçue).</summary>
    public bool Emise { get; } = emise;
    public bool Cloturee { get; set; }
    public PieceFacture Principale { get; } = principale;
    public List<PieceFacture> Annexes { get; } = new();
    public List<Historique> Historiques { get; } = new();

    public IEnumerable<PieceFacture> Pieces() => new[] { Principale }.Concat(Annexes);

    public void Historiser(int etat, string commentaire, DateTime? date = null) =>
        Historiques.Add(new Historique { Etat = etat, Libelle = Module.Facture.Helpers.Etat.ObtenirLibelle(etat), Date = date ?? DateTime.Now, Commentaire = commentaire });
}

public class PieceFacture(int identifiant, string libelle, byte[] contenu)
{
    public int Identifiant { get; } = identifiant;
    public string Libelle { get; } = libelle;
    public byte[] Contenu { get; } = contenu;
    public string Hash { get; } = Convert.ToHexString(SHA256.HashData(contenu)).ToLowerInvariant();

    public Document VersDocument() => new() { Identifiant = Identifiant, Libelle = Libelle, Taille = Contenu.Length, HashFichier = Hash };
}

public class CritereFacture
{
    public string Libelle { get; set; }
    public string Nom { get; set; }
    public int Type { get; set; }
    public string Operateur { get; set; }
}

public class SemisFacture
{
    public List<CritereFacture> Criteres { get; set; } = new();
    public List<FactureSemee> Factures { get; set; } = new();
}

public class FactureSemee
{
    public string Reference { get; set; }
    public bool Emise { get; set; }
    public int Etat { get; set; }
    public int IlYaJours { get; set; }
    public bool Cloturee { get; set; }
    public string Fournisseur { get; set; }
    public string FournisseurLibelle { get; set; }
    public string Destinataire { get; set; }
    public string DestinataireLibelle { get; set; }
    public decimal MontantHt { get; set; }
    public string NumeroMarche { get; set; }
    public string NumeroEngagement { get; set; }
    public string Commentaire { get; set; }
    public List<string> Annexes { get; set; } = new();
}
