/*
 * Dashboard block for the follow-up group of acts: it takes all rendering and link building from
 * DossierParBase and only supplies its own title.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Partage.Composants.Helpers;
using Fluxor;
using Authentification.Store;
using System.Net.Http;

namespace Module.Actes.TableauDeBord.Composants;

public class Suivi : Composants.DossierParBase
{
    [Inject] private IState<AuthentificationState> AuthentificationState { get; set; }
    [Inject] private HttpClient HttpClient { get; set; }
    [Inject] private ResourcesHelper ResourcesHelper { get; set; }

    /// <summary>
    /// Overrides the base's virtual Titre with the module resource string, so this block reads its
    /// title from resources.
    /// </summary>
    protected override string Titre => Resources.Suivi;
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        base.BuildRenderTree(__builder);
    }
}
