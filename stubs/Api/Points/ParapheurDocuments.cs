using System.Collections.Concurrent;
using System.IO.Compression;
using System.Net;
using System.Text;
using Api.Donnees;
using Module.Core.Modeles;
using Module.Parapheur.Modeles;
using Newtonsoft.Json.Linq;
using static Api.Points.ParapheurPoints;

namespace Api.Points;

/// <summary>
/// iXParapheur : documents des dossiers (dépôt, contenu, renommage, remplacement, conversion, aperçus, annotations PDF,
/// emplacements de signature), fiche de circulation, rapports et dossiers complets, exports vers iXActes, iXHelios,
/// iXCourrier (page V4 remplaçante) et en archive.
/// </summary>
public static class ParapheurDocuments
{
    private static readonly ConcurrentDictionary<string, (string Nom, byte[] Contenu)> archives = new();
    private static readonly ConcurrentDictionary<int, List<WebAnnotation>> annotationsPdf = new();
    private static readonly string[] extensionsRefusees = [".exe", ".bat", ".cmd", ".js", ".msi"];

    public static void Map(WebApplication hote, RouteGroupBuilder app, MagasinParapheur magasin)
    {
        // Contenu d'un fichier par son adresse (Partage.Helpers.Annexes) : les fichiers du parapheur sont numérotés à partir
        // de 500001, les autres restent servis par les modules qui les possèdent.
        // Le PDF d'un document converti est demandé avec l'empreinte du document (Fichier.HashFichier).
        hote.MapGet("api/annexe/{id:int:min(500001)}/contenu", (int id, string hash) => magasin.TrouverFichier(id) is { } f && (f.Hash == hash
                || magasin.Trouver(f.Dossier)?.TousLesFichiers().Any(x => x.IdentifiantPdf == id && magasin.TrouverFichier(x.Identifiant)?.Hash == hash) == true)
            ? Results.File(f.Contenu, TypeMime(f.Libelle)) : Results.NotFound()).WithOrder(-1);
        // Visionneuse PDF du mobile : le remplaçant Syncfusion demande le document à {ServiceUrl}/{identifiant}.
        hote.MapGet("api/PdfViewer/{id:int:min(500001)}", (int id) => magasin.TrouverFichier(id) is { } f
            ? Results.File(f.Contenu, TypeMime(f.Libelle)) : Results.NotFound()).WithOrder(-1);

        app.MapPost("api/Annexes/{idDossier:int}/i", async (int idDossier, HttpRequest requete) =>
        {
            if (magasin.Trouver(idDossier) == null)
                return Results.NotFound();
            var formulaire = await requete.ReadFormAsync();
            var recus = new List<IdLibelle>();
            foreach (var envoi in formulaire.Files)
            {
                var fichier = magasin.AjouterFichier(idDossier, envoi.FileName, await Lire(envoi));
                recus.Add(new IdLibelle(fichier.Identifiant, fichier.Libelle) { HashFichier = fichier.HashFichier });
            }
            return recus.Count == 0 ? Results.BadRequest() : Json(recus);
        });

        app.MapPost("ParapheurAnnexes/VerifierFichier", async (HttpRequest requete) =>
        {
            var envoi = (await requete.ReadFormAsync()).Files.FirstOrDefault();
            if (envoi == null || envoi.Length == 0)
                return Erreur("Le fichier est vide");
            if (extensionsRefusees.Contains(Path.GetExtension(envoi.FileName).ToLowerInvariant()))
                return Erreur($"Le type du fichier {envoi.FileName} n'est pas autorisé");
            if (envoi.Length > 50 * 1024 * 1024)
                return Erreur($"Le fichier {envoi.FileName} dépasse 50 Mo");
            if (envoi.FileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase) && !(await Lire(envoi)).AsSpan().StartsWith("%PDF"u8))
                return Erreur($"Le fichier {envoi.FileName} n'est pas un PDF valide");
            return Retour(string.Empty);
        });

