/*
 * Serves the acts endpoints from an in-memory list of acts, with one lock guarding shared changes:
 * each handler finds an act by identifier, checks its numeric state, then moves it through
 * preparation, signature, visa, refusal or cancellation and records an event. A middleware
 * registered first answers the shared message and attachment routes only when they target an act,
 * and otherwise passes the request on. Signing, stamping and e-mail are imitated: a signature is
 * checked against a SHA-256 digest, stamps are drawn as plain PNG boxes and generated PDFs, and
 * e-mails are only stored in a list.
 */
using System.IO.Compression;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace Api.Points;

/// <summary>
/// iXActes : actions sur les actes du magasin. Préparation (nouveau message, documents, enregistrement, numéro,
/// copies, suppression), circuit (transmission, signature par le serveur ou par l'agent local, visa, refus),
/// historique (annulation, relance, export texte, transfert par e-mail enregistré), tampon (image, position,
/// documents tamponnés, zip, envoi enregistré) et suivi de la préfecture (documents réponse, acceptation, refus).
/// Les points communs du socle (api/Message, api/Annexes, api/PdfViewer...) ne répondent ici que pour les actes.
/// </summary>
public static partial class Actes
{
    private const int TypeMessageActes = 98;
    private static int prochainePiece = 9000000;

    /// <summary>
    /// Courriels « envoyés » (transfert et envoi des documents tamponnés) : enregistrés, jamais expédiés.
    /// </summary>
    public static List<(List<string> Destinataires, string Objet, List<string> PiecesJointes)> CourrielsActes { get; } = [];

    /// <summary>
    /// Dernière position du tampon enregistrée (page, X, Y en pourcentage), reprise par le placement automatique.
    /// </summary>
    private static (int page, string x, string y, bool paysage)? dernierTampon;

    private static void MapActesActions(WebApplication app)
    {
        app.Use(PointsDuSocle);

        // ---------- Préparation ----------
        app.MapPost("Actes/Enregistrer", async (int idMsg, HttpRequest requete) =>
        {
            var document = JsonConvert.DeserializeObject<Module.Actes.Modeles.DocumentActes>(await new StreamReader(requete.Body).ReadToEndAsync());
            ActeSeme acte = Trouver(idMsg);
            if (acte == null || acte.Etat is not (15 or TypeMessageActes))
                return Retour(false, "L'acte n'est pas en préparation");
            var t = document?.Transaction;
            string manque = t == null ? "Transaction" : string.IsNullOrEmpty(t.ActID) ? "Numéro de l'acte" : t.ActDate == null ? "Date de décision"
                : string.IsNullOrEmpty(t.ActNature) ? "Nature" : string.IsNullOrEmpty(t.Content) ? "Matière" : string.IsNullOrEmpty(t.Subject) ? "Objet"
                : document.Document == null ? "Document principal" : null;
            if (manque != null)
                return Retour(false, $"{manque} obligatoire");
            lock (verrou)
            {
                acte.Numero = t.ActID;
                acte.DateDecision = t.ActDate.Value;
                acte.NatureCode = t.ActNature;
                acte.Matiere = t.Content;
                acte.Objet = t.Subject;
                acte.PreviousActID = t.PreviousActID;
                acte.DocumentPapier = t.DocumentPapier;
                // Rangs : 0 pour le principal, puis les annexes dans l'ordre reçu ; les pièces absentes sont retirées.
                var rangs = new[] { document.Document }.Concat(document.Annexes ?? []).Where(f => f != null).ToList();
                var gardees = new List<PieceActe>();
                for (int i = 0; i < rangs.Count; i++)
                {
                    PieceActe piece = acte.Pieces.FirstOrDefault(p => p.Identifiant == rangs[i].Identifiant);
                    if (piece == null)
                        continue;
                    piece.Index = i;
                    piece.Nom = rangs[i].Nom ?? piece.Nom;
                    piece.TypePJ = rangs[i].TypePJ;
                    gardees.Add(piece);
                }
                acte.Pieces = gardees;
                if (acte.Etat == TypeMessageActes)
                {
                    acte.Etat = 15;
                    acte.DateCreation = DateTime.Now;
                    acte.Evenements.Add(new EvenementActe(DateTime.Now, 15, "En préparation"));
                }
            }
            return Retour(true, null, Document(acte, app.Services.GetRequiredService<Api.Donnees.Magasin>()));
        });

        app.MapGet("ControleLegalite/ObtenirNumeroActe", (int idMsg) =>
        {
            if (Trouver(idMsg) == null)
                return Results.NotFound();
            int annee = DateTime.Today.Year;
            int rang = Actes_().Count(a => a.Numero?.StartsWith($"ACT{annee}_") == true) + 1;
            return Results.Text($"\"ACT{annee}_{rang:000}\"", "application/json");
        });

        app.MapGet("ControleLegalite/ControleDocBudgetaire", (int idAnnexe) =>
        {
            PieceActe piece = TrouverPiece(idAnnexe).piece;
            if (piece == null)
                return Results.NotFound();
            string texte = piece.Nom.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) ? Encoding.UTF8.GetString(piece.Contenu) : string.Empty;
            return Results.Ok(new { estDocBudgetaire = texte.Contains("<DocumentBudgetaire"), estScelle = texte.Contains("<Scellement") });
        });

