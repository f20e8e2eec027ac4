/*
 * Builds search results from the in-memory sample records rather than an HTTP call. Each sample
 * record is projected into a lightweight list row.
 */
using Blazored.SessionStorage;
using Module.Core;
using Module.Core.Modeles;
using Module.Template.Modeles;
using Newtonsoft.Json;
using System.Net.Http;
using System.Threading.Tasks;

namespace Module.Template.ClientApi;

public class Recherche : ClientApiBase
{
    public Recherche(HttpClient httpClient) : base(httpClient)
    {

    }

    public async Task<List<Dossier>> ChargerRecherche(EtatDossier etat, Modeles.Recherche recherche, ISessionStorageService sessionStorage)
    {
        var liste = new List<Dossier>();

        // Every sample record yields one row, so results follow the sample list's order.
        foreach(var dossier in DossierComplet.DossiersExemple)
        {
            liste.Add(new Dossier
            {
                Identifiant = dossier.Identifiant,
                Etat = dossier.Etat,
                Libelle = dossier.Libelle,
                DateCreation = dossier.DateCreation,
                NombrePiecesJointes = dossier.Annexes.Count+1
            });
        }

        return liste;
    }

}
