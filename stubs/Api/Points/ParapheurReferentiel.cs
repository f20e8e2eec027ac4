using Api.Donnees;
using Module.Core.Modeles;
using Module.Parapheur.Modeles;
using Module.Parapheur.TableauDeBord.Modeles;
using Newtonsoft.Json;
using Partage.Helpers.Modeles;
using static Api.Points.ParapheurPoints;
using ModeleParapheur = Module.Parapheur.Modeles.Parapheur;
using Service = Module.Parapheur.Modeles.Service;

namespace Api.Points;

/// <summary>
/// iXParapheur : référentiels de l'organisation de la session (natures et leurs droits, services, fonctions, utilisateurs,
/// modèles de circuits, délégations, options, profils de recherche), circuits des dossiers et tableau de bord.
/// </summary>
public static class ParapheurReferentiel
{
    public static void Map(RouteGroupBuilder app, MagasinParapheur magasin)
    {
        var semis = magasin.Semis;
        List<NatureSemee> Natures(int organisation) => semis.Natures.Where(n => n.Organisation == organisation).ToList();
        bool A(NatureSemee n, string droit, long idUtilisateur) => n.Droits.GetValueOrDefault(droit)?.Contains(idUtilisateur) == true;
        string Droit(bool aViser) => aViser ? "Viser" : "Signer";
        List<int> Ids(string liste) => (liste ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
        // Utilisateurs de l'organisation qui ont le droit sur l'une des natures.
        List<UtilisateurSeme> AvecDroit(int organisation, IEnumerable<int> natures, string droit) => magasin.Utilisateurs
            .Where(u => Natures(organisation).Any(n => natures.Contains(n.Identifiant) && A(n, droit, u.Identifiant))).ToList();
        Utilisateur Vue(UtilisateurSeme u) => new()
        {
            Identifiant = (int)u.Identifiant, Nom = u.Nom, Prenom = u.Prenom, NomUtilisateur = u.NomUtilisateur, Email = u.Email,
            IdServices = semis.Services.Where(s => s.Utilisateurs.Contains(u.Identifiant)).Select(s => s.Identifiant).ToList()
        };
        List<UtilisateurSeme> Membres(ServiceParapheurSeme s) => magasin.Utilisateurs.Where(u => s.Utilisateurs.Contains(u.Identifiant)).ToList();
        bool EstVisa(string typeEtape) => typeEtape is "0" or "Visa";

        // Natures
        app.MapGet("ParapheurNatures/ObtenirNatures", (int? idOrg, HttpContext contexte) =>
            Json(Natures(idOrg ?? contexte.Session().Organisation).Select(n => magasin.Nature(n))));
        app.MapGet("ParapheurNatures/ObtenirNature", (int idNature) =>
            semis.Natures.FirstOrDefault(n => n.Identifiant == idNature) is { } n ? Retour(magasin.Nature(n)) : Erreur("Nature introuvable"));
        app.MapGet("ParapheurNatures/ObtenirNaturesDroitCreation", (int idOrg, long idUtilisateur) =>
            Json(Natures(idOrg).Where(n => A(n, "Créer", idUtilisateur)).Select(n => magasin.Nature(n))));
        app.MapGet("ParapheurPreparer/ObtenirListeNatures", (int idOrg, long idReferent) =>
            Json(Natures(idOrg).Where(n => A(n, "Créer", idReferent)).Select(n => magasin.Nature(n))));
        app.MapGet("ParapheurNatures/ObtenirNaturesDroits", (int idOrg, long idUsr) =>
            Json(Natures(idOrg).Select(n => new DroitsNature
            {
                Nature = magasin.Nature(n), Droits = new[] { "Créer", "Viser", "Signer" }.Select(d => new Droit { Libelle = d, Valeur = A(n, d, idUsr) }).ToList()
            })));
        // Délégation : natures et droits (viser, signer) que le délégant et le délégué ont tous deux. Le corps n'est pas du
        // JSON valide ({idUsr:[1,2]}) : les identifiants y sont lus comme des nombres.
        app.MapPost("ParapheurNatures/ObtenirNaturesDroits", async (int idOrg, HttpRequest requete) =>
        {
            var utilisateurs = System.Text.RegularExpressions.Regex.Matches(await new StreamReader(requete.Body).ReadToEndAsync(), @"\d+")
                .Select(m => long.Parse(m.Value)).ToList();
            return Json(Natures(idOrg).Select(n => new DroitsNature
            {
                Nature = magasin.Nature(n),
                Droits = new[] { "Viser", "Signer" }.Where(d => utilisateurs.All(u => A(n, d, u))).Select(d => new Droit { Libelle = d, Valeur = true }).ToList()
            }));
        });
        // Motifs de refus des natures des dossiers : une paire (dossier, nature) par dossier.
        app.MapPost("ParapheurNatures/ObtenirNaturesMessages", async (HttpRequest requete) =>
        {
            var ids = (await Corps(requete)).Lire<List<int>>("Ids") ?? [];
            return Json(ids.Select(magasin.Trouver).Where(d => d != null)
                .Select(d => Tuple.Create(d.Parapheur.Identifiant, magasin.Nature(semis.Natures.First(n => n.Identifiant == d.Nature)))));
        });

        // Utilisateurs
        app.MapGet("ParapheurNatures/ChargerUtilisateursDroitCreer", (int idOrg, bool estAViser, string natures) =>
            Json(AvecDroit(idOrg, Ids(natures), Droit(estAViser)).Select(Vue)));
        app.MapGet("ParapheurPreparer/ObtenirListeUtilisateursOrganisation", (int idOrganisation) =>
            Json(magasin.Utilisateurs.Where(u => Natures(idOrganisation).Any(n => n.Droits.Values.Any(l => l.Contains(u.Identifiant)))).Select(Vue)));
        // Référents possibles : les utilisateurs qui ont le droit de créer sur une nature où l'utilisateur l'a aussi.
        app.MapGet("ParapheurPreparer/ObtenirListeUtilisateursPartageDroitSurNature", (int idOrg, long idUtilisateur) =>
            Json(AvecDroit(idOrg, Natures(idOrg).Where(n => A(n, "Créer", idUtilisateur)).Select(n => n.Identifiant), "Créer").Select(Vue)));
        app.MapGet("Parapheur/ObtenirUtilisateursDroitDelegation", (long idUtilisateurDelegant, int idOrg) =>
            Json(magasin.Utilisateurs.Where(u => u.Identifiant != idUtilisateurDelegant
                    && Natures(idOrg).Any(n => A(n, "Viser", u.Identifiant) || A(n, "Signer", u.Identifiant)))
                .Select(u => new { identifiant = u.Identifiant, email = u.Email, nom = u.Nom, prenom = u.Prenom })));
        app.MapGet("Parapheur/PossedeDroits", (int idOrg, long idUtilisateur) =>
            Retour(Natures(idOrg).Any(n => n.Droits.Values.Any(l => l.Contains(idUtilisateur)))));
        app.MapGet("ParapheurNatures/ChargerUtilisateursVisaIntermediaire", (int idOrg, string nature) =>
            Json(AvecDroit(idOrg, Natures(idOrg).Where(n => n.Libelle == nature).Select(n => n.Identifiant), "Viser").Select(u => new
            {
                identifiant = u.Identifiant, email = u.Email, nom = u.Nom, prenom = u.Prenom,
                services = semis.Services.Where(s => s.Utilisateurs.Contains(u.Identifiant)).Select(s => new { identifiant = s.Identifiant })
            })));
        app.MapGet("ParapheurRecherche/ChargerUtilisateursParNature", (string idsNature, HttpContext contexte) =>
        {
            var natures = semis.Natures.Where(n => Ids(idsNature).Contains(n.Identifiant)).ToList();
            return Retour(magasin.Utilisateurs.Where(u => natures.Any(n => n.Droits.Values.Any(l => l.Contains(u.Identifiant))))
                .Select(u => new UtilisateurRecherche
                {
                    Identifiant = (int)u.Identifiant, Nom = u.Nom, Prenom = u.Prenom, NomUtilisateur = u.NomUtilisateur, Email = u.Email,
                    Droits = new[] { "Créer", "Viser", "Signer" }.Where(d => natures.Any(n => A(n, d, u.Identifiant))).ToList()
                }).ToList());
        });
        app.MapGet("ParapheurRecherche/ObtenirPrenomNomUtilisateur", (long idUtilisateur) =>
            magasin.Utilisateurs.FirstOrDefault(u => u.Identifiant == idUtilisateur) is { } u
                ? Retour(JsonConvert.SerializeObject(new PrenomNom { Prenom = u.Prenom, Nom = u.Nom })) : Erreur("Utilisateur inconnu"));

        // Services et fonctions : ceux dont un membre a le droit demandé sur la nature.
        Service VueService(ServiceParapheurSeme s, List<UtilisateurSeme> membres) => new()
        {
            Identifiant = s.Identifiant, Libelle = s.Libelle, NombreUtilisateurs = membres.Count,
            ChaineUtilisateurs = string.Join(", ", membres.Select(u => $"{u.Prenom} {u.Nom}"))
        };
        Fonction VueFonction(ServiceParapheurSeme f, List<UtilisateurSeme> membres) => new()
        {
            Identifiant = f.Identifiant, Libelle = f.Libelle, IdentifiantService = f.Service, NombreUtilisateurs = membres.Count,
            LibelleService = semis.Services.FirstOrDefault(s => s.Identifiant == f.Service)?.Libelle,
            ChaineUtilisateurs = string.Join(", ", membres.Select(u => $"{u.Prenom} {u.Nom}"))
        };
        List<UtilisateurSeme> MembresAvecDroit(ServiceParapheurSeme s, int idNature, bool aViser) =>
            Membres(s).Where(u => semis.Natures.Any(n => n.Identifiant == idNature && A(n, Droit(aViser), u.Identifiant))).ToList();
        int Organisation(ServiceParapheurSeme s) => s.Organisation != 0 ? s.Organisation : semis.Services.First(x => x.Identifiant == s.Service).Organisation;

        app.MapGet("ParapheurPreparer/ObtenirListeServices", (long idUtilisateur, int idOrg) =>
            Json(semis.Services.Where(s => s.Organisation == idOrg && s.Utilisateurs.Contains(idUtilisateur)).Select(s => VueService(s, Membres(s)))));
        app.MapGet("ParapheurServices/ObtenirServices", (HttpContext contexte) =>
            Retour(semis.Services.Where(s => s.Organisation == contexte.Session().Organisation).Select(s => VueService(s, Membres(s))).ToList()));
        app.MapGet("ParapheurNatures/ChargerServicesUtilisateurDroitCreer", (bool estAViser, int natures, int idOrg) =>
            Json(semis.Services.Where(s => s.Organisation == idOrg).Select(s => VueService(s, MembresAvecDroit(s, natures, estAViser)))
                .Where(s => s.NombreUtilisateurs > 0)));
        app.MapGet("ParapheurServices/ObtenirChaineDescription", (string typeEtape, int idService, int idNature) =>
            semis.Services.FirstOrDefault(s => s.Identifiant == idService) is { } s
                ? Retour(VueService(s, MembresAvecDroit(s, idNature, EstVisa(typeEtape))).ChaineUtilisateurs) : Erreur("Service inconnu"));
        app.MapGet("ParapheurServices/ObtenirNombreUtilisateurs", (string typeEtape, int idService, int idNature) =>
            semis.Services.FirstOrDefault(s => s.Identifiant == idService) is { } s
                ? Retour(MembresAvecDroit(s, idNature, EstVisa(typeEtape)).Count) : Erreur("Service inconnu"));
        app.MapGet("api/servicesfonction/{idOrg:int}", (int idOrg) =>
            Json(semis.Fonctions.Where(f => Organisation(f) == idOrg).Select(f => new ServiceFonction
            {
                IdentifiantFonction = f.Identifiant, LibelleFonction = f.Libelle, IdentifiantService = f.Service,
                LibelleService = semis.Services.First(s => s.Identifiant == f.Service).Libelle
            })));
        app.MapGet("ParapheurPreparer/ObtenirListeFonctionsOrganisation", (int idOrganisation) =>
            Json(semis.Fonctions.Where(f => Organisation(f) == idOrganisation).Select(f => VueFonction(f, Membres(f)))));
        app.MapGet("ParapheurFonctions/ObtenirListeFonctionsDetailleesParOrganisation", (int idOrganisation, int idNature, string typeEtape) =>
            Retour(semis.Fonctions.Where(f => Organisation(f) == idOrganisation).Select(f => VueFonction(f, MembresAvecDroit(f, idNature, EstVisa(typeEtape))))
                .Where(f => f.NombreUtilisateurs > 0).ToList()));
        app.MapGet("ParapheurFonctions/ObtenirChaineDescription", (string typeEtape, int idFonction, int idNature) =>
            semis.Fonctions.FirstOrDefault(f => f.Identifiant == idFonction) is { } f
                ? Retour(VueFonction(f, MembresAvecDroit(f, idNature, EstVisa(typeEtape))).ChaineUtilisateurs) : Erreur("Fonction inconnue"));
        app.MapGet("ParapheurFonctions/ObtenirNombreUtilisateurs", (string typeEtape, int idFonction, int idNature) =>
            semis.Fonctions.FirstOrDefault(f => f.Identifiant == idFonction) is { } f
                ? Retour(MembresAvecDroit(f, idNature, EstVisa(typeEtape)).Count) : Erreur("Fonction inconnue"));
        app.MapGet("ParapheurNatures/ChargerFonctionsUtilisateur", (int idOrg, int idService, bool estAViser, int natures) =>
            Json(semis.Fonctions.Where(f => f.Service == idService).Select(f => VueFonction(f, MembresAvecDroit(f, natures, estAViser)))
                .Where(f => f.NombreUtilisateurs > 0)));

        // Modèles de circuits : ceux de la nature, pour tous les services ou pour celui du dossier.
        IEnumerable<ModeleCircuitSeme> Modeles(int idNature, int? idService = null) =>
            semis.Modeles.Where(m => m.Nature == idNature && (idService == null || m.Service == 0 || m.Service == idService));
        Circuit VueModele(ModeleCircuitSeme m) => new() { Identifiant = m.Identifiant, Libelle = m.Libelle };
        app.MapGet("ParapheurPreparer/ObtenirListeModeles", (int idService, int idNature, int idOrg) =>
            Json(Modeles(idNature, idService).Select(VueModele).Prepend(new Circuit { Identifiant = -1, Libelle = "Circuit personnalisé" })));
        app.MapGet("ParapheurPreparer/ObtenirModeleViaId", (int idModele) =>
            semis.Modeles.FirstOrDefault(m => m.Identifiant == idModele) is { } m
                ? Json(new ModeleParapheur { Circuits = magasin.EtapesDuModele(m), Modele = new Element { Identifiant = m.Identifiant, Libelle = m.Libelle } })
                : Results.NotFound());
        app.MapGet("ParapheurRecherche/ObtenirModeles", (int idNature) => Json(Modeles(idNature).Select(VueModele)));
        app.MapGet("ParapheurRecherche/ObtenirModelesCircuits", (int[] idsNature) =>
            Retour(semis.Modeles.Where(m => idsNature.Contains(m.Nature)).Select(m => new IdLibelle(m.Identifiant, m.Libelle)).ToList()));
        app.MapGet("ParapheurCircuits/ObtenirDetailsCircuitPourDroit", (int idNature) =>
            Retour(Modeles(idNature).Select(m => new DetailCircuitPourDroit
            {
                IdCircuit = m.Identifiant, PossedeWebsignature = m.Etapes.Any(e => e.Destinataire == "ActeurExterne"),
                PossedeWebsignatureSimple = m.Etapes.Any(e => e.Destinataire == "ActeurExterne")
            }).ToList()));

        // Circuit d'un dossier : lecture, droits sur une étape, modification des étapes à venir, calcul hiérarchique.
        app.MapGet("ParapheurCircuits/ObtenirCircuit", (int idDossier) =>
            magasin.Trouver(idDossier) is { } d ? Retour(d.Parapheur.Circuits) : Erreur("Dossier introuvable"));
        app.MapGet("ParapheurCircuits/VerifierDroitsEtape", (long idEtape, HttpContext contexte) =>
        {
            var d = magasin.Dossiers.ToList().FirstOrDefault(x => x.Parapheur.Circuits.Any(c => c.Code == idEtape));
            var (propre, delegation) = d == null ? (false, false) : magasin.Droit(d, d.Parapheur.Circuits.First(c => c.Code == idEtape), contexte.Session().Id);
            return Retour(propre || delegation);
        });
        app.MapPost("ParapheurCircuits/Enregistrer", async (HttpContext contexte) =>
        {
            var corps = await Corps(contexte.Request);
            if (magasin.Trouver(corps.Lire<int>("parapheurId")) is not { } d)
                return Results.NotFound();
            var recues = corps.Lire<List<Circuit>>("Circuit") ?? [];
            if (recues.Count == 0)
                return Results.BadRequest();
            var p = d.Parapheur;
            var realisees = p.Circuits.Where(c => c.Etat).ToList();
            var aVenir = recues.Where(c => !realisees.Any(r => r.Code == c.Code && c.Code > 0)).ToList();
            foreach (var etape in aVenir)
            {
                etape.Code = p.Circuits.Any(c => c.Code == etape.Code) ? etape.Code : magasin.NouvelleEtape();
                (etape.Etat, etape.DateRealisation) = (false, null);
                // Le choix d'un utilisateur (DialogActeurCircuit) donne son identifiant de connexion : l'étape porte son nom.
                etape.Libelle = etape.Destinataire == Circuit.CategorieDestinataire.Utilisateur ? magasin.Nom(etape.Identifiant)
                    : etape.Libelle ?? magasin.LibelleActeur(etape.Destinataire.ToString(), etape.Identifiant);
            }
            var enCours = d.EtapeEnCours;
            p.Circuits = realisees.Concat(aVenir).ToList();
            // L'étape en attente peut avoir changé : la première étape à venir attend désormais.
            if (enCours != null && aVenir.Count > 0)
            {
                aVenir.ForEach(e => e.DateEnAttente = null);
                aVenir[0].DateEnAttente = aVenir[0].Code == enCours.Code ? enCours.DateEnAttente : DateTime.Now.ToString(MagasinParapheur.FormatDate);
                p.Etat = aVenir[0].Type == Circuit.TypeEtape.Visa ? 13 : 12;
            }
            else if (enCours != null)
                p.Etat = 2;
            // L'historique de la modification est enregistré par l'appelant (ParapheurHistorique/Enregistrer).
            return Results.Ok();
        });
        // Étape hiérarchique : elle devient une étape par membre du service qui a le droit sur la nature, hors référent.
        app.MapPost("ParapheurCircuits/CalculerCircuitHierarchique", async (HttpRequest requete) =>
        {
            var corps = await Corps(requete);
            var etape = corps.Lire<Circuit>("circuitEditable") ?? new Circuit();
            var service = semis.Services.FirstOrDefault(s => s.Identifiant == corps.Lire<int>("idService"));
            int nature = magasin.Trouver(corps.Lire<int>("idDossier"))?.Nature ?? 0;
            long referent = corps.Lire<long>("idReferent");
            if (service == null)
                return Erreur("Service inconnu");
            return Retour(MembresAvecDroit(service, nature, etape.Type == Circuit.TypeEtape.Visa).Where(u => u.Identifiant != referent)
                .Select(u => new Circuit
                {
                    Code = magasin.NouvelleEtape(), Type = etape.Type, Destinataire = Circuit.CategorieDestinataire.Utilisateur,
                    Identifiant = (int)u.Identifiant, Libelle = magasin.Nom(u.Identifiant), NePasCalculerCircuitHierarchique = true
                }).ToList());
        });

        // Délégations de l'utilisateur (données ou reçues) ; dans un dossier, celles dont le délégant doit encore intervenir.
        app.MapGet("ParapheurDelegation/ObtenirDelegationsTemporairesOuPermanentes",
            (long idUsr, bool permanente, string nature, int? idMsgDansLequelDelegantDoitIntervenir) =>
        {
            var d = idMsgDansLequelDelegantDoitIntervenir is int id ? magasin.Trouver(id) : null;
            var aVenir = d?.Parapheur.Circuits.Where(c => !c.Etat).SelectMany(magasin.Acteurs).ToList();
            return Retour(magasin.Delegations.ToList()
                .Where(x => (x.Delegant == idUsr || x.Delegue == idUsr) && x.Permanente == permanente)
                .Where(x => nature == null || x.Nature == 0 || semis.Natures.FirstOrDefault(n => n.Identifiant == x.Nature)?.Libelle == nature)
                .Where(x => aVenir == null || aVenir.Contains(x.Delegant))
                .Select(x => new
                {
                    x.Identifiant, x.DateDebut, x.DateFin, x.Delegant, x.Delegue, x.LectureSeule, x.Nature, x.Permanente, EstDelegue = x.Delegue == idUsr,
                    LibelleNature = semis.Natures.FirstOrDefault(n => n.Identifiant == x.Nature)?.Libelle ?? "Toutes les natures",
                    NomDelegant = magasin.Nom(x.Delegant), NomDelegue = magasin.Nom(x.Delegue)
                }).ToList());
        });
        app.MapPost("ParapheurDelegation/AjouterDelegation", async (bool permanente, int idOrg, HttpContext contexte) =>
        {
            var session = contexte.Session();
            // Une demande par nature : {dateDebut, dateFin, delegant, delegue, lectureSeule, visibilite, idNature}.
            var demandes = Newtonsoft.Json.Linq.JArray.Parse(await new StreamReader(contexte.Request.Body).ReadToEndAsync()).OfType<Newtonsoft.Json.Linq.JObject>()
                .Select(j => new DelegationParapheur
                {
                    DateDebut = j.Lire<DateTime?>("dateDebut"), DateFin = j.Lire<DateTime?>("dateFin"), Delegant = j.Lire<long>("delegant"),
                    Delegue = j.Lire<long>("delegue"), LectureSeule = j.Lire<bool>("lectureSeule"), Nature = j.Lire<int>("idNature")
                }).ToList();
            bool valide = demandes.Count > 0 && demandes.All(x => x.Delegant == session.Id && x.Delegue != x.Delegant
                && magasin.Utilisateurs.Any(u => u.Identifiant == x.Delegue)
                && (permanente || (x.DateDebut != null && x.DateFin != null && x.DateFin >= x.DateDebut)));
            if (!valide)
                return Vrai(false);
            foreach (var x in demandes)
            {
                x.Identifiant = magasin.NouveauCode();
                x.Permanente = permanente;
                x.DateDebut ??= DateTime.Today;
                magasin.Delegations.Add(x);
            }
            return Vrai(true);
        });
        app.MapPut("ParapheurDelegation/SupprimerDelegation", (int idDelegation, HttpContext contexte) =>
            Vrai(magasin.Delegations.RemoveAll(x => x.Identifiant == idDelegation && (x.Delegant == contexte.Session().Id || x.Delegue == contexte.Session().Id)) > 0));

        // Options de l'organisation et profils de recherche prédéfinis.
        app.MapGet("ParapheurOptions/ObtenirOptions", (int idOrg) =>
            semis.Organisations.FirstOrDefault(o => o.Identifiant == idOrg) is { } o ? Json(o.Options ?? new OptionsParametres()) : Results.NotFound());
        app.MapGet("ParapheurProfil/GestionProfilsPredefinis", (int etat, Magasin profils) =>
        {
            profils.AssurerProfilsPredefinis(IdModule, etat, "DateReference");
            return Results.Ok();
        });

        // Préparation : acteurs externes favoris, contact, formulaires (aucun formulaire iXFormulaire n'est rattaché aux dossiers du bouchon).
        app.MapGet("ParapheurPreparer/ObtenirListeActeursExternesFavoris", () => Retour(magasin.ActeursExternesFavoris));
        app.MapPost("ParapheurPreparer/AjouterActeurExterneFavori", async (HttpRequest requete) =>
        {
            var acteur = (await Corps(requete)).ToObject<EtapeActeurExterne>();
            bool ajout = !string.IsNullOrWhiteSpace(acteur.Email) && !magasin.ActeursExternesFavoris.Any(a => a.Email == acteur.Email);
            if (ajout)
                magasin.ActeursExternesFavoris.Add(acteur);
            return Retour(ajout);
        });
        app.MapPost("ParapheurPreparer/SupprimerActeurExterneFavori", async (HttpRequest requete) =>
        {
            var acteur = (await Corps(requete)).ToObject<EtapeActeurExterne>();
            return Retour(magasin.ActeursExternesFavoris.RemoveAll(a => a.Email == acteur.Email) > 0);
        });
        app.MapPost("ParapheurPreparer/EnvoyerContact", async (HttpRequest requete) =>
        {
            var contact = await Corps(requete);
            return Json(contact.Properties().Any(p => p.Value.Type == Newtonsoft.Json.Linq.JTokenType.String && !string.IsNullOrWhiteSpace((string)p.Value)));
        });
        app.MapGet("ParapheurPreparer/PossedeiXFormulaire", (HttpContext contexte) =>
            contexte.Session().Utilisateur.Roles.Any(r => r.StartsWith("128")) ? Retour(true) : Erreur("iXFormulaire n'est pas disponible"));
        app.MapGet("ParapheurPreparer/ObtenirListeFormulairesUtilisateur", (int identifiantMessage) =>
            Retour(magasin.Trouver(identifiantMessage)?.Formulaires ?? []));
        // Annexes produites par la page du formulaire depuis la dernière demande.
        app.MapGet("ParapheurPreparer/ObtenirAnnexesFormulairesUtilisateur", (int identifiantMessage) =>
        {
            var annexes = magasin.Trouver(identifiantMessage)?.AnnexesFormulaires ?? [];
            var rendues = annexes.ToList();
            annexes.Clear();
            return Retour(rendues);
        });

        // Tableau de bord de l'utilisateur : dossiers émis par état, dossiers à viser et à signer par nature, service et organisation.
        DossierTableauDeBord Compter(IEnumerable<DossierParapheurStocke> dossiers, SessionParapheur session, DossierTableauDeBord ligne)
        {
            foreach (var d in dossiers.Where(d => d.EtapeEnCours != null))
            {
                var (propre, delegation) = magasin.Droit(d, d.EtapeEnCours, session.Id);
                bool visa = d.Parapheur.Etat == 13;
                if (propre)
                    _ = visa ? ligne.NombreDossiersAViser++ : ligne.NombreDossiersASigner++;
                else if (delegation)
                    _ = visa ? ligne.NombreDossiersAViserParDelegation++ : ligne.NombreDossiersASignerParDelegation++;
            }
            return ligne;
        }
        List<DossierParapheurStocke> DeLOrganisation(int organisation) => magasin.Dossiers.ToList().Where(d => d.Organisation == organisation).ToList();
        app.MapGet("ParapheurTableauDeBord/ObtenirDossiersEmis", (HttpContext contexte) =>
        {
            var session = contexte.Session();
            return Retour(DeLOrganisation(session.Organisation).Where(d => d.Redacteur == session.Id || d.Referent == session.Id)
                .Where(d => d.Parapheur.Etat is not (97 or 98)).GroupBy(d => d.Parapheur.Etat)
                .Select(g => new DossierParEtat { Etat = g.Key, Nombre = g.Count() }).ToList());
        });
        app.MapGet("ParapheurTableauDeBord/ObtenirDossiersParNature", (HttpContext contexte) =>
        {
            var session = contexte.Session();
            return Retour(DeLOrganisation(session.Organisation).Where(d => d.Parapheur.Etat is not (97 or 98)).GroupBy(d => d.Nature)
                .Select(g => Compter(g, session, new DossierTableauDeBord { IdentifiantNature = g.Key, LibelleCategorie = g.First().Parapheur.Natures[0].Libelle }))
                .Where(l => l.Total > 0).ToList());
        });
        app.MapGet("ParapheurTableauDeBord/ObtenirDossiersParService", (HttpContext contexte) =>
        {
            var session = contexte.Session();
            return Retour(DeLOrganisation(session.Organisation).Where(d => d.Parapheur.Etat is not (97 or 98)).GroupBy(d => d.Service)
                .Select(g => Compter(g, session, new DossierTableauDeBord { IdentifiantService = g.Key, LibelleCategorie = g.First().Parapheur.Emetteur.ServiceSelectionne.Libelle }))
                .Where(l => l.Total > 0).ToList());
        });
        // Par organisation : celles où l'utilisateur est membre d'un service ; la ligne mène au changement d'organisation.
        app.MapGet("ParapheurTableauDeBord/ObtenirDossiersParOrganisation", (HttpContext contexte) =>
        {
            var session = contexte.Session();
            return Retour(semis.Organisations.Where(o => semis.Services.Any(s => s.Organisation == o.Identifiant && s.Utilisateurs.Contains(session.Id)))
                .Select(o => (DossierParOrganisation)Compter(DeLOrganisation(o.Identifiant), session,
                    new DossierParOrganisation { LibelleCategorie = o.Libelle, IdentifiantSpecifique = o.IdentifiantSpecifique }))
                .ToList());
        });
    }
}
