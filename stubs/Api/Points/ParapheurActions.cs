using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using Api.Donnees;
using Module.Parapheur.Modeles;
using Newtonsoft.Json.Linq;
using static Api.Points.ParapheurPoints;

namespace Api.Points;

/// <summary>
/// iXParapheur : actions sur les dossiers le long du circuit (transmettre, viser, signer sur le serveur ou par l'agent local,
/// refuser, visa intermédiaire, remords, clôturer, interrompre, relancer, supprimer) et messages du dossier.
/// </summary>
public static class ParapheurActions
{
    public static void Map(WebApplication hote, RouteGroupBuilder app, MagasinParapheur magasin)
    {
        var certificats = JsonSerializer.Deserialize<SemisHelios>(File.ReadAllText(Path.Combine(
            hote.Environment.ContentRootPath, "Donnees", "helios.json")), new JsonSerializerOptions(JsonSerializerDefaults.Web)).Certificats;

        // Transmission : le circuit démarre, le dossier attend le visa ou la signature de sa première étape.
        app.MapGet("ParapheurDossiers/TraitementNouveauDossier", (int idMsg, HttpContext contexte) =>
        {
            var session = contexte.Session();
            return Vrai(magasin.Trouver(idMsg) is { } d && (d.Redacteur == session.Id || d.Referent == session.Id)
                        && d.Parapheur.DocumentsPrincipaux.Count > 0 && d.Demarrer(magasin, session.Id));
        });

        // Visa (Certificat=-1, Etat=13) ou signature par un certificat du serveur (Etat=12) d'un ou plusieurs dossiers.
        app.MapPost("ParapheurSignature/ActionServeurSiPossible", async (HttpContext contexte, string certificat, int etat) =>
        {
            var formulaire = await contexte.Request.ReadFormAsync();
            var session = contexte.Session();
            string motDePasse = formulaire["MotDePasse"].FirstOrDefault() ?? contexte.Request.Query["MotDePasse"].FirstOrDefault();
            var erreurs = new List<string>();
            foreach (var id in formulaire["idMsgs[]"].Select(int.Parse))
            {
                var d = magasin.Trouver(id);
                string erreur = etat == 13 ? Viser(magasin, d, session) : Signer(magasin, d, session, certificats, certificat, motDePasse);
                if (erreur != null)
                    erreurs.Add($"{d?.Parapheur.Libelle ?? id.ToString()} : {erreur}");
            }
            return Json(new { Valide = erreurs.Count == 0, Message = string.Join(" ; ", erreurs) });
        });

        app.MapPost("ParapheurSignature/Signer", async (int idMsg, HttpContext contexte) =>
        {
            var formulaire = await contexte.Request.ReadFormAsync();
            string erreur = Signer(magasin, magasin.Trouver(idMsg), contexte.Session(), certificats, formulaire["Certificat"], formulaire["MotDePasse"]);
            return Json(new { Valide = erreur == null, Message = erreur ?? "Dossier signé" });
        });

        app.MapGet("ParapheurSignature/ObtenirTypeSignature", (int idMsg) =>
            magasin.Trouver(idMsg) is { } d ? Results.Text(d.Parapheur.Configuration.Signature.ToString()) : Results.NotFound());

        app.MapGet("ParapheurSignature/ObtenirMethodeSignatureDocPrincipal", (int idMsg) =>
            magasin.Trouver(idMsg) is { } d ? Results.Text(Format(d.Parapheur.DocumentPrincipal)) : Results.NotFound());

        // Signature publique obligatoire à l'étape de signature : l'utilisateur doit avoir laissé un message public.
        app.MapGet("ParapheurSignature/DossierManqueAnnotationPubliqueSignature", (int idMsg, HttpContext contexte) =>
            Vrai(magasin.Trouver(idMsg) is { } d && d.Parapheur.Configuration.AjouterAnnotationPubliqueEtapeSignature
                 && !d.Parapheur.Annotations.Any(a => a.Type == Annotation.TypeAnnotation.Public && a.RedacteurIdentifiant == contexte.Session().Id)));

        // Signature locale : fichiers à signer, options, contenu, empreinte ; l'agent signe, le client dépose.
        app.MapGet("ParapheurSignature/ObtenirFichiersASigner", (int idMsg, int etat, HttpContext contexte) =>
        {
            var d = magasin.Trouver(idMsg);
            string erreur = Controler(magasin, d, contexte.Session(), Circuit.TypeEtape.Signature);
            return Json(new
            {
                Valide = erreur == null, Message = erreur ?? string.Empty,
                Retour = erreur != null ? [] : ASigner(d).Select(f => new { f.Identifiant, f.Libelle, Type = Format(f) }).ToArray()
            });
        });
        app.MapGet("ParapheurSignature/ObtenirOptions", (int idMsg, int idAnnexe, HttpContext contexte) =>
            magasin.Trouver(idMsg) is { } d ? Json(OptionsSignature(magasin, d, contexte.Session())) : Results.NotFound());
        app.MapGet("ParapheurSignature/ObtenirOptionsSignature", (int idAnnexe, HttpContext contexte) =>
            magasin.TrouverParFichier(idAnnexe) is { } d ? Json(OptionsSignature(magasin, d, contexte.Session())) : Results.NotFound());
        app.MapGet("ParapheurSignature/ObtenirFichier", (int idAnnexe) =>
            magasin.TrouverFichier(idAnnexe) is { } f ? Results.File(f.Contenu, "application/pdf", f.Libelle) : Results.NotFound());
        app.MapGet("ParapheurSignature/ObtenirHash", (int idAnnexe) =>
            magasin.TrouverFichier(idAnnexe) is { } f ? Results.Text(f.Hash) : Results.NotFound());
        app.MapGet("ParapheurSignature/ObtenirImageSignatureBase64", (int idMsg, int etat, HttpContext contexte) =>
            Results.Text(Convert.ToBase64String(Encoding.UTF8.GetBytes(
                $"<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"240\" height=\"60\"><text x=\"10\" y=\"38\" font-family=\"cursive\" font-size=\"22\">{magasin.Nom(contexte.Session().Id)}</text></svg>"))));

        // Dépôt d'un PDF signé par l'agent local ; forcé (signature manuscrite), il remplace le document et réalise l'étape.
        app.MapPost("ParapheurSignature/DefinirFichier", async (int idAnnexe, bool? forcerRemplacementDocument, HttpContext contexte) =>
        {
            var session = contexte.Session();
            var d = magasin.TrouverParFichier(idAnnexe);
            var formulaire = await contexte.Request.ReadFormAsync();
            var envoi = formulaire.Files["Fichier"] ?? formulaire.Files.FirstOrDefault();
            string erreur = Controler(magasin, d, session, Circuit.TypeEtape.Signature);
            if (erreur == null && envoi == null)
                erreur = "Aucun fichier reçu";
            if (erreur != null)
                return Json(new { Valide = false, Message = erreur });
            using var memoire = new MemoryStream();
            await envoi.CopyToAsync(memoire);
            var contenu = memoire.ToArray();
            if (!contenu.AsSpan().StartsWith("%PDF"u8))
                return Json(new { Valide = false, Message = "Le fichier déposé n'est pas un PDF" });
            var fichier = magasin.TrouverFichier(idAnnexe);
            magasin.RemplacerContenu(fichier, contenu);
            fichier.Signatures.Add((magasin.Nom(session.Id), DateTime.Now, forcerRemplacementDocument == true ? "Manuscrite" : "Agent local"));
            if (forcerRemplacementDocument == true)
                d.Avancer(magasin, session.Id, null, "Signature manuscrite");
            return Json(new { Valide = true, Message = string.Empty });
        });

        // Signature XAdES rendue par l'agent : elle doit porter l'empreinte du fichier. Le corps n'est pas du JSON valide
        // (la signature XML y est insérée telle quelle) : il est lu comme du texte.
        app.MapPost("ParapheurSignature/AjouterSignature", async (int idAnnexe, HttpContext contexte) =>
        {
            string corps = await new StreamReader(contexte.Request.Body).ReadToEndAsync();
            var fichier = magasin.TrouverFichier(idAnnexe);
            if (fichier == null || !corps.Contains(fichier.Hash))
                return Results.Text("false");
            fichier.Signatures.Add((magasin.Nom(contexte.Session().Id), DateTime.Now, "XAdES"));
            return Results.Text("true");
        });

        // Fin de la signature locale : chaque fichier à signer doit porter une signature déposée depuis la mise en attente.
        app.MapGet("ParapheurSignature/FinaliserSignature", (int idMsg, HttpContext contexte) =>
        {
            var session = contexte.Session();
            var d = magasin.Trouver(idMsg);
            if (Controler(magasin, d, session, Circuit.TypeEtape.Signature) != null)
                return Vrai(false);
            var depuis = DateTime.ParseExact(d.EtapeEnCours.DateEnAttente, MagasinParapheur.FormatDate, null);
            if (!ASigner(d).All(f => magasin.TrouverFichier(f.Identifiant)?.Signatures.Any(s => s.Date >= depuis) == true))
                return Vrai(false);
            d.Avancer(magasin, session.Id, null, "Signature électronique (agent local)");
            return Vrai(true);
        });

        // Agent local de signature PAdES (remplaçant simple) : reçoit le PDF, puis les options, et rend le PDF tamponné.
        hote.Map("agent/Pades/Signer", async (HttpContext contexte) =>
        {
            if (!contexte.WebSockets.IsWebSocketRequest)
                return Results.BadRequest();
            using var socket = await contexte.WebSockets.AcceptWebSocketAsync();
            var pdf = await Recevoir(socket);
            await socket.SendAsync("true"u8.ToArray(), WebSocketMessageType.Text, true, CancellationToken.None);
            var options = JObject.Parse(Encoding.UTF8.GetString(await Recevoir(socket)));
            var signe = Tamponner(pdf, $"Signé par {options.Lire<string>("Signataire")} avec le certificat {options.Lire<string>("IdentifiantCertificat")}");
            await socket.SendAsync(signe, WebSocketMessageType.Binary, true, CancellationToken.None);
            await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
            return Results.Empty;
        });

        app.MapPost("ParapheurDossiers/RefuserDossier", async (int idMsg, HttpContext contexte) =>
        {
            var session = contexte.Session();
            var d = magasin.Trouver(idMsg);
            string motif = (await Corps(contexte.Request)).Lire<string>("Valeur") ?? string.Empty;
            var etape = d?.EtapeEnCours;
            string erreur = Controler(magasin, d, session, etape?.Type ?? Circuit.TypeEtape.Visa);
            bool motifObligatoire = magasin.Semis.Organisations.FirstOrDefault(o => o.Identifiant == d?.Organisation)?.Options?.ActiverMotifRefus == true;
            if (erreur == null && motifObligatoire && string.IsNullOrWhiteSpace(motif.Split("||||").Last()))
                erreur = "Le motif du refus est obligatoire";
            if (erreur != null)
                return Json(new { error = true, message = erreur, payload = (string)null });
            d.Terminer(magasin, 14, session.Id, motif);
            return Retour(motif);
        });

        app.MapPost("ParapheurDossiers/AjouterVisaIntermediaire", (int idMsg, int idUtilisateurVisaIntermediaire, HttpContext contexte) =>
        {
            var session = contexte.Session();
            var d = magasin.Trouver(idMsg);
            return Vrai(d?.EtapeEnCours is { } etape && magasin.Droit(d, etape, session.Id) is var (propre, delegation) && (propre || delegation)
                        && magasin.Utilisateurs.Any(u => u.Identifiant == idUtilisateurVisaIntermediaire)
                        && d.AjouterVisaIntermediaire(magasin, idUtilisateurVisaIntermediaire, session.Id));
        });

        // Annulation du visa intermédiaire en attente, par celui qui l'a demandé ou son délégué : l'étape d'origine reprend.
        app.MapPost("ParapheurDossier/AnnulerVisaIntermediaire", async (HttpContext contexte) =>
        {
            var session = contexte.Session();
            var d = magasin.Trouver((await Corps(contexte.Request)).Lire<int>("IdDossier"));
            if (d?.EtapeEnCours is not { EstVisaIntermediaire: true } visa
                || (visa.IdentifiantUtilisateurEmetteur != session.Id && !ParapheurDossiers.EstDelegueDuDemandeur(magasin, d, visa, session.Id)))
                return Json(new { error = true, message = "Aucun visa intermédiaire à annuler", payload = false });
            d.Parapheur.Circuits.Remove(visa);
            var reprise = d.Parapheur.Circuits.First(c => !c.Etat);
            reprise.DateEnAttente = DateTime.Now.ToString(MagasinParapheur.FormatDate);
            d.Parapheur.Etat = reprise.Type == Circuit.TypeEtape.Visa ? 13 : 12;
            d.Historiser(magasin, session.Id, "Annulation du visa intermédiaire", TypeHistorique.CircuitVisa);
            return Retour(true);
        });

        // Remords : l'utilisateur reprend l'étape qu'il vient de réaliser tant que la suivante n'est pas faite.
        app.MapGet("ParapheurDossiers/ExercerDroitRemord", (int idMsg, HttpContext contexte) =>
        {
            var session = contexte.Session();
            var d = magasin.Trouver(idMsg);
            if (d == null || !ParapheurDossiers.PeutExercerRemords(d, session.Id))
                return Vrai(false);
            var etapes = d.Parapheur.Circuits;
            var reprise = etapes[etapes.IndexOf(d.EtapeEnCours) - 1];
            d.EtapeEnCours.DateEnAttente = null;
            (reprise.Etat, reprise.DateRealisation) = (false, null);
            reprise.DateEnAttente = DateTime.Now.ToString(MagasinParapheur.FormatDate);
            d.Parapheur.Etat = reprise.Type == Circuit.TypeEtape.Visa ? 13 : 12;
            d.Historiser(magasin, session.Id, "Droit de remords", TypeHistorique.Modele);
            return Vrai(true);
        });

        // Clôture d'un dossier terminé (traité, envoyé, annulé ou refusé) : il passe à l'historique.
        app.MapGet("ParapheurDossiers/CloturerDossier", (int idMsg, HttpContext contexte) =>
        {
            var session = contexte.Session();
            var d = magasin.Trouver(idMsg);
            if (d is not { Parapheur.Etat: 2 or 3 or 8 or 14 } || (d.Redacteur != session.Id && d.Referent != session.Id))
                return Vrai(false);
            d.Terminer(magasin, 100, session.Id, null);
            return Vrai(true);
        });

        // Interruption du circuit par le propriétaire (ou tout intervenant si l'organisation l'autorise), avec son motif.
        app.MapGet("ParapheurDossiers/InterrompreCircuit", (int idMsg, string motif, HttpContext contexte) =>
        {
            var session = contexte.Session();
            var d = magasin.Trouver(idMsg);
            bool autorise = d != null && (d.Redacteur == session.Id || d.Referent == session.Id
                || magasin.Semis.Organisations.First(o => o.Identifiant == d.Organisation).Options?.AutoriserInterventionDossier == true);
            if (d is not { Parapheur.Etat: 12 or 13 } || !autorise || string.IsNullOrWhiteSpace(motif))
                return Vrai(false);
            d.Terminer(magasin, 8, session.Id, motif);
            return Vrai(true);
        });

        // Relance de l'étape en attente : une ligne d'historique des relances, avec sa fiche de circulation.
        app.MapPost("ParapheurDossiers/RelancerDossier", (int idMsg, HttpContext contexte) =>
        {
            var session = contexte.Session();
            if (magasin.Trouver(idMsg) is not { EtapeEnCours: { } etape } d || (d.Redacteur != session.Id && d.Referent != session.Id))
                return Vrai(false);
            d.Parapheur.HistoriquesRelance.Add(new HistoriqueRelance($"Relance de {etape.Libelle}", Etat(d), DateTime.Now, null)
            {
                IdentifiantParent = d.Parapheur.Identifiant, FicheCirculation = $"ParapheurDossiers/ObtenirFicheCirculation?idMsg={d.Parapheur.Identifiant}"
            });
            d.Historiser(magasin, session.Id, $"Relance de {etape.Libelle}", TypeHistorique.Modele);
            return Vrai(true);
        });

        app.MapPost("ParapheurDossiers/EstExpediteur", (int idMsg, HttpContext contexte) =>
            Vrai(magasin.Trouver(idMsg) is { } d && (d.Redacteur == contexte.Session().Id || d.Referent == contexte.Session().Id)));

        // Suppression par l'expéditeur d'un dossier qui n'est plus en circuit.
        app.MapPost("ParapheurDossiers/SupprimerDossier", (int idMsg, HttpContext contexte) =>
            Vrai(magasin.Trouver(idMsg) is { Parapheur.Etat: 2 or 3 or 8 or 14 or 15 or 100 } d
                 && (d.Redacteur == contexte.Session().Id || d.Referent == contexte.Session().Id) && magasin.Supprimer(d)));

        app.MapPost("ParapheurDossier/EnregistrerTypeSignature", async (HttpContext contexte) =>
        {
            var corps = await Corps(contexte.Request);
            if (magasin.Trouver(corps.Lire<int>("IdDossier")) is not { } d)
                return Json(new { error = true, message = "Dossier introuvable", payload = false });
            d.Parapheur.Configuration.Signature = corps.Lire<TypeSignature>("TypeSignature");
            return Retour(true);
        });

        // Messages (annotations) du dossier : création ou modification par son rédacteur, suppression.
        app.MapPost("ParapheurDossiers/EnregistrerAnnotation", async (HttpContext contexte) =>
        {
            var corps = await Corps(contexte.Request);
            var session = contexte.Session();
            var annotation = corps.Lire<Annotation>("annotation");
            if (magasin.Trouver(corps.Lire<int>("idDossier")) is not { } d || string.IsNullOrWhiteSpace(annotation?.Texte))
                return Erreur("Message vide ou dossier introuvable");
            if (annotation.Texte.Length > 2000)
                return Erreur("Le message dépasse 2000 caractères");
            var existante = d.Parapheur.Annotations.FirstOrDefault(a => a.Code == annotation.Code && annotation.Code > 0);
            if (existante != null && existante.RedacteurIdentifiant != session.Id)
                return Erreur("Seul le rédacteur du message peut le modifier");
            if (existante != null)
                d.Parapheur.Annotations.Remove(existante);
            annotation.Code = existante?.Code ?? magasin.NouveauCode();
            annotation.Identifiant = annotation.Code;
            annotation.Date = DateTime.Now.ToString(MagasinParapheur.FormatDate);
            annotation.RedacteurIdentifiant = (int)session.Id;
            annotation.RedacteurLibelle = magasin.Nom(session.Id);
            d.Parapheur.Annotations.Add(annotation);
            return Retour(annotation);
        });
        app.MapPost("ParapheurDossiers/SupprimerAnnotation", async (HttpContext contexte) =>
        {
            var corps = await Corps(contexte.Request);
            var code = corps.Lire<Annotation>("annotation")?.Code;
            var d = magasin.Trouver(corps.Lire<int>("idDossier"));
            return d?.Parapheur.Annotations.RemoveAll(a => a.Code == code && a.RedacteurIdentifiant == contexte.Session().Id) > 0
                ? Results.Ok() : Results.BadRequest();
        });

        // Message privé aux assistants : le texte et le type de signature réglés dans les options de l'organisation.
        app.MapPost("ParapheurDossier/EnvoyerAnnotationPriveeAssistants", async (HttpContext contexte) =>
        {
            var corps = await Corps(contexte.Request);
            var session = contexte.Session();
            var annotation = corps.Lire<Annotation>("Annotation");
            if (magasin.Trouver(corps.Lire<int>("IdDossier")) is not { } d || annotation == null)
                return Erreur("Dossier introuvable");
            annotation.Code = annotation.Identifiant = magasin.NouveauCode();
            annotation.Type = Annotation.TypeAnnotation.Privée;
            annotation.RedacteurIdentifiant = (int)session.Id;
            annotation.RedacteurLibelle = magasin.Nom(session.Id);
            annotation.Date = DateTime.Now.ToString(MagasinParapheur.FormatDate);
            annotation.Texte = string.IsNullOrWhiteSpace(annotation.Texte)
                ? magasin.Semis.Organisations.First(o => o.Identifiant == d.Organisation).Options?.TexteAnnotationsPriveesAssistants : annotation.Texte;
            d.Parapheur.Annotations.Add(annotation);
            // Le dossier passe au type de signature réglé pour la demande (le client l'applique aussi de son côté).
            d.Parapheur.Configuration.Signature = corps.Lire<TypeSignature>("TypeSignature");
            return Retour(d.Parapheur.Annotations.Where(a => a.Type == Annotation.TypeAnnotation.Privée).ToList());
        });

        app.MapGet("ParapheurDelegation/ObtenirParametreAssistantDroitRefus", (int idMsg) =>
            Vrai(magasin.Trouver(idMsg)?.Parapheur.Configuration.AutoriserRefusAssistant == true));

        // Étape confiée à des acteurs externes (signature web) : lien de signature, relance, synchronisation.
        app.MapGet("ParapheurDossiers/ObtenirLienSignature", (int idMsg, int pos, HttpRequest requete) =>
        {
            var acteur = magasin.Trouver(idMsg)?.EtapeEnCours?.ActeursExterne.ElementAtOrDefault(pos);
            return acteur == null
                ? Erreur("Aucun acteur externe à cette position")
                : Retour($"{requete.Scheme}://{requete.Host}/Page?idPlugin=86&nom=signatureWeb&idMsg={idMsg}&email={Uri.EscapeDataString(acteur.Email)}");
        });
        app.MapPost("ParapheurDossiers/RelanceSignatureActeurExterne", async (HttpContext contexte) =>
        {
            var corps = await Corps(contexte.Request);
            var d = magasin.Trouver(corps.Lire<int>("IdDossier"));
            var etape = d?.Parapheur.Circuits.FirstOrDefault(c => c.Code == corps.Lire<long>("CodeEtape"));
            if (etape?.ActeursExterne.ElementAtOrDefault(corps.Lire<int>("Position")) is not { } acteur)
                return Results.BadRequest();
            d.Historiser(magasin, contexte.Session().Id, $"Relance de {acteur.Prenom} {acteur.Nom} ({acteur.Email})", TypeHistorique.Modele);
            return Results.Ok();
        });
        // Synchronisation : le remplaçant de la signature web n'a pas de serveur distant, les acteurs signent par le lien de face à face.
        app.MapGet("ParapheurDossiers/ResynchroniserWebSignature", (int idMsg) =>
            magasin.Trouver(idMsg)?.EtapeEnCours?.Destinataire == Circuit.CategorieDestinataire.ActeurExterne
                ? Retour(string.Empty) : Erreur("Le dossier n'attend pas de signature web"));

        app.MapGet("ParapheurDossier/TraitementImprimanteVirtuelle", (int idMsg) => magasin.Trouver(idMsg) is { Parapheur.Etat: 15 or 97 or 98 } d
            ? Results.Text(d.Parapheur.Identifiant.ToString()) : Results.NotFound());

        // Transfert iXSae du dossier : par son identifiant, ou par son nom pour les transferts semés dans sae.json.
        app.MapGet("sae/parapheur/{id:int}", (int id, DonneesSae sae) =>
            Retour(sae.Transferts.FirstOrDefault(t => t.IdentifiantPlugin == IdModule
                    && (t.IdentifiantMessage == id || t.NomDossier == magasin.Trouver(id)?.Parapheur.Libelle)) is { } t
                ? new { t.DateCreation, t.DateMiseAjour, t.DateEnvoie, t.DateDepot, Etat = Etats(t.Statut), t.IdentifiantExterne, t.Erreur, t.Taille } : null));
    }

