/*
 * Wraps HTTP calls to the ParapheurNatures API for natures, per-user rights on natures, reasons
 * (motifs) for a set of files, and candidate users for an intermediate visa. Nature and rights
 * lookups go through the cache-aware HttpClient extensions using the shared cacheSession, while
 * the other two calls send plain requests. On a failed status or a null payload, methods return an
 * empty list or null instead of throwing. Responses are read as dynamic JSON and mapped by hand
 * into Motif and Utilisateur models.
 */
using System.Dynamic;
using System.Net.Http.Json;
using System.Text;
using Module.Core;
using Module.Core.Modeles;
using Module.Parapheur.Modeles;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Partage.Helpers.Extensions;
using Partage.Helpers.Modeles;
using SpanJson;


namespace Module.Parapheur.ClientApi;

public class Natures : ClientApiBase
{
    /// <summary>
    /// Session handed to the cached GET helpers; supplied by the caller through the constructor.
    /// </summary>
    private readonly CacheSession cacheSession;

    public Natures(HttpClient httpClient, CacheSession cacheSession) : base(httpClient)
    {
        this.cacheSession = cacheSession;
    }

    public async Task<List<Motif>> ObtenirMotifs(IEnumerable<Modeles.Dossier> dossiers)
    {
        // Body is a JSON object whose Ids holds each file's Identifiant; an empty sequence still
        // posts an empty list.
        var content = new StringContent(JsonConvert.SerializeObject(new
        {
            Ids = dossiers.Select(d => d.Identifiant).ToList()
        }), Encoding.UTF8, "application/json"); 
        var response = await HttpClient.PostAsync("ParapheurNatures/ObtenirNaturesMessages", content);

        if (!response.IsSuccessStatusCode)
        {
            return [];
        }

        var json = await response.Content.ReadAsStringAsync();
        // ExpandoObjectConverter turns nested objects into ExpandoObjects too, which lets the loop
        // below reach Item2.Motifs through dynamic member access.
        dynamic retour = JsonConvert.DeserializeObject<ExpandoObject[]>(json, new ExpandoObjectConverter());
        if (retour is null)
        {
            return [];
        }

        List<Motif> liste = [];
        foreach (var clenature in retour)
        {
            foreach (var motif in clenature.Item2.Motifs)
            {
                // Json.NET reads JSON integers as long, hence the explicit casts of Code and Type
                // to int and TypeMotif.
                liste.Add(new Motif
                {
                    Code = (int)motif.Code,
                    Contenu = motif.Contenu,
                    Editable = motif.Editable,
                    Libelle = motif.Libelle,
                    Type = (TypeMotif)motif.Type,
                });
            }
        }

        return liste;
    }

    public async Task<Nature?> ObtenirNature(int idNature)
    {
        var retour =
            JsonConvert.DeserializeObject<RetourApi<Nature?>>(await HttpClient.GetStringCacheAsync($"ParapheurNatures/ObtenirNature?idNature={idNature}",cacheSession));
        
        // A null response makes this test false, so the method then returns null through
        // retour?.Payload.
        if (retour?.Error ?? false)
        {
            Console.WriteLine(retour.Message);
            return null;
        }

        return (retour?.Payload);
    }

    /// <summary>
    /// A null result from the cached helper becomes an empty list.
    /// </summary>
    public async Task<List<Nature>> ObtenirNatures() =>
        await HttpClient.GetJsonCacheAsync<List<Nature>>("ParapheurNatures/ObtenirNatures",cacheSession) ?? [];


    public async Task<List<DroitsNature>> ObtenirNaturesDroits(long idOrganisation, long idUtilisateur) =>
     await  HttpClient.GetJsonCacheAsync<List<DroitsNature>>($"ParapheurNatures/ObtenirNaturesDroits?idOrg={idOrganisation}&idUsr={idUtilisateur}",cacheSession)  ?? [];


    public async Task<List<Utilisateur>> ObtenirUtilisateursVisaIntermediaire(long idOrganisation, long idService,
        Modeles.Dossier dossier)
    {
        List<Utilisateur> utilisateurs = [];

        //Charger les utilisateurs dispo
        var reponse =
            await HttpClient.GetAsync(
                $"ParapheurNatures/ChargerUtilisateursVisaIntermediaire?idOrg={idOrganisation}&idService={idService}&nature={Uri.EscapeDataString(dossier.LibelleNature ?? string.Empty)}");
        if (!reponse.IsSuccessStatusCode)
        {
            return utilisateurs;
        }
        var retour = await reponse.Content
            .ReadAsByteArrayAsync();

        // SpanJson parses the UTF-8 bytes into dynamic objects whose member names match the
        // lowercase JSON keys.
        foreach (var user in SpanJson.JsonSerializer.Generic.Utf8.Deserialize<List<dynamic>>(retour))
        {
            Utilisateur utilisateur = new()
            {
                Identifiant = user.identifiant,
                Email = user.email,
                Nom = user.nom,
                Prenom = user.prenom,
                IdServices = []
            };

            // Skips a user who is already responsible for a step with Destinataire 0 among the
            // next, previous or current steps; for example, if the current step has Destinataire 0
            // and IdentifiantResponsable 42, user 42 is left out.
            if (!dossier.EtapesSuivantes.Any(e => e.Destinataire == 0 && e.IdentifiantResponsable == utilisateur.Identifiant) && !dossier.EtapePrecedentes.Any(e => e.Destinataire == 0 && e.IdentifiantResponsable == utilisateur.Identifiant) && (dossier.EtapeEnCours.Destinataire != 0 || dossier.EtapeEnCours.IdentifiantResponsable != utilisateur.Identifiant))
            {
                foreach (var service in user.services)
                {
                    utilisateur.IdServices.Add((int)service.identifiant);
                }

                utilisateurs.Add(utilisateur);
            }
        }

        return utilisateurs;
    }
}
