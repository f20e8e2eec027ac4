using System.Security.Cryptography;
using System.Text.Json;
using Module.Parapheur.Modeles;
using ModeleParapheur = Module.Parapheur.Modeles.Parapheur;

namespace Api.Donnees;

/// <summary>
/// Dossiers d'iXParapheur en mémoire, semés depuis parapheur.json (dates comptées depuis aujourd'hui) : chaque dossier
/// garde son parapheur (documents, circuit, messages, mots-clés, historique), les contenus des fichiers à part.
/// Le circuit avance étape par étape : la première étape non réalisée est l'étape en cours.
/// </summary>
public class MagasinParapheur
{
    public const string FormatDate = "dd/MM/yyyy HH:mm:ss";
    private static readonly JsonSerializerOptions optionsJson = new(JsonSerializerDefaults.Web);
    private readonly object verrou = new();
    private int dernierDossier;
    private int dernierFichier = 500000;
    private long derniereEtape;
    private int dernierCode;

    public MagasinParapheur(string dossier, List<UtilisateurSeme> utilisateurs)
    {
        Utilisateurs = utilisateurs;
        Semis = JsonSerializer.Deserialize<SemisParapheur>(File.ReadAllText(Path.Combine(dossier, "parapheur.json")), optionsJson);
        foreach (var d in Semis.Delegations)
            Delegations.Add(new DelegationParapheur
            {
                Identifiant = ++dernierCode, Delegant = d.Delegant, Delegue = d.Delegue, Nature = d.Nature, Permanente = d.Permanente,
                DateDebut = DateTime.Today.AddDays(-d.DebutIlYaJours), DateFin = DateTime.Today.AddDays(d.FinDansJours).AddHours(23)
            });
        foreach (var s in Semis.Dossiers)
            Semer(s);
    }

    public SemisParapheur Semis { get; }
    public List<UtilisateurSeme> Utilisateurs { get; }
    public List<DossierParapheurStocke> Dossiers { get; } = new();
    public List<DelegationParapheur> Delegations { get; } = new();
    public Dictionary<int, FichierParapheurStocke> Fichiers { get; } = new();
    public List<EtapeActeurExterne> ActeursExternesFavoris { get; } = new();

    public DossierParapheurStocke Trouver(int identifiant)
    {
        lock (verrou)
            return Dossiers.FirstOrDefault(d => d.Parapheur.Identifiant == identifiant);
    }

    public DossierParapheurStocke TrouverParFichier(int idFichier)
    {
        lock (verrou)
            return Fichiers.TryGetValue(idFichier, out var f) ? Trouver(f.Dossier) : null;
    }

    public FichierParapheurStocke TrouverFichier(int identifiant)
    {
        lock (verrou)
            return Fichiers.GetValueOrDefault(identifiant);
    }

    public int NouveauCode() => Interlocked.Increment(ref dernierCode);

    public long NouvelleEtape() => Interlocked.Increment(ref derniereEtape);

    public string Nom(long idUtilisateur) =>
        Utilisateurs.FirstOrDefault(u => u.Identifiant == idUtilisateur) is { } u ? $"{u.Prenom} {u.Nom}" : idUtilisateur == 0 ? "Acteur externe" : $"Utilisateur {idUtilisateur}";

    /// <summary>
    /// Nouveau dossier vide de l'organisation, rédigé par l'utilisateur (état 15, 97 ou 98).
    /// </summary>
    public DossierParapheurStocke Creer(int etat, int organisation, long idUtilisateur, string libelle)
    {
        var utilisateur = Utilisateurs.FirstOrDefault(u => u.Identifiant == idUtilisateur);
        var service = Semis.Services.FirstOrDefault(s => s.Organisation == organisation && s.Utilisateurs.Contains(idUtilisateur));
        var dossier = new DossierParapheurStocke
        {
            Organisation = organisation,
            Parapheur = new ModeleParapheur
            {
                Etat = etat, Libelle = libelle, DateCreation = DateTime.Now,
                Createur = Personne(idUtilisateur, organisation, service),
                Emetteur = Personne(idUtilisateur, organisation, service),
            }
        };
        lock (verrou)
        {
            dossier.Parapheur.Identifiant = ++dernierDossier;
            Dossiers.Add(dossier);
        }
        dossier.Historiser(this, idUtilisateur, "Création du dossier", TypeHistorique.Document);
        return dossier;
    }

