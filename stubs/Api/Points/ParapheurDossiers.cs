/*
 * Serves in-memory HTTP endpoints over a MagasinParapheur store. Map registers the routes, and
 * each handler reads the session, looks up dossiers in the store, then filters, changes, copies or
 * deletes them and replies through Retour, Erreur, Json or plain text. The list search keeps a
 * dossier when it passes both DansLaPage (the page chosen by the etat value and the user's role)
 * and Repond (the advanced criteria). Matches are sorted by creation date, newest first, and
 * shaped by VersDossier. The two save routes share Enregistrer, which changes the emitter,
 * circuit, documents and annotations only while the dossier's state is 15, 97 or 98.
 */
using Api.Donnees;
using Module.Parapheur.Modeles;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Partage.Composants.Modeles;
using Partage.Helpers.Extensions;
using Partage.Helpers.Modeles;
using static Api.Points.ParapheurPoints;
using Dossier = Module.Parapheur.Modeles.Dossier;
using ModeleParapheur = Module.Parapheur.Modeles.Parapheur;

namespace Api.Points;

/// <summary>
/// iXParapheur : listes de dossiers par page (préparer, viser, signer, suivi, historique) et recherche avancée,
/// chargement, création, enregistrement et suppression d'un dossier.
/// </summary>
public static class ParapheurDossiers
{
    private static readonly int[] etatsSuivi = [2, 3, 8, 12, 13, 14, 101, 102, 104];

