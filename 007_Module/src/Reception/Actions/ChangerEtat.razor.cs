/*
 * Moves each selected dossier to the fixed state EtatDestination. It first asks for a plain
 * confirmation, or for a free-text reason when ActiverMotif is set. It then calls the preparation
 * API once per dossier and changes a dossier's local state only when that call succeeds. Each
 * outcome is reported in a snackbar, and the list is refreshed once at the end.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Net.Http.Headers;
using System.Text.Json;
using Module.Facture.Helpers;
using Module.Facture.Modeles;
using MudBlazor;
using Partage.Composants;

namespace Module.Facture.Reception.Actions;

public class ChangerEtat : BoutonAction<Dossier>
{
    /// <summary>
    /// Active la saisie d'un motif dans la boîte de dialogue de confirmation du changement
    /// d'état.
    /// </summary>
    [Parameter]
    public bool ActiverMotif { get; set; }

    /// <summary>
    /// Détermine l'état de destination après l'exécution de l'action.
    /// </summary>
    [Parameter, EditorRequired]
    public int EtatDestination { get; set; }

    [Inject]
    IDialogService DialogService { get; set; }

    [Inject]
    private ClientApi.Preparer ClienPreparer { get; set; }

    [Inject]
    private IJSRuntime JsRuntime { get; set; }

    [Inject]
    private HttpClient HttpClient { get; set; }

    [Inject]
    private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }

    /// <summary>
    /// Détermine si le contrôle est désactivé lorsqu'il est affiché.
    /// </summary>
    /// <returns>Etat de désactivation du bouton.</returns>
    public override bool EstDesactive()
    {
        // The button stays enabled whatever the selection holds.
        return false;
    }

    public override async Task<bool> Executer()
    {
        // Without a reason dialog the API still receives a reason, as an empty string.
        var motif = string.Empty;
        if (!ActiverMotif)
        {
            var confirmation = await DemanderValidation(Resources.ChangementEtat, ResourcesHelper.AdapterEtesVousSur(Resources.ChangementEtatQuestion));
            if (!confirmation)
                return false;
        }
        else if (ActiverMotif)
        {
            // These keys are matched by name to SaisieTexteDialog parameters, and 200 caps the
            // length of the reason.
            var dialog = new DialogParameters();
            dialog.Add("ContentText", "Motif");
            dialog.Add("LongueurMax", 200);
            var dialogParameters = dialog;

            var result = await DialogService.Show<SaisieTexteDialog>("Veuillez indiquer le motif de ce changement", dialogParameters).Result;
            if (result.Canceled)
                return false;
            // The as-cast yields null if the dialog returns data that is not a string.
            motif = result.Data as string;
        }

        // Dossiers are processed one after another, and a failed call does not stop the loop, so
        // the method returns true even if every call failed.
        foreach (var dossier in DossiersSelectionnes)
        {
            var resultat = await ClienPreparer.ChangerEtat(dossier.Identifiant, EtatDestination, motif);
            if (!resultat)
                Snackbar.Add(string.Format(Resources.ChangementEtatErreur, dossier.Nom), Severity.Error);
            else
            {
                dossier.Etat = EtatDestination;
                Snackbar.Add(string.Format(Resources.ChangementEtatSucces, dossier.Nom), Severity.Success);
            }
        }

        await ActualiserDossiers();
        return true;
    }

    /// <summary>
    /// Initialisation du composant.
    /// </summary>
    protected override void OnInitialized()
    {
        // The icon is taken from EtatDestination once, at initialization, so a later change of
        // that parameter does not update it.
        Icone = EtatDestination.ObtenirIcone();
        base.OnInitialized();
    }
}