    private static int Etats(string statut) => statut switch { "closed" => 7, "erreur" => 1000, "validated" => 3, "requested" => 1, _ => 99 };

    private static string Etat(DossierParapheurStocke d) => Module.Parapheur.Helpers.Etat.ObtenirLibelle(d.Parapheur.Etat);

    /// <summary>
    /// L'utilisateur peut-il agir sur l'étape en cours du type attendu ? Le message d'erreur sinon.
    /// </summary>
    private static string Controler(MagasinParapheur magasin, DossierParapheurStocke d, SessionParapheur session, Circuit.TypeEtape type)
    {
        if (d == null)
            return "Dossier introuvable";
        if (d.EtapeEnCours is not { } etape || etape.Type != type)
            return type == Circuit.TypeEtape.Visa ? "Le dossier n'est pas en attente de visa" : "Le dossier n'est pas en attente de signature";
        var (propre, delegation) = magasin.Droit(d, etape, session.Id);
        return propre || delegation ? null : "Vous n'avez pas de droit sur l'étape en cours";
    }

    private static string Viser(MagasinParapheur magasin, DossierParapheurStocke d, SessionParapheur session)
    {
        string erreur = Controler(magasin, d, session, Circuit.TypeEtape.Visa);
        if (erreur == null)
            d.Avancer(magasin, session.Id, null, ParDelegation(magasin, d, session) ?? "Visa");
        return erreur;
    }