    public static void Map(RouteGroupBuilder app, MagasinParapheur magasin)
    {
        app.MapPost("ParapheurRecherche/RechercherDossiers", async (HttpContext contexte) =>
        {
            var corps = await Corps(contexte.Request);
            var session = contexte.Session();
            var jeton = corps.GetValue("recherche", StringComparison.OrdinalIgnoreCase) as JObject ?? new JObject();
            var recherche = jeton.ToObject<Recherche>();
            // Les accesseurs Activer* du modèle remettent les dates à zéro pendant la lecture : elles sont relues telles qu'envoyées.
            recherche.DateReference = jeton.Lire<RechercheConfigurationDate>("DateReference") ?? new();
            recherche.DateLimite = jeton.Lire<RechercheConfigurationDate>("DateLimite") ?? new();
            int etat = corps.Lire<int>("etat");
            var dossiers = magasin.Dossiers.ToList()
                .Where(d => DansLaPage(magasin, d, etat, session, recherche.Delegations) && Repond(magasin, d, recherche, session))
                .OrderByDescending(d => d.Parapheur.DateCreation).Select(d => VersDossier(magasin, d, session)).ToList();
            return Retour(dossiers);
        });

        app.MapGet("ParapheurRecherche/RechercherDossier", (int idDossier, HttpContext contexte) =>
            magasin.Trouver(idDossier) is { } d ? Retour(VersDossier(magasin, d, contexte.Session())) : Erreur("Dossier introuvable"));

        // Dossiers sur lesquels l'utilisateur peut exercer son droit de remords : il a réalisé l'étape qui précède l'étape en cours.
        app.MapGet("ParapheurRecherche/RechercheDossiersRemords", (HttpContext contexte) =>
        {
            var session = contexte.Session();
            return Retour(magasin.Dossiers.ToList().Where(d => d.Organisation == session.Organisation && PeutExercerRemords(d, session.Id))
                .Select(d => VersDossier(magasin, d, session)).ToList());
        });

        app.MapGet("ParapheurDossiers/ChargerParapheur", (int idMsg, HttpContext contexte) =>
        {
            if (magasin.Trouver(idMsg) is not { } d)
                return Results.NotFound();
            var session = contexte.Session();
            var p = d.Parapheur;
            p.EtapeEnCours = d.EtapeEnCours ?? new Circuit();
            var droit = magasin.Droit(d, d.EtapeEnCours, session.Id);
            p.DroitsEtapeEnCours = droit.propre || droit.delegation;
            p.AssistantDroitRefus = p.Configuration.AutoriserRefusAssistant;
            p.ApercusPiecesJointes = p.Annexes;
            p.Emplacements = p.DocumentPrincipal.Emplacements;
            p.MotifRefus = p.Etat == 14 ? d.Commentaire : p.MotifRefus;
            if (!p.Consultations.Any(c => c.IdentifiantUtilisateur == session.Id))
                p.Consultations.Add(new ConsultationDossier { IdentifiantUtilisateur = (int)session.Id, LibelleUtilisateur = magasin.Nom(session.Id), DateConsultation = DateTime.Now });
            return Json(new DossierParapheur { Parapheur = p, FormulaireUtilisateurs = d.Formulaires });
        });

        // Création d'un message vide (client Dossier en PascalCase, page Créer en camelCase) : l'émetteur est l'utilisateur de la session.
        app.MapPost("api/message", async (HttpContext contexte) =>
        {
            var corps = await Corps(contexte.Request);
            var session = contexte.Session();
            int etat = corps.Lire<int?>("Etat") ?? 98;
            if (etat is not (97 or 98 or 15))
                return Results.BadRequest();
            var dossier = magasin.Creer(etat, session.Organisation, session.Id, corps.Lire<string>("Objet") ?? string.Empty);
            return Results.Text(dossier.Parapheur.Identifiant.ToString());
        });

        // Effacement d'un dossier en préparation (ou en cours de création) par son rédacteur ou son référent.
        app.MapDelete("api/Message/{id:int}", (int id, HttpContext contexte) =>
        {
            var session = contexte.Session();
            if (magasin.Trouver(id) is not { Parapheur.Etat: 15 or 97 or 98 } d || (d.Redacteur != session.Id && d.Referent != session.Id))
                return Results.Text("false");
            magasin.Supprimer(d);
            return Results.Text(id.ToString());
        });

        app.MapPost("ParapheurDossier/AnnulerCreationDossier", async (HttpContext contexte) =>
        {
            var corps = await Corps(contexte.Request);
            bool efface = magasin.Trouver(corps.Lire<int>("IdDossier")) is { Parapheur.Etat: 15 or 97 or 98 } d && magasin.Supprimer(d);
            return Retour(efface);
        });

        app.MapPost("ParapheurDossiers/EnregistrerParapheur", async (HttpContext contexte) =>
        {
            var recu = (await Corps(contexte.Request)).ToObject<ModeleParapheur>();
            if (magasin.Trouver(recu.Identifiant) is not { } d)
                return Results.NotFound();
            Enregistrer(magasin, d, recu, contexte.Session());
            return Results.Ok();
        });

        // Enregistrement de la page Préparer : un dossier créé (98) entre en préparation (15), un temporaire (97) le reste.
        app.MapPost("ParapheurPreparer/Enregistrer", async (HttpContext contexte) =>
        {
            var recu = (await Corps(contexte.Request)).ToObject<ModeleParapheur>();
            if (magasin.Trouver(recu.Identifiant) is not { } d)
                return Erreur("Dossier introuvable");
            if (d.Parapheur.Etat is not (15 or 97 or 98))
                return Erreur("Le dossier n'est plus en préparation");
            if (string.IsNullOrWhiteSpace(recu.Libelle) || recu.Natures.Count == 0)
                return Erreur("Le libellé et la nature sont obligatoires");
            Enregistrer(magasin, d, recu, contexte.Session());
            d.Parapheur.Etat = recu.Etat == 97 ? 97 : 15;
            return Retour(d.Parapheur.Identifiant);
        });

        app.MapGet("ParapheurDossiers/CopierParapheur", (int idMsg, HttpContext contexte) =>
        {
            if (magasin.Trouver(idMsg) is not { } source)
                return Results.Text("false");
            var session = contexte.Session();
            var copie = magasin.Creer(15, source.Organisation, session.Id, source.Parapheur.Libelle + " (copie)");
            var json = JsonConvert.SerializeObject(source.Parapheur);
            var p = JsonConvert.DeserializeObject<ModeleParapheur>(json);
            p.Identifiant = copie.Parapheur.Identifiant;
            p.Etat = 15;
            p.Libelle = copie.Parapheur.Libelle;
            p.DateCreation = DateTime.Now;
            p.Createur = copie.Parapheur.Createur;
            p.Historiques = copie.Parapheur.Historiques;
            p.Annotations = [];
            p.HistoriquesRelance = [];
            p.Consultations = [];
            foreach (var etape in p.Circuits)
                (etape.Code, etape.Etat, etape.DateEnAttente, etape.DateRealisation) = (magasin.NouvelleEtape(), false, null, null);
            p.Circuits.RemoveAll(e => e.EstVisaIntermediaire);
            // Chaque document est recopié sous un nouvel identifiant.
            Fichier Recopier(Fichier f) => magasin.TrouverFichier(f.Identifiant) is { } c
                ? Copier(magasin.AjouterFichier(p.Identifiant, c.Libelle, c.Contenu, c.Lignes), f) : f;
            p.DocumentsPrincipaux = p.DocumentsPrincipaux.Select(Recopier).ToList();
            p.DocumentPrincipal = p.DocumentsPrincipaux.FirstOrDefault() ?? new Fichier();
            p.Apercu = p.DocumentPrincipal;
            p.Annexes = p.Annexes.Select(Recopier).ToList();
            copie.Parapheur = p;
            copie.Historiser(magasin, session.Id, $"Copie du dossier {source.Parapheur.Identifiant}", TypeHistorique.Document);
            return Results.Text(p.Identifiant.ToString());
        });

        app.MapGet("ParapheurDetail/ObtenirHistorique", (int idDossier) =>
            magasin.Trouver(idDossier) is { } d ? Retour(d.Parapheur.Historiques) : Erreur("Dossier introuvable"));

        app.MapPost("ParapheurHistorique/Enregistrer", async (HttpContext contexte) =>
        {
            var corps = await Corps(contexte.Request);
            if (magasin.Trouver(corps.Lire<int>("idDossier")) is not { } d)
                return Erreur("Dossier introuvable");
            var historique = corps.Lire<Historique>("historique") ?? new Historique();
            historique.Code = magasin.NouveauCode();
            historique.Date = historique.Date == default ? DateTime.Now : historique.Date;
            historique.Utilisateur ??= new Element { Identifiant = (int)contexte.Session().Id, Libelle = magasin.Nom(contexte.Session().Id) };
            d.Parapheur.Historiques.Add(historique);
            return Retour(historique.Code);
        });
    }

