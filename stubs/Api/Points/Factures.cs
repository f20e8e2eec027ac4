using System.Globalization;
using System.IO.Compression;
using System.Reflection;
using Api.Donnees;
using Module.Facture.Modeles;
using Module.Facture.TableauDeBord.Modeles;
using Newtonsoft.Json;

namespace Api.Points;

/// <summary>
/// Module iXFacture (identifiant 125), avec la plateforme d'échange de factures qui est derrière : recherche par page
/// (préparées, envoyées, reçues, historique), visualisation et pièces, import, transmission, suppression, clôture,
/// changements d'état d'une facture reçue (avec motif pour un rejet, une suspension ou un recyclage),
/// téléchargement en zip, tableau de bord et export d'une facture reçue vers iXParapheur.
/// </summary>
public static class Factures
{
    private const int IdModule = 125;
    private static readonly int[] etatsRetournes = [7, 9, 10, 113, 115, 117];
    private static readonly int[] etatsAcceptes = [6, 8, 11, 12, 119, 121, 123, 125, 127];
    private static readonly int[] etatsAvecMotif = [113, 115, 117];

    public static void MapFacture(this WebApplication app)
    {
        var magasin = new MagasinFacture(Path.Combine(app.Environment.ContentRootPath, "Donnees"));

        app.MapGet("ChorusRecherche/ChargerRecherche", (int etat) => Results.Ok(magasin.Criteres.Select(c => new Recherche
        {
            Libelle = c.Libelle,
            Nom = c.Nom,
            Type = c.Type,
            Operateur = c.Operateur,
            Valeur = string.Empty,
            Valeurs = c.Type == 4 ? EtatsDeLaPage(etat).Select(Module.Facture.Helpers.Etat.ObtenirLibelle).Distinct().ToList() : new(),
        })));

        app.MapPost("api/chorus/v1/recherche", async (int etat, HttpRequest requete) =>
        {
            var recherches = JsonConvert.DeserializeObject<List<Recherche>>(await new StreamReader(requete.Body).ReadToEndAsync()) ?? new();
            var dossiers = magasin.Factures.ToList().Where(f => DansLaPage(f, etat) && recherches.All(r => Repond(f, r)))
                .OrderByDescending(DateDeReference).Select(f => f.Dossier).ToList();
            return Results.Ok(new { error = false, message = "", payload = dossiers });
        });

        app.MapGet("ChorusProfil/GestionProfilsPredefinis", (int etat, Magasin profils) =>
        {
            profils.AssurerProfilsPredefinis(IdModule, etat, "DateDebut");
            return Results.Ok();
        });

        app.MapGet("Chorus/ChargerVisualisation", (int idMsg) => magasin.Trouver(idMsg) is { } f
            ? Results.Ok(new Visualisation
            {
                Apercu = f.Principale.VersDocument(),
                DocumentPrincipal = f.Principale.VersDocument(),
                Annexes = f.Annexes.Select(a => a.VersDocument()).ToList(),
                Historiques = f.Historiques.OrderByDescending(h => h.Date).ToList(),
            })
            : Results.NotFound());

        app.MapGet("Chorus/TelechargerAnnexe", (int idAnx) => magasin.TrouverPiece(idAnx) is { } p
            ? Results.File(p.Contenu, "application/octet-stream", p.Libelle) : Results.NotFound());

        // Adresse des pièces donnée par Partage.Helpers.Annexes : le hachage doit correspondre à la pièce.
        app.MapGet("api/annexe/{id:int}/contenu", (int id, string hash) => magasin.TrouverPiece(id) is { } p && p.Hash == hash
            ? Results.File(p.Contenu, p.Libelle.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase) ? "application/pdf" : "application/octet-stream")
            : Results.NotFound());