        // Liste des documents : ajout d'annexes déposées, remplacement du document principal, retrait.
        app.MapPost("ParapheurDossiers/ModifierListAnnexe", async (HttpContext contexte) =>
        {
            var corps = await Corps(contexte.Request);
            if (magasin.Trouver(corps.Lire<int>("IdDossier")) is not { } d)
                return Results.NotFound();
            var p = d.Parapheur;
            var aSupprimer = corps.Lire<List<int>>("IdsAnnexesASupprimer") ?? [];
            var aAjouter = (corps.Lire<List<int>>("IdsAnnexesAAjouter") ?? corps.Lire<List<int>>("IdAnnexesAAjouter") ?? []).Distinct().ToList();
            int? principal = corps.Lire<int?>("IdDocPrincipal");
            p.Annexes.RemoveAll(a => aSupprimer.Contains(a.Identifiant));
            p.DocumentsPrincipaux.RemoveAll(a => aSupprimer.Contains(a.Identifiant));
            foreach (int id in aAjouter.Where(id => magasin.TrouverFichier(id)?.Dossier == p.Identifiant))
            {
                var stocke = magasin.TrouverFichier(id);
                var fichier = new Fichier { Identifiant = id, Libelle = stocke.Libelle, HashFichier = stocke.Hash, Taille = stocke.Contenu.Length };
                if (id == principal)
                {
                    fichier.EstPrincipal = true;
                    p.DocumentsPrincipaux.Insert(0, fichier);
                    p.DocumentPrincipal = p.Apercu = fichier;
                }
                else if (!p.Annexes.Any(a => a.Identifiant == id) && !p.DocumentsPrincipaux.Any(a => a.Identifiant == id))
                    p.Annexes.Add(fichier);
            }
            if (p.DocumentsPrincipaux.Count == 0)
                p.DocumentPrincipal = p.Apercu = new Fichier();
            d.Historiser(magasin, contexte.Session().Id, $"Documents modifiés ({aAjouter.Count} ajoutés, {aSupprimer.Count} retirés)", TypeHistorique.Document);
            return Results.Ok();
        });

        app.MapDelete("ParapheurDossiers/SupprimerAnnexe", (int idAnx, HttpContext contexte) =>
        {
            var d = magasin.TrouverParFichier(idAnx);
            if (d == null || d.Parapheur.Annexes.RemoveAll(a => a.Identifiant == idAnx) == 0 && d.Parapheur.Etat is not (15 or 97 or 98))
                return Results.NotFound();
            d.Historiser(magasin, contexte.Session().Id, $"Annexe {magasin.TrouverFichier(idAnx).Libelle} retirée", TypeHistorique.Document);
            return Results.Ok();
        });

        app.MapGet("ParapheurDetail/ObtenirFichiers", (int idDossier) =>
            magasin.Trouver(idDossier) is { } d ? Retour(d.Parapheur.DocumentsPrincipaux.Concat(d.Parapheur.Annexes).ToList()) : Erreur("Dossier introuvable"));
        app.MapGet("ParapheurDossiers/ObtenirAnnexe", (int idAnnexe) =>
            magasin.TrouverFichier(idAnnexe) is { } f ? Results.File(f.Contenu, TypeMime(f.Libelle), f.Libelle) : Results.NotFound());

        // Modification d'un document par l'éditeur local : le contenu est remplacé, l'original reste téléchargeable.
        app.MapPost("ParapheurDossiers/ModifierAnnexe", async (int idAnnexe, HttpContext contexte) =>
        {
            var envoi = (await contexte.Request.ReadFormAsync()).Files.FirstOrDefault();
            if (magasin.TrouverFichier(idAnnexe) is not { } f || envoi == null)
                return Json(new { resultat = false });
            magasin.RemplacerContenu(f, await Lire(envoi));
            if (f.IdentifiantPdf != null)
                Convertir(magasin, f);
            magasin.Trouver(f.Dossier).Historiser(magasin, contexte.Session().Id, $"Document {f.Libelle} modifié", TypeHistorique.Document);
            return Json(new { resultat = true });
        });

        // Renommage : l'extension est gardée, les caractères interdits dans un nom de fichier sont refusés.
        app.MapPost("ParapheurAnnexes/ModifierLibelleDocument", (int idAnnexe, string nouveauLibelle, HttpContext contexte) =>
        {
            if (magasin.TrouverFichier(idAnnexe) is not { } f || string.IsNullOrWhiteSpace(nouveauLibelle) || nouveauLibelle.IndexOfAny(Path.GetInvalidFileNameChars().Append(':').ToArray()) >= 0)
                return Retour(false);
            string libelle = Path.GetExtension(nouveauLibelle) == Path.GetExtension(f.Libelle) ? nouveauLibelle : nouveauLibelle + Path.GetExtension(f.Libelle);
            var d = magasin.Trouver(f.Dossier);
            foreach (var fichier in d.TousLesFichiers().Where(x => x.Identifiant == idAnnexe))
                fichier.Libelle = libelle;
            d.Historiser(magasin, contexte.Session().Id, $"Document {f.Libelle} renommé en {libelle}", TypeHistorique.Document);
            f.Libelle = libelle;
            return Retour(true);
        });

        app.MapPost("ParapheurAnnexes/AjouterHistorique", (int idDossier, HttpContext contexte) =>
        {
            if (magasin.Trouver(idDossier) is not { } d)
                return Retour(false);
            d.Historiser(magasin, contexte.Session().Id, "Modification d'un document", TypeHistorique.Document);
            return Retour(true);
        });

