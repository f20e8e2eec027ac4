/*
 * Dialog form that collects the three identifiers needed to export to the parapheur: a nature, a
 * model (Circuit) and a service. On initialization it loads the user's natures with rights and the
 * available services, preselects the first entry of each, and then loads the models for the chosen
 * nature. The render tree is built by hand, with three MudSelect fields bound to private fields
 * through Value and ValueChanged pairs. Valider closes the dialog with a RetourExportParapheur
 * built from the current selections, while both cancel paths close it with no data. A selection
 * change in the nature list reloads the models and resets the selected model.
 */
using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Facture.Modeles;
using Module.Parapheur.ClientApi;
using Module.Parapheur.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Helpers.Services;
using System.Net.Http.Json;

namespace Module.Facture.Reception.Dialogs
{
    using Recherche = Module.Parapheur.ClientApi.Recherche;
    using Preparer = Module.Parapheur.ClientApi.Preparer;
    using EtatDossier = Module.Facture.Modeles.EtatDossier;
    /// <summary>
    /// Informations retournées par la boîte de dialogue d'export vers le parapheur.
    /// </summary>
    /// <param name="Nature">Natures saisies.</param>
    /// <param name="Modele">Modèle pour la transmission au parapheur.</param>
    /// <param name="Service">Service du parapheur récupéré.</param>
    public record RetourExportParapheur(int Nature, int Modele, int Service);

    /// <summary>
    /// Représente un formulaire de saisie permettant de renseigner les paramètres nécessaires à l'export d'une facture vers le parapheur.
    /// </summary>
    public class ExportParapheur : ComponentBase
    {
        [Parameter]
        public EtatDossier Etat { get; set; }

        [Inject]
        private IState<AuthentificationState> AuthentificationState { get; set; }

        [Inject]
        private Preparer ClientPreparer { get; set; }

        [Inject]
        private Natures ClientNatures { get; set; }

        [Inject]
        private Recherche ClientRecherche { get; set; }

        /// <summary>
        /// This instance is supplied by the enclosing MudBlazor dialog, and both Cancel and Valider
        /// close the dialog through it.
        /// </summary>
        [CascadingParameter]
        MudDialogInstance MudDialog { get; set; }

        [Inject]
        private Microsoft.Extensions.Configuration.IConfiguration Configuration { get; set; }

        [Inject]
        private BrowserService BrowserService { get; set; }

        [Inject]
        private HttpClient HttpClient { get; set; }

        [Inject]
        private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// Each field has a selected item and its option list. Selections start as new empty
        /// instances so every select has a value before loading ends, and keeps it if a list comes
        /// back empty.
        /// </summary>
        private Module.Parapheur.Modeles.Circuit modele = new();
        private List<Module.Parapheur.Modeles.Circuit> modeles = new();
        private Parapheur.Modeles.DroitsNature nature = new();
        private List<DroitsNature> naturesDroits = new();
        private Parapheur.Modeles.Service service = new();
        private List<Parapheur.Modeles.Service> services = new();

        /// <summary>
        /// Initialisation du composant.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // The two API calls take the organisation and user identifiers in different orders:
            // the natures call takes the organisation first, the services call takes the user
            // first.
            var auth = AuthentificationState.Value.Authentification;
            naturesDroits = await ClientNatures.ObtenirNaturesDroits(auth.Organisation.Identifiant, auth.Utilisateur.Identifiant);
            if (naturesDroits.Any())
                nature = naturesDroits.First();

            services = await ClientPreparer.ObtenirListeServices(auth.Utilisateur.Identifiant, auth.Organisation.Identifiant);
            if (services.Any())
                service = services.First();
            // Models depend on the selected nature, so they can only be loaded after a nature has
            // been picked.
            await ChargerModeles();
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Charger la liste des modeles du parapheur.
        /// </summary>
        /// <returns></returns>
        private async Task ChargerModeles()
        {
            var auth = AuthentificationState.Value.Authentification;
            // The selection is reset before fetching, so a model from the previous nature is not
            // kept when the new list is empty.
            modele = new();
            modeles = await ClientRecherche.ObtenirModeles(nature.Nature.Identifiant, auth.Organisation.Identifiant);
            if (modeles.Any())
                modele = modeles.First();
        }

        /// <summary>
        /// Action de l'annulation.
        /// </summary>
        private void Cancel() => MudDialog.Cancel();

        /// <summary>
        /// Action de la validation.
        /// </summary>
        private void Valider()
        {
            // The result is built from the identifiers of the current selections, which means the
            // placeholder instances are used when nothing was loaded.
            RetourExportParapheur retour = new(nature.Nature.Identifiant, modele.Identifiant, service.Identifiant);
            // The caller reads the RetourExportParapheur from the dialog result data.
            MudDialog.Close(DialogResult.Ok(retour));
        }