    /// <summary>
    /// Signature par le serveur : certificat du serveur et son mot de passe (sauf signature scannée), puis tampon sur chaque fichier à signer.
    /// </summary>
    private static string Signer(MagasinParapheur magasin, DossierParapheurStocke d, SessionParapheur session, List<CertificatSeme> certificats,
        string idCertificat, string motDePasse)
    {
        string erreur = Controler(magasin, d, session, Circuit.TypeEtape.Signature);
        if (erreur != null)
            return erreur;
        bool scannee = d.Parapheur.Configuration.Signature == TypeSignature.Scannee;
        var certificat = certificats.FirstOrDefault(c => c.Identifiant == idCertificat && !c.Local);
        if (!scannee && (certificat == null || (certificat.MotdePasse ?? string.Empty) != (motDePasse ?? string.Empty)))
            return "Certificat du serveur inconnu ou mot de passe incorrect";
        string libelle = scannee ? "Signature scannée" : $"Signature électronique ({certificat.Libelle})";
        foreach (var f in ASigner(d).Select(f => magasin.TrouverFichier(f.Identifiant)).Where(f => f != null))
        {
            magasin.RemplacerContenu(f, Tamponner(f.Contenu, $"{libelle} par {magasin.Nom(session.Id)} le {DateTime.Now:dd/MM/yyyy HH:mm}"));
            f.Signatures.Add((magasin.Nom(session.Id), DateTime.Now, certificat?.Identifiant ?? "Scannée"));
        }
        d.Avancer(magasin, session.Id, null, ParDelegation(magasin, d, session) ?? libelle);
        return null;
    }