    private static Fichier Copier(Fichier nouveau, Fichier modele)
    {
        nouveau.EstPrincipal = modele.EstPrincipal;
        nouveau.EstASigner = modele.EstASigner;
        nouveau.EstPublique = modele.EstPublique;
        return nouveau;
    }

    /// <summary>
    /// Reprend ce que la page a modifié : métadonnées toujours, circuit et référent tant que le dossier est en préparation.
    /// </summary>
    private static void Enregistrer(MagasinParapheur magasin, DossierParapheurStocke d, ModeleParapheur recu, SessionParapheur session)
    {
        var p = d.Parapheur;
        bool enPreparation = p.Etat is 15 or 97 or 98;
        p.Libelle = string.IsNullOrWhiteSpace(recu.Libelle) ? p.Libelle : recu.Libelle;
        p.DateLimite = recu.DateLimite;
        p.Configuration = recu.Configuration ?? p.Configuration;
        p.UtilisateursAInformer = recu.UtilisateursAInformer ?? [];
        if (recu.Natures?.FirstOrDefault() is { } nature)
        {
            var semee = magasin.Semis.Natures.FirstOrDefault(n => n.Identifiant == nature.Identifiant);
            if (semee != null && (enPreparation || nature.Identifiant == d.Nature))
                p.Natures = [magasin.Nature(semee, nature.MotsClefs?.Where(m => m.Contenu != null).ToDictionary(m => m.Identifiant, m => m.Contenu.Valeur))];
        }
        if (enPreparation)
        {
            if (recu.Emetteur is { Identifiant: > 0 } emetteur)
                p.Emetteur = magasin.Personne(emetteur.Identifiant, d.Organisation,
                    magasin.Semis.Services.FirstOrDefault(s => s.Identifiant == emetteur.ServiceSelectionne?.Identifiant));
            p.Circuits = recu.Circuits ?? [];
            foreach (var etape in p.Circuits.Where(e => e.Code <= 0))
                etape.Code = magasin.NouvelleEtape();
            p.Modele = recu.Modele ?? p.Modele;
            // Documents : ceux que le magasin connaît, avec les drapeaux choisis sur la page et le PDF de leur conversion.
            // Hors création par lot, la page ne renvoie que le document principal choisi ; sa liste des principaux est celle du chargement.
            var principaux = (recu.DocumentsPrincipaux?.Count > 0 && (recu.DocumentPrincipal is not { Identifiant: > 0 } choisi || recu.DocumentsPrincipaux.Any(f => f.Identifiant == choisi.Identifiant))
                    ? recu.DocumentsPrincipaux : [recu.DocumentPrincipal])
                .Where(f => f != null && magasin.TrouverFichier(f.Identifiant)?.Dossier == p.Identifiant).ToList();
            foreach (var f in principaux.Concat(recu.Annexes ?? []))
                f.IdentifiantPdf = magasin.TrouverFichier(f.Identifiant)?.IdentifiantPdf ?? f.IdentifiantPdf;
            if (principaux.Count > 0)
            {
                principaux.ForEach(f => f.Contenu = null);
                p.DocumentsPrincipaux = principaux;
                p.DocumentPrincipal = p.Apercu = principaux[0];
                if (p.DocumentPrincipal.IdentifiantPdf == null)
                    ParapheurDocuments.GenererApercu(magasin, d);
            }
            if (recu.Annexes != null)
                p.Annexes = recu.Annexes.Where(f => magasin.TrouverFichier(f.Identifiant)?.Dossier == p.Identifiant).ToList();
            p.Annexes.ForEach(f => f.Contenu = null);
            // Messages écrits pendant la préparation, que la page n'envoie qu'ici : un message nouveau ou modifié est numéroté et daté comme par EnregistrerAnnotation.
            p.Annotations = recu.Annotations ?? p.Annotations;
            foreach (var a in p.Annotations.Where(a => a.Identifiant <= 0))
            {
                a.Code = a.Identifiant = a.Code > 0 ? a.Code : magasin.NouveauCode();
                a.Date = DateTime.Now.ToString(MagasinParapheur.FormatDate);
                (a.RedacteurIdentifiant, a.RedacteurLibelle) = ((int)session.Id, magasin.Nom(session.Id));
            }
        }
        d.Historiser(magasin, session.Id, "Enregistrement du dossier", TypeHistorique.Document);
    }