        // Conversion en PDF d'un document qui n'en est pas un : un PDF de son texte, rattaché au document.
        app.MapGet("ParapheurDossiers/ConvertirAnnexePdf", (int idAnnexe) =>
            magasin.TrouverFichier(idAnnexe) is { } f ? Results.Text(Convertir(magasin, f).ToString()) : Results.Text("false"));

        app.MapPost("ParapheurAnnexes/GenererApercusAnnexes", (int idDossier) =>
        {
            if (magasin.Trouver(idDossier) is not { } d)
                return Erreur("Dossier introuvable");
            foreach (var annexe in d.Parapheur.Annexes.Where(a => !a.EstExtension(".pdf") && a.IdentifiantPdf == null))
                annexe.IdentifiantPdf = EnPdf(magasin, magasin.TrouverFichier(annexe.Identifiant));
            return Retour(d.Parapheur.Annexes);
        });

        IResult Regenerer(int idDossier, bool enveloppe)
        {
            if (magasin.Trouver(idDossier) is not { } d)
                return enveloppe ? Erreur("Dossier introuvable") : Results.NotFound();
            var principal = GenererApercu(magasin, d);
            return enveloppe ? Retour(string.Empty) : Results.Text((principal.IdentifiantPdf ?? principal.Identifiant).ToString());
        }
        app.MapPost("ParapheurDossier/RegenererApercu", async (HttpRequest requete) => Regenerer((await Corps(requete)).Lire<int>("IdDossier"), true));
        app.MapGet("ParapheurDossier/RegenererApercu", (int idDossier) => Regenerer(idDossier, false));

        // Dépôt d'un document par son adresse : il est téléchargé par le serveur.
        app.MapPost("ParapheurDossiers/DeposerDocumentViaURL", async (HttpContext contexte) =>
        {
            var corps = await Corps(contexte.Request);
            if (magasin.Trouver(corps.Lire<int>("idParapheur")) is not { } d)
                return Json("Dossier introuvable");
            if (!Uri.TryCreate(corps.Lire<string>("urlFichier"), UriKind.Absolute, out var adresse) || adresse.Scheme is not ("http" or "https"))
                return Json("L'adresse du document n'est pas valide");
            byte[] contenu;
            try
            {
                using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                contenu = await client.GetByteArrayAsync(adresse);
            }
            catch (Exception e) when (e is HttpRequestException or TaskCanceledException)
            {
                return Json($"Le document n'a pas pu être téléchargé : {e.Message}");
            }
            string libelle = corps.Lire<string>("libelle") is { Length: > 0 } l ? l : Path.GetFileName(adresse.LocalPath);
            var fichier = magasin.AjouterFichier(d.Parapheur.Identifiant, libelle, contenu);
            return Json(new { identifiant = fichier.Identifiant, taille = fichier.Taille });
        });

        // Documents d'origine (avant signature ou modification) et document principal avec son lien de vérification.
        app.MapGet("api/annexes/{idDossier:int}/e", (int idDossier) => magasin.Trouver(idDossier) is { } d
            ? Json(d.Parapheur.DocumentsPrincipaux.Select(f => new { nature = 100, libelle = f.Libelle, identifiant = f.Identifiant })
                .Concat(d.Parapheur.Annexes.Select(f => new { nature = 101, libelle = f.Libelle, identifiant = f.Identifiant })))
            : Results.NotFound());
        app.MapGet("ParapheurDossiers/ObtenirDocumentPrincipalOrigine", (int idMsg) =>
            magasin.Trouver(idMsg) is { } d && magasin.TrouverFichier(d.Parapheur.DocumentPrincipal.Identifiant) is { } f
                ? Results.File(f.Origine, TypeMime(f.Libelle), f.Libelle) : Results.NotFound());
        app.MapGet("ParapheurDossiers/ObtenirDocumentOrigine", (int idMsg, int idFichier) =>
            magasin.TrouverFichier(idFichier) is { } f && f.Dossier == idMsg ? Results.File(f.Origine, TypeMime(f.Libelle), f.Libelle) : Results.NotFound());
        app.MapGet("ParapheurDossiers/ObtenirDocumentPrincipalAvecQRCode", (int idMsg, HttpRequest requete) =>
        {
            if (magasin.Trouver(idMsg) is not { } d || magasin.TrouverFichier(d.Parapheur.DocumentPrincipal.Identifiant) is not { } f)
                return Results.NotFound();
            string verification = $"{requete.Scheme}://{requete.Host}/api/annexe/{f.Identifiant}/contenu?hash={f.Hash}";
            return Results.File(ParapheurActions.Tamponner(f.Contenu, $"Vérification : {verification}"), "application/pdf", f.Libelle);
        });

