/*
 * Shows the page of dossiers in preparation for users with the role "86-Créer", optionally opened
 * on a given dossier. AfficherMessage opens the DialogCreer editor, sized for the device. It then
 * merges the dossiers the editor reports as created or deleted into Dossiers before refreshing.
 * OnInitialized fixes the state filter to EnPreparation.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Module.Parapheur.Composants.Pages;
using Module.Parapheur.Modeles;
using MudBlazor;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Module.Core;

namespace Module.Parapheur.Preparer;

[Authorize(Roles = "86-Créer")]
[Route("/parapheur/preparer")]
[Route("/parapheur/preparer/dossier/{IdentifiantDossier:int}")]
public class PagePreparer : PageBase
{
    [Inject]
    private ClientApi.Dossier DossierClient { get; set; } = null!;

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = null!;

    /// <summary>
    /// Same items in a new list instance, so anything comparing the Dossiers reference sees a
    /// change.
    /// </summary>
    public void ActualiserDossier()
    {
        // Serialisation pour forcer le StateChange
        Dossiers = new List<Dossier>(Dossiers);

        StateHasChanged();
    }

    public override async Task AfficherMessage(Dossier? dossier)
    {
        bool fullScreen = false;
        var options = new DialogOptions()
        {
            MaxWidth = Ui.EstMobileOuPortrait() ? MaxWidth.ExtraLarge : MaxWidth.Large,
            BackdropClick = false
        };

        // On mobile the options are replaced entirely, so the MaxWidth and BackdropClick settings
        // above are dropped.
        if (Ui.EstMobile())
        {
            options = new DialogOptions()
            {
                FullScreen = true
            };
            fullScreen = true;
        }

        List<Dossier> dossiersAffiches;
        if (ModeTableau)
            dossiersAffiches = await TableauDossiers.ObtenirDossiersAffiches();
        else
            // On récupère la liste depuis la variable
            dossiersAffiches = ListeBase.ListeDossiers.Liste.ObtenirDossiersAffiches();

        var parameters = new DialogParameters();
        // The null-forgiving operator assumes module 86 is in the cache; its label only feeds the
        // creation title.
        string libelleModule = Cache.ObtenirModule(86)!.Libelle;
        string titreEditeur = $"Création d'un nouveau dossier {libelleModule}";

        // For a new dossier no parameters are passed and the creation title is kept. For an
        // existing one, the displayed list and the current dossier go to the editor, and its
        // Libelle becomes the title.
        if (dossier != null)
        {
            parameters.Add("FullScreen", fullScreen);
            parameters.Add("Dossiers", dossiersAffiches);
            parameters.Add("DossierCourant", dossier);
            titreEditeur = dossier.Libelle!;
        }

        var dialog = DialogService.Show<DialogCreer>(titreEditeur, parameters, options);
        var result = await dialog.Result;

        if (result.Canceled)
            return;

        // Only a non-empty List<Dossier> goes on; any other data or an empty list ends here
        // without a refresh.
        if (result.Data is not List<Dossier> { Count: > 0 } creesOuSupprimes)
            return;

        // Ascending Identifiant combined with Insert(0) leaves the highest new identifier first.
        // Created 10 and 12 give a list starting 12, 10.
        foreach (var item in creesOuSupprimes.OrderBy(d => d.Identifiant))
        {
            // Si le dossier a été supprimé
            if (item.Etat == -1)
            {
                // Remove relies on Dossier equality; if that finds nothing, the first entry with
                // the same Identifiant is removed instead.
                if (!Dossiers.Remove(item))
                {
                    var doss = Dossiers.FirstOrDefault(d => d.Identifiant == item.Identifiant);
                    Dossiers.Remove(doss!);
                }

                continue;
            }

            // Dossiers already listed are skipped, so an edited dossier is neither reloaded nor
            // duplicated.
            if (Dossiers.Any(d => d.Identifiant == item.Identifiant)) 
                continue;
            
            var dossierCree = await DossierClient.ChargerDossier(item.Identifiant);
            Dossiers.Insert(0, dossierCree);
        }

        await Actualiser(true);
    }

    protected override void OnInitialized()
    {
        // Set before base.OnInitialized so the base initialisation already sees the EnPreparation
        // filter.
        EtatEnum = EtatDossier.EnPreparation;
        base.OnInitialized();
    }
}
