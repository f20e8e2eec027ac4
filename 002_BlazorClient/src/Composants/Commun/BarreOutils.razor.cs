/*
 * Code-behind of the folder toolbar. It takes the folder list with a change callback for two-way
 * binding, plus a required folder state. It also gets the enclosing page from a cascade, so a
 * finished action can make that page reload.
 */
using Microsoft.AspNetCore.Components;
using Partage.Composants.Helpers;
using Module.Template.Composants.Pages;
using Module.Template.Modeles;

using PartageComposant = Partage.Composants.BarreOutils;
using ModuleActions = Module.Template.Composants.Actions;

namespace Module.Template.Composants.Commun;

public partial class BarreOutils
{
    [CascadingParameter] private PageBase? Page { get; set; }

    [Inject] private ResourcesHelper? ResourcesHelper { get; set; }

    [Parameter] public List<Dossier>? Dossiers { get; set; }
    [Parameter] public EventCallback<List<Dossier>> DossiersChanged { get; set; }
    [Parameter][EditorRequired] public EtatDossier Etat { get; set; }

    private async Task ActionTermine()
    {
        // The null-forgiving operator means this throws if no page is cascaded. The forced flag
        // asks for a full reload.
        await Page!.Actualiser(forceChargement: true);
    }
}