    /// <summary>
    /// Dossier en préparation (15) créé par l'export d'un autre module (iXFacture, iXFormulaire) : nature, service émetteur,
    /// étapes du modèle de circuit (aucune si le modèle n'est pas de la nature), rédacteur de la session (référent s'il est
    /// donné) et document PDF principal. Rien n'est créé si la nature est inconnue.
    /// </summary>
    public DossierParapheurStocke CreerDepuisExport(string libelle, int idNature, int idService, int idModele, long idRedacteur,
        string nomDocument, byte[] pdf, long idReferent = 0)
    {
        if (Semis.Natures.FirstOrDefault(n => n.Identifiant == idNature) is not { } nature)
            return null;
        var dossier = Creer(15, nature.Organisation, idRedacteur, libelle);
        var p = dossier.Parapheur;
        p.Emetteur = Personne(idReferent > 0 ? idReferent : idRedacteur, nature.Organisation, Semis.Services.FirstOrDefault(s => s.Identifiant == idService));
        p.Natures = [Nature(nature)];
        p.Configuration = new Configuration { CircuitModifiable = true, DocumentModifiable = true, AutoriserModificationAnnexes = true };
        if (Semis.Modeles.FirstOrDefault(m => m.Identifiant == idModele && m.Nature == idNature) is { } modele)
        {
            p.Modele = new Element { Identifiant = modele.Identifiant, Libelle = modele.Libelle };
            p.Circuits = EtapesDuModele(modele);
        }
        var principal = AjouterFichier(p.Identifiant, nomDocument, pdf);
        principal.EstPrincipal = true;
        p.DocumentPrincipal = principal;
        p.DocumentsPrincipaux = [principal];
        p.Apercu = principal;
        return dossier;
    }

    public bool Supprimer(DossierParapheurStocke dossier)
    {
        lock (verrou)
        {
            foreach (var id in dossier.TousLesFichiers().Select(f => f.Identifiant))
                Fichiers.Remove(id);
            return Dossiers.Remove(dossier);
        }
    }

    /// <summary>
    /// Range le contenu d'un fichier du dossier ; le hachage sert d'adresse de téléchargement.
    /// </summary>
    public Fichier AjouterFichier(int idDossier, string libelle, byte[] contenu, List<string> lignes = null)
    {
        contenu ??= Api.Points.Actes.Pdf(lignes);
        var stocke = new FichierParapheurStocke
        {
            Dossier = idDossier, Libelle = libelle, Contenu = contenu, Origine = contenu, Lignes = lignes, Date = DateTime.Now,
            Hash = Convert.ToHexString(SHA256.HashData(contenu)).ToLowerInvariant()
        };
        lock (verrou)
        {
            stocke.Identifiant = ++dernierFichier;
            Fichiers[stocke.Identifiant] = stocke;
        }
        return new Fichier { Identifiant = stocke.Identifiant, Libelle = libelle, HashFichier = stocke.Hash, Taille = contenu.Length };
    }

    public void RemplacerContenu(FichierParapheurStocke fichier, byte[] contenu, List<string> lignes = null)
    {
        fichier.Contenu = contenu;
        fichier.Lignes = lignes;
        fichier.Hash = Convert.ToHexString(SHA256.HashData(contenu)).ToLowerInvariant();
        if (Trouver(fichier.Dossier) is { } dossier)
            foreach (var f in dossier.TousLesFichiers().Where(f => f.Identifiant == fichier.Identifiant))
            {
                f.HashFichier = fichier.Hash;
                f.Taille = contenu.Length;
            }
    }