        app.MapGet("ParapheurDossiers/ObtenirInformationsAnnexe", (int idAnnexe) => magasin.TrouverFichier(idAnnexe) is { } f
            ? Json(new InformationDocument { DateAjout = f.Date, HashFichier = f.Hash, Libelle = f.Libelle }) : Results.NotFound());
        app.MapGet("ParapheurDossiers/ObtenirInformationsSignatureAnnexe", (int idMsg, int idAnnexe) =>
            Json(magasin.TrouverFichier(idAnnexe)?.Signatures.Select(s => new
            {
                Certificat = new { Libelle = s.Certificat, Numero = s.Certificat },
                DateSignature = s.Date, FichierLibelle = magasin.TrouverFichier(idAnnexe).Libelle, Valide = true,
                Signataire = new { Nom = s.Signataire }
            }) ?? []));

        // Fiche de circulation, rapport de signature, dossier complet (PDF ou ZIP) et preuves de signature.
        app.MapGet("ParapheurDossiers/ObtenirFicheCirculation", (int idMsg) => magasin.Trouver(idMsg) is { } d
            ? Results.File(Actes.Pdf(FicheCirculation(magasin, d)), "application/pdf", $"Fiche de circulation_{d.Parapheur.Libelle}.pdf") : Results.NotFound());
        app.MapGet("ParapheurDossiers/ObtenirRapportSignature", (int idMsg) => magasin.Trouver(idMsg) is { } d
            ? Results.File(Actes.Pdf(RapportSignature(magasin, d)), "application/pdf") : Results.NotFound());
        app.MapGet("ParapheurDossiers/ObtenirDossierCompletPdf", (int idMsg) => magasin.Trouver(idMsg) is { } d
            ? Results.File(Actes.Pdf(FicheCirculation(magasin, d).Append(string.Empty).Concat(Documents(magasin, d, true).SelectMany(f => (f.Lignes ?? [f.Libelle]).Prepend($"--- {f.Libelle}")))),
                "application/pdf") : Results.NotFound());
        app.MapGet("ParapheurDossiers/ObtenirDossierCompletZip", (int idMsg) => magasin.Trouver(idMsg) is { } d
            ? Results.File(Archive(magasin, [d], true, true, false), "application/zip") : Results.NotFound());
        app.MapGet("ParapheurDossiers/PeutRecupererPreuveDeSignature", (int idMsg) =>
            magasin.Trouver(idMsg) is { } d && Documents(magasin, d, true).Any(f => f.Signatures.Count > 0)
                ? Retour(true) : Erreur("Aucun document du dossier n'est signé"));
        app.MapGet("ParapheurDossiers/RecupererPreuveDeSignature", (int idMsg) =>
            magasin.Trouver(idMsg) is { } d && Documents(magasin, d, true).Any(f => f.Signatures.Count > 0)
                ? Results.File(Archive(magasin, [d], false, false, true), "application/zip") : Results.NotFound());

