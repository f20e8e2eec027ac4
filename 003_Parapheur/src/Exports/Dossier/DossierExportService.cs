/*
 * Posts the identifiers of the given folders, with three inclusion flags, to the folder export
 * endpoint and returns the deserialized export response. A non-success status returns null without
 * reading the body. On success it waits one second before reading the response.
 */
using Microsoft.Extensions.Logging;
using Module.Core;
using Module.Core.Modeles;
using Module.Parapheur.Modeles;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http; 
using System.Text;
using System.Threading.Tasks;

namespace Module.Parapheur.Exports.Dossier;

public class DossierExportService(HttpClient httpClient) : ClientApiBase(httpClient)
{   
    public async Task<ExportDossierReponse?> ExporterDossiers(List<Modeles.Dossier> listeDossiers, bool inclureFicheCirculation = false, bool inclureAnnexes = false, bool inclureRapportSignatures = false)
    {
        // Only each folder's Identifiant is sent, so the rest of the folder objects play no part
        // in the request; an empty list sends an empty identifier array.
        StringContent jsonContent = new(JsonConvert.SerializeObject(new { Identifiants = listeDossiers.Select(d => d.Identifiant).ToArray(), InclureAnnexes = inclureAnnexes, InclureFicheCirculation = inclureFicheCirculation, InclureRapportSignatures = inclureRapportSignatures }), Encoding.UTF8, "application/json");
        var responseDocs = await HttpClient.PostAsync("ExportParapheurDossier/Exporter", jsonContent);
        if (!responseDocs.IsSuccessStatusCode)
        {
            return null;
        }
        else
        {
            await Task.Delay(1000); //Prend en compte le temps de mise à jour dossier.Fichier.Chemin en base
            string lecture = await responseDocs.Content.ReadAsStringAsync();
            // The result is nullable, so callers must handle both this and the failure path.
            return JsonConvert.DeserializeObject<ExportDossierReponse>(lecture);
        }        
    }  
}