    public Personne Personne(long idUtilisateur, int organisation, ServiceParapheurSeme service = null) => new()
    {
        Identifiant = (int)idUtilisateur, Libelle = Nom(idUtilisateur), Organisation = organisation,
        ServiceSelectionne = service == null ? new Element() : new Element { Identifiant = service.Identifiant, Libelle = service.Libelle },
        Services = Semis.Services.Where(s => s.Utilisateurs.Contains(idUtilisateur)).Select(s => new Element { Identifiant = s.Identifiant, Libelle = s.Libelle }).ToList()
    };

    /// <summary>
    /// Étapes d'un modèle de circuit, à faire.
    /// </summary>
    public List<Circuit> EtapesDuModele(ModeleCircuitSeme modele) => modele.Etapes.Select(e => new Circuit
    {
        Code = NouvelleEtape(),
        Type = Enum.Parse<Circuit.TypeEtape>(e.Type),
        Destinataire = Enum.Parse<Circuit.CategorieDestinataire>(e.Destinataire),
        Identifiant = e.Identifiant,
        Libelle = LibelleActeur(e.Destinataire, e.Identifiant),
        ActeursExterne = e.Destinataire == "ActeurExterne"
            ? Semis.ActeursExternes.Select(a => new EtapeActeurExterne { Nom = a.Nom, Prenom = a.Prenom, Email = a.Email, Telephone = a.Telephone }).ToList()
            : new()
    }).ToList();

    public string LibelleActeur(string destinataire, int identifiant) => destinataire switch
    {
        "Service" => Semis.Services.FirstOrDefault(s => s.Identifiant == identifiant)?.Libelle,
        "Fonction" => Semis.Fonctions.FirstOrDefault(f => f.Identifiant == identifiant)?.Libelle,
        "ActeurExterne" => "Web Signature",
        _ => Nom(identifiant)
    };

    /// <summary>
    /// Utilisateurs qui répondent d'une étape : l'utilisateur, les membres du service ou de la fonction.
    /// </summary>
    public List<long> Acteurs(Circuit etape) => etape.Destinataire switch
    {
        Circuit.CategorieDestinataire.Service => Semis.Services.FirstOrDefault(s => s.Identifiant == etape.Identifiant)?.Utilisateurs ?? [],
        Circuit.CategorieDestinataire.Fonction => Semis.Fonctions.FirstOrDefault(f => f.Identifiant == etape.Identifiant)?.Utilisateurs ?? [],
        Circuit.CategorieDestinataire.ActeurExterne => [],
        _ => [etape.Identifiant]
    };

    /// <summary>
    /// Délégations en cours données à l'utilisateur (pour une nature, ou toutes natures si 0).
    /// </summary>
    public List<DelegationParapheur> DelegationsRecues(long idUtilisateur, int nature) =>
        Delegations.Where(d => d.Delegue == idUtilisateur && (d.Nature == 0 || d.Nature == nature)
                               && d.DateDebut <= DateTime.Now && (d.DateFin == null || d.DateFin >= DateTime.Now)).ToList();

    /// <summary>
    /// Droit d'agir sur l'étape : en propre, ou par délégation d'un de ses acteurs.
    /// </summary>
    public (bool propre, bool delegation) Droit(DossierParapheurStocke dossier, Circuit etape, long idUtilisateur)
    {
        if (etape == null)
            return (false, false);
        var acteurs = Acteurs(etape);
        return (acteurs.Contains(idUtilisateur), DelegationsRecues(idUtilisateur, dossier.Nature).Any(d => acteurs.Contains(d.Delegant)));
    }

