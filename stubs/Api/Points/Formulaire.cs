/*
 * Maps HTTP endpoints that serve form templates, user entries and transformation records held in
 * lists of the DonneesFormulaire service, and does most reads and changes of those lists inside
 * lock (d). Replies are mostly wrapped by Ok or Erreur into an object with error, message and
 * payload, while downloads return files that Pdf builds from the label and value pairs Champs
 * takes from a template's components and an entry's JSON values. New identifiers are the current
 * maximum plus one, so they depend on what the lists hold at the time of the call. Entries saved
 * from the embedded page go through Enregistrer, and entries exported as dossiers go through
 * ExporterVersParapheur, which moves them to state 2 and marks them exported; the delete, export
 * and save endpoints then refuse an exported entry. The HTML in PageV4 fetches its template by
 * token and posts its values back to the annexe endpoint.
 */
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Api.Donnees;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Net.Http.Headers;
using Module.Formulaire.Modeles;

namespace Api.Points;

/// <summary>
/// iXFormulaire : modèles de formulaires (natures, associations, gestion, copie, import/export), saisies
/// (listes à préparer et de suivi, copie, suppression, historique, téléchargement, aperçu, PDF agrégés, export vers iXParapheur)
/// sur les données semées dans Donnees/formulaire.json ; pages V4 des formulaires (iframes) en simple remplaçant.
/// </summary>
public static class Formulaire
{
    public record RechercheFormulaire(string DateDebutRecherche, string DateFinRecherche, List<int> IdsModel, List<int> IdsNature, bool EstSuiviDossier);
    public record IdentifiantsFormulaire(List<int> IdentifiantFormulaire);
    public record SelectionFormulaire(List<int> IdsFormulaireSelectionne, int Etat);
    public record FichierFormulaire(int IdentifiantFormulaire, string Json);
    public record DroitSurNature(string Droit, List<int> IdsNature);
    public record AgregationModele(int IdentifiantFormulaire, List<int> IdsFormulaireUtilisateur, bool IsConsultation);
    public record AgregationNature(int IdNature, List<int> IdentifiantsFormulaireUtilisateur);
    public record AnnexeFormulaire(string Token, int IdMessage, string Valeurs);

    private static readonly JsonSerializerOptions web = new(JsonSerializerDefaults.Web);

    private static object Ok(object payload) => new { error = false, message = "", payload };
    private static object Erreur(string message) => new { error = true, message, payload = (object)null };