        /// <summary>
        /// Construction de l'affichage de la boîte de dialogue.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals tied to source positions so that Blazor's
            // diffing can match frames across renders. Inside the loops the same numbers repeat on
            // every iteration.
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            // The title uses CustomDialogTitle, and its close button goes through Cancel just like
            // the cancel action.
            builder.AddAttribute(1, "TitleContent", (RenderFragment)(titre =>
            {
                titre.OpenComponent<CustomDialogTitle>(2);
                titre.AddAttribute(3, "MudDialog", MudDialog);
                titre.AddAttribute(4, "OnClickCloseButton", EventCallback.Factory.Create(this, Cancel));
                titre.CloseComponent();
            }));
            builder.AddAttribute(5, "DialogContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<MudGrid>(6);
                // The formulaire class is defined by the style block added at the end of this
                // method.
                contenu.AddAttribute(7, "Class", "formulaire");
                contenu.AddAttribute(8, "ChildContent", (RenderFragment)(grille =>
                {
                    grille.OpenComponent<MudItem>(9);
                    grille.AddAttribute(10, "xs", 12);
                    grille.AddAttribute(11, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudSelect<DroitsNature>>(12);
                        item.AddAttribute(13, "Label", "Natures");
                        // ToStringFunc supplies the text shown for the selected value. Entries in
                        // the list carry their own ChildContent text.
                        item.AddAttribute(14, "ToStringFunc", new Func<DroitsNature, string>(n => n.Nature.Libelle));
                        // The event payload is discarded, and ChargerModeles reads the nature
                        // field, which the ValueChanged callback below assigns.
                        item.AddAttribute(15, "SelectedValuesChanged", EventCallback.Factory.Create<IEnumerable<DroitsNature>>(this, ChargerModeles));
                        item.AddAttribute(16, "Value", nature);
                        // This pair of Value and ValueChanged performs a hand-written two-way
                        // binding to the nature field, and the same pattern is repeated for model
                        // and service.
                        item.AddAttribute(17, "ValueChanged", EventCallback.Factory.Create<DroitsNature>(this, valeur => nature = valeur));
                        item.AddAttribute(18, "ChildContent", (RenderFragment)(liste =>
                        {
                            foreach (var n in naturesDroits)
                            {
                                liste.OpenComponent<MudSelectItem<DroitsNature>>(19);
                                liste.AddAttribute(20, "Value", n);
                                liste.AddAttribute(21, "ChildContent", (RenderFragment)(texte => texte.AddContent(22, n.Nature.Libelle)));
                                liste.CloseComponent();
                            }
                        }));
                        item.CloseComponent();
                    }));
                    grille.CloseComponent();

                    grille.OpenComponent<MudItem>(23);
                    grille.AddAttribute(24, "xs", 12);
                    grille.AddAttribute(25, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudSelect<Module.Parapheur.Modeles.Circuit>>(26);
                        item.AddAttribute(27, "Label", "Modèles");
                        item.AddAttribute(28, "ToStringFunc", new Func<Module.Parapheur.Modeles.Circuit, string>(n => n.Libelle));
                        // This select is not wired to any reload, so picking a model only updates
                        // the modele field.
                        item.AddAttribute(29, "Value", modele);
                        item.AddAttribute(30, "ValueChanged", EventCallback.Factory.Create<Module.Parapheur.Modeles.Circuit>(this, valeur => modele = valeur));
                        item.AddAttribute(31, "ChildContent", (RenderFragment)(liste =>
                        {
                            foreach (var m in modeles)
                            {
                                liste.OpenComponent<MudSelectItem<Module.Parapheur.Modeles.Circuit>>(32);
                                liste.AddAttribute(33, "Value", m);
                                liste.AddAttribute(34, "ChildContent", (RenderFragment)(texte => texte.AddContent(35, m.Libelle)));
                                liste.CloseComponent();
                            }
                        }));
                        item.CloseComponent();
                    }));
                    grille.CloseComponent();

                    grille.OpenComponent<MudItem>(36);
                    grille.AddAttribute(37, "xs", 12);
                    grille.AddAttribute(38, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudSelect<Parapheur.Modeles.Service>>(39);
                        item.AddAttribute(40, "Label", "Services");
                        item.AddAttribute(41, "ToStringFunc", new Func<Parapheur.Modeles.Service, string>(n => n.Libelle));
                        // Services are loaded once at initialization and do not depend on the
                        // chosen nature.
                        item.AddAttribute(42, "Value", service);
                        item.AddAttribute(43, "ValueChanged", EventCallback.Factory.Create<Parapheur.Modeles.Service>(this, valeur => service = valeur));
                        item.AddAttribute(44, "ChildContent", (RenderFragment)(liste =>
                        {
                            foreach (var s in services)
                            {
                                liste.OpenComponent<MudSelectItem<Parapheur.Modeles.Service>>(45);
                                liste.AddAttribute(46, "Value", s);
                                liste.AddAttribute(47, "ChildContent", (RenderFragment)(texte => texte.AddContent(48, s.Libelle)));
                                liste.CloseComponent();
                            }
                        }));
                        item.CloseComponent();
                    }));
                    grille.CloseComponent();
                }));
                contenu.CloseComponent();
            }));
            // Valider is the primary button, and the tertiary button uses the same Cancel handler
            // as the title close button.
            builder.AddAttribute(49, "DialogActions", (RenderFragment)(actions =>
            {
                actions.OpenComponent<IconBouton>(50);
                actions.AddAttribute(51, "Libelle", Resources.Valider);
                actions.AddAttribute(52, "Type", IconBouton.TypeBouton.Primaire);
                // The Icon attribute receives raw SVG path markup.
                actions.AddAttribute(53, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 16.17L4.83 12l-1.42 1.41L9 19 21 7l-1.41-1.41z\"/>");
                actions.AddAttribute(54, "OnClick", EventCallback.Factory.Create(this, Valider));
                actions.CloseComponent();

                actions.OpenComponent<IconBouton>(55);
                actions.AddAttribute(56, "Libelle", PartageResources.Annuler);
                actions.AddAttribute(57, "Type", IconBouton.TypeBouton.Tertiaire);
                actions.AddAttribute(58, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>");
                actions.AddAttribute(59, "OnClick", EventCallback.Factory.Create(this, Cancel));
                actions.CloseComponent();
            }));
            builder.CloseComponent();
            // The style is emitted after the dialog component closes, and it caps the form at 80%
            // of the viewport height with scrolling for overflow.
            builder.AddMarkupContent(60, "<style>\r\n    .formulaire {\r\n        max-height: 80vh;\r\n        overflow: auto\r\n    }\r\n</style>");
        }
    }
}