        app.MapGet("ControleLegalite/DoitPresenterCertificat", (int idMsg) =>
            Trouver(idMsg) is { } acte ? (acte.CertificatsRequis.Count == 0 ? Results.Text("false") : Results.Ok(acte.CertificatsRequis)) : Results.NotFound());

        app.MapPost("ControleLegalite/VerifierCertificat", (string numeroSerie, string idCert, JsonObject corps) =>
            Vrai(CertificatValide(idCert ?? numeroSerie, (string)corps["MotDePasse"])));

        // Etat du message : un acte à viser attend le visa du serveur libératoire (102).
        app.MapGet("ControleLegalite/ObtenirEtat", (int idMsg) =>
            Trouver(idMsg) is { } acte ? Results.Text((acte.Etat == 13 ? 102 : acte.Etat).ToString()) : Results.NotFound());

        // Etape suivante du circuit : préparé -> à signer ; visé -> envoyé en préfecture. Rend le nouvel état.
        app.MapPost("ControleLegalite/ModifierEtat", (int idMsg) =>
        {
            ActeSeme acte = Trouver(idMsg);
            int? suivant = acte?.Etat switch { 15 => 12, 13 => 3, _ => null };
            if (suivant == null)
                return Results.Text("false");
            Changer(acte, suivant.Value, suivant == 12 ? "En attente de signature" : "Visé et envoyé");
            return Results.Text(suivant.ToString());
        });

        app.MapPost("ControleLegalite/CopieSpeciale", (int idMsg, List<string> champs) =>
        {
            ActeSeme source = Trouver(idMsg);
            if (source == null)
                return Results.Text("-1");
            champs ??= [];
            ActeSeme copie = Copier(source, champs.Contains("annexes"), champs.Contains("document"));
            lock (verrou)
            {
                copie.Numero = champs.Contains("numero") ? source.Numero : string.Empty;
                copie.DateDecision = champs.Contains("dateDecision") ? source.DateDecision : default;
                copie.NatureCode = champs.Contains("nature") ? source.NatureCode : null;
                copie.Matiere = champs.Contains("matiere") ? source.Matiere : null;
                copie.Objet = champs.Contains("objet") ? source.Objet : string.Empty;
            }
            return Results.Text(copie.Identifiant.ToString());
        });

        // ---------- Circuit ----------
        app.MapGet("ControleLegalite/ObtenirCircuitsActes", () => Results.Ok(semis["circuit"]));

        app.MapPost("ControleLegalite/Refuser", (int idMsg, string motif) =>
        {
            ActeSeme acte = Trouver(idMsg);
            if (acte is not { Etat: 12 or 13 } || string.IsNullOrWhiteSpace(motif))
                return Results.BadRequest();
            acte.Motif = motif;
            Changer(acte, 14, "Refusé", motif);
            return Results.Ok();
        });

        // Signature par un certificat du serveur.
        app.MapPost("ControleLegalite/Signer", (int idMsg, string certificat, JsonObject corps) =>
        {
            ActeSeme acte = Trouver(idMsg);
            if (acte is not { Etat: 12 } || !CertificatValide(certificat, (string)corps["MotDePasse"]))
                return Results.Text("false");
            Changer(acte, 13, "Signé", $"Certificat {certificat}");
            return Results.Text("true");
        });

        // Signature par l'agent local : document principal en tar.gz, puis dépôt de la signature qu'il a rendue.
        app.MapGet("ControleLegalite/ObtenirDocPrincipalTarGz", (int idMsg) =>
            Trouver(idMsg)?.Pieces.FirstOrDefault(p => p.Index == 0) is { } principal ? Results.File(TarGz(principal), "application/gzip") : Results.NotFound());

