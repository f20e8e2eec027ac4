using System.Reflection;
using Api.Donnees;
using Module.Parapheur.Modeles;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Api.Points;

/// <summary>
/// iXParapheur (module 86) : recherche et vie des dossiers le long de leur circuit, préparation, documents, signature,
/// référentiels de l'organisation (natures, services, fonctions, utilisateurs, délégations), tableau de bord et exports.
/// Les réponses sont écrites avec Newtonsoft (noms des modèles du module), comme le client les lit.
/// </summary>
public static class ParapheurPoints
{
    public const int IdModule = 86;
    private const string CleSession = "SessionParapheur";

    private static readonly JsonSerializerSettings reglages = new() { ContractResolver = new ResolveurParapheur() };

    public static void MapParapheur(this WebApplication app)
    {
        var magasin = app.Services.GetRequiredService<Magasin>();
        var parapheur = app.Services.GetRequiredService<MagasinParapheur>();
        // Tout le module demande une session ouverte (jeton Bearer), sauf le contenu des fichiers, ouvert par adresse.
        var groupe = app.MapGroup(string.Empty).AddEndpointFilter(async (contexte, suivant) =>
        {
            var requete = contexte.HttpContext.Request;
            string jeton = requete.Headers.Authorization.ToString().Replace("Bearer ", string.Empty);
            if (!magasin.Sessions.TryGetValue(jeton, out string nom))
                return Results.Unauthorized();
            contexte.HttpContext.Items[CleSession] = new SessionParapheur(magasin.Utilisateurs.First(u => u.NomUtilisateur == nom),
                magasin.OrganisationsSessions.GetValueOrDefault(jeton, 1));
            return await suivant(contexte);
        });
        ParapheurDossiers.Map(groupe, parapheur);
        ParapheurActions.Map(app, groupe, parapheur);
        ParapheurReferentiel.Map(groupe, parapheur);
        ParapheurDocuments.Map(app, groupe, parapheur);
    }

    public static SessionParapheur Session(this HttpContext contexte) => (SessionParapheur)contexte.Items[CleSession];

    public static IResult Json(object valeur) => Results.Text(JsonConvert.SerializeObject(valeur, reglages), "application/json");

    public static IResult Retour(object payload) => Json(new { error = false, message = string.Empty, payload });

    public static IResult Erreur(string message) => Json(new { error = true, message, payload = (object)null });

    public static IResult Vrai(bool valeur) => Results.Text(valeur ? "true" : "false");

    public static async Task<JObject> Corps(HttpRequest requete)
    {
        string texte = await new StreamReader(requete.Body).ReadToEndAsync();
        return string.IsNullOrWhiteSpace(texte) ? new JObject() : JObject.Parse(texte);
    }

    /// <summary>
    /// Valeur d'une propriété d'un corps JSON, quelle que soit la casse de son nom.
    /// </summary>
    public static T Lire<T>(this JObject corps, string nom) =>
        corps.GetValue(nom, StringComparison.OrdinalIgnoreCase) is { Type: not JTokenType.Null } jeton ? jeton.ToObject<T>() : default;

    /// <summary>
    /// Les propriétés calculées des modèles du module (sans accesseur d'écriture) ne voyagent pas.
    /// </summary>
    private class ResolveurParapheur : DefaultContractResolver
    {
        protected override JsonProperty CreateProperty(MemberInfo membre, MemberSerialization serialisation)
        {
            var propriete = base.CreateProperty(membre, serialisation);
            if (!propriete.Writable && membre.DeclaringType?.Namespace?.StartsWith("Module.") == true)
                propriete.ShouldSerialize = _ => false;
            return propriete;
        }
    }
}

/// <summary>
/// Utilisateur de la session et organisation dans laquelle il travaille.
/// </summary>
public record SessionParapheur(UtilisateurSeme Utilisateur, int Organisation)
{
    public long Id => Utilisateur.Identifiant;
}