        app.MapGet("api/chorus/v1/obtenirfichiers", (int etat, string idListString) =>
        {
            var factures = (idListString ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(id => int.TryParse(id, out int i) ? magasin.Trouver(i) : null).Where(f => f != null && DansLaPage(f, etat)).ToList();
            if (factures.Count == 0)
                return Results.NotFound();
            using var flux = new MemoryStream();
            using (var zip = new ZipArchive(flux, ZipArchiveMode.Create, true))
                foreach (var facture in factures)
                    foreach (var piece in facture.Pieces())
                    {
                        using var entree = zip.CreateEntry($"{facture.Dossier.Reference}/{piece.Libelle}").Open();
                        entree.Write(piece.Contenu);
                    }
            return Results.File(flux.ToArray(), "application/zip", "Dossiers.zip");
        });

        app.MapPost("Facture/Importer", async (HttpRequest requete) =>
        {
            var formulaire = await requete.ReadFormAsync();
            var fichier = formulaire.Files["fichier"];
            if (fichier == null || fichier.Length == 0)
                return Results.BadRequest("Aucun fichier reçu.");
            using var contenu = new MemoryStream();
            await fichier.CopyToAsync(contenu);
            var modele = magasin.Factures.Where(f => f.Emise).OrderByDescending(f => f.Dossier.DateDepot).FirstOrDefault()?.Dossier;
            var reference = Path.GetFileNameWithoutExtension(fichier.FileName);
            var facture = magasin.Ajouter(new Dossier
            {
                Reference = reference,
                Nom = $"Facture {reference}",
                Libelle = fichier.FileName,
                Etat = 1,
                Fournisseur = modele?.Fournisseur,
                FournisseurLibelle = modele?.FournisseurLibelle,
                TypeDemandePaiement = "Facture",
                DateEmissionFacture = DateTime.Now,
                DateDepot = DateTime.Now,
                DateReception = DateTime.Now,
                DateReceptionMessage = DateTime.Now,
            }, true, contenu.ToArray());
            return Results.Ok(facture.Dossier.Identifiant);
        });

        app.MapPost("Facture/Envoyer", async (HttpRequest requete) =>
        {
            var corps = JsonConvert.DeserializeAnonymousType(await new StreamReader(requete.Body).ReadToEndAsync(), new { idMessages = new List<int>() });
            var factures = (corps?.idMessages ?? new()).Select(magasin.Trouver).ToList();
            if (factures.Count == 0 || factures.Any(f => f == null || !EstPreparee(f)))
                return Results.BadRequest("Seules les factures préparées peuvent être transmises.");
            foreach (var facture in factures)
            {
                facture.Historiser(2, null);
                facture.Dossier.Etat = 3;
                facture.Dossier.DateDepot = DateTime.Now;
                facture.Historiser(3, "Déposée sur la plateforme d'échange");
            }
            return Results.Ok();
        });

        app.MapPost("Facture/Supprimer", async (HttpRequest requete) =>
        {
            var corps = JsonConvert.DeserializeAnonymousType(await new StreamReader(requete.Body).ReadToEndAsync(), new { idMessage = 0 });
            var facture = magasin.Trouver(corps?.idMessage ?? 0);
            if (facture == null || !EstPreparee(facture))
                return Results.BadRequest("Seules les factures préparées peuvent être supprimées.");
            magasin.Supprimer(facture);
            return Results.Ok();
        });

        app.MapPost("Facture/Cloturer", (int idMsg, int etat) =>
        {
            var facture = magasin.Trouver(idMsg);
            if (facture == null || facture.Cloturee || EstPreparee(facture) || facture.Dossier.Etat != etat)
                return Results.BadRequest("Seules les factures envoyées ou reçues, dans l'état affiché, peuvent être clôturées.");
            facture.Cloturee = true;
            facture.Historiser(facture.Dossier.Etat, "Facture clôturée");
            return Results.Ok();
        });

        app.MapPost("Facture/ChangerEtat", (int idMsg, int etat, string motif) =>
        {
            var facture = magasin.Trouver(idMsg);
            if (facture == null || facture.Emise || facture.Cloturee || etat < 111 || etat > 128)
                return Results.BadRequest("Changement d'état impossible pour cette facture.");
            if (etatsAvecMotif.Contains(etat) && string.IsNullOrWhiteSpace(motif))
                return Results.BadRequest("Le motif est obligatoire.");
            if (motif?.Length > 200)
                return Results.BadRequest("Le motif dépasse 200 caractères.");
            facture.Dossier.Etat = etat;
            facture.Historiser(etat, motif);
            return Results.Ok();
        });

        // Export d'une facture reçue vers iXParapheur : un dossier du rédacteur de la session, la pièce principale en document,
        // transmis si demandé (le circuit du modèle démarre) ; la facture passe à l'état demandé.
        app.MapGet("ChorusParapheur/Exporter", (int idMsg, int idNature, int idService, int idModele, int etat, bool envoyer,
            HttpRequest requete, Magasin portail, MagasinParapheur parapheur) =>
        {
            var facture = magasin.Trouver(idMsg);
            if (facture == null || facture.Emise || facture.Cloturee || etat < 111 || etat > 128)
                return Results.Ok(new RetourExport { Error = true, Message = "Seules les factures reçues non clôturées peuvent être exportées." });
            if (portail.Connecte(requete) is not { } redacteur)
                return Results.Unauthorized();
            var dossier = parapheur.CreerDepuisExport(facture.Dossier.Nom, idNature, idService, idModele, redacteur.Identifiant,
                facture.Principale.Libelle, facture.Principale.Contenu);
            if (dossier == null)
                return Results.Ok(new RetourExport { Error = true, Message = "Nature iXParapheur inconnue." });
            if (envoyer && !dossier.Demarrer(parapheur, redacteur.Identifiant))
            {
                parapheur.Supprimer(dossier);
                return Results.Ok(new RetourExport { Error = true, Message = "Le modèle de circuit ne convient pas à la nature : le dossier ne peut pas être transmis." });
            }
            facture.Dossier.Etat = etat;
            facture.Historiser(etat, $"Exportée vers iXParapheur (dossier {dossier.Parapheur.Identifiant})");
            return Results.Ok(new RetourExport { Payload = dossier.Parapheur.Identifiant });
        });

        // Etat d'une facture reçue, par exemple remise en attente de validation quand la création du dossier iXParapheur est annulée.
        app.MapGet("ChorusParapheur/ChangerEtatFacture", (int idMsg, int etat) =>
        {
            var facture = magasin.Trouver(idMsg);
            if (facture == null || facture.Emise || facture.Cloturee || etat < 111 || etat > 128)
                return Results.Ok(new { error = true, message = "Changement d'état impossible pour cette facture.", payload = (int?)null });
            facture.Dossier.Etat = etat;
            facture.Historiser(etat, null);
            return Results.Ok(new { error = false, message = "", payload = (int?)etat });
        });

        app.MapGet("ChorusStatistiques/ObtenirStatistiques", (DateTime dateDebut, DateTime dateFin) =>
        {
            var factures = magasin.Factures.ToList().Where(f => !f.Cloturee && !EstPreparee(f)
                && DateDeReference(f) >= dateDebut && DateDeReference(f) < dateFin.AddDays(1)).ToList();
            return Results.Ok(new[] { false, true }.SelectMany(reception =>
            {
                var cote = factures.Where(f => f.Emise != reception).ToList();
                return new[]
                {
                    Statistique("Factures récentes", reception, cote),
                    Statistique("Factures retournées", reception, cote.Where(f => etatsRetournes.Contains(f.Dossier.Etat))),
                    Statistique("Factures acceptées", reception, cote.Where(f => etatsAcceptes.Contains(f.Dossier.Etat))),
                };
            }));
        });
    }

