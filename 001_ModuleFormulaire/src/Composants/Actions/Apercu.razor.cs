/*
 * Previews the form currently filled in an iframe. Executer reads the form's values through the
 * JavaScript function obtenirValeursFormulaire, then opens DialogApercu with the model id and
 * those values as JSON text. It waits until the dialog closes. The action is disabled when no
 * model is chosen or when it sits in the history menu.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;
using Module.Formulaire.ClientApi;
using Module.Formulaire.Composants.Dialogs;
using Module.Formulaire.Modeles;
using Newtonsoft.Json;
using Partage.Composants;
using Partage.Composants.Helpers;
using System.Threading.Tasks;

namespace Module.Formulaire.Composants.Actions;

public class Apercu : BoutonAction<Dossier>
{
    [Inject] private ResourcesHelper ResourcesHelper { get; set; } = null!;
    [Inject] public IJSRuntime JsRuntime { get; set; } = null!;
    [Inject] public IDialogService DialogService { get; set; } = null!;

    [Parameter] public string? IdIframe { get; set; }
    [Parameter] public bool DansMenuHistorique { get; set; }
    [Parameter] public int SelectedIdModele { get; set; }

    protected override void OnInitialized()
    {
        Libelle = PartageResources.Apercu;
        Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 4.5C7 4.5 2.73 7.61 1 12c1.73 4.39 6 7.5 11 7.5s9.27-3.11 11-7.5c-1.73-4.39-6-7.5-11-7.5zM12 17c-2.76 0-5-2.24-5-5s2.24-5 5-5 5 2.24 5 5-2.24 5-5 5zm0-8c-1.66 0-3 1.34-3 3s1.34 3 3 3 3-1.34 3-3-1.34-3-3-3z\"/>";
        VerifierPresenceDossiers = false;
        base.OnInitialized();
    }

    public async override Task<bool> Executer()
    {
        
        // IdIframe tells the JavaScript side which iframe to read. The returned object's
        // ToString() is used as the JSON content.
        object valeurs = await JsRuntime.InvokeAsync<object>("obtenirValeursFormulaire", IdIframe);

        // An empty string result is treated as a read failure, and no dialog is opened.
        if (string.IsNullOrEmpty(valeurs.ToString()))
        {
            Snackbar.Add("Erreur de récupération des valeurs du formulaire", Severity.Error);
            return false;
        }

        DialogParameters parameters = new()
        {
            { "ModeleFormulaireId", SelectedIdModele },
            { "ContenuJson", valeurs.ToString()! }
        };

        DialogOptions options = new()
        {
            MaxWidth = MaxWidth.Medium,
            FullWidth = true
        };

        IDialogReference dialog = DialogService.Show<DialogApercu>(PartageResources.Apercu, parameters, options);
        // The dialog's result is ignored. Once the dialog closes, the action always reports
        // success.
        await dialog.Result;

        return true;
    }

    /// <summary>
    /// A SelectedIdModele of 0 or below, for example 0 when nothing is chosen, or the history-menu
    /// flag disables the action. Otherwise the base rule decides.
    /// </summary>
    public override bool EstDesactive()
    {
        if (SelectedIdModele <= 0) return true;
        if (DansMenuHistorique) return true;
        return base.EstDesactive();
    }
}
