/*
 * Sends each selected dossier to the server's acte export endpoint one at a time, and reports the
 * outcome for each dossier through a snackbar and the log. A dossier is marked Journalise only
 * when the HTTP call succeeds and the body is not the literal text false. The method keeps going
 * after a failure. It returns true only when every dossier passed, and also for an empty list.
 */
using Microsoft.Extensions.Logging;
using Compatibilite;
using Module.Core;
using Module.Parapheur.Modeles;
using MudBlazor;
using System.Net.Http;
using System.Net.Http.Json;

namespace Module.Parapheur.Exports.Acte
{
    public class ActeExportService : ClientApiBase
    {
        private readonly ILogger<ActeExportService> logger;
        private readonly ISnackbar snackbar;

        public ActeExportService(HttpClient httpClient, ISnackbar snackbar, ILogger<ActeExportService> logger) : base(httpClient)
        {
            this.snackbar = snackbar;
            this.logger = logger;
        }

        public async Task<bool> ExporterActe(List<Modeles.Dossier> listeDossiers)
        {
            bool success = true;

            foreach(Modeles.Dossier dossier in listeDossiers)
            {
                // The path is relative, so HttpClient resolves it against its base address, with
                // the dossier identifier as the only query parameter.
                HttpResponseMessage httpResponse = await HttpClient.GetAsync($"ExportParapheurActe/Exporter?idMsg={dossier.Identifiant}");

                if (!httpResponse.IsSuccessStatusCode)
                {
                    logger.LogError(string.Format(Resources.ExportActeHttp, httpResponse.StatusCode));

                    snackbar.Add(string.Format(Resources.ExportAEchoueSnackbar, dossier.Libelle), Severity.Error);
                    success = false;
                }
                else
                {
                    string reponse = await httpResponse.Content.ReadAsStringAsync();

                    // The comparison is exact and case-sensitive, so any other body, an empty one
                    // included, counts as success.
                    if (reponse == "false")
                    {
                        logger.LogError(string.Format(Resources.ExportActeServeur, reponse));
                        snackbar.Add(string.Format(Resources.ExportAEchoueSnackbar, dossier.Libelle), Severity.Error);

                        success = false;
                    }
                    else
                    {
                        dossier.Etat = Modeles.TypeDossier.Journalise;
                        snackbar.Add(string.Format(Resources.ExportAReussiSnackbar, dossier.Libelle), Severity.Success);
                    }
                }
            }

            return success;
        }
    }
}
