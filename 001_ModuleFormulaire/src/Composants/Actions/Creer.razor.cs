/*
 * Creates a dossier from a form model through DialogCreer, shown as a filled toolbar button. The
 * dialog receives the page Etat and the available models, with selection turned off. Clicking the
 * backdrop does not close the dialog. The action succeeds only when the dialog returns a positive
 * integer model id, and it is disabled when there are no models.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Module.Formulaire.Composants.Dialogs;
using Module.Formulaire.Helpers;
using Module.Formulaire.Modeles;
using Partage.Composants;
using Partage.Composants.Helpers;
using System.Collections.Generic;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace Module.Formulaire.Composants.Actions;

public class Creer : BoutonAction<Dossier>
{
    [Inject] private ResourcesHelper ResourcesHelper { get; set; } = null!;
    [Inject] public IDialogService DialogService { get; set; } = null!;

    [Parameter] public List<Modeles.ModeleFormulaire> ModelesFormulaire { get; set; } = null!;

    protected override void OnInitialized()
    {
        Libelle = PartageResources.Creer;
        Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>";
        VerifierPresenceDossiers = false;
        Type = IconBouton.TypeBouton.Toolbar;
        Variant = MudBlazor.Variant.Filled;
        base.OnInitialized();
    }

    public async override Task<bool> Executer()
    {
        // BackdropClick false keeps the dialog open when the user clicks outside it.
        DialogOptions options = new()
        {
            MaxWidth = MaxWidth.ExtraLarge,
            FullWidth = true,
            BackdropClick = false,
        };

        DialogParameters parameters = new()
        {
            { "Etat", Etat },
            { "ModelesFormulaire", ModelesFormulaire },
            { "ActiverSelection", false }
        };

        // Show the dialog and get the response info
        IDialogReference dialog = DialogService.Show<DialogCreer>(Resources.TitreDialogCreer, parameters, options);
        DialogResult? result = await dialog.Result;

        // Check if actions was canceled
        if (result.Canceled) 
        {
            // A cancelled dialog counts as failure, whatever data it carries.
            return false;
        } 

        // As the DIalog resonse are of type <object>, it is needed to cast if
        return result.Data is int IdModeleFormulaire && IdModeleFormulaire > 0; 
    }

    public override bool EstDesactive()
    {
        // The base EstDesactive is not consulted. The model count alone decides, and an empty list
        // disables the action.
        return ModelesFormulaire.Count == 0;
    } 
}