    /// <summary>
    /// Le dossier est-il dans la page demandée pour l'utilisateur de la session ?
    /// </summary>
    private static bool DansLaPage(MagasinParapheur magasin, DossierParapheurStocke d, int etat, SessionParapheur session, CodeDelegation delegations)
    {
        if (d.Organisation != session.Organisation)
            return false;
        var p = d.Parapheur;
        switch (etat)
        {
            case 15:
                return p.Etat == 15 && (d.Redacteur == session.Id || d.Referent == session.Id);
            case 12 or 13:
                if (p.Etat != etat)
                    return false;
                var (propre, delegation) = magasin.Droit(d, d.EtapeEnCours, session.Id);
                return delegations switch
                {
                    CodeDelegation.MessDossiers => propre,
                    CodeDelegation.MesDelegations => delegation && !propre,
                    _ => propre || delegation
                };
            case 200:
                return etatsSuivi.Contains(p.Etat) && Participe(d, session.Id);
            case 100:
                return p.Etat == 100 && Participe(d, session.Id);
            default:
                return p.Etat is not (97 or 98) && Participe(d, session.Id);
        }
    }

    private static bool Participe(DossierParapheurStocke d, long idUtilisateur) =>
        d.Redacteur == idUtilisateur || d.Referent == idUtilisateur
        || d.Parapheur.Circuits.Any(c => c.Etat && c.Utilisateur == idUtilisateur)
        || d.Parapheur.Circuits.Any(c => c.EstVisaIntermediaire && c.IdentifiantUtilisateurEmetteur == idUtilisateur)
        || d.Parapheur.UtilisateursAInformer.Any(o => o.UtilisateurId == idUtilisateur && o.AccesSuivi);