    /// <summary>Utilisateur de la session (jeton Bearer), ou null.</summary>
    public static UtilisateurSeme Connecte(this Magasin magasin, HttpRequest requete) =>
        magasin.Sessions.TryGetValue(requete.Headers.Authorization.ToString().Replace("Bearer ", string.Empty), out string nom)
            ? magasin.Utilisateurs.FirstOrDefault(u => u.NomUtilisateur == nom) : null;

    /// <summary>Etat d'une facture reçue décalé de 1000, d'une facture émise de 3000 (ce que le tableau de bord retire).</summary>
    private static Stats Statistique(string libelle, bool reception, IEnumerable<FactureStockee> factures) => new()
    {
        Libelle = libelle,
        EstReception = reception,
        Elements = factures.GroupBy(f => f.Dossier.Etat).OrderBy(g => g.Key).Select(g => new FactureTableauDeBord
        {
            Etat = g.Key + (reception ? 1000 : 3000),
            Valeur = g.Count(),
            Libelle = Module.Facture.Helpers.Etat.ObtenirLibelle(g.Key),
            EstReception = reception,
        }).ToList(),
    };

    private static bool EstPreparee(FactureStockee f) => f.Emise && !f.Cloturee && f.Dossier.Etat == 1;

    private static DateTime DateDeReference(FactureStockee f) => f.Emise ? f.Dossier.DateDepot : f.Dossier.DateReception;

