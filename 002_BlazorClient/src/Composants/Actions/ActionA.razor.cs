/*
 * Folder toolbar action "Action A". It sets its label and icon at initialization, and it shows a
 * notification before handing execution back to the base button.
 */
using Microsoft.AspNetCore.Components;
using Partage.Composants.Helpers;
using Module.Template.Composants.Commun;
using MudBlazor;

using PartageComposant = Partage.Composants;
using Module.Template.Modeles;

namespace Module.Template.Composants.Actions;

public partial class ActionA : PartageComposant.BoutonAction<Dossier>
{
    [Inject] private ResourcesHelper? ResourcesHelper { get; set; }

    protected override void OnInitialized()
    {
        Libelle = "Action A";
        Icone = Icons.Material.Filled.PlayArrow;
        // The label and icon are set before calling the base, so they are already in place when
        // the base initialization runs.
        base.OnInitialized();
    }

    public override Task<bool> Executer()
    {
        // The notification appears before the base execution, whatever result the base then
        // returns.
        Snackbar.Add("Action A effectuée", Severity.Normal);
        return base.Executer();
    }
}
