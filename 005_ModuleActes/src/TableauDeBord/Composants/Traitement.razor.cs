/*
 * Supplies the processing dashboard panel. Rendering and dossier handling come entirely from the
 * shared DossierParBase; this class only provides its own title from the resources.
 */
using Module.Actes.Composants.Pages;
using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components.Web;
using System.Net.Http.Json;
using Blazored.SessionStorage;
using Blazored.LocalStorage;
using Module.Actes.Modeles;
using Partage.Composants.Helpers;

namespace Module.Actes.TableauDeBord.Composants
{
    public class Traitement : DossierParBase
    {
        /// <summary>
        /// Adds nothing of its own here; the base builds the whole render tree.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            base.BuildRenderTree(__builder);
        }

        /// <summary>
        /// Overrides the base title with the Traitement resource string.
        /// </summary>
        protected override string Titre => Resources.Traitement;
        [Inject] private IState<AuthentificationState> AuthentificationState { get; set; } = default!; 
        [Inject] private HttpClient HttpClient { get; set; } = default!;
        [Inject] private ResourcesHelper ResourcesHelper { get; set; } = default!;
    }
}