    private void Semer(DossierSeme s)
    {
        var nature = Semis.Natures.First(n => n.Identifiant == s.Nature);
        var modele = Semis.Modeles.First(m => m.Identifiant == s.Modele);
        var dossier = Creer(15, nature.Organisation, s.Redacteur, s.Libelle);
        var p = dossier.Parapheur;
        var creation = DateTime.Today.AddDays(-s.IlYaJours).AddHours(9);
        p.DateCreation = creation;
        p.Historiques[0].Date = p.Historiques[0].UtcDate = creation;
        p.DateLimite = s.DateLimiteDans is int dans ? DateTime.Today.AddDays(dans).AddHours(18) : null;
        p.Emetteur = Personne(s.Referent, nature.Organisation, Semis.Services.First(x => x.Identifiant == s.Service));
        p.Natures = [Nature(nature, s.MotsClefs)];
        p.Modele = new Element { Identifiant = modele.Identifiant, Libelle = modele.Libelle };
        p.Configuration = new Configuration { CircuitModifiable = true, DocumentModifiable = true, AutoriserModificationAnnexes = true, DateLimite = p.DateLimite != null };
        p.Circuits = EtapesDuModele(modele);
        var principal = s.Pes != null
            ? AjouterFichier(p.Identifiant, s.Libelle + ".xml", System.Text.Encoding.UTF8.GetBytes(s.Pes))
            : AjouterFichier(p.Identifiant, s.Libelle + ".pdf", null, [s.Libelle, nature.Libelle, $"Rédigé par {Nom(s.Redacteur)}", creation.ToString("dd/MM/yyyy")]);
        principal.EstPrincipal = true;
        p.DocumentPrincipal = principal;
        p.DocumentsPrincipaux = [principal];
        p.Apercu = principal;
        foreach (string annexe in s.Annexes)
            p.Annexes.Add(AjouterFichier(p.Identifiant, annexe, null, [annexe, $"Annexe du dossier {s.Libelle}"]));
        foreach (var m in s.Messages)
            p.Annotations.Add(new Annotation
            {
                Code = NouveauCode(), Identifiant = NouveauCode(), Texte = m.Texte, Type = (Annotation.TypeAnnotation)m.Type, Visible = true,
                RedacteurIdentifiant = (int)m.Redacteur, RedacteurLibelle = Nom(m.Redacteur), Date = creation.AddHours(1).ToString(FormatDate),
                Destinataire = Annotation.DestinataireAnnotation.Utilisateur, RecepteursAnnotations = []
            });
        if (s.Etat == 15)
            return;
        // Dossier transmis : étapes réalisées, puis état selon le semis.
        dossier.Demarrer(this, s.Redacteur, creation.AddHours(1));
        int realisees = s.Etat is 2 or 100 ? p.Circuits.Count : s.Realisees;
        for (int i = 0; i < realisees; i++)
        {
            var etape = dossier.EtapeEnCours;
            long acteur = Acteurs(etape).FirstOrDefault();
            // Signature semée : les fichiers à signer portent la mention, comme après une signature par le serveur.
            if (etape.Type == Circuit.TypeEtape.Signature && etape.Destinataire != Circuit.CategorieDestinataire.ActeurExterne)
                foreach (var f in Api.Points.ParapheurActions.ASigner(dossier).Select(f => TrouverFichier(f.Identifiant)))
                {
                    RemplacerContenu(f, Api.Points.ParapheurActions.Tamponner(f.Contenu, $"Signé par {Nom(acteur)} le {creation.AddHours(2 + i):dd/MM/yyyy HH:mm}"));
                    f.Signatures.Add((Nom(acteur), creation.AddHours(2 + i), "CERT-SERVEUR-FINANCES"));
                }
            dossier.Avancer(this, acteur, creation.AddHours(2 + i), null);
        }
        if (s.VisaIntermediaire is long intermediaire)
            dossier.AjouterVisaIntermediaire(this, intermediaire, p.Emetteur.Identifiant);
        if (s.Etat is 14 or 8)
            dossier.Terminer(this, s.Etat, s.Etat == 14 ? Acteurs(dossier.EtapeEnCours).FirstOrDefault() : s.Redacteur, s.Commentaire, creation.AddHours(5));
        if (s.Etat == 100)
            dossier.Terminer(this, 100, s.Redacteur, null, creation.AddDays(2));
    }

