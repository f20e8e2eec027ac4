using System.Text.Json;
using System.Text.Json.Nodes;

namespace Api.Points;

/// <summary>
/// iXActes (module 1) : actes transmis au contrôle de légalité, semés depuis Donnees/actes.json ; statistiques du
/// tableau de bord, classification, recherche par page, visualisation (dossier, historique, résumé PDF) ;
/// les actions (préparer, transmettre, signer, viser, tamponner, annuler, suivi...) sont dans ActesActions.cs.
/// </summary>
public static partial class Actes
{
    private static readonly JsonSerializerOptions optionsJson = new(JsonSerializerDefaults.Web);
    private static readonly object verrou = new();
    private static JsonObject semis;
    private static List<ActeSeme> actes;

    /// <summary>
    /// Etats de la page « éléments envoyés » (historique) : tout ce qui est parti en préfecture.
    /// </summary>
    private static readonly int[] etatsTransmis = [1, 3, 4, 5, 6, 7, 8, 9, 14];

    public static void MapActes(this WebApplication app)
    {
        Semer(app.Environment);

        app.MapGet("ControleLegaliteStatistiques/ObtenirStatistiques", (DateTime dateDebut, DateTime dateFin) =>
        {
            var periode = Actes_().Where(a => a.DateCreation.Date >= dateDebut.Date && a.DateCreation.Date <= dateFin.Date).ToList();
            object Ligne(int index, string libelle, int valeur) => new { index, libelle, valeur };
            int Nombre(params int[] etats) => periode.Count(a => etats.Contains(a.Etat));
            return Results.Ok(new object[]
            {
                new { libelle = "Actions", etats = new[] { Ligne(15, "A préparer", Nombre(15)), Ligne(12, "A signer", Nombre(12)), Ligne(13, "A viser", Nombre(13)) } },
                new { libelle = "Traitement", etats = new[] { Ligne(3, "Transmis", Nombre(3)), Ligne(4, "Accusé de réception reçu", Nombre(4)),
                    Ligne(5, "Anomalie reçue", Nombre(5)), Ligne(8, "Annulé", Nombre(8)), Ligne(14, "Refusé", Nombre(14)) } },
                new { libelle = "Suivi", etats = new[] { Ligne(200, "Courriers simples", NombreSuivi(periode, "Envoi de courrier simple")),
                    Ligne(201, "Demandes de pièces complémentaires", NombreSuivi(periode, "Demande de pièces complémentaires")),
                    Ligne(202, "Lettres d'observations", NombreSuivi(periode, "Lettre d'observations")),
                    Ligne(203, "Déférés au tribunal administratif", NombreSuivi(periode, "Déféré tribunal administratif")) } }
            });
        });

        app.MapGet("ControleLegalite/ChargerMatieres", (bool? creer) => Results.Ok(Classifications()));

        app.MapGet("ActesProfil/GestionProfilsPredefinis", (int etat, Api.Donnees.Magasin magasin) =>
        {
            magasin.AssurerProfilsPredefinis(1, etat, "dateCreation");
            return Results.Ok();
        });

        app.MapGet("ActesRecherche/ObtenirListeServicesOrganisation", (long idOrganisation) => Results.Ok(semis["services"]));

        app.MapPost("ControleLegaliteUtilisateur/ObtenirRedacteurs", (JsonObject corps, Api.Donnees.Magasin magasin) =>
        {
            var ids = Actes_().Select(a => a.Redacteur).Distinct().ToHashSet();
            var redacteurs = magasin.Utilisateurs.Where(u => ids.Contains(u.Identifiant))
                .Select(u => new { identifiant = u.Identifiant, nom = u.Nom, prenom = u.Prenom, nomUtilisateur = u.NomUtilisateur, email = u.Email });
            return Results.Ok(new { error = false, isSucces = true, payload = redacteurs });
        });

        app.MapPost("ControleLegalite/Rechercher", (JsonObject corps, Api.Donnees.Magasin magasin, HttpRequest requete) =>
        {
            int etatPage = corps["etatDossier"]?.GetValue<int>() ?? 0;
            JsonNode recherche = corps["recherche"];
            // « Mes actes » : ceux dont l'utilisateur de la session (jeton Bearer) est le rédacteur.
            string jeton = requete.Headers.Authorization.ToString().Replace("Bearer ", string.Empty);
            var connecte = magasin.Sessions.TryGetValue(jeton, out string nom) ? magasin.Utilisateurs.FirstOrDefault(u => u.NomUtilisateur == nom) : null;
            var resultat = Actes_().Where(a => EstDeLaPage(a, etatPage)).Where(a => Correspond(a, recherche))
                .Where(a => recherche?["AfficherUniquementMesActes"]?.GetValue<bool>() != true || a.Redacteur == connecte?.Identifiant)
                .Where(a => recherche?["Services"] is not JsonArray services || services.Count == 0
                    || services.Select(s => s.GetValue<long>()).Contains(magasin.Utilisateurs.FirstOrDefault(u => u.Identifiant == a.Redacteur)?.Service?.Identifiant ?? 0))
                .Select(a => Dossier(a, magasin, etatPage)).ToList();
            return Results.Ok(new { error = false, isSucces = true, payload = resultat });
        });

        app.MapGet("Actes/Charger", (int idMsg, Api.Donnees.Magasin magasin) =>
        {
            ActeSeme acte = Actes_().FirstOrDefault(a => a.Identifiant == idMsg);
            return acte == null
                ? Results.Ok(new { error = true, message = "Acte introuvable", isSucces = false })
                : Results.Ok(new { error = false, isSucces = true, payload = Document(acte, magasin) });
        });

        app.MapGet("ControleLegalite/ChargerHistorique", (int idMsg, Api.Donnees.Magasin magasin) =>
        {
            ActeSeme acte = Actes_().FirstOrDefault(a => a.Identifiant == idMsg);
            return acte == null ? Results.Ok(Array.Empty<object>()) : Results.Ok(Historique(acte, magasin).Select(h => h.json));
        });

        app.MapGet("ControleLegalite/GenererResumePDF", (int idMsg, Api.Donnees.Magasin magasin) =>
        {
            ActeSeme acte = Actes_().FirstOrDefault(a => a.Identifiant == idMsg);
            if (acte == null)
                return Results.NotFound();
            var lignes = new List<string> { $"Résumé de l'acte {acte.Numero}", $"Objet : {acte.Objet}", $"Nature : {Nature(acte)}",
                $"Matière : {acte.Matiere}", $"Date de décision : {acte.DateDecision:dd/MM/yyyy}", $"Etat : {acte.Etat}" };
            lignes.AddRange(Historique(acte, magasin).Select(h => $"{h.date:dd/MM/yyyy HH:mm} - {h.etat}"));
            return Results.File(Pdf(lignes), "application/pdf", $"Résumé de l'acte - {acte.Numero}.pdf");
        });

        // Documents de l'acte (principal, annexes) et accusé de réception, aux liens que donne Actes/Charger.
        app.MapGet("api/actes/{idMsg:int}/document/{index:int}", (int idMsg, int index) =>
        {
            PieceActe piece = Actes_().FirstOrDefault(a => a.Identifiant == idMsg)?.Pieces.FirstOrDefault(p => p.Index == index);
            return piece == null ? Results.NotFound() : Results.File(piece.Contenu, piece.TypeMime);
        });

        // Aperçu HTML d'une annexe XML (identifiant = acte × 10 + rang de l'annexe) ou d'un fichier XML d'iXParapheur.
        app.MapGet("ParapheurDossiers/ObtenirAnnexeXml", (int idAnnexe, Api.Donnees.MagasinParapheur parapheur) =>
        {
            PieceActe piece = TrouverPiece(idAnnexe).piece ?? (parapheur.TrouverFichier(idAnnexe) is { } f ? new(f.Identifiant, 0, f.Libelle, null, f.Contenu) : null);
            return piece == null || !piece.Nom.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) ? Results.NotFound()
                : Results.Content($"<pre class=\"apercu-xml\" style=\"white-space: pre-wrap; overflow-wrap: anywhere\">{System.Net.WebUtility.HtmlEncode(System.Text.Encoding.UTF8.GetString(piece.Contenu))}</pre>", "text/html");
        });

