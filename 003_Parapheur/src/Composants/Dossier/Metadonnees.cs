using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Partage.Composants.Helpers;
using Module.Parapheur.Modeles;
using System.Net.Http;

namespace Module.Parapheur.Composants.Dossier;

public partial class Metadonnees : ComponentBase
{
    [Parameter]
    public Modeles.Parapheur Parapheur { get; set; }

    [Inject]
    private HttpClient HttpClient { get; set; }

    [Parameter]
    public bool EstObservateur { get; set; }
    
    [Inject]
    private ISnackbar Snackbar { get; set; }

    /// <summary>
    /// States where modification is forbidden
    /// </summary>
    private readonly List<int> etatNonAutorises = new List<int> { 2, 3, 8, 14 };

    [Inject] 
    public ClientApi.Dossier ClientDossier { get; set; }

    [Inject] 
    private ResourcesHelper ResourcesHelper { get; set; }

    public bool ActiverModificationMotsCles { get; set; }
    
    protected override async Task OnParametersSetAsync()
    {
        // With no Parapheur, the editing flag keeps its previous value.
        if (Parapheur is null)
            return;

        ActiverModificationMotsCles = Module.Parapheur.Parapheur.Configuration.ActiverModificationMotsCles;

        await base.OnParametersSetAsync();
    }
    
    /// <summary>
    /// Checks if we need to disable the fields
    /// </summary>
    private bool EstDesactive()
    {
        // Any one condition disables the fields: keyword editing turned off in configuration, a
        // folder state in the forbidden list, or an observer.
        return !ActiverModificationMotsCles || etatNonAutorises.Contains(Parapheur.Etat) || EstObservateur;
    }
    

    /// <summary>
    /// Saves the change if one is made on a Date field
    /// </summary>
    private async Task ModifierEtEnregister(MotClef item, DateTime? nouvelleDate)
    {
        // Unchanged values return early, so no save request is sent to the server.
        if (item.Contenu.ValeurDate == nouvelleDate)
            return;
        
        // The keyword is updated in place before saving, and it is not reverted if the save fails;
        // only an error message is shown.
        item.Contenu.ValeurDate = nouvelleDate;
        await Enregistrer();
    }
    
    /// <summary>
    /// Saves the change if one is made on a Text field
    /// </summary>
    private async Task ModifierEtEnregistrerValeur(MotClef item, string nouvelleValeur)
    {
        if (item.Contenu.Valeur == nouvelleValeur)
            return;
        
        item.Contenu.Valeur = nouvelleValeur;
        await Enregistrer();
    }

    /// <summary>
    /// Saves the change if one is made on a Numeric field
    /// </summary>
    private async Task ModifierEtEnregistrerValeurInt(MotClef item, int nouvelleValeurInt)
    {
        if (item.Contenu.ValeurInt == nouvelleValeurInt)
            return;
        
        item.Contenu.ValeurInt = nouvelleValeurInt;
        await Enregistrer();
    }
    
    /// <summary>
    /// Saves changed made on the fields
    /// </summary>
    private async Task Enregistrer()
    {
        // Saving is skipped when keyword editing is turned off in configuration.
        if(!ActiverModificationMotsCles)
            return;
        
        // The whole Parapheur is sent, so this one call saves every keyword change made so far.
        var result = await ClientDossier.EnregistrerParapheur(Parapheur);
        
        if (!result)
        {
            Snackbar.Add(Resources.EnregistrerMotsClesImpossible, Severity.Error);
        }
    }
}