        // Emplacements de signature du dossier, gardés avec son document principal (pages comptées à partir de 1) ; chacun vise
        // un document (Cible), le principal quand il n'en nomme pas.
        List<Emplacement> Emplacements(int idDossier) => magasin.Trouver(idDossier)?.Parapheur.DocumentPrincipal.Emplacements;
        app.MapPost("ParapheurAnnotation/RecupererEmplacementsSignatures", (int idDocument) =>
            magasin.TrouverParFichier(idDocument) is { } d ? Retour(d.Parapheur.DocumentPrincipal.Emplacements.Where(e => (e.Cible?.Identifiant is > 0 and var cible
                ? cible : d.Parapheur.DocumentPrincipal.Identifiant) == idDocument).ToList()) : Erreur("Document introuvable"));
        app.MapGet("ParapheurEmplacement/ChargerEmplacements", (int idDossier) =>
            Emplacements(idDossier) is { } e ? Retour(e) : Erreur("Dossier introuvable"));
        app.MapPost("ParapheurAnnotation/SauvegarderEmplacement", async (HttpRequest requete) =>
        {
            var corps = await Corps(requete);
            var emplacement = corps.Lire<Emplacement>("Emplacement");
            if (Emplacements(corps.Lire<int>("IdDossier")) is not { } liste || emplacement == null)
                return Erreur("Dossier introuvable");
            liste.RemoveAll(e => e.Code == emplacement.Code && e.Code > 0);
            // Le client envoie l'indice de la page (à partir de 0) ; il retranche 1 aux pages qu'il relit.
            emplacement.Page += 1;
            emplacement.Code = emplacement.Code > 0 ? emplacement.Code : magasin.NouveauCode();
            liste.Add(emplacement);
            return Retour(emplacement.Code);
        });
        app.MapPost("ParapheurAnnotation/SupprimerEmplacement", async (HttpRequest requete) =>
        {
            var corps = await Corps(requete);
            int? code = corps.Lire<Emplacement>("Emplacement")?.Code;
            return Emplacements(corps.Lire<int>("IdDossier"))?.RemoveAll(e => e.Code == code) > 0 ? Retour(string.Empty) : Erreur("Emplacement introuvable");
        });
        app.MapDelete("ParapheurEmplacement/SupprimerEmplacementPreparation", (int idDossier) =>
        {
            if (magasin.Trouver(idDossier) is not { Parapheur.Etat: 15 or 97 or 98 } d)
                return Results.NotFound();
            d.Parapheur.DocumentPrincipal.Emplacements.Clear();
            return Results.Ok();
        });
        // Avant de signer : l'étape en cours reçoit un emplacement en bas de la dernière page si elle n'en a pas.
        app.MapPost("ParapheurEmplacement/VerifierEtCreerEmplacementsSignature", async (HttpRequest requete) =>
        {
            var corps = await Corps(requete);
            var d = magasin.Trouver(corps.Lire<int>("IdDossier"));
            var etape = d?.Parapheur.Circuits.FirstOrDefault(c => c.Code == corps.Lire<long>("IdEtape"));
            if (etape == null)
                return Erreur("Étape introuvable");
            var liste = d.Parapheur.DocumentPrincipal.Emplacements;
            if (liste.Any(e => e.Signataire.Identifiant == etape.Identifiant && e.Type == etape.Destinataire))
                return Retour(0);
            liste.Add(new Emplacement
            {
                Code = magasin.NouveauCode(), Page = 1, Ordre = liste.Count + 1, Type = etape.Destinataire, Determine = true, EstPlaceAutomatiquement = true,
                Signataire = new Element { Identifiant = etape.Identifiant, Libelle = etape.Libelle },
                Coordonnees = new Coordonnees { XPourcent = 0.6, YPourcent = 0.8 - 0.1 * liste.Count }
            });
            return Retour(1);
        });
        // Détection des balises {{signature}} dans le texte des documents générés : un emplacement par balise.
        app.MapPost("ParapheurEmplacement/DetectionTags", async (HttpRequest requete) =>
        {
            var d = magasin.Trouver((await Corps(requete)).Lire<int>("IdDossier"));
            if (d == null || magasin.TrouverFichier(d.Parapheur.DocumentPrincipal.Identifiant) is not { } f)
                return Erreur("Dossier introuvable");
            var balises = (f.Lignes ?? []).Where(l => l.Contains("{{signature")).ToList();
            foreach (var (balise, i) in balises.Select((b, i) => (b, i)))
                d.Parapheur.DocumentPrincipal.Emplacements.Add(new Emplacement { Code = magasin.NouveauCode(), Page = 1, Ordre = i + 1, Tag = balise, Texte = balise });
            return Retour(balises.Count.ToString());
        });