    public static void MapFormulaire(this WebApplication app)
    {
        var d = app.Services.GetRequiredService<DonneesFormulaire>();

        // Natures (tous droits confondus dans le bouchon) et associations modèle <-> nature.
        app.MapGet("api/formulaire/v1/natures", (string droit) => Ok(d.Natures));
        app.MapGet("api/formulaire/v1/natures/associations", () => { lock (d) return Ok(d.Associations()); });
        app.MapPost("api/formulaire/v1/natures/associations/save/{idFormulaire:int}", async (int idFormulaire, HttpRequest requete) =>
        {
            // Lecture tolérante comme celle du serveur d'origine (Newtonsoft) : le client envoie aussi des clés sans guillemets.
            var corps = Newtonsoft.Json.Linq.JToken.Parse(await new StreamReader(requete.Body).ReadToEndAsync());
            var liste = corps as Newtonsoft.Json.Linq.JArray ?? corps["associations"] as Newtonsoft.Json.Linq.JArray ?? [];
            lock (d)
            {
                var modele = d.Modele(idFormulaire);
                if (modele == null) return Results.Ok(Erreur("Modèle de formulaire inconnu."));
                modele.IdsNature = liste.Select(a => ((Newtonsoft.Json.Linq.JObject)a).GetValue("identifiantNature", StringComparison.OrdinalIgnoreCase).ToObject<int>()).Distinct().ToList();
            }
            return Results.Ok(Ok(true));
        });

        // Modèles.
        app.MapGet("Formulaire/RecupererModelesFormulaires", (bool isConsultation) => { lock (d) return Ok(d.Modeles.Select(d.Vue)); });
        app.MapGet("Formulaire/RecupererModelesFormulairesGestion", () => { lock (d) return Ok(d.Modeles.Select(d.Vue)); });
        app.MapGet("Formulaire/RecupererLeFormulaire", (int identifiantFormulaire) => { lock (d) return d.Modele(identifiantFormulaire) is { } m ? Ok(d.Vue(m)) : Erreur("Modèle de formulaire inconnu."); });
        app.MapGet("Formulaire/RecupererModeleFormulaireGestion", (int idModeleFormulaire) => { lock (d) return d.Modele(idModeleFormulaire) is { } m ? Ok(d.Vue(m)) : Erreur("Modèle de formulaire inconnu."); });
        app.MapPost("Formulaire/Enregistrer", (ModeleSeme modele) =>
        {
            if (string.IsNullOrWhiteSpace(modele.Libelle)) return Erreur("Le nom du formulaire est obligatoire.");
            lock (d)
            {
                var existant = d.Modele(modele.Identifiant);
                if (existant is { HasBeenLocked: true }) return Erreur("Le formulaire est verrouillé : il n'est plus modifiable.");
                modele.UpdatedBy = d.NomUtilisateur;
                modele.UpdatedAt = DateTime.Now;
                if (existant == null)
                {
                    modele.Identifiant = d.Modeles.Select(m => m.Identifiant).DefaultIfEmpty(0).Max() + 1;
                    modele.CreatedBy = d.NomUtilisateur;
                    d.Modeles.Add(modele);
                }
                else
                {
                    modele.CreatedBy = existant.CreatedBy;
                    modele.HasBeenLocked = modele.HasBeenLocked || modele.IsLock;
                    d.Modeles[d.Modeles.IndexOf(existant)] = modele;
                }
                return Ok(modele.Identifiant);
            }
        });
        app.MapGet("Formulaire/GenererToken", () => Ok(Guid.NewGuid().ToString("N")));
        app.MapPost("Formulaire/DupliquerLesFormulaires", (IdentifiantsFormulaire ids) =>
        {
            lock (d)
                return Ok(ids.IdentifiantFormulaire.Select(d.Modele).Where(m => m != null).Select(m =>
                {
                    var copie = JsonSerializer.Deserialize<ModeleSeme>(JsonSerializer.Serialize(m, web), web);
                    copie.Identifiant = d.Modeles.Max(x => x.Identifiant) + 1;
                    copie.Libelle = $"{m.Libelle} (copie)";
                    copie.IsPublish = false; copie.HasBeenLocked = false; copie.Token = null;
                    copie.CreatedBy = copie.UpdatedBy = d.NomUtilisateur; copie.UpdatedAt = DateTime.Now;
                    copie.IdsNature = [];
                    d.Modeles.Add(copie);
                    return copie.Identifiant;
                }).ToList());
        });
        app.MapDelete("Formulaire/SupprimerModeleFormulaire", (int identifiantFormulaire) =>
        {
            lock (d)
            {
                var modele = d.Modele(identifiantFormulaire);
                if (modele == null) return Erreur("Modèle de formulaire inconnu.");
                if (d.Saisies.Any(s => s.IdentifiantFormulaire == identifiantFormulaire))
                    return Erreur($"Le modèle « {modele.Libelle} » a des saisies : il ne peut pas être supprimé.");
                d.Modeles.Remove(modele);
                return Ok(true);
            }
        });
        app.MapPost("Formulaire/ExporterConfiguration", (int identifiantFormulaire) =>
        {
            lock (d)
                return d.Modele(identifiantFormulaire) is { } m
                    ? Results.File(Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new { formulaire = new { m.Libelle, m.Components, m.TemplateRenommage, m.IsOneShot, m.IsSessionRequired, m.IsMonoRemplissage, m.IsReferentIncluded, m.CustomCss } }, web)), "application/json")
                    : Results.NotFound();
        });
        app.MapPost("Formulaire/ImporterConfiguration", async (bool import, int idNatureFormulaire, HttpRequest requete) =>
        {
            // Le client envoie le fichier en « attachment », que ReadFormAsync ne range pas parmi les fichiers : la section est lue telle quelle.
            var limite = HeaderUtilities.RemoveQuotes(MediaTypeHeaderValue.Parse(requete.ContentType).Boundary).Value;
            var section = await new MultipartReader(limite, requete.Body).ReadNextSectionAsync();
            if (section == null) return Results.BadRequest();
            var json = await JsonNode.ParseAsync(section.Body);
            var modele = (json?["formulaire"] ?? json).Deserialize<ModeleSeme>(web);
            lock (d)
            {
                modele.Identifiant = d.Modeles.Select(m => m.Identifiant).DefaultIfEmpty(0).Max() + 1;
                modele.Libelle ??= Path.GetFileNameWithoutExtension(section.GetContentDispositionHeader()?.FileName.Value);
                modele.IdsNature = idNatureFormulaire > 0 ? [idNatureFormulaire] : [];
                modele.CreatedBy = modele.UpdatedBy = d.NomUtilisateur; modele.UpdatedAt = DateTime.Now;
                d.Modeles.Add(modele);
            }
            return Results.Ok(Ok(modele.Identifiant));
        });
        app.MapGet("Formulaire/RecupererLesFormulairesTransformations", (int identifiantFormulaire) => { lock (d) return Ok(d.Transformations.Where(t => t.IdentifiantFormulaire == identifiantFormulaire)); });
        app.MapPost("Formulaire/AjouterXslt", async (int identifiantFormulaire, string typeExport, HttpRequest requete) =>
        {
            var fichier = (await requete.ReadFormAsync()).Files.FirstOrDefault();
            lock (d)
            {
                var t = new TransformationSemee { Identifiant = d.Transformations.Select(x => x.Identifiant).DefaultIfEmpty(0).Max() + 1, IdentifiantFormulaire = identifiantFormulaire, Libelle = fichier?.FileName, TypeExport = typeExport };
                d.Transformations.Add(t);
                return Ok(t.Identifiant);
            }
        });
        app.MapDelete("Formulaire/SupprimerXslt", (int identifiantFormulaireTransformation) => { lock (d) return Ok(d.Transformations.RemoveAll(t => t.Identifiant == identifiantFormulaireTransformation) > 0); });
        app.MapGet("Formulaire/UtilisateurPossedeDroitSurNatureParapheur", (long idUtilisateur, int idNature) => Ok(true));
        app.MapPost("Formulaire/ObtenirUtilisateursParDroitSurNature", (DroitSurNature droit, Magasin magasin) =>
            Ok(magasin.Utilisateurs.Where(u => u.Roles.Contains($"128-{droit.Droit}")).Select(u => new { u.Identifiant, u.Nom, u.Prenom, u.NomUtilisateur, u.Email })));

        // Saisies.
        app.MapPost("api/formulaire/v1/formulairesUtilisateurs", (RechercheFormulaire r) =>
        {
            var debut = DateTime.Parse(r.DateDebutRecherche);
            var fin = DateTime.Parse(r.DateFinRecherche).Date;
            lock (d)
                return Ok(d.Saisies.Where(s => s.Etat == (r.EstSuiviDossier ? 2 : 1) && s.DateCreation.Date >= debut && s.DateCreation.Date <= fin
                        && (r.IdsModel == null || r.IdsModel.Count == 0 || r.IdsModel.Contains(s.IdentifiantFormulaire))
                        && (r.IdsNature == null || r.IdsNature.Count == 0 || d.Modele(s.IdentifiantFormulaire).IdsNature.Intersect(r.IdsNature).Any()))
                    .Select(d.Vue).ToList());
        });
        app.MapPost("api/formulaire/v1/formulairesUtilisateursSelectionne", (SelectionFormulaire s) =>
        {
            lock (d)
                return Ok(d.Saisies.Where(x => s.IdsFormulaireSelectionne.Contains(x.Identifiant)).Select(x => new
                { identifiant = x.Identifiant, dateCreation = x.DateCreation, libelleModele = d.Modele(x.IdentifiantFormulaire)?.Libelle, valeurs = x.Valeurs }).ToList());
        });
        app.MapPost("FormulairePreparer/SupprimerLesFormulaires", (IdentifiantsFormulaire ids) =>
        {
            lock (d)
            {
                var saisies = d.Saisies.Where(s => ids.IdentifiantFormulaire.Contains(s.Identifiant)).ToList();
                if (saisies.Count == 0) return Erreur("Aucune saisie à supprimer.");
                if (saisies.FirstOrDefault(s => s.EstExporte) is { } exportee) return Erreur($"La saisie « {exportee.IdentifiantSpecifique} » est exportée : elle ne peut pas être supprimée.");
                d.Saisies.RemoveAll(saisies.Contains);
                return Ok(true);
            }
        });
        app.MapPost("FormulairePreparer/DupliquerLesFormulaires", (IdentifiantsFormulaire ids) =>
        {
            lock (d)
                return Ok(d.Saisies.Where(s => ids.IdentifiantFormulaire.Contains(s.Identifiant)).ToList().Select(s =>
                {
                    var copie = JsonSerializer.Deserialize<SaisieSemee>(JsonSerializer.Serialize(s, web), web);
                    copie.Identifiant = d.Saisies.Max(x => x.Identifiant) + 1;
                    copie.IdentifiantSpecifique = $"{s.IdentifiantSpecifique} (copie)";
                    copie.Etat = 1; copie.EstExporte = false;
                    copie.DateCreation = copie.DateModification = DateTime.Now;
                    copie.Historique = [];
                    d.Saisies.Add(copie);
                    d.Tracer(copie, "Création (copie)");
                    return copie.Identifiant;
                }).ToList());
        });
        app.MapGet("FormulairePreparer/RecupererHistorique", (int identifiantFormulaireUtilisateur) =>
        {
            lock (d)
                return d.Saisies.FirstOrDefault(s => s.Identifiant == identifiantFormulaireUtilisateur) is { } s ? Ok(s.Historique) : Erreur("Saisie inconnue.");
        });
        app.MapPost("FormulairePreparer/Telecharger", (FichierFormulaire f) =>
        {
            lock (d)
                return d.Modele(f.IdentifiantFormulaire) is { } m
                    ? Results.File(Pdf(m.Libelle, Champs(m, f.Json)), "application/pdf")
                    : Results.File(Encoding.UTF8.GetBytes(f.Json ?? "{}"), "application/json");
        });
        app.MapPost("FormulairePreparer/GenererApercu", (FichierFormulaire f) =>
        {
            lock (d)
                return d.Modele(f.IdentifiantFormulaire) is { } m ? Results.File(Pdf(m.Libelle, Champs(m, f.Json)), "application/octet-stream") : Results.NotFound();
        });
        // Export de saisies vers iXParapheur, avec la configuration choisie (sinon celle du modèle) : voir ExporterVersParapheur.
        app.MapPost("FormulairePreparer/ExporterVersParapheur", async (HttpRequest requete, Magasin portail, MagasinParapheur parapheur) =>
        {
            var corps = Newtonsoft.Json.Linq.JObject.Parse(await new StreamReader(requete.Body).ReadToEndAsync());
            var ids = corps["identifiantFormulaire"]?.ToObject<List<int>>() ?? [];
            var configuration = corps["exportVersParapheurConfiguration"]?.ToObject<ExportVersParapheurConfiguration>();
            if (portail.Connecte(requete) is not { } redacteur)
                return Results.Unauthorized();
            lock (d)
            {
                var saisies = d.Saisies.Where(x => ids.Contains(x.Identifiant)).ToList();
                if (saisies.Count == 0) return Results.Ok(Erreur("Aucune saisie à exporter."));
                if (saisies.FirstOrDefault(x => x.EstExporte) is { } exportee) return Results.Ok(Erreur($"La saisie « {exportee.IdentifiantSpecifique} » est déjà exportée."));
                foreach (var saisie in saisies)
                    if (ExporterVersParapheur(d, parapheur, saisie, configuration, redacteur.Identifiant) is { } erreur)
                        return Results.Ok(Erreur(erreur));
                return Results.Ok(Ok(true));
            }
        });
        app.MapPost("FormulaireConsultation/TelechargerParModele", (AgregationModele a) => Agreger(d, a.IdsFormulaireUtilisateur, m => m.Identifiant == a.IdentifiantFormulaire));
        app.MapPost("FormulaireConsultation/TelechargerParNature", (AgregationNature a) => Agreger(d, a.IdentifiantsFormulaireUtilisateur, m => m.IdsNature.Contains(a.IdNature)));

        // Pages V4 des formulaires affichées en iframe (remplaçant) et enregistrement d'une saisie depuis l'iframe.
        // Le jeton de leur adresse est celui d'une saisie (Form/Edit/{jeton}) ou d'un modèle (Form/{jeton}).
        (SaisieSemee, ModeleSeme) ParJeton(string token)
        {
            var saisie = d.Saisies.FirstOrDefault(s => s.Token == token);
            return (saisie, saisie != null ? d.Modele(saisie.IdentifiantFormulaire) : d.Modeles.FirstOrDefault(m => m.Token == token));
        }
        app.MapGet("Form/{*chemin}", (string chemin) => Results.Content(PageV4, "text/html"));
        app.MapGet("api/formulaire/v4/modele", (string token, int? idMsg) =>
        {
            lock (d)
            {
                var (saisie, modele) = ParJeton(token);
                modele ??= saisie == null ? d.Modele(idMsg ?? 0) : null;
                return modele == null ? Results.NotFound() : Results.Ok(new { modele.Identifiant, modele.Libelle, modele.Components, valeurs = saisie?.Valeurs });
            }
        });
        app.MapPost("api/formulaire/v4/saisie", (SaisieSemee recue, Magasin portail, MagasinParapheur parapheur) =>
        {
            lock (d)
            {
                var saisie = d.Saisies.FirstOrDefault(s => s.Identifiant == recue.Identifiant && recue.Identifiant > 0);
                if (saisie?.EstExporte == true) return Results.Ok(Erreur("La saisie est exportée : elle n'est plus modifiable."));
                saisie = Enregistrer(d, saisie, recue.IdentifiantFormulaire, recue.Valeurs);
                saisie.IdentifiantSpecifique = recue.IdentifiantSpecifique;
                if (recue.IdentifiantReferent > 0)
                    saisie.IdentifiantReferent = recue.IdentifiantReferent;
                // Modèle à export iXParapheur : la saisie enregistrée est exportée (la page V4 n'a pas de session : auteur du bouchon).
                if (d.Modele(saisie.IdentifiantFormulaire)?.TypeExport == "ExportParapheur"
                    && ExporterVersParapheur(d, parapheur, saisie, null, portail.Utilisateurs[0].Identifiant) is { } erreur)
                    return Results.Ok(Erreur(erreur));
                return Results.Ok(Ok(saisie.Identifiant));
            }
        });
        // Formulaire rempli depuis iXParapheur (nouvelle saisie d'un modèle, ou saisie modifiée) : son PDF devient une annexe
        // du dossier, rendue ensuite par ParapheurPreparer/ObtenirAnnexesFormulairesUtilisateur.
        app.MapPost("api/formulaire/v4/annexe", (AnnexeFormulaire a, MagasinParapheur parapheur) =>
        {
            lock (d)
            {
                var (saisie, modele) = ParJeton(a.Token);
                if (parapheur.Trouver(a.IdMessage) is not { } dossier || modele == null) return Results.NotFound();
                saisie = Enregistrer(d, saisie, modele.Identifiant, a.Valeurs);
                saisie.IdentifiantSpecifique ??= modele.Libelle;
                // La saisie part avec le dossier : suivie et exportée dans iXFormulaire.
                saisie.Etat = 2;
                saisie.EstExporte = true;
                var fichier = parapheur.AjouterFichier(a.IdMessage, modele.Libelle + ".pdf", Pdf(modele.Libelle, Champs(modele, a.Valeurs)));
                dossier.JoindreFormulaire(saisie.Token, fichier);
                dossier.AnnexesFormulaires.Add(fichier);
                return Results.Ok(Ok(fichier.Identifiant));
            }
        });
    }

    /// <summary>Crée la saisie du modèle si elle n'existe pas, range ses valeurs et trace le changement.</summary>
    private static SaisieSemee Enregistrer(DonneesFormulaire d, SaisieSemee saisie, int idModele, string valeurs)
    {
        if (saisie == null)
        {
            saisie = new SaisieSemee { Identifiant = d.Saisies.Select(s => s.Identifiant).DefaultIfEmpty(100).Max() + 1, Etat = 1, DateCreation = DateTime.Now, IdentifiantFormulaire = idModele, Token = Guid.NewGuid().ToString("N") };
            d.Saisies.Add(saisie);
            d.Tracer(saisie, "Création");
        }
        else
            d.Tracer(saisie, "Modification");
        saisie.Valeurs = valeurs;
        saisie.DateModification = DateTime.Now;
        return saisie;
    }

    /// <summary>
    /// Un dossier iXParapheur par saisie : le PDF de la saisie en document principal, ses valeurs en annexe JSON si demandé,
    /// transmis si « Transférer automatiquement » ; la saisie passe au suivi, exportée. Rend le message d'erreur, ou null.
    /// </summary>
    private static string ExporterVersParapheur(DonneesFormulaire d, MagasinParapheur parapheur, SaisieSemee saisie,
        ExportVersParapheurConfiguration configuration, long idRedacteur)
    {
        var modele = d.Modele(saisie.IdentifiantFormulaire);
        configuration ??= string.IsNullOrEmpty(modele?.TypeExportConfiguration) ? null
            : Newtonsoft.Json.JsonConvert.DeserializeObject<ExportVersParapheurConfiguration>(modele.TypeExportConfiguration);
        if (modele == null || configuration is not { Nature: > 0 })
            return "La configuration de l'export vers iXParapheur est incomplète.";
        string libelle = string.IsNullOrWhiteSpace(saisie.IdentifiantSpecifique) ? modele.Libelle : saisie.IdentifiantSpecifique;
        var dossier = parapheur.CreerDepuisExport(libelle, configuration.Nature, configuration.Service, configuration.Modele, idRedacteur,
            libelle + ".pdf", Pdf(modele.Libelle, Champs(modele, saisie.Valeurs)), configuration.Referent);
        if (dossier == null)
            return "Nature iXParapheur inconnue.";
        dossier.JoindreFormulaire(saisie.Token, dossier.Parapheur.DocumentPrincipal);
        if (configuration.AnnexeJsonParapheur)
            dossier.Parapheur.Annexes.Add(parapheur.AjouterFichier(dossier.Parapheur.Identifiant, libelle + ".json", Encoding.UTF8.GetBytes(saisie.Valeurs ?? "{}")));
        if (configuration.Transfert && !dossier.Demarrer(parapheur, idRedacteur))
        {
            parapheur.Supprimer(dossier);
            return "Sans modèle de circuit de la nature, le dossier ne peut pas être transmis.";
        }
        saisie.Etat = 2;
        saisie.EstExporte = true;
        saisie.DateModification = DateTime.Now;
        d.Tracer(saisie, $"Export vers iXParapheur (dossier {dossier.Parapheur.Identifiant})");
        return null;
    }

    private static IResult Agreger(DonneesFormulaire d, List<int> ids, Func<ModeleSeme, bool> filtre)
    {
        lock (d)
        {
            var saisies = d.Saisies.Where(s => ids?.Contains(s.Identifiant) == true && filtre(d.Modele(s.IdentifiantFormulaire))).ToList();
            if (saisies.Count == 0) return Results.Ok(Erreur("Aucune saisie à agréger."));
            return Results.File(Pdf("Saisies agrégées", saisies.SelectMany(s => new[] { ("Saisie", s.IdentifiantSpecifique) }.Concat(Champs(d.Modele(s.IdentifiantFormulaire), s.Valeurs))).ToList()), "application/pdf");
        }
    }

    private static byte[] Pdf(string titre, List<(string libelle, string valeur)> champs) =>
        Actes.Pdf(new[] { titre, "" }.Concat(champs.Select(c => $"{c.libelle} : {c.valeur}")));

    /// <summary>Libellé et valeur de chaque champ du modèle (JSON form.io) pour les valeurs saisies.</summary>
    private static List<(string, string)> Champs(ModeleSeme modele, string json)
    {
        var valeurs = JsonNode.Parse(string.IsNullOrEmpty(json) ? "{}" : json);
        valeurs = valeurs?["form"]?["data"] ?? valeurs;
        var composants = JsonNode.Parse(string.IsNullOrEmpty(modele.Components) ? "[]" : modele.Components)?.AsArray() ?? [];
        return composants.Select(c => ((string)c["label"] ?? (string)c["key"], valeurs?[(string)c["key"]]?.ToString() ?? "")).ToList();
    }

    /// <summary>
    /// Page V4 d'un formulaire (remplaçant) : le modèle rendu par form.io (formiojs, servi par iXFormulaire), ses valeurs
    /// lues par la page parente ; sur le message « enregistrerFormulaire » d'iXParapheur, la saisie devient une annexe du dossier.
    /// </summary>
    private const string PageV4 = """
<!DOCTYPE html><html lang="fr"><head><meta charset="utf-8"><title>Formulaire</title>
<link rel="stylesheet" href="/_content/Module.Formulaire/lib/formio/formio.full.min.css">
<script src="/_content/Module.Formulaire/lib/formio/formio.full.min.js"></script>
<style>body{font-family:sans-serif;margin:12px}</style></head>
<body><div id="formulaire"></div><script>
const p = new URLSearchParams(location.search);
const morceaux = location.pathname.split('/').filter(x => x);
const token = morceaux[1] === 'Edit' ? morceaux[2] : morceaux[1];
const lecture = /^true$/i.test(p.get('isConsultation') || '');
Formio.cdn.setBaseUrl('/_content/Module.Formulaire/lib/formio');
Formio.cdn.setVersion('flatpickr-formio', '');
// Pré-visualisation (Form/{jeton|preview}/true) : le formulaire tel qu'il est dans le concepteur de la page parente.
const apercu = morceaux[2] === 'true' && parent.getBuilderComponents;
(apercu ? Promise.resolve({ components: parent.getBuilderComponents() })
  : fetch('/api/formulaire/v4/modele?token=' + encodeURIComponent(token) + '&idMsg=' + (p.get('idMsg') || 0)).then(r => r.json())).then(m =>
  Formio.createForm(document.getElementById('formulaire'), { components: JSON.parse(m.components || '[]') }, { readOnly: lecture, noAlerts: true }).then(f => {
    f.submission = { data: JSON.parse(m.valeurs || '{}') };
    window.valeursFormulaire = () => f.submission.data;
    window.champsObligatoiresValides = () => f.checkValidity(f.submission.data, true);
    window.idModele = () => m.identifiant;
    window.tokenSaisie = () => morceaux[1] === 'Edit' ? token : null;
    window.addEventListener('message', async e => {
      if (e.data?.action !== 'enregistrerFormulaire' || !champsObligatoiresValides()) return;
      await fetch('/api/formulaire/v4/annexe', { method: 'POST', headers: { 'Content-Type': 'application/json' },
        body: JSON.stringify({ token, idMessage: e.data.idMessage, valeurs: JSON.stringify(f.submission.data) }) });
      e.source.postMessage({ action: 'formulaireEnregistre' }, '*');
    });
  }));
</script></body></html>
""";
}