        app.MapGet("api/actes/{idMsg:int}/accuseReception", (int idMsg) =>
        {
            ActeSeme acte = Actes_().FirstOrDefault(a => a.Identifiant == idMsg);
            return acte == null ? Results.NotFound()
                : Results.File(System.Text.Encoding.UTF8.GetBytes(AccuseReception(acte)), "application/xml");
        });

        // Document retour du suivi : le courrier de la préfecture sur l'acte.
        app.MapGet("ControleLegalite/TelechargerDocumentRetour", (int idMsg) =>
        {
            ActeSeme acte = Actes_().FirstOrDefault(a => a.Identifiant == idMsg);
            return acte?.Suivi == null ? Results.NotFound()
                : Results.File(Pdf([acte.Suivi.Nature, acte.Suivi.LibelleActeReponse, $"Acte {acte.Numero}", acte.Suivi.Motif]), "application/pdf");
        });

        app.MapPost("ControleLegalite/ObtenirApercu", (JsonObject corps) =>
        {
            int id = corps["idMsgParent"]?.GetValue<int>() ?? 0;
            ActeSeme acte = Actes_().FirstOrDefault(a => a.Identifiant == id);
            return acte == null ? Results.NoContent() : Results.File(Pdf([$"Acte {acte.Numero}", acte.Objet]), "application/pdf");
        });

