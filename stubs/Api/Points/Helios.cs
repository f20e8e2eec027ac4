using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using Api.Donnees;
using Module.Helios.Modeles;
using Module.Helios.TableauDeBord.Modeles;
using Newtonsoft.Json;
using Partage.Helpers.Modeles;

namespace Api.Points;

/// <summary>
/// Module Helios (identifiant 11) : corbeilles de flux PES, visualisation, import, transmission, visa, refus,
/// signature (certificat du serveur, ou agent local sur websocket), téléchargements et tableau de bord.
/// </summary>
public static class Helios
{
    private const int IdModule = 11;

    public static void MapHelios(this WebApplication app)
    {
        var flux = new MagasinHelios(Path.Combine(app.Environment.ContentRootPath, "Donnees"));
        app.MapUtilisateurs();
        app.MapCertificats(flux);
        app.UseWebSockets();

        app.MapPost("Helios/Rechercher", async (HttpRequest requete, Magasin magasin) =>
        {
            var corps = JsonConvert.DeserializeAnonymousType(await new StreamReader(requete.Body).ReadToEndAsync(), new { Etat = 0, Recherche = new Recherche() });
            var expediteur = magasin.Utilisateurs.First(u => u.NomUtilisateur == "helios");
            var dossiers = flux.Flux.ToList().Where(f => DansLaCorbeille(f, corps.Etat) && Repond(f, corps.Recherche ?? new Recherche()))
                .OrderByDescending(f => f.DateReception).Select(f => VersDossier(f, expediteur)).ToList();
            // Le client lit avec Newtonsoft : l'état voyage sous le nom « etatMessage » (attribut du modèle).
            return Results.Text(JsonConvert.SerializeObject(new { error = false, message = "", payload = dossiers }), "application/json");
        });

        app.MapGet("HeliosProfil/GestionProfilsPredefinis", (int etat, Magasin magasin) =>
        {
            magasin.AssurerProfilsPredefinis(IdModule, etat, "dateCreation");
            return Results.Ok();
        });

        app.MapGet("TableauDeBord/ObtenirStatistiques", (DateTime dateDebut, DateTime dateFin) =>
            Results.Ok(Statistiques(flux.Flux.ToList().Where(f => f.DateReception >= dateDebut && f.DateReception < dateFin.AddDays(1)).ToList())));

        app.MapGet("Helios/ObtenirDossier", (int idMsg) => flux.Trouver(idMsg) is { } f ? Results.Ok(VersDocument(f)) : Results.NotFound());
        app.MapGet("Helios/ChargerDossier", (int idMsg) => flux.Trouver(idMsg) is { } f ? Results.Ok(VersDocument(f)) : Results.NotFound());
        app.MapGet("Helios/ObtenirApercuFlux", (int idMsg) => flux.Trouver(idMsg) is { } f ? Results.Text(Apercu(f), "text/html") : Results.NotFound());
        app.MapGet("Helios/ObtenirDomaines", () => Results.Ok(flux.Domaines));
        app.MapGet("Helios/ObtenirCircuits", (int etat) => Results.Ok(flux.Circuits.Where(c => c.Etat == etat).Select(c => c.Libelle)));

        app.MapGet("Helios/TelechargerApercu", (int idMsg) => flux.Trouver(idMsg) is { } f
            ? Results.File(Encoding.UTF8.GetBytes(f.Contenu), "application/xml", f.Libelle + ".xml") : Results.NotFound());
        app.MapGet("Helios/TelechargerSortie", (int idMsg) => flux.Trouver(idMsg) is { } f && (f.IsReception || EstEnvoye(f))
            ? Results.File(Encoding.UTF8.GetBytes(f.Sortie()), "application/xml", f.Libelle + ".xml") : Results.NotFound());
        app.MapGet("Helios/TelechargerFichier", (int idFichier) => flux.TrouverFichier(idFichier) is { } p
            ? Results.File(p.Contenu, "application/octet-stream", p.Nom) : Results.NotFound());
        app.MapGet("Helios/PieceJointe", (int idFichier) => flux.TrouverFichier(idFichier) is { } p
            ? Results.File(p.Contenu, p.Nom.EndsWith(".pdf") ? "application/pdf" : "application/xml", p.Nom) : Results.NotFound());

        // Import d'un fichier PES : il doit être un PES_Aller ; il entre en préparation.
        app.MapPost("Helios/Importer", async (HttpRequest requete) =>
        {
            var formulaire = await requete.ReadFormAsync();
            var fichier = formulaire.Files["fichierImport"];
            if (fichier == null)
                return Results.Text(JsonConvert.SerializeObject("Aucun fichier reçu"), "application/json");
            using var lecteur = new StreamReader(fichier.OpenReadStream());
            var nouveau = new FluxHelios
            {
                Libelle = Path.GetFileNameWithoutExtension(fichier.FileName), Etat = 15, Nature = "PESV2", NatureMetier = "Mandat",
                DateReception = DateTime.Now, Contenu = await lecteur.ReadToEndAsync(), Circuit = true
            };
            if (!nouveau.LireEntete())
                return Results.Text(JsonConvert.SerializeObject("Le fichier n'est pas un flux PES_Aller"), "application/json");
            nouveau.Historiser(1, "Importé", DateTime.Now);
            flux.Ajouter(nouveau);
            return Results.Text("true");
        });

        app.MapPut("api/message/{id:int}/copier", (int id) =>
        {
            if (flux.Trouver(id) is not { } source)
                return Results.NotFound();
            var copie = flux.Copier(source);
            return Results.Ok(new CopieMessageReponse { IdentifiantMessageSource = source.Identifiant, IdentifiantNouveauMessage = copie.Identifiant });
        });

        app.MapPost("Helios/Supprimer", (int idMsg) => Vrai(flux.Trouver(idMsg) is { Etat: 15 } f && flux.Supprimer(f)));

        // Transmission d'un flux préparé : dans son circuit (signature), sinon directement au comptable.
        app.MapPost("Helios/Envoyer", (int idMsg) => Vrai(Changer(flux.Trouver(idMsg), 15, f => f.Circuit ? 12 : 11)));

        app.MapGet("Helios/VerifierCertificatRequis", (int idMsg) => Vrai(flux.Trouver(idMsg)?.CertificatRequis == true));
        app.MapPost("Helios/VerifierCertificat", (int etat, CertificatSeme certificat) => Vrai(CertificatValide(flux, certificat)));

        app.MapPost("Helios/EnregistrerInformations", (int idMsg, Informations informations) =>
        {
            if (flux.Trouver(idMsg) is not { Etat: 15 } f || informations?.Entete == null)
                return Vrai(false);
            f.CodCol = informations.Entete.CodeCollectivite ?? f.CodCol;
            f.CodBud = informations.Entete.CodeBudget ?? f.CodBud;
            f.IdPost = informations.Entete.IdentifiantPoste ?? f.IdPost;
            return Vrai(true);
        });

        app.MapPost("Helios/Viser", (int idMsg) => Vrai(Changer(flux.Trouver(idMsg), 13, _ => 11)));

        app.MapPost("Helios/Refuser", (int idMsg, MotifRefus motif) =>
        {
            if (string.IsNullOrWhiteSpace(motif?.Motif))
                return Vrai(false);
            var f = flux.Trouver(idMsg);
            if (f == null || (f.Etat != 12 && f.Etat != 13))
                return Vrai(false);
            f.Commentaire = motif.Motif;
            f.Etat = 14;
            f.Historiser(14, motif.Motif, DateTime.Now);
            return Vrai(true);
        });

        // Signature par le certificat du serveur.
        app.MapPost("Helios/Signer", (int idMsg, SignatureServeur certificat) =>
        {
            var f = flux.Trouver(idMsg);
            if (f is not { Etat: 12 })
                return Results.Ok(new { Valeur = false, Motif = "Le flux n'est pas à signer" });
            if (!CertificatValide(flux, new CertificatSeme { Identifiant = certificat.IdentifiantCertificat, MotdePasse = certificat.MotDePasse }))
                return Results.Ok(new { Valeur = false, Motif = "Certificat ou mot de passe incorrect" });
            f.Signature = Signer(f, certificat.IdentifiantCertificat);
            Changer(f, 12, _ => 13);
            return Results.Ok(new { Valeur = true, Motif = $"Signé avec {certificat.IdentifiantCertificat}" });
        });

        // Signature par l'agent local : empreinte et options, puis dépôt de la signature XAdES qu'il a rendue.
        // Le client lit la réponse en dynamique avec Newtonsoft : les noms gardent leur casse (optionsSignature.Role).
        app.MapGet("Helios/ObtenirOptionsSignature", (int idMsg) => flux.Trouver(idMsg) is { Etat: 12 } f
            ? Results.Text(JsonConvert.SerializeObject(new { hash = f.Empreinte(), optionsSignature = new { Role = "Ordonnateur", Format = "XAdES" }, motif = (string)null }), "application/json")
            : Results.NotFound());
        app.MapPost("Helios/AjouterSignature", (int idMsg, [Microsoft.AspNetCore.Mvc.FromBody] string signature) =>
        {
            var f = flux.Trouver(idMsg);
            if (f is not { Etat: 12 } || string.IsNullOrEmpty(signature) || !signature.Contains(f.Empreinte()))
                return Vrai(false);
            f.Signature = signature;
            return Vrai(Changer(f, 12, _ => 13));
        });

        app.MapAgentXades();
    }