        // Annotations PDF (XFDF) d'un document, et aperçus où elles sont fusionnées.
        app.MapPost("ParapheurAnnotation/ChargerAnnotation", (int idDocument) => Retour(annotationsPdf.GetValueOrDefault(idDocument) ?? []));
        app.MapPost("ParapheurAnnotation/SauvegarderAnnotation", async (HttpContext contexte) =>
        {
            var corps = await Corps(contexte.Request);
            var annotation = corps.Lire<WebAnnotation>("Annotation");
            if (annotation == null || magasin.TrouverFichier(annotation.IdentifiantAnnexe) == null)
                return Erreur("Document introuvable");
            var liste = annotationsPdf.GetOrAdd(annotation.IdentifiantAnnexe, _ => []);
            liste.RemoveAll(a => a.Identifiant == annotation.Identifiant && a.Identifiant > 0);
            annotation.Identifiant = annotation.Identifiant > 0 ? annotation.Identifiant : magasin.NouveauCode();
            annotation.IdentifiantUtilisateur = (int)contexte.Session().Id;
            annotation.LibelleCreateur = magasin.Nom(contexte.Session().Id);
            liste.Add(annotation);
            return Retour(annotation.Identifiant);
        });
        app.MapPost("ParapheurAnnotation/GenererApercuAvecAnnotations", async (int idDocument, HttpRequest requete) =>
        {
            var envoi = (await requete.ReadFormAsync()).Files.FirstOrDefault();
            if (magasin.TrouverFichier(idDocument) is not { } f || envoi == null)
                return Erreur("Document introuvable");
            return Retour((int?)magasin.AjouterFichier(f.Dossier, $"Aperçu annoté - {f.Libelle}", await Lire(envoi)).Identifiant);
        });
        app.MapPost("ParapheurDossier/RegenereApercu", async (HttpRequest requete) =>
        {
            var corps = await Corps(requete);
            if (magasin.TrouverFichier(corps.Lire<int>("IdAnnexe")) is not { } f)
                return Erreur("Document introuvable");
            var notes = annotationsPdf.GetValueOrDefault(f.Identifiant) ?? [];
            var apercu = ParapheurActions.Tamponner(f.Contenu, $"{notes.Count} annotation(s)");
            return Retour((int?)magasin.AjouterFichier(f.Dossier, $"Aperçu - {f.Libelle}", apercu).Identifiant);
        });
        app.MapPost("ParapheurDossier/FusionAnnotation", async (HttpRequest requete) =>
        {
            var corps = await Corps(requete);
            var original = magasin.TrouverFichier(corps.Lire<int>("IdFichierOriginal"));
            var pdf = magasin.TrouverFichier(corps.Lire<int>("IdPdf"));
            if (original == null || pdf == null)
                return Retour(false);
            annotationsPdf.GetValueOrDefault(original.Identifiant)?.RemoveAll(a => a.Identifiant == corps.Lire<int>("IdWebAnnotation"));
            magasin.RemplacerContenu(original, pdf.Contenu);
            return Retour(true);
        });
        app.MapPost("ParapheurDossier/MiseAJourDocumentPrincipal", async (HttpRequest requete) =>
        {
            var corps = await Corps(requete);
            var principal = magasin.TrouverFichier(corps.Lire<int>("IdentifiantFichier"));
            var pdf = magasin.TrouverFichier(corps.Lire<int>("IdentifiantPdf"));
            if (principal == null || pdf == null)
                return Erreur("Document introuvable");
            magasin.RemplacerContenu(principal, pdf.Contenu);
            return Retour((int?)principal.Identifiant);
        });

        // Exports : iXActes (le dossier traité est marqué exporté), iXHelios (un flux PES à signer), archive, iXCourrier (page V4).
        app.MapGet("ExportParapheurActe/Exporter", (int idMsg) => Vrai(magasin.Trouver(idMsg) is { Parapheur.Etat: 2 or 3 or 100 } d && Exporter(d)
            && Actes.AjouterDepuisParapheur(idMsg, d.Parapheur.Libelle, d.Parapheur.Natures.FirstOrDefault()?.Libelle, d.Redacteur) > 0));
        app.MapGet("ExportParapheurHelios/Exporter", (int idMsg) =>
        {
            if (magasin.Trouver(idMsg) is not { Parapheur.Etat: 2 or 3 or 100 } d)
                return Json("Le dossier n'est pas terminé");
            if (MagasinHelios.Courant is not { } helios)
                return Json("iXHelios n'est pas disponible");
            var pes = Documents(magasin, d, true).Select(f => Encoding.UTF8.GetString(f.Contenu)).FirstOrDefault(t => t.Contains("<PES_Aller"));
            var flux = new FluxHelios { Libelle = d.Parapheur.Libelle, Etat = 12, Nature = "PESV2", NatureMetier = "Mandat", DateReception = DateTime.Now, Circuit = true, Contenu = pes };
            if (pes == null || !flux.LireEntete())
                return Json("Le dossier ne contient pas de flux PES_Aller");
            flux.Historiser(1, $"Exporté d'iXParapheur (dossier {idMsg})", DateTime.Now);
            Exporter(d);
            return Results.Text(helios.Ajouter(flux).Identifiant.ToString());
        });
        app.MapPost("ExportParapheurDossier/Exporter", async (HttpRequest requete) =>
        {
            var corps = await Corps(requete);
            var dossiers = (corps.Lire<List<int>>("Identifiants") ?? []).Select(magasin.Trouver).Where(d => d != null).ToList();
            if (dossiers.Count == 0)
                return Json(new { Valeur = false, Contenu = "Aucun dossier à exporter" });
            string jeton = Guid.NewGuid().ToString("N");
            archives[jeton] = ($"Export parapheur {DateTime.Now:yyyyMMdd-HHmm}.zip", Archive(magasin, dossiers, corps.Lire<bool>("InclureAnnexes"),
                corps.Lire<bool>("InclureFicheCirculation"), corps.Lire<bool>("InclureRapportSignatures")));
            dossiers.ForEach(d => Exporter(d));
            return Json(new { Valeur = true, Contenu = $"ExportParapheurDossier/Telecharger?jeton={jeton}" });
        });
        hote.MapGet("ExportParapheurDossier/Telecharger", (string jeton) =>
            archives.TryRemove(jeton, out var archive) ? Results.File(archive.Contenu, "application/zip", archive.Nom) : Results.NotFound());