    private static string ParDelegation(MagasinParapheur magasin, DossierParapheurStocke d, SessionParapheur session)
    {
        var (propre, _) = magasin.Droit(d, d.EtapeEnCours, session.Id);
        if (propre)
            return null;
        d.EtapeEnCours.Delegation = true;
        var acteurs = magasin.Acteurs(d.EtapeEnCours);
        var delegant = magasin.DelegationsRecues(session.Id, d.Nature).First(x => acteurs.Contains(x.Delegant)).Delegant;
        return $"{(d.EtapeEnCours.Type == Circuit.TypeEtape.Visa ? "Visa" : "Signature")} par délégation de {magasin.Nom(delegant)}";
    }

    public static IEnumerable<Fichier> ASigner(DossierParapheurStocke d) =>
        d.Parapheur.DocumentsPrincipaux.Concat(d.Parapheur.Annexes.Where(a => a.EstASigner)).Where(f => f.Identifiant > 0);

    private static string Format(Fichier f) => f.EstExtension(".xml") ? "Xades" : "Pades";

    private static object OptionsSignature(MagasinParapheur magasin, DossierParapheurStocke d, SessionParapheur session) => new
    {
        Role = d.EtapeEnCours?.Libelle ?? "Signataire", Motif = $"Signature du dossier {d.Parapheur.Libelle}", Localisation = "Mairie",
        Signataire = magasin.Nom(session.Id), Emplacements = d.Parapheur.DocumentPrincipal.Emplacements
    };