    /// <summary>
    /// Agent local de signature (remplaçant simple) : rend une signature XAdES de l'empreinte reçue.
    /// </summary>
    public static void MapAgentXades(this IEndpointRouteBuilder app)
    {
        app.Map("agent/Xades/Signer", async (HttpContext contexte) =>
        {
            if (!contexte.WebSockets.IsWebSocketRequest)
                return Results.BadRequest();
            using var socket = await contexte.WebSockets.AcceptWebSocketAsync();
            var tampon = new byte[65536];
            var recu = await socket.ReceiveAsync(tampon, CancellationToken.None);
            var demande = JsonDocument.Parse(Encoding.UTF8.GetString(tampon, 0, recu.Count)).RootElement;
            var reponse = $"<ds:Signature xmlns:ds=\"http://www.w3.org/2000/09/xmldsig#\"><ds:DigestValue>{demande.GetProperty("Hash").GetString()}</ds:DigestValue><ds:KeyName>{demande.GetProperty("IdentifiantCertificat").GetString()}</ds:KeyName></ds:Signature>";
            await socket.SendAsync(Encoding.UTF8.GetBytes(reponse), WebSocketMessageType.Text, true, CancellationToken.None);
            await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
            return Results.Empty;
        });
    }

    public record MotifRefus(string Motif);

