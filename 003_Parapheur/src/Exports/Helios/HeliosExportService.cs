/*
 * Exports Parapheur folders to Helios one at a time with a GET per folder, and reports each result
 * with a snackbar, logging failures as well. A success is a 200 response whose body parses as an
 * integer. When the list holds at most one folder and the Helios module is cached, it searches
 * signed Helios folders for that integer and opens a visualisation dialog on the match.
 * ChargerRecherche and AfficherMessage carry out that step.
 */
using MudBlazor;
using Module.Core;
using Module.Core.Modeles;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using System.Net;
using Module.Helios.Modeles;

namespace Module.Parapheur.Exports.Helios;

public class HeliosExportService(HttpClient httpClient, ISnackbar snackbar, ILogger<HeliosExportService> logger, IDialogService dialogService) : ClientApiBase(httpClient)
{
    private readonly IDialogService dialogService = dialogService;
    private readonly ILogger<HeliosExportService> logger = logger;
    private readonly ISnackbar snackbar = snackbar;

    /// <summary>
    /// Does nothing on null; otherwise marks the folder selected and shows it as the only item and
    /// the current item of the dialog.
    /// </summary>
    public async Task AfficherMessage(Module.Helios.Modeles.Dossier? dossier)
    {
        if (dossier == null)
            return;

        DialogOptions dialogOptions = new() { MaxWidth = MaxWidth.Medium, BackdropClick = false };
        // On mobile the options are replaced, not merged, so only FullScreen is set.
        if (Partage.Helpers.Ui.EstMobile())
            dialogOptions = new DialogOptions() { FullScreen = true };

        DialogParameters parameters = new();
        var dossiers = new List<Module.Helios.Modeles.Dossier> { dossier };
        dossier.Selectionne = true;
        parameters.Add("Dossiers", dossiers);
        parameters.Add("DossierCourant", dossier);
        parameters.Add("Etat", EtatDossier.Signe); //pour afficher la liste des dossiers du courrier dans le dialog de visualisation
        var result = await dialogService.Show<Module.Helios.Composants.Dialogs.DialogVisualisation>(dossier.Libelle, parameters, dialogOptions).Result;
    }
    /// <summary>
    /// Returns an empty list on a non-success status or an empty body; with the final fallback no
    /// path returns null.
    /// </summary>
    public async Task<List<Module.Helios.Modeles.Dossier>?> ChargerRecherche(EtatDossier etat)
    {
        StringContent jsonContent = new(JsonConvert.SerializeObject(new { Etat = etat }), Encoding.UTF8, "application/json");

        HttpResponseMessage responseReqûete = await HttpClient.PostAsync("Helios/Rechercher", jsonContent);
        if (!responseReqûete.IsSuccessStatusCode)
            return [];

        string httpResponse = await responseReqûete.Content.ReadAsStringAsync();
        if (String.IsNullOrEmpty(httpResponse))
            return [];

        var settings = new JsonSerializerSettings
        {
            DateFormatHandling = DateFormatHandling.MicrosoftDateFormat
        };

        var retourApi = JsonConvert.DeserializeObject<RetourApi<List<Module.Helios.Modeles.Dossier>>>(httpResponse, settings);

        // An API error is written to the console, but whatever payload came back is still
        // returned.
        if (retourApi != null && retourApi.Error)
            Console.WriteLine(retourApi.Message);

        return retourApi?.Payload ?? [];
    }
    public async Task<bool> ExporterHelios(List<Module.Parapheur.Modeles.Dossier> listeDossiers)
    {
        var success = true;
        foreach (var dossier in listeDossiers)
        {
            var responseDocs = await HttpClient.GetAsync($"ExportParapheurHelios/Exporter?idMsg={dossier.Identifiant}");
            // Only 200 counts as success; any other status, including other 2xx codes, marks this
            // folder as failed and moves on.
            if (responseDocs.StatusCode != HttpStatusCode.OK)
            {
                logger.LogError($"Export Helios : erreur code serveur HTTP: {responseDocs.StatusCode}");
                snackbar.Add(String.Format(Resources.ExportAEchoueSnackbar, dossier.Libelle), Severity.Error);
                success = false;
            }
            else
            {
                string retour = await responseDocs.Content.ReadAsStringAsync();
                // The integer body is later matched against the Identifiant of signed Helios
                // folders.
                if (Int32.TryParse(retour, out int idMsg))
                {
                    snackbar.Add(String.Format(Resources.ExportAReussiSnackbar, dossier.Libelle), Severity.Success); //Snack
                    var module = Cache.ObtenirModule((int)Modules.Module.Helios);
                    // Without the cached module the dialog is skipped, but the folder still counts
                    // as exported.
                    if (module == null)
                        continue;

                    // The visualisation dialog is only opened when one folder is being exported.
                    if (listeDossiers.Count <= 1)
                    {
                        var listeResultats = await ChargerRecherche(EtatDossier.Signe);
                        var resultat = listeResultats?.FirstOrDefault(d => d.Identifiant == idMsg);

                        // Not finding the match ends the whole method at once with false.
                        if (resultat == null)
                            return false;

                        await AfficherMessage(resultat);
                    }
                }
                else
                {
                    retour = retour.Replace(@"\u0027", "'");
                    retour = retour.Replace("\"", "");
                    logger.LogError("Export Helios : erreur retour serveur: " + retour);
                    snackbar.Add(String.Format(Resources.ExportAEchoueSnackbar, dossier.Libelle) + ". " + retour, Severity.Error); //Snack
                    success = false;
                }
            }
        }
        // True only when every folder got a 200 with an integer body and no early return happened.
        return success;
    }
}