    /// <summary>
    /// Ajoute une mention de signature : un PDF du générateur du bouchon est refait avec la mention en bas, tout autre PDF
    /// la reçoit en commentaire après sa fin, un XML (flux PES) en commentaire XML.
    /// </summary>
    public static byte[] Tamponner(byte[] pdf, string mention)
    {
        if (!pdf.AsSpan().StartsWith("%PDF"u8))
            return pdf.AsSpan().TrimStart(" \r\n\t\uFEFF"u8).StartsWith("<"u8) ? [.. pdf, .. Encoding.UTF8.GetBytes($"<!-- {mention} -->")] : pdf;
        string texte = Encoding.Latin1.GetString(pdf);
        var lignes = Regex.Matches(texte, @"\(((?:\\.|[^\\)])*)\) Tj T\*").Select(m => Regex.Replace(m.Groups[1].Value, @"\\(.)", "$1")).ToList();
        if (lignes.Count > 0 && texte.Contains("/BaseFont /Helvetica"))
            return Actes.Pdf(lignes.Append(string.Empty).Append(mention));
        return [.. pdf, .. Encoding.Latin1.GetBytes($"\n%{mention}\n")];
    }

    private static async Task<byte[]> Recevoir(WebSocket socket)
    {
        using var memoire = new MemoryStream();
        var tampon = new byte[65536];
        WebSocketReceiveResult resultat;
        do
        {
            resultat = await socket.ReceiveAsync(tampon, CancellationToken.None);
            memoire.Write(tampon, 0, resultat.Count);
        } while (!resultat.EndOfMessage);
        return memoire.ToArray();
    }
}