    /// <summary>
    /// Corps envoyé par ClientApi.Signer.SignerDossier.
    /// </summary>
    public record SignatureServeur(string IdentifiantCertificat, string MotDePasse);

    private static IResult Vrai(bool valeur) => Results.Text(valeur ? "true" : "false");

    private static bool EstEnvoye(FluxHelios f) => !f.IsReception && f.Etat is not (15 or 12 or 13);

    private static bool DansLaCorbeille(FluxHelios f, int etat) => etat switch
    {
        (int)EtatDossier.Recu => f.IsReception,
        (int)EtatDossier.Envoye => EstEnvoye(f),
        _ => !f.IsReception && f.Etat == etat
    };

    private static bool Repond(FluxHelios f, Recherche r)
    {
        var (debut, fin) = r.DateCreation?.ObtenirDates() ?? (DateTime.MinValue, DateTime.MaxValue);
        return f.DateReception >= debut && f.DateReception <= fin
            && (string.IsNullOrEmpty(r.NomDossier) || f.Libelle.Contains(r.NomDossier, StringComparison.OrdinalIgnoreCase))
            && (r.Etats == null || r.Etats.Count == 0 || r.Etats.Contains(f.Etat))
            && (r.NaturesMetiers == null || r.NaturesMetiers.Count == 0 || r.NaturesMetiers.Contains(f.NatureMetier))
            && (r.NombreBordereau == null || f.Bordereaux.Count == r.NombreBordereau)
            && (string.IsNullOrEmpty(r.NumeroBordereau) || f.Bordereaux.Any(b => b.Numero == r.NumeroBordereau))
            && (string.IsNullOrEmpty(r.CodCol) || f.CodCol == r.CodCol)
            && (string.IsNullOrEmpty(r.CodBud) || f.CodBud == r.CodBud)
            && (r.MontantTotal == null || Math.Abs(f.Bordereaux.Sum(b => b.Montant) - r.MontantTotal.Value) < 0.005);
    }