    public Nature Nature(NatureSemee n, Dictionary<int, string> valeurs = null) => new()
    {
        Identifiant = n.Identifiant, Libelle = n.Libelle, Organisation = n.Organisation, Plugin = 86, Options = new NatureOptions(),
        Motifs = n.Motifs,
        MotsClefs = n.MotsClefs.Select(m => new MotClef
        {
            Identifiant = m.Identifiant, Libelle = m.Libelle, Type = m.Type, Obligatoire = m.Obligatoire, Taille = m.Taille,
            Contenu = new MotClefContenu { MotClef = m.Identifiant, Plugin = 86, Valeur = valeurs?.GetValueOrDefault(m.Identifiant) ?? string.Empty }
        }).ToList()
    };
}

/// <summary>
/// Un dossier du parapheur : le modèle tel que le client le lit, son organisation et le commentaire de refus ou d'interruption.
/// </summary>
public class DossierParapheurStocke
{
    public ModeleParapheur Parapheur { get; set; }
    public int Organisation { get; set; }
    public string Commentaire { get; set; }
    public List<DateTime> Exports { get; } = new();

    /// <summary>
    /// Saisies iXFormulaire jointes au dossier, et annexes qu'elles viennent de produire (rendues une fois).
    /// </summary>
    public List<FormulaireComplete> Formulaires { get; } = new();
    public List<Fichier> AnnexesFormulaires { get; } = new();

    /// <summary>
    /// Note la saisie iXFormulaire dont le fichier du dossier est le PDF (la saisie modifiée remplace la précédente).
    /// </summary>
    public void JoindreFormulaire(string tokenSaisie, Fichier fichier)
    {
        fichier.IsFormulaire = true;
        Formulaires.RemoveAll(f => f.TokenFormulaireUtilisateur == tokenSaisie);
        Formulaires.Add(new FormulaireComplete { IdentifiantAnnexe = fichier.Identifiant, TokenFormulaireUtilisateur = tokenSaisie, IdentifiantAnnexes = [fichier.Identifiant] });
    }

    public int Nature => Parapheur.Natures.FirstOrDefault()?.Identifiant ?? 0;
    public int Service => Parapheur.Emetteur?.ServiceSelectionne?.Identifiant ?? 0;
    public long Redacteur => Parapheur.Createur.Identifiant;
    public long Referent => Parapheur.Emetteur.Identifiant;
    public Circuit EtapeEnCours => Parapheur.Etat is 12 or 13 ? Parapheur.Circuits.FirstOrDefault(c => !c.Etat) : null;

    public IEnumerable<Fichier> TousLesFichiers() =>
        Parapheur.DocumentsPrincipaux.Concat(Parapheur.Annexes).Append(Parapheur.DocumentPrincipal).Append(Parapheur.Apercu)
            .Where(f => f != null && f.Identifiant > 0);

    /// <summary>
    /// Ligne d'historique : les actions du circuit sont de type Modele, les modifications de documents et de circuit
    /// gardent leur type (affichées comme telles dans les informations du dossier).
    /// </summary>
    public void Historiser(MagasinParapheur magasin, long idUtilisateur, string action, TypeHistorique type, DateTime? date = null)
    {
        var quand = date ?? DateTime.Now;
        Parapheur.Historiques.Add(new Historique
        {
            Code = magasin.NouveauCode(), Date = quand, UtcDate = quand.ToUniversalTime(), Type = (int)type,
            Utilisateur = new Element { Identifiant = (int)idUtilisateur, Libelle = magasin.Nom(idUtilisateur), ChaineUtilisateurs = action }
        });
    }

    /// <summary>
    /// Transmission : la première étape du circuit est en attente.
    /// </summary>
    public bool Demarrer(MagasinParapheur magasin, long idUtilisateur, DateTime? date = null)
    {
        if (Parapheur.Etat is not (15 or 97 or 98) || Parapheur.Circuits.Count == 0)
            return false;
        var quand = date ?? DateTime.Now;
        foreach (var etape in Parapheur.Circuits)
            (etape.Etat, etape.DateRealisation, etape.DateEnAttente) = (false, null, null);
        EnAttente(Parapheur.Circuits[0], quand);
        Historiser(magasin, idUtilisateur, "Transmission du dossier", TypeHistorique.Modele, quand);
        return true;
    }