        MapActesActions(app);
    }

    private const string NatureBudgetaire = "5";

    private static string AnnexeXml(ActeSeme acte) =>
        $"<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<DocumentBudgetaire numero=\"{acte.Numero}\">\n  <Objet>{System.Security.SecurityElement.Escape(acte.Objet)}</Objet>\n  <DateDecision>{acte.DateDecision:yyyy-MM-dd}</DateDecision>\n</DocumentBudgetaire>";

    private static List<ActeSeme> Actes_()
    {
        lock (verrou)
            return actes.ToList();
    }

    private static string dossierDonnees;

    private static void Semer(IWebHostEnvironment environnement)
    {
        lock (verrou)
        {
            if (actes != null)
                return;
            dossierDonnees = Path.Combine(environnement.ContentRootPath, "Donnees");
            Reinitialiser();
        }
    }

    /// <summary>
    /// Remet les actes dans l'état semé (les tests d'iXActes partent chacun de ce même état).
    /// </summary>
    public static void Reinitialiser()
    {
        lock (verrou)
        {
            CourrielsActes.Clear();
            dernierTampon = null;
            string texte = File.ReadAllText(Path.Combine(dossierDonnees, "actes.json"));
            semis = JsonNode.Parse(texte).AsObject();
            actes = semis["actes"].Deserialize<List<ActeSeme>>(optionsJson);
            foreach (ActeSeme acte in actes)
            {
                acte.DateCreation = DateTime.Today.AddDays(-acte.JoursCreation).AddHours(9);
                acte.Pieces.Add(new PieceActe(acte.Identifiant * 10, 0, $"{acte.Numero}.pdf", "99_AU", Pdf([$"Acte {acte.Numero}", acte.Objet, "Document principal"])));
                acte.Pieces.Add(acte.NatureCode == NatureBudgetaire
                    ? new PieceActe(acte.Identifiant * 10 + 1, 1, $"{acte.Numero}_annexe.xml", "99_AU", System.Text.Encoding.UTF8.GetBytes(AnnexeXml(acte)))
                    : new PieceActe(acte.Identifiant * 10 + 1, 1, $"{acte.Numero}_annexe.pdf", "99_AU", Pdf([$"Acte {acte.Numero}", acte.Objet, "Annexe 1"])));
                acte.Evenements.AddRange(Etapes(acte).Select(e => new EvenementActe(e.date, e.idEtat, e.etat)));
            }
        }
    }

    private static JsonArray Classifications()
    {
        var liste = new JsonArray { new JsonObject { ["code"] = "date", ["libelle"] = semis["classificationDate"]!.GetValue<string>(), ["nature"] = "date" } };
        // Les types de pièces (code « <matières>_<type> ») sont les enfants de chaque nature.
        foreach (JsonNode nature in semis["natures"]!.AsArray())
        {
            JsonObject copie = nature.DeepClone().AsObject();
            copie["enfants"] = semis["typesPieces"]!.DeepClone();
            liste.Add(copie);
        }
        foreach (JsonNode matiere in semis["matieres"]!.AsArray())
        {
            JsonObject copie = matiere.DeepClone().AsObject();
            copie["nature"] = "matiere";
            liste.Add(copie);
        }
        return liste;
    }

    private static string AccuseReception(ActeSeme acte) => $"<ARActe><Numero>{acte.Numero}</Numero><Etat>{acte.Etat}</Etat></ARActe>";

    private static string Nature(ActeSeme acte) =>
        semis["natures"]!.AsArray().FirstOrDefault(n => n["code"]!.GetValue<string>() == acte.NatureCode)?["libelle"]?.GetValue<string>();

    private static string NatureCourte(ActeSeme acte) =>
        semis["natures"]!.AsArray().FirstOrDefault(n => n["code"]!.GetValue<string>() == acte.NatureCode)?["libelle"]?.GetValue<string>() switch
        {
            "Délibérations" => "DE", "Arrêtés réglementaires" => "AR", "Arrêtés individuels" => "AI",
            "Contrats et conventions" => "CC", "Documents budgetaires et financiers" => "BF", _ => "AU"
        };

    private static int NombreSuivi(List<ActeSeme> actes, string nature) => actes.Count(a => a.Suivi?.Nature == nature);

    private static bool EstDeLaPage(ActeSeme acte, int etatPage) => etatPage switch
    {
        2 => etatsTransmis.Contains(acte.Etat),
        21 => acte.Suivi != null,
        _ => acte.Etat == etatPage
    };

    /// <summary>
    /// Critères de la recherche avancée : date de création, numéro, date de décision, états, natures, matières,
    /// rédacteurs, objet.
    /// </summary>
    private static bool Correspond(ActeSeme acte, JsonNode recherche)
    {
        if (recherche == null)
            return true;
        // Période prédéfinie (code) ou bornes choisies
        (DateTime debut, DateTime fin) = (recherche["DateCreation"]?.Deserialize<Partage.Composants.Modeles.RechercheConfigurationDate>() ?? new()).ObtenirDates();
        if (acte.DateCreation < debut || acte.DateCreation > fin)
            return false;
        string numero = recherche["Numero"]?.GetValue<string>();
        if (!string.IsNullOrWhiteSpace(numero) && !acte.Numero.Contains(numero, StringComparison.OrdinalIgnoreCase))
            return false;
        string objet = recherche["Objet"]?.GetValue<string>();
        if (!string.IsNullOrWhiteSpace(objet) && !acte.Objet.Contains(objet, StringComparison.OrdinalIgnoreCase))
            return false;
        if (recherche["DateDecision"] is JsonNode decision && decision.GetValueKind() == JsonValueKind.String && acte.DateDecision.Date != decision.GetValue<DateTime>().Date)
            return false;
        var etats = recherche["Etats"]?.AsArray().Select(e => e.GetValue<int>()).ToList();
        if (etats?.Count > 0 && !etats.Contains(acte.Etat))
            return false;
        var natures = recherche["Natures"]?.AsArray().Select(n => n["Code"]?.GetValue<string>()).ToList();
        if (natures?.Count > 0 && !natures.Contains(acte.NatureCode))
            return false;
        var matieres = recherche["Matieres"]?.AsArray().Select(n => n["Code"]?.GetValue<string>()).ToList();
        if (matieres?.Count > 0 && !matieres.Contains(acte.Matiere))
            return false;
        var redacteurs = recherche["Redacteurs"]?.AsArray().Select(r => r.GetValue<long>()).ToList();
        if (redacteurs?.Count > 0 && !redacteurs.Contains(acte.Redacteur))
            return false;
        return true;
    }

    // Dans les éléments reçus (21), la nature d'une ligne est celle du courrier de la préfecture.
    private static object Dossier(ActeSeme acte, Api.Donnees.Magasin magasin, int etatPage)
    {
        var redacteur = magasin.Utilisateurs.FirstOrDefault(u => u.Identifiant == acte.Redacteur);
        bool recu = etatPage == 21 && acte.Suivi != null;
        return new
        {
            // un élément reçu est le courrier de la préfecture (son propre message), rattaché à l'acte d'origine
            identifiant = recu ? acte.Identifiant + 10000 : acte.Identifiant,
            identifiantParent = recu ? acte.Identifiant : 0,
            libelle = acte.Numero,
            etatMessage = acte.Etat,
            nature = recu ? acte.Suivi.Nature : Nature(acte),
            objet = acte.Objet,
            libelleMatiere = acte.Matiere,
            dateReception = acte.DateCreation,
            dateDecision = acte.DateDecision,
            expediteur = $"{redacteur?.Prenom} {redacteur?.Nom}",
            codeUtilisateurExpediteur = acte.Redacteur,
            identifiantExpediteur = acte.Redacteur,
            nombreAnnexes = acte.Pieces.Count(p => p.Index > 0),
            possedeSuivi = acte.Suivi != null,
            demandeAcceptee = acte.Suivi?.DemandeAcceptee,
            actes = Document(acte, magasin)
        };
    }

    private static object Document(ActeSeme acte, Api.Donnees.Magasin magasin)
    {
        var redacteur = magasin.Utilisateurs.FirstOrDefault(u => u.Identifiant == acte.Redacteur);
        object Fichier(PieceActe p) => new { identifiant = p.Identifiant, index = p.Index, nom = p.Nom, typePJ = p.TypePJ, lien = $"api/actes/{acte.Identifiant}/document/{p.Index}", taille = p.Contenu.Length };
        bool transmis = etatsTransmis.Contains(acte.Etat);
        return new
        {
            identifiant = acte.Identifiant,
            nom = $"{acte.Numero}-{NatureCourte(acte)}", // le nom d'un acte finit par le code court de sa nature
            redacteur = $"{redacteur?.Prenom} {redacteur?.Nom}".ToUpperInvariant(),
            natureActeCourt = NatureCourte(acte),
            document = acte.Pieces.Where(p => p.Index == 0).Select(Fichier).FirstOrDefault(),
            annexes = acte.Pieces.Where(p => p.Index > 0).OrderBy(p => p.Index).Select(Fichier).ToArray(),
            commentaire = acte.Motif,
            transaction = new { actDate = acte.DateDecision, actID = acte.Numero, actNature = acte.NatureCode, content = acte.Matiere, subject = acte.Objet,
                previousActID = acte.PreviousActID, documentPapier = acte.DocumentPapier,
                classificationVersionDate = semis["classificationDate"]!.GetValue<string>() },
            transmission = transmis ? new { accepte = acte.Etat == 4 || acte.Etat == 6, date = acte.DateCreation.AddDays(1).ToString("dd/MM/yyyy"),
                numeroInterne = $"{acte.Identifiant}-AR", fichier = new { identifiant = acte.Identifiant * 10 + 9, nom = $"AR_{acte.Numero}.xml", contenu = AccuseReception(acte),
                    lien = $"api/actes/{acte.Identifiant}/accuseReception" } } : null,
            suivi = acte.Suivi == null ? null : new { nature = acte.Suivi.Nature, libelleActeReponse = acte.Suivi.LibelleActeReponse, motif = acte.Suivi.Motif,
                demandeAcceptee = acte.Suivi.DemandeAcceptee,
                documentsReponse = acte.Suivi.DocumentsReponse.Select(p => new { identifiant = p.Identifiant, index = p.Index, nom = p.Nom, typePJ = p.TypePJ, taille = p.Contenu.Length }),
                estCS = acte.Suivi.Nature == "Envoi de courrier simple", estDPC = acte.Suivi.Nature == "Demande de pièces complémentaires",
                estLO = acte.Suivi.Nature == "Lettre d'observations", estDTA = acte.Suivi.Nature == "Déféré tribunal administratif",
                documentRetour = new { identifiant = acte.Identifiant * 10 + 8, nom = $"{acte.Suivi.LibelleActeReponse}.pdf",
                    lien = $"ControleLegalite/TelechargerDocumentRetour?idMsg={acte.Identifiant}" } }
        };
    }

    private static List<(DateTime date, int idEtat, string etat)> Etapes(ActeSeme acte)
    {
        var etapes = new List<(DateTime, int, string)> { (acte.DateCreation, 15, "En préparation") };
        if (acte.Etat is 12 or 13 || etatsTransmis.Contains(acte.Etat))
            etapes.Add((acte.DateCreation.AddHours(2), 12, "En attente de signature"));
        if (etatsTransmis.Contains(acte.Etat))
        {
            etapes.Add((acte.DateCreation.AddHours(3), 112, "Signé"));
            etapes.Add((acte.DateCreation.AddHours(4), 3, "Envoyé"));
            if (acte.Etat != 3)
                etapes.Add((acte.DateCreation.AddDays(1), acte.Etat, acte.Etat switch { 4 => "Accusé de réception reçu", 5 => "Anomalie reçue", 8 => "Annulé", 14 => "Refusé", _ => "Traité" }));
        }
        else if (acte.Etat == 13)
            etapes.Add((acte.DateCreation.AddHours(3), 13, "En attente de visa"));
        return etapes;
    }

    private static List<(DateTime date, int idEtat, string etat, string utilisateur, string commentaire)> HistoriqueBrut(ActeSeme acte, Api.Donnees.Magasin magasin)
    {
        var redacteur = magasin.Utilisateurs.FirstOrDefault(u => u.Identifiant == acte.Redacteur);
        lock (verrou)
            return acte.Evenements.Select(e => (e.Date, e.IdEtat, e.Etat, e.Utilisateur ?? $"{redacteur?.Prenom} {redacteur?.Nom}", e.Commentaire ?? "")).ToList();
    }

    private static List<(DateTime date, string etat, object json)> Historique(ActeSeme acte, Api.Donnees.Magasin magasin) =>
        HistoriqueBrut(acte, magasin).Select(h => (h.date, h.etat, (object)new { date = h.date, idEtat = h.idEtat, etat = h.etat, utilisateur = h.utilisateur, commentaire = h.commentaire })).ToList();

    /// <summary>
    /// PDF d'une page dont chaque ligne est un texte (Helvetica) ; le tampon éventuel, un cadre de ses lignes, a son coin
    /// haut gauche en (x, haut), en points, et la taille de l'image du tampon (240 px de large) affichée à 100 %.
    /// </summary>
    internal static byte[] Pdf(IEnumerable<string> lignes, (double x, double haut, List<string> lignes)? tampon = null)
    {
        string Echapper(string t) => (t ?? string.Empty).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
        var contenu = new System.Text.StringBuilder("BT /F1 12 Tf 50 800 Td 16 TL\n");
        foreach (string ligne in lignes)
            contenu.Append('(').Append(Echapper(ligne)).Append(") Tj T*\n");
        contenu.Append("ET");
        if (tampon is (var x, var haut, var lignesTampon))
        {
            double hauteur = 18 + 13.5 * lignesTampon.Count;
            contenu.Append(FormattableString.Invariant($"\n0.12 0.24 0.59 RG 0.12 0.24 0.59 rg 2.25 w {x + 1.125} {haut - hauteur + 1.125} 177.75 {hauteur - 2.25} re S\nBT /F1 8 Tf {x + 9} {haut - 15} Td 13.5 TL\n"));
            foreach (string ligne in lignesTampon)
                contenu.Append('(').Append(Echapper(ligne)).Append(") Tj T*\n");
            contenu.Append("ET");
        }
        var latin = System.Text.Encoding.Latin1;
        string flux = contenu.ToString();
        var objets = new[]
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
            $"<< /Length {latin.GetByteCount(flux)} >>\nstream\n{flux}\nendstream",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
        };
        var pdf = new System.Text.StringBuilder("%PDF-1.4\n");
        var positions = new List<int>();
        for (int i = 0; i < objets.Length; i++)
        {
            positions.Add(latin.GetByteCount(pdf.ToString()));
            pdf.Append($"{i + 1} 0 obj\n{objets[i]}\nendobj\n");
        }
        int xref = latin.GetByteCount(pdf.ToString());
        pdf.Append($"xref\n0 {objets.Length + 1}\n0000000000 65535 f \n");
        foreach (int position in positions)
            pdf.Append($"{position:D10} 00000 n \n");
        pdf.Append($"trailer\n<< /Size {objets.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF");
        return latin.GetBytes(pdf.ToString());
    }

    private class ActeSeme
    {
        public int Identifiant { get; set; }
        public string Numero { get; set; }
        public int Etat { get; set; }
        public string NatureCode { get; set; }
        public string Matiere { get; set; }
        public string Objet { get; set; }
        public DateTime DateDecision { get; set; }
        public int JoursCreation { get; set; }
        public DateTime DateCreation { get; set; }
        public long Redacteur { get; set; }
        public SuiviSeme Suivi { get; set; }
        public string PreviousActID { get; set; }
        public string DocumentPapier { get; set; } = "N";
        /// <summary>Motif du dernier refus ou de l'annulation.</summary>
        public string Motif { get; set; }
        /// <summary>Numéros de série des certificats exigés pour transmettre ou viser l'acte.</summary>
        public List<string> CertificatsRequis { get; set; } = [];
        public List<PieceActe> Pieces { get; set; } = [];
        public List<EvenementActe> Evenements { get; set; } = [];
    }

    /// <summary>
    /// Document d'un acte : principal (rang 0) ou annexe (rang 1..n), ou document réponse du suivi.
    /// </summary>
    private class PieceActe(int identifiant, int index, string nom, string typePJ, byte[] contenu)
    {
        public int Identifiant { get; set; } = identifiant;
        public int Index { get; set; } = index;
        public string Nom { get; set; } = nom;
        public string TypePJ { get; set; } = typePJ;
        public byte[] Contenu { get; set; } = contenu;
        public string Hash => Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(Contenu)).ToLowerInvariant();
        public string TypeMime => Path.GetExtension(Nom).ToLowerInvariant() switch
        {
            ".pdf" => "application/pdf", ".xml" => "application/xml", ".png" => "image/png", ".jpg" or ".jpeg" => "image/jpeg",
            ".txt" => "text/plain", _ => "application/octet-stream"
        };
    }

    private record EvenementActe(DateTime Date, int IdEtat, string Etat, string Commentaire = null, string Utilisateur = null);

    private class SuiviSeme
    {
        public string Nature { get; set; }
        public string LibelleActeReponse { get; set; }
        public string Motif { get; set; }
        public bool? DemandeAcceptee { get; set; }
        public List<PieceActe> DocumentsReponse { get; set; } = [];
    }
}