    private static bool DansLaPage(FactureStockee f, int etat) => (EtatDossier)etat switch
    {
        EtatDossier.Preparer => EstPreparee(f),
        EtatDossier.Envoye => f.Emise && !f.Cloturee && f.Dossier.Etat > 1,
        EtatDossier.Recu => !f.Emise && !f.Cloturee,
        EtatDossier.Historique => f.Cloturee,
        _ => false
    };

    private static IEnumerable<int> EtatsDeLaPage(int etat) => (EtatDossier)etat switch
    {
        EtatDossier.Preparer => [1],
        EtatDossier.Envoye => Enumerable.Range(2, 11),
        EtatDossier.Recu => Enumerable.Range(111, 18),
        _ => Enumerable.Range(1, 12).Concat(Enumerable.Range(111, 18))
    };

    /// <summary>Un critère vide, « Tous » ou inconnu ne filtre pas (types : 1 opérateur et nombre, 5 opérateur et date, sinon texte).</summary>
    private static bool Repond(FactureStockee f, Recherche r)
    {
        if (string.IsNullOrWhiteSpace(r.Valeur) || r.Valeur == Partage.Composants.PartageResources.Tous)
            return true;
        switch (r.Nom)
        {
            case "DateDebut":
                return !DateTime.TryParse(r.Valeur, CultureInfo.InvariantCulture, out var debut) || DateDeReference(f) >= debut.Date;
            case "DateFin":
                return !DateTime.TryParse(r.Valeur, CultureInfo.InvariantCulture, out var fin) || DateDeReference(f) < fin.Date.AddDays(1);
            case "Etat":
                return f.Dossier.EtatLibelle == r.Valeur;
        }
        var valeur = typeof(Dossier).GetProperty(r.Nom ?? string.Empty, BindingFlags.Public | BindingFlags.Instance)?.GetValue(f.Dossier);
        return r.Type switch
        {
            1 => decimal.TryParse(r.Valeur.Replace(',', '.'), CultureInfo.InvariantCulture, out var nombre)
                && Comparer(Convert.ToDecimal(valeur).CompareTo(nombre), r.Operateur),
            5 => DateTime.TryParse(r.Valeur, CultureInfo.InvariantCulture, out var date)
                && Comparer(((DateTime)valeur).Date.CompareTo(date.Date), r.Operateur),
            _ => Convert.ToString(valeur)?.Contains(r.Valeur, StringComparison.OrdinalIgnoreCase) ?? false
        };
    }

    private static bool Comparer(int comparaison, string operateur) => operateur switch
    {
        ">" => comparaison > 0,
        "<" => comparaison < 0,
        ">=" => comparaison >= 0,
        "<=" => comparaison <= 0,
        "!=" => comparaison != 0,
        _ => comparaison == 0
    };
}