    private static bool Changer(FluxHelios f, int etatAttendu, Func<FluxHelios, int> nouvelEtat)
    {
        if (f == null || f.Etat != etatAttendu)
            return false;
        f.Etat = nouvelEtat(f);
        f.Historiser(f.Etat, null, DateTime.Now);
        return true;
    }

    private static bool CertificatValide(MagasinHelios flux, CertificatSeme certificat) =>
        certificat != null && flux.Certificats.Any(c => c.Identifiant == certificat.Identifiant && (c.Local || c.MotdePasse == certificat.MotdePasse));

    private static string Signer(FluxHelios f, string certificat) =>
        $"<ds:Signature xmlns:ds=\"http://www.w3.org/2000/09/xmldsig#\"><ds:DigestValue>{f.Empreinte()}</ds:DigestValue><ds:KeyName>{certificat}</ds:KeyName></ds:Signature>";

    private static string NatureEnfant(FluxHelios f) => f.Acquittement switch { "ACK" => "Ack", "NACK" => "Nack", _ => string.Empty };

    private static Dossier VersDossier(FluxHelios f, UtilisateurSeme expediteur) => new()
    {
        Identifiant = f.Identifiant, Libelle = f.Libelle, Etat = f.Etat, Nature = f.Nature, NatureMetier = f.NatureMetier,
        DateReception = f.DateReception, IsReception = f.IsReception, NatureMessageEnfant = NatureEnfant(f), Commentaire = f.Commentaire,
        CodCol = f.CodCol, CodBud = f.CodBud, NombreBordereau = f.Bordereaux.Count, NumeroBordereau = string.Join(", ", f.Bordereaux.Select(b => b.Numero)),
        MontantTotal = f.Bordereaux.Sum(b => b.Montant), NombrePieceJointe = f.Pieces.Count, Type = f.Nature,
        IdentifiantExpediteur = (int)expediteur.Identifiant, NomExpediteur = expediteur.Nom, PrenomExpediteur = expediteur.Prenom,
        AcquittementNature = f.Acquittement, AcquittementCommentaire = f.Acquittement == "NACK" ? "Bordereau rejeté" : null
    };