    /// <summary>
    /// L'utilisateur a reçu du demandeur d'un visa intermédiaire une délégation sur la nature du dossier.
    /// </summary>
    public static bool EstDelegueDuDemandeur(MagasinParapheur magasin, DossierParapheurStocke d, Circuit visa, long idUtilisateur) =>
        visa.IdentifiantUtilisateurEmetteur != idUtilisateur && magasin.DelegationsRecues(idUtilisateur, d.Nature).Any(x => x.Delegant == visa.IdentifiantUtilisateurEmetteur);

    public static bool PeutExercerRemords(DossierParapheurStocke d, long idUtilisateur)
    {
        var etapes = d.Parapheur.Circuits;
        int enCours = d.EtapeEnCours is { } e ? etapes.IndexOf(e) : -1;
        return enCours > 0 && etapes[enCours - 1].Utilisateur == idUtilisateur && etapes[enCours - 1].Etat;
    }

    /// <summary>
    /// Critères de la recherche avancée.
    /// </summary>
    private static bool Repond(MagasinParapheur magasin, DossierParapheurStocke d, Recherche r, SessionParapheur session)
    {
        var p = d.Parapheur;
        static bool Contient(string texte, string morceau) =>
            string.IsNullOrWhiteSpace(morceau) || (texte ?? string.Empty).SansAccent().Contains(morceau.SansAccent(), StringComparison.OrdinalIgnoreCase);
        bool Acteur(List<int> ids, Circuit.TypeEtape type) =>
            ids.Count == 0 || p.Circuits.Any(c => c.Type == type && magasin.Acteurs(c).Any(a => ids.Contains((int)a)));
        var (debut, fin) = r.DateReference.ObtenirDates();
        var (debutLimite, finLimite) = r.DateLimite.ObtenirDates();
        return (r.Natures.Count == 0 || r.Natures.Contains(d.Nature))
               && (r.Services.Count == 0 || r.Services.Contains(d.Service))
               && (r.Redacteurs.Count == 0 || r.Redacteurs.Contains((int)d.Redacteur))
               && (r.Referents.Count == 0 || r.Referents.Contains((int)d.Referent))
               && (r.ModelesCircuit.Count == 0 || r.ModelesCircuit.Contains(p.Modele.Identifiant))
               && (r.Etats.Count == 0 || r.Etats.Contains(p.Etat))
               && (r.TypeSignatures.Count == 0 || r.TypeSignatures.Contains(p.Configuration.Signature))
               && Acteur(r.Viseurs, Circuit.TypeEtape.Visa) && Acteur(r.Signataires, Circuit.TypeEtape.Signature)
               && Contient(p.Libelle, r.NomDossier)
               && (string.IsNullOrWhiteSpace(r.NomDocPrincipal) || p.DocumentsPrincipaux.Any(f => Contient(f.Libelle, r.NomDocPrincipal)))
               && (string.IsNullOrWhiteSpace(r.NomDocAnnexe) || p.Annexes.Any(f => Contient(f.Libelle, r.NomDocAnnexe)))
               && p.DateCreation >= debut && p.DateCreation <= fin
               && (!r.ActiverDateLimite || (p.DateLimite >= debutLimite && p.DateLimite <= finLimite))
               && (!r.DossiersUrgents || (p.DateLimite != null && p.DateLimite <= DateTime.Today.AddDays(3)))
               && (!r.DossiersExportes || d.Exports.Count > 0)
               && (!r.EnAttenteVisaIntermediaire || d.EtapeEnCours?.EstVisaIntermediaire == true)
               && (!r.EnTantQueResponsable || d.Referent == session.Id)
               && r.MotsClefs.Where(m => !string.IsNullOrWhiteSpace(m.Contenu?.Valeur)).All(m =>
                   p.Natures.SelectMany(n => n.MotsClefs ?? []).Any(x => x.Identifiant == m.Identifiant && Contient(x.Contenu?.Valeur, m.Contenu.Valeur)));
    }