        // Pages V4 remplaçantes : export vers iXCourrier (les dossiers sont marqués exportés) et signature web d'un acteur externe.
        hote.MapGet("Page", (string nom, string dossiers, int? idMsg, string email) =>
        {
            if (nom == "exportParapheurCourrier")
            {
                var exportes = (dossiers ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries)
                    .Select(id => magasin.Trouver(int.Parse(id))).Where(d => d != null && Exporter(d)).ToList();
                return Page("Export vers iXCourrier", exportes.Count == 0 ? "<p>Aucun dossier exporté.</p>"
                    : "<p>Dossiers transmis à iXCourrier :</p><ul>" + string.Concat(exportes.Select(d => $"<li>{WebUtility.HtmlEncode(d.Parapheur.Libelle)}</li>")) + "</ul>");
            }
            if (nom == "signatureWeb" && magasin.Trouver(idMsg ?? 0) is { EtapeEnCours: { Destinataire: Circuit.CategorieDestinataire.ActeurExterne } } d)
                return Page("Signature web", $"<p>{WebUtility.HtmlEncode(d.Parapheur.Libelle)}</p><form method=\"post\"><input type=\"hidden\" name=\"email\" value=\"{WebUtility.HtmlEncode(email)}\"/><button>Signer en tant que {WebUtility.HtmlEncode(email)}</button></form>");
            return Results.NotFound();
        });
        // Signature d'un acteur externe : l'étape est réalisée quand tous les signataires (hors observateurs) ont signé.
        hote.MapPost("Page", async (int idMsg, HttpRequest requete) =>
        {
            string email = (await requete.ReadFormAsync())["email"];
            if (magasin.Trouver(idMsg) is not { EtapeEnCours: { Destinataire: Circuit.CategorieDestinataire.ActeurExterne } etape } d
                || etape.WebSignataires.FirstOrDefault(a => a.Email == email && !a.IsSigne) is not { } acteur)
                return Results.NotFound();
            (acteur.IsSigne, acteur.DateAction) = (true, DateTime.Now.ToString(MagasinParapheur.FormatDate));
            foreach (var f in ParapheurActions.ASigner(d).Select(f => magasin.TrouverFichier(f.Identifiant)))
            {
                magasin.RemplacerContenu(f, ParapheurActions.Tamponner(f.Contenu, $"Signé en ligne par {acteur.Prenom} {acteur.Nom} ({acteur.Email})"));
                f.Signatures.Add(($"{acteur.Prenom} {acteur.Nom}", DateTime.Now, "Signature web"));
            }
            if (etape.WebSignataires.All(a => a.IsSigne))
                d.Avancer(magasin, 0, null, $"Signature web de {acteur.Prenom} {acteur.Nom}");
            return Page("Signature web", "<p>Document signé. Merci.</p>");
        });
    }

    private static IResult Page(string titre, string contenu) =>
        Results.Content($"<!DOCTYPE html><html lang=\"fr\"><head><meta charset=\"utf-8\"><title>{titre}</title></head><body><h1>{titre}</h1>{contenu}</body></html>", "text/html");

    private static bool Exporter(DossierParapheurStocke d)
    {
        d.Exports.Add(DateTime.Now);
        d.Parapheur.DateExport = DateTime.Now.ToString(MagasinParapheur.FormatDate);
        return true;
    }

    private static async Task<byte[]> Lire(IFormFile envoi)
    {
        using var memoire = new MemoryStream();
        await envoi.CopyToAsync(memoire);
        return memoire.ToArray();
    }

    private static string TypeMime(string libelle) => Path.GetExtension(libelle).ToLowerInvariant() switch
    {
        ".pdf" => "application/pdf", ".xml" => "application/xml", ".txt" => "text/plain", _ => "application/octet-stream"
    };

    /// <summary>
    /// Aperçu du dossier : le document principal, en PDF (un document qui n'en est pas un est converti).
    /// </summary>
    public static Fichier GenererApercu(MagasinParapheur magasin, DossierParapheurStocke d)
    {
        var principal = d.Parapheur.DocumentPrincipal;
        if (principal.Identifiant > 0 && !principal.EstExtension(".pdf"))
            Convertir(magasin, magasin.TrouverFichier(principal.Identifiant));
        return d.Parapheur.Apercu = principal;
    }

    /// <summary>
    /// Convertit le document et rattache son PDF au document, dans le magasin et dans les listes du dossier.
    /// </summary>
    private static int Convertir(MagasinParapheur magasin, FichierParapheurStocke f)
    {
        int id = EnPdf(magasin, f);
        f.IdentifiantPdf = id == f.Identifiant ? null : id;
        if (magasin.Trouver(f.Dossier) is { } d)
            foreach (var fichier in d.TousLesFichiers().Where(x => x.Identifiant == f.Identifiant))
                fichier.IdentifiantPdf = f.IdentifiantPdf;
        return id;
    }

    /// <summary>
    /// Identifiant du PDF d'un document : lui-même s'il en est un, sinon un PDF de son texte.
    /// </summary>
    private static int EnPdf(MagasinParapheur magasin, FichierParapheurStocke f)
    {
        if (f.Contenu.AsSpan().StartsWith("%PDF"u8))
            return f.Identifiant;
        var lignes = Encoding.UTF8.GetString(f.Contenu).Split('\n').Select(l => l.TrimEnd('\r')).Where(l => !l.Any(char.IsControl)).Take(60).ToList();
        return magasin.AjouterFichier(f.Dossier, Path.ChangeExtension(f.Libelle, ".pdf"), null, lignes.Prepend(f.Libelle).ToList()).Identifiant;
    }

    private static List<FichierParapheurStocke> Documents(MagasinParapheur magasin, DossierParapheurStocke d, bool annexes) =>
        d.Parapheur.DocumentsPrincipaux.Concat(annexes ? d.Parapheur.Annexes : []).Select(f => magasin.TrouverFichier(f.Identifiant)).Where(f => f != null).ToList();

    private static List<string> FicheCirculation(MagasinParapheur magasin, DossierParapheurStocke d)
    {
        var p = d.Parapheur;
        var lignes = new List<string>
        {
            "Fiche de circulation", p.Libelle, $"Nature : {p.Natures.FirstOrDefault()?.Libelle}", $"Rédacteur : {p.Createur.Libelle}",
            $"Référent : {p.Emetteur.Libelle}", $"Créé le {p.DateCreation:dd/MM/yyyy HH:mm}", $"État : {Module.Parapheur.Helpers.Etat.ObtenirLibelle(p.Etat)}", string.Empty, "Circuit"
        };
        lignes.AddRange(p.Circuits.Select((c, i) => $"{i + 1}. {(c.Type == Circuit.TypeEtape.Visa ? "Visa" : "Signature")} : {c.Libelle}"
            + (c.Etat ? $" - réalisé par {c.UtilisateurLibelle} le {c.DateRealisation}" : c.DateEnAttente != null ? $" - en attente depuis le {c.DateEnAttente}" : string.Empty)));
        lignes.Add(string.Empty);
        lignes.Add("Historique");
        lignes.AddRange(p.Historiques.Select(h => $"{h.Date:dd/MM/yyyy HH:mm} {h.Utilisateur?.Libelle} : {h.Utilisateur?.ChaineUtilisateurs}"));
        lignes.AddRange(p.HistoriquesRelance.Select(h => $"{h.DateCreation:dd/MM/yyyy HH:mm} {h.Libelle}"));
        return lignes;
    }

    private static List<string> RapportSignature(MagasinParapheur magasin, DossierParapheurStocke d) =>
        Documents(magasin, d, true).SelectMany(f => f.Signatures.Select(s => $"{f.Libelle} : signé par {s.Signataire} le {s.Date:dd/MM/yyyy HH:mm} ({s.Certificat})"))
            .Prepend(d.Parapheur.Libelle).Prepend("Rapport de signature").ToList();

    private static byte[] Archive(MagasinParapheur magasin, List<DossierParapheurStocke> dossiers, bool annexes, bool fiche, bool rapport)
    {
        using var memoire = new MemoryStream();
        using (var zip = new ZipArchive(memoire, ZipArchiveMode.Create))
        {
            void Ajouter(string nom, byte[] contenu)
            {
                using var flux = zip.CreateEntry(nom).Open();
                flux.Write(contenu);
            }
            foreach (var d in dossiers)
            {
                string dossier = $"{d.Parapheur.Identifiant} - {d.Parapheur.Libelle}/";
                foreach (var f in Documents(magasin, d, annexes))
                    Ajouter(dossier + f.Libelle, f.Contenu);
                if (fiche)
                    Ajouter(dossier + "Fiche de circulation.pdf", Actes.Pdf(FicheCirculation(magasin, d)));
                if (rapport)
                    Ajouter(dossier + "Rapport de signature.pdf", Actes.Pdf(RapportSignature(magasin, d)));
            }
        }
        return memoire.ToArray();
    }
}
