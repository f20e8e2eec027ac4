/*
 * Loads once, at initialisation, the users returned by ChargerUtilisateursDroitCreer for the
 * current organisation, step type and nature. It then drops those whose identifiers are in
 * UtilisateursExclus and shows the rest in a TableauUtilisateurs. While the request runs, a
 * loading view takes the table's place. Selection changes in the table are forwarded to
 * OnSelectionChanged, and the table instance is exposed through the TableauUtilisateurs property.
 */
#pragma warning disable 1591

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Module.Parapheur.Preparer.Composants
{
    public class ListeUtilisateurs : Microsoft.AspNetCore.Components.ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "h-100 d-flex flex-column");
            if (Chargement)
            {
                __builder.OpenComponent<global::Partage.Composants.Chargement>(2);
                __builder.AddComponentParameter(3, "Height", "100%");
                __builder.CloseComponent();
            }
            else
            {
                __builder.OpenComponent<global::Partage.Composants.Tableau.TableauUtilisateurs>(4);
                __builder.AddComponentParameter(5, "Utilisateurs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Collections.Generic.List<global::Partage.Helpers.Modeles.Utilisateur>>(Utilisateurs));
                // Inside this branch Chargement is false, so the table always receives false here.
                __builder.AddComponentParameter(6, "Chargement", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(Chargement));
                __builder.AddComponentParameter(7, "OnSelectionChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () =>
                {
                    return OnSelectionChanged.InvokeAsync();
                })));
                // The reference is assigned once the table has rendered, so TableauUtilisateurs
                // stays null while the loading view is shown.
                __builder.AddComponentReferenceCapture(8, (__value) => {
                               TableauUtilisateurs = (global::Partage.Composants.Tableau.TableauUtilisateurs)__value;
                }
                );
                __builder.CloseComponent();
            }
            __builder.CloseElement();
        }
        [global::Microsoft.AspNetCore.Components.Parameter] public global::Module.Parapheur.Modeles.Circuit.TypeEtape TypeEtape { get; set; }
        [global::Microsoft.AspNetCore.Components.Parameter] public global::Module.Parapheur.Modeles.Nature NatureSelectionne { get; set; }
        [global::Microsoft.AspNetCore.Components.Parameter] public global::Microsoft.AspNetCore.Components.EventCallback OnSelectionChanged { get; set; }
        /// <summary>
        /// Set to true before the first await in OnInitializedAsync, so the render Blazor performs
        /// when that method yields shows the loading view.
        /// </summary>
        public bool Chargement { get; set; } = false;
        public global::Partage.Composants.Tableau.TableauUtilisateurs TableauUtilisateurs { get; set; }
        protected override async Task OnInitializedAsync()
        {
            Chargement = true;
            // The organisation identifier is read from the authentication state, which must
            // already hold an organisation. NatureSelectionne must be set before initialisation,
            // since its Identifiant is read here. This runs only once, so later changes to
            // TypeEtape or NatureSelectionne do not trigger a reload.
            Utilisateurs = await UtilisateursClient.ChargerUtilisateursDroitCreer(AuthentificationState.Value.Authentification.Organisation.Identifiant, TypeEtape, NatureSelectionne.Identifiant);
            // For example, if the loaded identifiers are 1, 3 and 5 and UtilisateursExclus is [3,
            // 7], the list becomes 1 and 5. Excluded identifiers that were not loaded, such as 7,
            // have no effect.
            Utilisateurs = Utilisateurs
                .Where(s =>
                {
                    return !UtilisateursExclus.Contains(s.Identifiant);
                })
                .ToList();
            Chargement = false;
            // Renders the table now, before the base call returns.
            StateHasChanged();
            await base.OnInitializedAsync();
        }
        public List<global::Partage.Helpers.Modeles.Utilisateur> Utilisateurs { get; set; } = [];
        [global::Microsoft.AspNetCore.Components.Inject] private global::Module.Parapheur.ClientApi.Utilisateurs UtilisateursClient { get; set; }
        /// <summary>
        /// Compared with each Utilisateur.Identifiant; the default empty list keeps every loaded
        /// user.
        /// </summary>
        [global::Microsoft.AspNetCore.Components.Parameter] public System.Collections.Generic.List<System.Int32> UtilisateursExclus { get; set; } = [];
        [global::Microsoft.AspNetCore.Components.Inject] private global::Module.Core.CacheSession CacheSession { get; set; }
        [global::Microsoft.AspNetCore.Components.Inject] private global::Microsoft.Extensions.Configuration.IConfiguration Configuration { get; set; }
        [global::Microsoft.AspNetCore.Components.Inject] private global::Fluxor.IState<global::Authentification.Store.AuthentificationState> AuthentificationState { get; set; }
        [global::Microsoft.AspNetCore.Components.Inject] private global::System.Net.Http.HttpClient HttpClient { get; set; }
        [global::Microsoft.AspNetCore.Components.Inject] private global::Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }
    }
}
#pragma warning restore 1591
