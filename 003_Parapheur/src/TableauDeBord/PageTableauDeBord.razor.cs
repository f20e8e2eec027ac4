/*
 * Code-behind for the parapheur dashboard page, reachable at two routes and limited to users in
 * role "86". Deriving from FluxorComponent makes injected Fluxor state changes re-render the page,
 * and all services arrive through dependency injection.
 */
using Authentification.Store;
using Fluxor;
using Fluxor.Blazor.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Module.Parapheur.ClientApi;
using Module.Parapheur.TableauDeBord.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers.Services;

namespace Module.Parapheur.TableauDeBord
{
    [Route("/parapheur")]
    [Route("/parapheur/tableauDeBord")]
    [Authorize(Roles = "86")]
    public partial class PageTableauDeBord : FluxorComponent
    {
        /// <summary>
        /// The framework sets injected properties before initialization, and the null! initializers
        /// only silence nullable warnings, so none of these may be read in the constructor.
        /// </summary>
        [Inject]
        private BrowserService BrowserService { get; set; } = null!;
        [Inject]
        private NavigationManager Navigation { get; set; } = null!;
        [Inject]
        private ClientApi.TableauDeBord ClientTableauDeBord { get; set; } = null!;
        [Inject]
        private HttpClient HttpClient { get; set; } = null!;
        /// <summary>
        /// Authentication state read from the Fluxor store; as an IState on a FluxorComponent, any
        /// change to it triggers a re-render.
        /// </summary>
        [Inject]
        private IState<AuthentificationState> AuthentificationState { get; set; } = null!;
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; } = null!;
    }
}