    private void EnAttente(Circuit etape, DateTime quand)
    {
        etape.DateEnAttente = quand.ToString(MagasinParapheur.FormatDate);
        Parapheur.Etat = etape.Type == Circuit.TypeEtape.Visa ? 13 : 12;
        Parapheur.EtapeEnCours = etape;
    }

    /// <summary>
    /// Réalise l'étape en cours et passe à la suivante ; après la dernière, le dossier est traité.
    /// </summary>
    public void Avancer(MagasinParapheur magasin, long idUtilisateur, DateTime? date, string information)
    {
        var etape = EtapeEnCours;
        var quand = date ?? DateTime.Now;
        etape.Etat = true;
        etape.DateRealisation = quand.ToString(MagasinParapheur.FormatDate);
        etape.Utilisateur = (int)idUtilisateur;
        etape.UtilisateurLibelle = magasin.Nom(idUtilisateur);
        Historiser(magasin, idUtilisateur, information ?? (etape.Type == Circuit.TypeEtape.Visa ? "Visa" : "Signature"), TypeHistorique.Modele, quand);
        var suivante = Parapheur.Circuits.FirstOrDefault(c => !c.Etat);
        if (suivante == null)
        {
            Parapheur.Etat = 2;
            Parapheur.EtapeEnCours = new Circuit();
            return;
        }
        EnAttente(suivante, quand);
    }

    /// <summary>
    /// Fin hors circuit : refus (14), interruption (8) ou clôture (100), avec son motif.
    /// </summary>
    public void Terminer(MagasinParapheur magasin, int etat, long idUtilisateur, string motif, DateTime? date = null)
    {
        var etape = EtapeEnCours;
        if (etat == 14 && etape != null)
        {
            etape.DateRealisation = (date ?? DateTime.Now).ToString(MagasinParapheur.FormatDate);
            etape.Utilisateur = (int)idUtilisateur;
            etape.UtilisateurLibelle = magasin.Nom(idUtilisateur);
        }
        Parapheur.Etat = etat;
        if (etat == 14)
            Parapheur.MotifRefus = motif;
        if (etat != 100)
            Commentaire = motif;
        string action = etat switch { 14 => "Refus", 8 => "Interruption du circuit", _ => "Clôture" };
        Historiser(magasin, idUtilisateur, string.IsNullOrEmpty(motif) ? action : $"{action} : {motif}", TypeHistorique.Modele, date);
    }

    /// <summary>
    /// Visa intermédiaire : une étape de visa insérée avant l'étape en cours, qui attend désormais derrière elle.
    /// </summary>
    public bool AjouterVisaIntermediaire(MagasinParapheur magasin, long idViseur, long idDemandeur)
    {
        var etape = EtapeEnCours;
        if (etape == null)
            return false;
        var visa = new Circuit
        {
            Code = magasin.NouvelleEtape(), Type = Circuit.TypeEtape.Visa, Destinataire = Circuit.CategorieDestinataire.Utilisateur,
            Identifiant = (int)idViseur, Libelle = magasin.Nom(idViseur), EstVisaIntermediaire = true, IdentifiantUtilisateurEmetteur = (int)idDemandeur
        };
        etape.DateEnAttente = null;
        Parapheur.Circuits.Insert(Parapheur.Circuits.IndexOf(etape), visa);
        EnAttente(visa, DateTime.Now);
        Historiser(magasin, idDemandeur, $"Visa intermédiaire demandé à {magasin.Nom(idViseur)}", TypeHistorique.CircuitVisa);
        return true;
    }
}

public class FichierParapheurStocke
{
    public int Identifiant { get; set; }
    public int Dossier { get; set; }
    public string Libelle { get; set; }
    public byte[] Contenu { get; set; }

    /// <summary>
    /// Contenu déposé, avant signature ou modification.
    /// </summary>
    public byte[] Origine { get; set; }
    public string Hash { get; set; }
    public DateTime Date { get; set; }