    private static DocumentHelios VersDocument(FluxHelios f)
    {
        var document = new DocumentHelios
        {
            EtatMessage = (EtatMessage)f.Etat,
            Etat = f.Acquittement switch { "ACK" => EtatTransmission.Ack, "NACK" => EtatTransmission.Nack, _ => EtatTransmission.AccuseReceptionRecu },
            Entete = new Entete
            {
                Numero = f.Libelle, Nature = f.Nature, CodeCollectivite = f.CodCol, CodeBudget = f.CodBud, LibelleCodeBudget = $"Budget {f.CodBud}",
                IdentifiantPoste = f.IdPost, DateEmission = f.DateEmission, DateCreation = f.DateReception.ToString("dd/MM/yyyy HH:mm"), Redacteur = "Hugo Bernard"
            },
            Emetteur = new Emetteur { Sigle = "MAIRIE", Adresse = "Mairie de Démonstration" },
            Recepteur = new Recepteur { Sigle = "DGFIP", Adresse = "Trésorerie municipale" },
        };
        document.PiecesJointes = f.Pieces.Select(p => new PieceJointe
        {
            Identifiant = p.Identifiant.ToString(), Description = p.Nom, Domaine = "01", TypeDePiece = "01", Exercice = f.DateReception.Year.ToString(),
            Fichier = new Fichier { Identifiant = p.Identifiant, Libelle = p.Nom, Taille = p.Contenu.Length, Contenu = $"Helios/PieceJointe?idFichier={p.Identifiant}" }
        }).ToList();
        document.Historiques = f.Historique.Select(h => new Historique
        {
            Date = h.Date.ToString("dd/MM/yyyy HH:mm"), EtatMessage = h.Etat, Utilisateur = "Hugo Bernard",
            Etat = EtatMessages.ObtenirLibelle((EtatMessage)h.Etat, f.IsReception, NatureEnfant(f)), DescriptionEtat = h.Description
        }).ToList();
        if (EstEnvoye(f))
            document.Transfert = new Transfert
            {
                Identifiant = $"HEL-{f.Identifiant:D6}", DateEmission = f.Historique.Last().Date.ToString("dd/MM/yyyy HH:mm"),
                DateAccuseReception = f.Acquittement != null ? f.DateReception.AddDays(1).ToString("dd/MM/yyyy HH:mm") : null,
                Fichier = new Fichier { Libelle = f.Libelle + ".xml", Taille = f.Contenu.Length }
            };
        if (f.FichierAcquittement != null)
        {
            document.Acquittement.Date = f.DateReception.AddDays(1).ToString("dd/MM/yyyy HH:mm");
            document.Acquittement.Etat = document.Etat;
            document.Acquittement.Commentaire = f.Acquittement == "NACK" ? "Bordereau rejeté" : "Flux accepté";
            document.Acquittement.Fichier = new Fichier { Identifiant = f.FichierAcquittement.Identifiant, Libelle = f.FichierAcquittement.Nom, Taille = f.FichierAcquittement.Contenu.Length };
            document.Acquittement.Details.Parametres.NomFichier = f.Libelle + ".xml";
            document.Acquittement.Details.Parametres.TypeFichier = f.Nature;
            document.Acquittement.Details.Parametres.Version = "2";
            if (f.Acquittement == "NACK")
                document.Acquittement.Details.Elements = f.Bordereaux.Select(b => new ElementAcquittement
                {
                    Domaine = "Recette", NumeroBordereau = b.Numero, Etat = "0", NumeroAnoAck = "1401", LibelleAnoAck = "Imputation budgétaire inconnue", ExerciceBordereau = f.DateReception.Year.ToString()
                }).ToList();
        }
        return document;
    }

    /// <summary>
    /// Aperçu HTML d'un flux : entête et bordereaux lus dans le fichier PES.
    /// </summary>
    private static string Apercu(FluxHelios f)
    {
        var lignes = string.Concat(f.Bordereaux.Select(b => $"<tr><td>{b.Numero}</td><td>{b.Montant:N2} €</td></tr>"));
        return $"<div class=\"apercu-pes\"><h3>{System.Net.WebUtility.HtmlEncode(f.Libelle)}</h3><p>Collectivité {f.CodCol} · budget {f.CodBud} · poste {f.IdPost} · {f.NatureMetier}</p>"
            + $"<table class=\"table-pes\"><thead><tr><th>Bordereau</th><th>Montant HT</th></tr></thead><tbody>{lignes}</tbody>"
            + $"<tfoot><tr><th>Total</th><th>{f.Bordereaux.Sum(b => b.Montant):N2} €</th></tr></tfoot></table></div>";
    }

    /// <summary>
    /// Statistiques par nature et par état, dans les libellés que le tableau de bord range en blocs.
    /// </summary>
    private static List<Stats> Statistiques(List<FluxHelios> liste)
    {
        string Libelle(FluxHelios f) => f.Etat switch
        {
            13 => "En attente de visa",
            9 => "Erreur",
            _ => f.IsReception ? f.Nature : EtatMessages.ObtenirLibelle((EtatMessage)f.Etat, false, NatureEnfant(f))
        };
        return liste.GroupBy(f => f.IsReception ? f.Nature : f.Nature == "PESV2" ? "PESV2" : f.Nature).Select(g => new Stats
        {
            Libelle = g.Key,
            Etats = g.GroupBy(Libelle).Select(e => new HeliosTableauDeBord
            {
                Libelle = e.Key, Valeur = e.Count(), EtatMsg = e.Select(f => f.Etat).Distinct().Order().ToList()
            }).ToList()
        }).ToList();
    }
}
