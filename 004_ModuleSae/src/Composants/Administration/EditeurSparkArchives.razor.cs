/*
 * Edits the SparkArchives section of the SAE options. On initialisation it loads the options
 * through the admin API and keeps that section as Parametres. Saving sends Parametres back and
 * shows a snackbar for success or failure. The save button stays disabled while a required field
 * is empty or errors holds any entry.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using Module.Sae.Composants.Administration.Modeles;
using Module.Sae.ClientApi;
using System.Threading.Tasks;
using System;
using System.Linq;

namespace Module.Sae.Composants.Administration;

public partial class EditeurSparkArchives
{
    [Inject]
    protected ISnackbar Snackbar { get; set; }

    [Inject]
    protected Module.Sae.ClientApi.Administration AdminApi { get; set; }

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }

    private bool success;
    /// <summary>
    /// Starts empty, so this check does not block saving until errors is filled.
    /// </summary>
    string[] errors = new string[0];
    private MudForm form;

    /// <summary>
    /// Never null, so the disable check is safe before loading ends and after a failed load.
    /// </summary>
    private SparkArchivesParametresDto Parametres { get; set; } = new();

    protected override async Task OnInitializedAsync()
    {
        var reponse = await AdminApi.ObtenirOptionsSae();
        // Covers both a null response and a response with no SparkArchives section.
        if (reponse?.SparkArchives != null)
        {
            Parametres = reponse.SparkArchives; 
        }
        else
        {
            Snackbar.Add("Impossible de charger les options", Severity.Error);
        }
        await base.OnInitializedAsync();
    }

    private async Task Sauvegarder()
    {
        try
        {
            await AdminApi.MettreAJourOptionsSparkArchives(Parametres);

            Snackbar.Add("Modifications sauvegardés", Severity.Success);
        }
        catch (Exception ex)
        {
            // The exception is logged and reported but not rethrown, so the page keeps running.
            Console.WriteLine(ex.ToString());
            Snackbar.Add("La sauvegarde a échoué", Severity.Error);
        }

        await Task.CompletedTask;
    }

    private bool DesactiverBoutonSauvegarder()
    {
        // Only null or empty counts as missing. A Url of spaces passes as filled in.
        if (string.IsNullOrEmpty(Parametres.CodeUtilisateur) ||
            string.IsNullOrEmpty(Parametres.Url) ||
            string.IsNullOrEmpty(Parametres.Login) ||
            string.IsNullOrEmpty(Parametres.Password))
        {
            return true;
        }
        if (errors.Any()) { return true; }
        return false;
    }
}