    /// <summary>
    /// Le dossier tel que les listes le lisent : étapes en avatars, droits de l'utilisateur sur l'étape en cours.
    /// </summary>
    public static Dossier VersDossier(MagasinParapheur magasin, DossierParapheurStocke d, SessionParapheur session)
    {
        var p = d.Parapheur;
        var courante = d.EtapeEnCours ?? p.Circuits.FirstOrDefault(c => !c.Etat) ?? p.Circuits.LastOrDefault();
        Avatar Etape(Circuit c)
        {
            var (propre, delegation) = c == d.EtapeEnCours ? magasin.Droit(d, c, session.Id) : (false, false);
            return new Avatar
            {
                Destinataire = (int)c.Destinataire, IdentifiantEtape = c.Code, IdentifiantResponsable = c.Identifiant, TypeEtape = (int)c.Type,
                ParamUrl = c.Destinataire == Circuit.CategorieDestinataire.Utilisateur ? $"idUsr={c.Identifiant}" : $"texte={c.Libelle}",
                Tooltip = $"{(c.Type == Circuit.TypeEtape.Visa ? "Visa" : "Signature")} : {c.Libelle}",
                UtilisateurPossedeDroit = propre || delegation, UtilisateurPossedeDroitParDelegation = delegation && !propre,
                EstDelegueSurVisaIntermediaire = c.EstVisaIntermediaire && EstDelegueDuDemandeur(magasin, d, c, session.Id),
                IdsUtilisateurFonction = c.Destinataire == Circuit.CategorieDestinataire.Fonction ? magasin.Acteurs(c).Select(a => (int)a).ToList() : []
            };
        }
        Avatar Personne(Personne personne) => new()
        {
            IdentifiantResponsable = personne.Identifiant, Tooltip = personne.Libelle, ParamUrl = $"idUsr={personne.Identifiant}"
        };
        int index = courante == null ? 0 : p.Circuits.IndexOf(courante);
        return new Dossier
        {
            Identifiant = p.Identifiant, Libelle = p.Libelle, Etat = p.Etat, Commentaire = d.Commentaire,
            DateCreation = p.DateCreation.ToString(MagasinParapheur.FormatDate), DateLimite = p.DateLimite?.ToString(MagasinParapheur.FormatDate),
            LibelleNature = p.Natures.FirstOrDefault()?.Libelle, LibelleModele = p.Modele?.Libelle, LibelleServiceEmetteur = p.Emetteur.ServiceSelectionne?.Libelle,
            Redacteur = Personne(p.Createur), Referent = Personne(p.Emetteur),
            EtapeEnCours = courante == null ? null : Etape(courante),
            EtapePrecedentes = p.Circuits.Take(index).Select(Etape).ToList(),
            EtapesSuivantes = p.Circuits.Skip(index + 1).Select(Etape).ToList(),
            EtapesRealiseesParDelegations = p.Circuits.Count(c => c.Etat && c.Delegation),
            NombrePiece = p.DocumentsPrincipaux.Count + p.Annexes.Count, NombrePiecesJointes = p.Annexes.Count,
            NombreMessages = p.Annotations.Count, NombreEmplacements = p.DocumentPrincipal.Emplacements.Count,
            NombreFichiersASigner = p.DocumentsPrincipaux.Count + p.Annexes.Count(a => a.EstASigner),
            NombreSignataires = p.Circuits.Count(c => c.Type == Circuit.TypeEtape.Signature),
            PossedeUnVisaIntermediaire = p.Circuits.Any(c => c.EstVisaIntermediaire && !c.Etat),
            PossedeUneSignatureManuscrite = p.Configuration.Signature == TypeSignature.Manuscrite,
            TypeSignatureDossier = (int)p.Configuration.Signature, EstConfidentiel = p.Configuration.Confidentiel,
            AutoriserRefusAssistant = p.Configuration.AutoriserRefusAssistant,
            EstSuiviObservateur = p.UtilisateursAInformer.Any(o => o.UtilisateurId == session.Id),
            Historiques = p.Historiques
        };
    }
}
