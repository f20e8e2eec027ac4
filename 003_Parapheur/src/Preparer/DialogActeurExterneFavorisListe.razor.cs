/*
 * Shows the user's favourite external actors that are not already on the dossier, lets them pick
 * some in a grid, and returns the list when the dialog is confirmed. Grid selection events keep
 * each item's Selectionne flag in step with the grid. Removing a favourite calls the API first and
 * updates the local list only if the call succeeds. The search box filters the grid after a short
 * delay.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Module.Parapheur.ClientApi;
using Module.Parapheur.Modeles;
using Newtonsoft.Json;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Syncfusion.Blazor.Grids;
using System.Web;

namespace Module.Parapheur.Preparer;

public partial class DialogActeurExterneFavorisListe
{
    [Inject]
    private Partage.Helpers.Avatar Avatar { get; set; }

    [Inject]
    private ISnackbar Snackbar { get; set; }

    [Inject]
    private ClientApi.Preparer ClientPreparer { get; set; }

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }

    [CascadingParameter] private MudDialogInstance MudDialog { get; set; }

    private string ValeurRecherche { get; set; }

    [Parameter]
    public List<EtapeActeurExterne> ActeursExternesDuDossier { get; set; } = new();

    private List<EtapeActeurExterne> acteursExternesFavoris { get; set; } = new();

    public SfGrid<EtapeActeurExterne> DefaultGrid { get; set; }

    private void Annuler()
    {
        MudDialog.Cancel();
    }

    protected override async Task OnInitializedAsync()
    {
        // A favourite whose first name, last name and email all match an actor already on the
        // dossier is skipped. The others are added and start unselected.
        foreach (var etapeActeurExterne in await ClientPreparer.ObtenirActeursExternesFavoris())
        {
            if (!ActeursExternesDuDossier.Any(fav => EstUnActeurExterneIdentique(fav, etapeActeurExterne)))
            {
                etapeActeurExterne.Selectionne = false;
                acteursExternesFavoris.Add(etapeActeurExterne);
            }
        }

        StateHasChanged();
        await base.OnInitializedAsync();
    }

    private void ValiderFavorisSelectionnes()
    {
        // Returns the whole list, not only the selected rows, so the caller must read each item's
        // Selectionne flag.
        MudDialog.Close(DialogResult.Ok(acteursExternesFavoris));
    }

    public void SelectionChanged(RowSelectEventArgs<EtapeActeurExterne> args)
    {
        DefaultGrid.SelectedRecords.ForEach(d => { d.Selectionne = true; });
    }

    public void DeselectionChanged(RowDeselectEventArgs<EtapeActeurExterne> args)
    {
        // Clears every flag, then marks again the records the grid still has selected, so the
        // flags match the grid after a deselection.
        acteursExternesFavoris.ForEach(d => { d.Selectionne = false; });
        DefaultGrid.SelectedRecords.ForEach(d => { d.Selectionne = true; });
    }

    private async Task SupprimerDesFavoris(EtapeActeurExterne acteurExterne)
    {
        var est = await ClientPreparer.SupprimerActeurExterneFavori(acteurExterne);
        if (est)
        {
            // Uses the same name and email comparison as the initial filtering, so any duplicate
            // entries are removed too.
            acteursExternesFavoris.RemoveAll(fav => EstUnActeurExterneIdentique(fav, acteurExterne));
            Snackbar.Add("Websignataire supprimé des favoris.", Severity.Success);
        }
        else
        {
            Snackbar.Add("Le websignataire n'a pu être retiré des favoris.", Severity.Error);
        }
    }

    private async Task SearchKeyUp(string text)
    {
        if (DefaultGrid == null)
        {
            return;
        }

        // Each keystroke still runs its own search after this 500 ms wait.
        await Task.Delay(500);

        text = text.ToLower();
        await DefaultGrid.SearchAsync(text);
    }

    private bool EstUnActeurExterneIdentique(EtapeActeurExterne fav, EtapeActeurExterne etapeActeurExterne)
    {
        // Identity is this triple of fields, compared with case-sensitive string equality.
        return etapeActeurExterne.Prenom == fav.Prenom
               && etapeActeurExterne.Nom == fav.Nom
               && etapeActeurExterne.Email == fav.Email;
    }
}
