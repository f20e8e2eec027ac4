/*
 * Wraps two admin transfer endpoints. The search posts the criteria and reads back a dossier list.
 * The relaunch posts transfer identifiers and reads back a boolean result. Exceptions are caught
 * and written to the console instead of reaching the caller.
 */
using Microsoft.AspNetCore.Components;
using Module.Core;
using Module.Core.Modeles;
using Module.Sae.Modeles;
using Partage.Helpers.Extensions;

namespace Module.Sae.ClientApi;

public class Suivi : ClientApiBase
{
    public Suivi(HttpClient httpClient)
        : base(httpClient)
    {
    }

    public async Task<List<Dossier>> Rechercher(Recherche recherche)
    {
        try
        {
            return await HttpClient.PostJsonAsync<List<Dossier>>("sae/admin/transferts", recherche);
        }
        catch (Exception e)
        {
            Console.WriteLine("Erreur Rechercher", e);
            // When the request or deserialization throws, callers get null rather than an empty
            // list, so they must check for null.
            return null;
        }
    }

    public async Task<RetourApi<bool>> RelancerTransferts(List<int> identifiants)
    {
        try
        {
            return await HttpClient.PostJsonAsync<RetourApi<bool>>("sae/admin/transferts/relancer", identifiants);

        }
        catch (Exception e)
        {
            Console.WriteLine("Erreur RelancerTransferts", e);
            // On failure the caller still gets a result object, with Payload set to false and the
            // other fields left at their defaults.
            return new RetourApi<bool>()
            {
                Payload = false
            };
        }

    }
}
