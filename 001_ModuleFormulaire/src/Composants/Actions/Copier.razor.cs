/*
 * Copies the selected dossiers. The action collects their identifiers and hands them, with the
 * Snackbar, to ClientPreparer.Copier. The boolean that call returns becomes the action's result
 * unchanged.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Module.Formulaire.ClientApi;
using Module.Formulaire.Modeles;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Module.Formulaire.Composants.Actions;

public class Copier : BoutonAction<Dossier>
{
    [Inject] private ResourcesHelper ResourcesHelper { get; set; } = null!;
    [Inject] public ClientApi.Preparer ClientPreparer { get; set; } = null!;

    protected override void OnInitialized()
    {
        Libelle = PartageResources.Copier;
        Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M16 1H4c-1.1 0-2 .9-2 2v14h2V3h12V1zm3 4H8c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h11c1.1 0 2-.9 2-2V7c0-1.1-.9-2-2-2zm0 16H8V7h11v14z\"/>";
        base.OnInitialized();
    }

    public async override Task<bool> Executer()
    {
        // Only selected dossiers are used. With no selection the list is empty and is still passed
        // on.
        List<int> idsDossiers = [.. DossiersSelectionnes.Select(d => d.Identifiant)];

        return await ClientPreparer.Copier(idsDossiers, Snackbar);
    }
}