        app.MapPost("ControleLegalite/AjouterSignatureWs", async (int idMsg, HttpRequest requete) =>
        {
            ActeSeme acte = Trouver(idMsg);
            var (_, contenu) = await LirePremierePartie(requete);
            if (acte is not { Etat: 12 } || contenu == null)
                return Results.Text("false");
            string signature = Encoding.UTF8.GetString(contenu);
            string empreinte = Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(TarGz(acte.Pieces.First(p => p.Index == 0)))).ToLowerInvariant();
            if (!signature.Contains(empreinte))
                return Results.Text("false");
            Changer(acte, 13, "Signé", "Signature PAdES de l'agent local");
            return Results.Text("true");
        });

        MapAgentActes(app);

        // ---------- Historique ----------
        app.MapPost("ControleLegalite/ObtenirNaturesNonAutoriseesActionMessages", (JsonObject corps, HttpRequest requete) =>
        {
            // Droit « Annuler » : celui d'envoyer les actes de la nature en préfecture.
            string droit = corps["Droit"]?.GetValue<string>() == "Annuler" ? "Envoyer" : corps["Droit"]?.GetValue<string>();
            var roles = Connecte(requete)?.Roles ?? [];
            var natures = corps["Ids"]!.AsArray().Select(i => Trouver(i.GetValue<int>())).Where(a => a != null).Select(Nature).Distinct();
            return Results.Ok(natures.Where(n => !roles.Contains($"1-{n}-{droit}")));
        });

        app.MapPost("ControleLegalite/AnnulerActe", (JsonObject corps) =>
        {
            ActeSeme acte = Trouver(corps["IdMessage"]?.GetValue<int>() ?? 0);
            string motif = corps["Motif"]?.GetValue<string>();
            if (acte is not { Etat: 3 or 4 } || string.IsNullOrWhiteSpace(motif))
                return Results.Ok(false);
            acte.Motif = motif;
            Changer(acte, 8, "Annulé", motif);
            return Results.Ok(true);
        });

        // Relancer : nouvel acte en préparation reprenant l'acte (et ses pièces si copierPJ).
        app.MapGet("ControleLegalite/Copier", (int idMsg, bool? copierPJ) =>
            Trouver(idMsg) is { } source ? Results.Ok(Copier(source, copierPJ == true, copierPJ == true).Identifiant) : Results.Ok(0));

        app.MapPost("ControleLegalite/ExporterActe", (JsonObject corps, Api.Donnees.Magasin magasin) =>
        {
            var options = corps["options"]!.AsArray().Select(o => o.GetValue<string>()).ToList();
            bool Avec(string option) => options.Contains("tous") || options.Contains(option);
            var texte = new StringBuilder();
            foreach (ActeSeme acte in corps["ids"]!.AsArray().Select(i => Trouver(i.GetValue<int>())).Where(a => a != null))
            {
                var redacteur = magasin.Utilisateurs.FirstOrDefault(u => u.Identifiant == acte.Redacteur);
                var lignes = new List<(string option, string libelle, string valeur)>
                {
                    ("numero", "Numéro", acte.Numero), ("objet", "Objet", acte.Objet), ("nature", "Nature", Nature(acte)),
                    ("classification", "Matière", acte.Matiere), ("dateCreation", "Date de création", acte.DateCreation.ToString("dd/MM/yyyy")),
                    ("dateDecision", "Date de décision", acte.DateDecision.ToString("dd/MM/yyyy")), ("etat", "Etat", HistoriqueBrut(acte, magasin).LastOrDefault().etat),
                    ("redacteur", "Rédacteur", $"{redacteur?.Prenom} {redacteur?.Nom}"), ("numeroAR", "Numéro AR", etatsTransmis.Contains(acte.Etat) ? $"{acte.Identifiant}-AR" : ""),
                    ("dateReceptionAR", "Date de réception AR", etatsTransmis.Contains(acte.Etat) ? acte.DateCreation.AddDays(1).ToString("dd/MM/yyyy") : ""),
                    ("nomPiecesJointes", "Pièces jointes", string.Join(", ", acte.Pieces.Select(p => p.Nom))),
                    ("historiqueActions", "Historique", string.Join(" ; ", HistoriqueBrut(acte, magasin).Select(h => $"{h.date:dd/MM/yyyy HH:mm} {h.etat}")))
                };
                foreach (var (option, libelle, valeur) in lignes.Where(l => Avec(l.option)))
                    texte.AppendLine($"{libelle} : {valeur}");
                texte.AppendLine();
            }
            return Results.File(Encoding.UTF8.GetBytes(texte.ToString()), "text/plain", "Export.txt");
        });

        app.MapPost("ControleLegalite/Transferer", (JsonObject corps) =>
        {
            var destinataires = corps["Destinataires"]?.AsArray().Select(d => d.GetValue<string>()).Where(d => !string.IsNullOrWhiteSpace(d)).ToList() ?? [];
            var transferes = corps["Ids"]!.AsArray().Select(i => Trouver(i.GetValue<int>())).Where(a => a != null).ToList();
            if (destinataires.Count == 0 || transferes.Count == 0)
                return Results.Ok(false);
            Enregistrer(destinataires, transferes, false);
            return Results.Ok(true);
        });

        app.MapGet("api/utilisateurs/{idOrganisation:long}/service/{idService:long}", (long idOrganisation, long idService, Api.Donnees.Magasin magasin) =>
            Results.Ok(magasin.Utilisateurs.Where(u => idService == 0 || u.Service?.Identifiant == idService)
                .Select(u => new { identifiant = u.Identifiant, nom = u.Nom, prenom = u.Prenom, email = u.Email })));

        app.MapGet("api/utilisateurs/{idOrganisation:long}/recherche/{texte}", (long idOrganisation, string texte, Api.Donnees.Magasin magasin) =>
            Results.Ok(magasin.Utilisateurs.Where(u => $"{u.Prenom} {u.Nom} {u.Email}".Contains(texte, StringComparison.OrdinalIgnoreCase))
                .Select(u => new { identifiant = u.Identifiant, nom = u.Nom, prenom = u.Prenom, email = u.Email })));

        // ---------- Tampon ----------
        app.MapGet("ControleLegalite/ObtenirInformationsTamponnage", (int idMsg) =>
            Trouver(idMsg) is { } acte ? Results.Ok(new
            {
                date = DateTime.Today.ToString("dd/MM/yyyy"),
                nom = acte.Numero,
                tampons = dernierTampon is { } d ? new[] { new { page = d.page, tamponPaysage = d.paysage, x = d.x, y = d.y } } : []
            }) : Results.NotFound());

        app.MapPost("ControleLegaliteTampon/ObtenirFichierTampon", (JsonObject corps) =>
            Trouver(corps["idDossier"]?.GetValue<int>() ?? 0) is { } acte ? Results.File(ImageTampon(LignesTampon(acte, corps["dataTampon"])), "image/png") : Results.NotFound());

        app.MapPost("ControleLegaliteTampon/EnregistrerTampon", (JsonObject corps) =>
        {
            string x = corps["coordonneesX"]?.GetValue<string>(), y = corps["coordonneesY"]?.GetValue<string>();
            if (string.IsNullOrEmpty(x) || string.IsNullOrEmpty(y))
                return Results.Ok(false);
            dernierTampon = (corps["page"]?.GetValue<int>() ?? 1, x, y, corps["tamponPaysage"]?.GetValue<bool>() ?? false);
            return Results.Ok(true);
        });

        app.MapGet("ControleLegaliteTampon/ReinitialiserTampon", () =>
        {
            dernierTampon = null;
            // Lu par System.Text.Json sans option : noms tels que les propriétés de RetourApi.
            return Results.Text("{\"Error\":false,\"Message\":\"\"}", "application/json");
        });

        app.MapPost("ControleLegalite/AjouterTamponListe", (JsonObject corps, Api.Donnees.Magasin magasin) =>
        {
            ActeSeme acte = Trouver(corps["idDossier"]?.GetValue<int>() ?? 0);
            if (acte == null || corps["idDossiers"] is not JsonArray { Count: > 0 })
                return Results.NotFound();
            bool annexes = corps["tamponnerAnnexes"]?.GetValue<bool>() ?? false;
            object Piece(PieceActe p) => new { identifiant = p.Identifiant, nom = p.Nom, taille = p.Contenu.Length, typePJ = p.TypePJ, principal = p.Index == 0,
                idDossier = acte.Identifiant, lien = $"api/actes/{acte.Identifiant}/document/{p.Index}" };
            Historiser(acte, 114, "Tamponné", annexes ? "Document principal et annexes" : "Document principal");
            return Results.Ok(new
            {
                nom = acte.Numero,
                document = Piece(acte.Pieces.First(p => p.Index == 0)),
                annexes = annexes ? acte.Pieces.Where(p => p.Index > 0).Select(Piece).ToArray() : []
            });
        });

        app.MapPost("api/actes/v1/dossier/{idMsg:int}/documents/principalPdf/tampon", (int idMsg, JsonObject corps) =>
            Trouver(idMsg) is { } acte ? Results.File(Tamponner(acte, acte.Pieces.First(p => p.Index == 0), corps["dataTamponDto"]), "application/pdf") : Results.NotFound());

        app.MapPost("api/actes/v1/dossier/{idMsg:int}/documents/annexePdf/tampon", (int idMsg, JsonObject corps) =>
        {
            string libelle = corps["libelleAnnexe"]?.GetValue<string>();
            ActeSeme acte = Trouver(idMsg);
            PieceActe annexe = acte?.Pieces.FirstOrDefault(p => p.Index > 0 && p.Nom == libelle);
            return annexe == null ? Results.NotFound() : Results.File(Tamponner(acte, annexe, corps["dataTamponDto"]), "application/pdf");
        });

        app.MapPost("api/actes/v1/dossier/{idMsg:int}/documents/principalEtAnnexes/tampon", (int idMsg, JsonObject corps) =>
            Trouver(idMsg) is { } acte ? Results.File(Zip([acte], corps["dataTamponDto"], true), "application/zip") : Results.NotFound());

        app.MapPost("api/actes/v1/dossier/documents/principalsEtAnnexesZip/tampon", (JsonObject corps) =>
        {
            var choisis = corps["idsMsg"]!.AsArray().Select(i => Trouver(i.GetValue<int>())).Where(a => a != null).ToList();
            return choisis.Count == 0 ? Results.NoContent()
                : Results.File(Zip(choisis, corps["dataTamponDto"], corps["tamponnerAnnexes"]?.GetValue<bool>() ?? false), "application/zip");
        });

        app.MapPost("ControleLegalite/TransfererDocumentsParEmail", (JsonObject corps) =>
        {
            var destinataires = corps["destinataires"]?.AsArray().Select(d => d.GetValue<string>()).Where(d => !string.IsNullOrWhiteSpace(d)).ToList() ?? [];
            var choisis = corps["idsMsg"]!.AsArray().Select(i => Trouver(i.GetValue<int>())).Where(a => a != null).ToList();
            if (destinataires.Count == 0 || choisis.Count == 0)
                return Results.Ok(new { error = true, message = "Aucun destinataire ou aucun acte" });
            Enregistrer(destinataires, choisis, true, corps["tamponnerAnnexes"]?.GetValue<bool>() ?? false);
            return Results.Ok(new { error = false, message = "", payload = true });
        });

        // ---------- Suivi (réponse à la préfecture) ----------
        app.MapPost("ControleLegalite/AjouterFichierReponse", async (int idMsg, HttpRequest requete) =>
        {
            ActeSeme acte = Trouver(idMsg);
            var (nom, contenu) = await LirePremierePartie(requete);
            if (acte?.Suivi == null || contenu == null)
                return Results.NotFound();
            var piece = new PieceActe(Interlocked.Increment(ref prochainePiece), acte.Suivi.DocumentsReponse.Count, nom, null, contenu);
            lock (verrou)
                acte.Suivi.DocumentsReponse.Add(piece);
            return Results.Ok(new { identifiant = piece.Identifiant, nom = piece.Nom, taille = piece.Contenu.Length });
        });

        app.MapGet("ControleLegalite/TelechargerDocumentReponse", (int idMsg, int idAnx) =>
            Trouver(idMsg)?.Suivi?.DocumentsReponse.FirstOrDefault(p => p.Identifiant == idAnx) is { } piece ? Results.File(piece.Contenu, piece.TypeMime) : Results.NotFound());

        app.MapPost("ControleLegalite/AccepterRetour", (int idMsg) => RepondreSuivi(idMsg, true));
        app.MapPost("ControleLegalite/RefuserRetour", (int idMsg) => RepondreSuivi(idMsg, false));
    }

    /// <summary>
    /// Points du socle communs à tous les modules (messages et annexes) : traités ici quand ils concernent un acte.
    /// </summary>
    private static async Task PointsDuSocle(HttpContext contexte, Func<Task> suite)
    {
        string chemin = contexte.Request.Path.Value ?? string.Empty, verbe = contexte.Request.Method;
        Match m;
        IResult resultat = null;
        if (verbe == "POST" && Regex.IsMatch(chemin, "^/api/message$", RegexOptions.IgnoreCase))
        {
            contexte.Request.EnableBuffering();
            string texte = await new StreamReader(contexte.Request.Body, leaveOpen: true).ReadToEndAsync();
            contexte.Request.Body.Position = 0;
            // Seul un message de type 98 (acte) est créé ici ; tout autre corps passe au point de son module.
            JsonNode corps = null;
            try { corps = JsonNode.Parse(string.IsNullOrEmpty(texte) ? "{}" : texte); } catch (System.Text.Json.JsonException) { }
            if (corps is JsonObject && corps["TypeMessage"] is JsonValue type && type.TryGetValue(out int typeMessage) && typeMessage == TypeMessageActes)
                resultat = Results.Ok(NouvelActe(corps["ExpediteurId"] is JsonValue expediteur && expediteur.TryGetValue(out long id) ? id : 0).Identifiant);
        }
        else if ((m = Regex.Match(chemin, @"^/api/message/(\d+)$", RegexOptions.IgnoreCase)).Success && verbe == "DELETE" && Trouver(int.Parse(m.Groups[1].Value)) is { } supprime)
        {
            bool possible = supprime.Etat is 15 or TypeMessageActes;
            if (possible)
                lock (verrou)
                    actes.Remove(supprime);
            resultat = possible ? Results.Text(supprime.Identifiant.ToString()) : Results.Text("false");
        }
        else if ((m = Regex.Match(chemin, @"^/api/message/(\d+)/copier$", RegexOptions.IgnoreCase)).Success && verbe == "PUT" && Trouver(int.Parse(m.Groups[1].Value)) is { } source)
            resultat = Results.Ok(new { identifiantMessageSource = source.Identifiant, identifiantNouveauMessage = Copier(source, true, true).Identifiant });
        else if ((m = Regex.Match(chemin, @"^/api/annexes/(\d+)/i$", RegexOptions.IgnoreCase)).Success && Trouver(int.Parse(m.Groups[1].Value)) is { } acte)
        {
            if (verbe == "GET")
                resultat = Results.Ok(acte.Pieces.Select(p => new { identifiant = p.Identifiant, libelle = p.Nom, hashFichier = p.Hash, taille = p.Contenu.Length }));
            else if (verbe == "POST")
                resultat = await AjouterPiece(acte, contexte.Request);
        }
        else if ((m = Regex.Match(chemin, @"^/api/annexe/(\d+)$", RegexOptions.IgnoreCase)).Success && verbe == "DELETE" && TrouverPiece(int.Parse(m.Groups[1].Value)) is { piece: not null } trouvee)
        {
            lock (verrou)
            {
                trouvee.acte.Pieces.Remove(trouvee.piece);
                trouvee.acte.Suivi?.DocumentsReponse.Remove(trouvee.piece);
            }
            resultat = Results.Ok();
        }
        else if ((m = Regex.Match(chemin, @"^/api/annexe/(\d+)/contenu$", RegexOptions.IgnoreCase)).Success && verbe == "GET"
            && TrouverPiece(int.Parse(m.Groups[1].Value)).piece is { } contenu && contenu.Hash == contexte.Request.Query["hash"])
            resultat = Results.File(contenu.Contenu, contenu.TypeMime, contenu.Nom);

        // Document affiché par le visualiseur PDF (positionnement du tampon)
        else if (verbe == "GET" && (m = Regex.Match(chemin, @"^/api/PdfViewer/(\d+)$", RegexOptions.IgnoreCase)).Success
            && TrouverPiece(int.Parse(m.Groups[1].Value)).piece is { } affichee)
            resultat = Results.File(affichee.Contenu, affichee.TypeMime);
        // Image du tampon par défaut : l'appelant double la barre après l'adresse du socle.
        else if (verbe == "GET" && Regex.IsMatch(chemin, "^/+Images/Modules/1/tampon.png$", RegexOptions.IgnoreCase))
            resultat = Results.File(ImageTampon(["Tampon"]), "image/png");

        if (resultat == null)
            await suite();
        else
            await resultat.ExecuteAsync(contexte);
    }

    /// <summary>
    /// Dépôt d'un document (« files ») ; converti en PDF quand ?conv=pdf : le PDF reprend le texte du fichier.
    /// </summary>
    private static async Task<IResult> AjouterPiece(ActeSeme acte, HttpRequest requete)
    {
        var formulaire = await requete.ReadFormAsync();
        IFormFile fichier = formulaire.Files.FirstOrDefault();
        if (fichier == null)
            return Results.BadRequest();
        using var memoire = new MemoryStream();
        await fichier.CopyToAsync(memoire);
        string nom = fichier.FileName;
        byte[] contenu = memoire.ToArray();
        if (requete.Query["conv"] == "pdf")
        {
            var lignes = nom.EndsWith(".txt", StringComparison.OrdinalIgnoreCase) ? Encoding.UTF8.GetString(contenu).Split('\n').Select(l => l.TrimEnd('\r')) : [nom];
            contenu = Pdf(lignes);
            nom = Path.ChangeExtension(nom, ".pdf");
        }
        PieceActe piece;
        lock (verrou)
        {
            piece = new PieceActe(++prochainePiece, acte.Pieces.Count == 0 ? 0 : acte.Pieces.Max(p => p.Index) + 1, nom, null, contenu);
            acte.Pieces.Add(piece);
        }
        return Results.Ok(new[] { new { identifiant = piece.Identifiant, libelle = piece.Nom, taille = (long)contenu.Length } });
    }

    /// <summary>
    /// Première partie d'un envoi multipart, quelle que soit sa disposition (les clients envoient « attachment »).
    /// </summary>
    private static async Task<(string nom, byte[] contenu)> LirePremierePartie(HttpRequest requete)
    {
        string limite = Microsoft.Net.Http.Headers.HeaderUtilities.RemoveQuotes(
            Microsoft.Net.Http.Headers.MediaTypeHeaderValue.Parse(requete.ContentType).Boundary).Value;
        var partie = await new Microsoft.AspNetCore.WebUtilities.MultipartReader(limite, requete.Body).ReadNextSectionAsync();
        if (partie == null)
            return (null, null);
        using var memoire = new MemoryStream();
        await partie.Body.CopyToAsync(memoire);
        var disposition = Microsoft.Net.Http.Headers.ContentDispositionHeaderValue.Parse(partie.ContentDisposition);
        return (Microsoft.Net.Http.Headers.HeaderUtilities.RemoveQuotes(disposition.FileName).Value, memoire.ToArray());
    }

    private static ActeSeme NouvelActe(long redacteur)
    {
        lock (verrou)
        {
            var acte = new ActeSeme
            {
                Identifiant = actes.Max(a => a.Identifiant) + 1, Etat = TypeMessageActes, Numero = string.Empty, Objet = string.Empty,
                DateCreation = DateTime.Now, Redacteur = redacteur
            };
            actes.Add(acte);
            return acte;
        }
    }

    /// <summary>
    /// Nouvel acte en préparation reprenant la source ; ses pièces sont recopiées si demandé.
    /// </summary>
    private static ActeSeme Copier(ActeSeme source, bool annexes, bool principal)
    {
        ActeSeme copie = NouvelActe(source.Redacteur);
        lock (verrou)
        {
            copie.Numero = source.Numero;
            copie.NatureCode = source.NatureCode;
            copie.Matiere = source.Matiere;
            copie.Objet = source.Objet;
            copie.DateDecision = source.DateDecision;
            copie.PreviousActID = source.PreviousActID;
            copie.Etat = 15;
            foreach (PieceActe p in source.Pieces.Where(p => p.Index == 0 ? principal : annexes))
                copie.Pieces.Add(new PieceActe(++prochainePiece, p.Index, p.Nom, p.TypePJ, p.Contenu));
            copie.Evenements.Add(new EvenementActe(DateTime.Now, 15, "En préparation", $"Copie de l'acte {source.Numero}"));
        }
        return copie;
    }

    private static ActeSeme Trouver(int id)
    {
        lock (verrou)
            return actes.FirstOrDefault(a => a.Identifiant == id);
    }

    private static (ActeSeme acte, PieceActe piece) TrouverPiece(int id)
    {
        lock (verrou)
            foreach (ActeSeme acte in actes)
                if (acte.Pieces.Concat(acte.Suivi?.DocumentsReponse ?? []).FirstOrDefault(p => p.Identifiant == id) is { } piece)
                    return (acte, piece);
        return (null, null);
    }

    private static void Historiser(ActeSeme acte, int idEtat, string libelle, string commentaire = null)
    {
        lock (verrou)
            acte.Evenements.Add(new EvenementActe(DateTime.Now, idEtat, libelle, commentaire));
    }

    private static void Changer(ActeSeme acte, int etat, string libelle, string commentaire = null)
    {
        lock (verrou)
            acte.Etat = etat;
        Historiser(acte, etat, libelle, commentaire);
    }

    private static IResult RepondreSuivi(int idMsg, bool accepte)
    {
        ActeSeme acte = Trouver(idMsg);
        if (acte?.Suivi == null || acte.Suivi.DemandeAcceptee != null)
            return Results.BadRequest();
        acte.Suivi.DemandeAcceptee = accepte;
        return Results.Ok();
    }

    private static bool CertificatValide(string identifiant, string motDePasse) =>
        ((JsonArray)semis["certificats"]).Any(c => c["identifiant"]!.GetValue<string>() == identifiant
            && (c["local"]?.GetValue<bool>() == true || c["motdePasse"]?.GetValue<string>() == motDePasse));

    private static Api.Donnees.UtilisateurSeme Connecte(HttpRequest requete)
    {
        var magasin = requete.HttpContext.RequestServices.GetRequiredService<Api.Donnees.Magasin>();
        string jeton = requete.Headers.Authorization.ToString().Replace("Bearer ", string.Empty);
        return magasin.Sessions.TryGetValue(jeton, out string nom) ? magasin.Utilisateurs.FirstOrDefault(u => u.NomUtilisateur == nom) : null;
    }

    private static IResult Retour(bool succes, string message, object payload = null) =>
        Results.Ok(new { error = !succes, isSucces = succes, message, payload });

    private static IResult Vrai(bool valeur) => Results.Text(valeur ? "true" : "false");

    private static void Enregistrer(List<string> destinataires, List<ActeSeme> choisis, bool tamponnes, bool annexes = true)
    {
        var pieces = choisis.SelectMany(a => a.Pieces.Where(p => p.Index == 0 || annexes).Select(p => (tamponnes ? "Tamponné - " : "") + p.Nom)).ToList();
        lock (verrou)
            CourrielsActes.Add((destinataires, $"Actes {string.Join(", ", choisis.Select(a => a.Numero))}", pieces));
    }

    private static List<string> LignesTampon(ActeSeme acte, JsonNode donnees)
    {
        var lignes = new List<string> { $"Acte {acte.Numero}" };
        if (donnees?["Publication"] is JsonNode publication && publication.GetValueKind() == System.Text.Json.JsonValueKind.Object)
            lignes.Add($"{publication["Type"]} le {publication["Date"]}");
        if (donnees?["Signature"]?.GetValue<string>() is { Length: > 0 } signature)
            lignes.Add(signature);
        lignes.Add($"Reçu en préfecture le {acte.DateCreation.AddDays(1):dd/MM/yyyy}");
        return lignes;
    }

    /// <summary>
    /// Document tamponné : le PDF du document, le tampon posé à la position choisie, en pourcentage de la page A4 de
    /// 595 × 842 points depuis son coin haut gauche : celle enregistrée au placement (exacte, écrite dans la culture du
    /// navigateur), sinon celle de la demande (Positions, en entiers).
    /// </summary>
    private static byte[] Tamponner(ActeSeme acte, PieceActe piece, JsonNode donnees)
    {
        double Pourcent(string enregistre, string axe) => enregistre != null
            ? double.Parse(enregistre.Split('_')[0].TrimEnd('%').Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture)
            : donnees?["Positions"]?[axe]?.GetValue<double>() ?? 0;
        return Pdf([$"Acte {acte.Numero}", acte.Objet, piece.Nom],
            (595 * Pourcent(dernierTampon?.x, "X") / 100, 842 * (1 - Pourcent(dernierTampon?.y, "Y") / 100), LignesTampon(acte, donnees)));
    }

    private static byte[] Zip(List<ActeSeme> choisis, JsonNode donnees, bool annexes)
    {
        using var memoire = new MemoryStream();
        using (var archive = new ZipArchive(memoire, ZipArchiveMode.Create, true))
            foreach (ActeSeme acte in choisis)
                foreach (PieceActe piece in acte.Pieces.Where(p => p.Index == 0 || annexes))
                {
                    using var flux = archive.CreateEntry($"{acte.Numero}/{Path.ChangeExtension(piece.Nom, ".pdf")}").Open();
                    flux.Write(Tamponner(acte, piece, donnees));
                }
        return memoire.ToArray();
    }

    private static byte[] TarGz(PieceActe piece)
    {
        using var memoire = new MemoryStream();
        using (var gzip = new GZipStream(memoire, CompressionLevel.Optimal, true))
        using (var tar = new System.Formats.Tar.TarWriter(gzip))
        {
            var entree = new System.Formats.Tar.PaxTarEntry(System.Formats.Tar.TarEntryType.RegularFile, piece.Nom) { DataStream = new MemoryStream(piece.Contenu) };
            entree.ModificationTime = DateTimeOffset.UnixEpoch;
            tar.WriteEntry(entree);
        }
        return memoire.ToArray();
    }

    /// <summary>
    /// Image PNG du tampon : un cadre dont la hauteur suit le nombre de lignes du tampon.
    /// </summary>
    private static byte[] ImageTampon(List<string> lignes)
    {
        int largeur = 240, hauteur = 24 + 18 * lignes.Count;
        var brut = new MemoryStream();
        for (int y = 0; y < hauteur; y++)
        {
            brut.WriteByte(0);
            for (int x = 0; x < largeur; x++)
            {
                bool bord = x < 3 || y < 3 || x >= largeur - 3 || y >= hauteur - 3;
                bool texte = y >= 12 && (y - 12) % 18 < 8 && x > 12 && x < 12 + Math.Min(216, 6 * lignes[Math.Min((y - 12) / 18, lignes.Count - 1)].Length);
                brut.Write(bord || texte ? [30, 60, 150, 255] : [255, 255, 255, 0]);
            }
        }
        var png = new MemoryStream();
        png.Write([0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10]);
        void Bloc(string type, byte[] donnees)
        {
            byte[] longueur = BitConverter.GetBytes(donnees.Length);
            Array.Reverse(longueur);
            png.Write(longueur);
            byte[] typeEtDonnees = [.. Encoding.ASCII.GetBytes(type), .. donnees];
            png.Write(typeEtDonnees);
            byte[] crc = BitConverter.GetBytes(Crc32(typeEtDonnees));
            Array.Reverse(crc);
            png.Write(crc);
        }
        byte[] entete = new byte[13];
        entete[0] = (byte)(largeur >> 24); entete[1] = (byte)(largeur >> 16); entete[2] = (byte)(largeur >> 8); entete[3] = (byte)largeur;
        entete[4] = (byte)(hauteur >> 24); entete[5] = (byte)(hauteur >> 16); entete[6] = (byte)(hauteur >> 8); entete[7] = (byte)hauteur;
        entete[8] = 8; entete[9] = 6;
        Bloc("IHDR", entete);
        var compresse = new MemoryStream();
        using (var zlib = new ZLibStream(compresse, CompressionLevel.Optimal, true))
            zlib.Write(brut.ToArray());
        Bloc("IDAT", compresse.ToArray());
        Bloc("IEND", []);
        return png.ToArray();
    }

    private static uint Crc32(byte[] donnees)
    {
        uint crc = 0xFFFFFFFF;
        foreach (byte b in donnees)
        {
            crc ^= b;
            for (int i = 0; i < 8; i++)
                crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
        }
        return ~crc;
    }

    /// <summary>
    /// Agent local de signature (remplaçant simple) : révocation du certificat, signature technique PAdES.
    /// </summary>
    public static void MapAgentActes(this IEndpointRouteBuilder app)
    {
        // Answers true whenever the identifier appears in the seeded certificate list; it consults
        // no revocation list or OCSP responder, as an X.509 revocation check does, so a listed
        // certificate is never reported as revoked.
        app.Map("agent/Certificats/VerifierRevocationCertificat", async (HttpContext contexte) =>
        {
            if (!contexte.WebSockets.IsWebSocketRequest)
                return Results.BadRequest();
            using var socket = await contexte.WebSockets.AcceptWebSocketAsync();
            var demande = JsonNode.Parse(Encoding.UTF8.GetString(await Recevoir(socket)));
            string identifiant = demande?["identifiantCertificat"]?.GetValue<string>();
            bool connu = ((JsonArray)semis["certificats"]).Any(c => c["identifiant"]!.GetValue<string>() == identifiant);
            await Envoyer(socket, Encoding.UTF8.GetBytes(connu ? "true" : "false"));
            await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
            return Results.Empty;
        });

        // Sends back a small XML element holding only the certificate identifier and the SHA-256
        // hex digest of the received bytes. A PAdES signature instead embeds a CMS signature
        // inside the PDF; here no key or password is used and nothing is signed.
        // AjouterSignatureWs then accepts any text that contains the digest of the main piece's
        // tar.gz.
        app.Map("agent/Pades/ApposerSignatureTechnique", async (HttpContext contexte) =>
        {
            if (!contexte.WebSockets.IsWebSocketRequest)
                return Results.BadRequest();
            using var socket = await contexte.WebSockets.AcceptWebSocketAsync();
            byte[] document = await Recevoir(socket);
            await Envoyer(socket, Encoding.UTF8.GetBytes(document.Length > 0 ? "true" : "false"));
            var demande = JsonNode.Parse(Encoding.UTF8.GetString(await Recevoir(socket)));
            string empreinte = Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(document)).ToLowerInvariant();
            await Envoyer(socket, Encoding.UTF8.GetBytes($"<SignaturePades certificat=\"{demande?["identifiantCertificat"]}\"><Empreinte>{empreinte}</Empreinte></SignaturePades>"));
            await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
            return Results.Empty;
        });
    }

    private static async Task<byte[]> Recevoir(WebSocket socket)
    {
        using var memoire = new MemoryStream();
        var tampon = new byte[65536];
        WebSocketReceiveResult recu;
        do
        {
            recu = await socket.ReceiveAsync(tampon, CancellationToken.None);
            memoire.Write(tampon, 0, recu.Count);
        } while (!recu.EndOfMessage);
        return memoire.ToArray();
    }

    private static Task Envoyer(WebSocket socket, byte[] contenu) =>
        socket.SendAsync(contenu, WebSocketMessageType.Text, true, CancellationToken.None);
}