    /// <summary>
    /// Lignes du PDF généré : la signature les reprend avec son tampon.
    /// </summary>
    public List<string> Lignes { get; set; }
    public List<(string Signataire, DateTime Date, string Certificat)> Signatures { get; } = new();

    /// <summary>
    /// PDF du document converti, gardé quand la page Préparer renvoie sa liste de documents.
    /// </summary>
    public int? IdentifiantPdf { get; set; }
}

public class DelegationParapheur
{
    public int Identifiant { get; set; }
    public long Delegant { get; set; }
    public long Delegue { get; set; }
    public int Nature { get; set; }
    public bool Permanente { get; set; }
    public bool LectureSeule { get; set; }
    public DateTime? DateDebut { get; set; }
    public DateTime? DateFin { get; set; }
}

public class SemisParapheur
{
    public List<OrganisationParapheurSemee> Organisations { get; set; } = new();
    public List<ServiceParapheurSeme> Services { get; set; } = new();
    public List<ServiceParapheurSeme> Fonctions { get; set; } = new();
    public List<NatureSemee> Natures { get; set; } = new();
    public List<ModeleCircuitSeme> Modeles { get; set; } = new();
    public List<DelegationSemee> Delegations { get; set; } = new();
    public List<EtapeActeurExterne> ActeursExternes { get; set; } = new();
    public List<DossierSeme> Dossiers { get; set; } = new();
}

public class OrganisationParapheurSemee
{
    public int Identifiant { get; set; }
    public string Libelle { get; set; }
    public string IdentifiantSpecifique { get; set; }
    public OptionsParametres Options { get; set; }
}

/// <summary>
/// Service (ou fonction, rattachée à un service) de l'organisation et ses membres.
/// </summary>
public class ServiceParapheurSeme
{
    public int Identifiant { get; set; }
    public int Organisation { get; set; }
    public int Service { get; set; }
    public string Libelle { get; set; }
    public List<long> Utilisateurs { get; set; } = new();
}

public class NatureSemee
{
    public int Identifiant { get; set; }
    public int Organisation { get; set; }
    public string Libelle { get; set; }
    public Dictionary<string, List<long>> Droits { get; set; } = new();
    public List<MotClefSeme> MotsClefs { get; set; } = new();
    public List<Motif> Motifs { get; set; } = new();
}

public class MotClefSeme
{
    public int Identifiant { get; set; }
    public string Libelle { get; set; }
    public string Type { get; set; }
    public bool Obligatoire { get; set; }
    public int Taille { get; set; }
}

public class ModeleCircuitSeme
{
    public int Identifiant { get; set; }
    public int Nature { get; set; }
    public int Service { get; set; }
    public string Libelle { get; set; }
    public List<EtapeSemee> Etapes { get; set; } = new();
}

public class EtapeSemee
{
    public string Type { get; set; }
    public string Destinataire { get; set; }
    public int Identifiant { get; set; }
}

public class DelegationSemee
{
    public long Delegant { get; set; }
    public long Delegue { get; set; }
    public int Nature { get; set; }
    public bool Permanente { get; set; }
    public int DebutIlYaJours { get; set; }
    public int FinDansJours { get; set; }
}

public class DossierSeme
{
    public string Libelle { get; set; }
    public int Nature { get; set; }
    public int Modele { get; set; }
    public int Service { get; set; }
    public long Redacteur { get; set; }
    public long Referent { get; set; }
    public int Etat { get; set; }
    public int Realisees { get; set; }
    public int IlYaJours { get; set; }
    public int? DateLimiteDans { get; set; }
    public long? VisaIntermediaire { get; set; }
    public string Commentaire { get; set; }

    /// <summary>
    /// Flux PES_Aller servant de document principal (dossier exportable vers iXHelios).
    /// </summary>
    public string Pes { get; set; }
    public List<string> Annexes { get; set; } = new();
    public List<MessageSeme> Messages { get; set; } = new();
    public Dictionary<int, string> MotsClefs { get; set; } = new();
}

public class MessageSeme
{
    public string Texte { get; set; }
    public long Redacteur { get; set; }
    public int Type { get; set; }
}
