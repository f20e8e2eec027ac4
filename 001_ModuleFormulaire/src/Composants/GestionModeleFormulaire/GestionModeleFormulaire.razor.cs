/*
 * Provides a Blazor editor for a form model, built in code as three tabs (configuration, export,
 * publication) with a footer holding Save and Cancel buttons. The component passes itself down as
 * a fixed cascading value, so descendants can reach the shared model, the transformation lists,
 * the export configuration and Actualiser. Saving runs in a fixed order: an optional lock
 * confirmation, reading the components JSON from the JavaScript builder, saving the model, then
 * its nature associations, then stylesheet deletions and additions. It ends by reloading the model
 * and handing it to OnEnregistrer.
 */
using Newtonsoft.Json;
using Partage.Composants.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Partage.Helpers;
using Microsoft.JSInterop;
using Module.Formulaire.Modeles;
using Partage.Composants;

namespace Module.Formulaire.Composants.GestionModeleFormulaire
{
    public class GestionModeleFormulaire : ComponentBase
    {
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        [Parameter]
        public ModeleFormulaire ModeleFormulaire { get; set; } = new();

        [Parameter]
        public List<Nature> Natures { get; set; }

        [Parameter]
        public List<Association> Associations { get; set; }

        /// <summary>
        /// Entries with an Identifiant of zero or less are treated as new and are created when the
        /// model is saved.
        /// </summary>
        public List<Transformation> Transformations = new List<Transformation>();
        /// <summary>
        /// Each identifier in this list is passed to SupprimerFeuilleDeStyle during a save.
        /// </summary>
        public List<int> IdsTransformationsASupprimer = new();

        [Parameter]
        public EventCallback OnAnnuler { get; set; }

        [Parameter]
        public EventCallback<ModeleFormulaire> OnEnregistrer { get; set; }

        [Inject]
        public ClientApi.ModeleFormulaire ClientModeleFormulaire { get; set; }

        [Inject]
        public ISnackbar Snackbar { get; set; }

        [Inject]
        public IJSRuntime JsRuntime { get; set; }

        public bool BuilderCharge = false;

        /// <summary>
        /// Holds the parsed form of ModeleFormulaire.TypeExportConfiguration, so the getter only
        /// deserializes once.
        /// </summary>
        private ExportVersParapheurConfiguration typeExportConfiguration;
        public ExportVersParapheurConfiguration TypeExportConfiguration
        {
            get
            {
                // Parsing happens only while the cache is empty and the JSON string is non-empty;
                // after that, later changes to the string are not read again.
                if (typeExportConfiguration == null && !string.IsNullOrEmpty(ModeleFormulaire.TypeExportConfiguration))
                {
                    typeExportConfiguration = JsonConvert.DeserializeObject<ExportVersParapheurConfiguration>(ModeleFormulaire.TypeExportConfiguration);
                }
                
                // With nothing parsed, each call returns a new default object, so edits made to it
                // are lost unless the object is assigned back through the setter.
                return typeExportConfiguration ?? new ExportVersParapheurConfiguration();
            }

            set
            {
                // Keeps the cache and the JSON string in step, then re-renders so the Save
                // button's state is recomputed.
                typeExportConfiguration = value;
                ModeleFormulaire.TypeExportConfiguration = JsonConvert.SerializeObject(value);
                StateHasChanged();
            }
        }

        /// <summary>
        /// Returns true to disable Save. It requires at least one nature and a label. For
        /// "ExportParapheur" it also requires a non-zero Service and a positive Nature, Modele and
        /// Referent. For example, Service = -1 passes the Service check, but Nature = 0 still
        /// disables the button.
        /// </summary>
        private bool DisabledEnregistrer()
        {
            // Comparing with != true covers both a null list and an empty one.
            if (ModeleFormulaire.IdsNature?.Any() != true)
            {
                return true;
            }
            if (string.IsNullOrEmpty(ModeleFormulaire.Libelle))
            {
                return true;
            }
            if (ModeleFormulaire.TypeExport == "ExportParapheur")
            {
                if (TypeExportConfiguration.Service == 0)
                {
                    return true;
                }

                if (TypeExportConfiguration.Nature <= 0)
                {
                    return true;
                }
                if (TypeExportConfiguration.Modele <= 0)
                {
                    return true;
                }
                if (TypeExportConfiguration.Referent <= 0)
                {
                    return true;
                }

            }

            return false;
        }

        [Inject]
        public IDialogService DialogService { get; set; }

        /// <summary>
        /// Every early return leaves the steps after it undone; in particular, associations and
        /// stylesheets are only touched once the model save has returned a positive id.
        /// </summary>
        private async Task Enregistrer()
        {
            // Asks for confirmation only on the first lock, meaning IsLock is set but
            // HasBeenLocked is not yet. Cancelling returns before anything is sent.
            if (ModeleFormulaire.IsLock && !ModeleFormulaire.HasBeenLocked)
            {
                string message = $"Le modèle de formulaire \"{ModeleFormulaire?.Libelle}\" va être verrouillé. \nCette opération est irréversible !\nSi vous souhaitez modifier ce modèle après le verrouillage, vous devrez en faire une copie et modifier la copie.";

                var parameters = new DialogParameters
                    {
                        {"ContentText", message},
                        {"ButtonText", PartageResources.Valider},
                        {"ButtonTextCancel", PartageResources.Annuler}
                    };
                var options = new DialogOptions() { BackdropClick = false };

                var dialog = DialogService.Show<ConfirmationDialog>("Verrouillage du formulaire", parameters, options);
                var result = await dialog.Result;

                if (result.Canceled)
                {
                    return;
                }
            }

            // Components are refreshed from the JavaScript builder only while the model has never
            // been locked. A locked model keeps its stored components.
            if (!ModeleFormulaire.HasBeenLocked)
            {
                ModeleFormulaire.Components = await ObtenirComponentsBuilder();
            }

            // HasBeenLocked is set before the API call so the flag is saved together with the
            // model.
            if (ModeleFormulaire.IsLock)
            {
                ModeleFormulaire.HasBeenLocked = true;
            }

            // Other export types store an empty JSON object rather than a parapheur configuration.
            if (ModeleFormulaire.TypeExport != "ExportParapheur")
            {
                ModeleFormulaire.TypeExportConfiguration = "{}";
            }

            (int id, string errorMsg) = await ClientModeleFormulaire.Enregistrer(ModeleFormulaire);

            // An id of zero or less means failure. The returned message is shown, or a default
            // message when it is null.
            if (id <= 0)
            {
                Snackbar.Add(errorMsg ?? "Erreur lors de l'enregistrement", Severity.Error);
                return;
            }
            // Builds one association per selected nature and reuses the existing Id when one
            // matches this form and nature, otherwise -1. Example: a new form saved with id 12 has
            // no matching entries, so every association gets Id -1.
            var associations = new List<Association>();
            foreach (int idnature in ModeleFormulaire.IdsNature)
            {
                associations.Add(new Association()
                {
                    Id = Associations.FirstOrDefault(a => a.IdentifiantFormulaire == id && a.IdentifiantNature == idnature)?.Id ?? -1,
                    IdentifiantNature = idnature,
                    IdentifiantFormulaire = id
                });
            }
            // Stops before any stylesheet work when the associations fail to save.
            if (!await ClientModeleFormulaire.SauvegarderAssociation(associations, id))
            {
                Snackbar.Add("Une erreur est survenue lors de la sauvegarde des associations du modèle de formulaire", Severity.Error);
                return;
            }

            // Deletions run one after another; their results are not checked.
            foreach (int idAsup in IdsTransformationsASupprimer)
            {
                await ClientModeleFormulaire.SupprimerFeuilleDeStyle(idAsup);
            }

            // Only entries whose Identifiant is still zero or less are sent. A failed add keeps
            // its identifier at zero or less, so the same entry is sent again on the next save.
            foreach (Transformation t in Transformations.Where(t => t.Identifiant <= 0))
            {
                int idFeuille = await ClientModeleFormulaire.AjouterFeuilleDeStyle(id, t.Contenu, t.Libelle,true);
                if (idFeuille > 0)
                {
                    t.Identifiant = idFeuille;
                }
            }

            Snackbar.Add("Modèle de formulaire enregistré", Severity.Success);

            //On recharge le modèle formulaire afin d'avoir le bon identifiant si c'était une création.
            ModeleFormulaire newModeleFormulaire = await ClientModeleFormulaire.ChargerModeleGestion(id);
            // The reloaded model receives OpenAction from the edited model, and its nature ids and
            // labels are rebuilt locally from the associations just saved.
            newModeleFormulaire.OpenAction = ModeleFormulaire.OpenAction;
            // Every association carries IdentifiantFormulaire = id, so this keeps all of them when
            // the reloaded Identifiant equals id.
            newModeleFormulaire.IdsNature = associations.Where(a => a.IdentifiantFormulaire == newModeleFormulaire.Identifiant).Select(a => a.IdentifiantNature).ToList();
            newModeleFormulaire.LibelleNatures = Module.Formulaire.Helpers.ModeleFormulaire.ObtenirLibelleNature(newModeleFormulaire, Natures.Where(n => newModeleFormulaire.IdsNature.Contains(n.Id)).ToList());

            if (OnEnregistrer.HasDelegate)
            {
                await OnEnregistrer.InvokeAsync(newModeleFormulaire);
            }
        }

        private void Annuler()
        {
            // The callback is invoked only when a parent has subscribed, and it is not awaited.
            if (OnAnnuler.HasDelegate)
            {
                OnAnnuler.InvokeAsync();
            }
        }

        /// <summary>
        /// Calls the global JavaScript function getBuilderComponents and returns its string result
        /// unchanged.
        /// </summary>
        public async Task<string> ObtenirComponentsBuilder()
        {
            //Récupération du builder d'en couche javascript
            string components = await JsRuntime.InvokeAsync<string>("getBuilderComponents");
            return components;
        }

        /// <summary>
        /// Public so descendants holding the cascaded instance can force this component to
        /// re-render after changing shared state.
        /// </summary>
        public void Actualiser()
        {
            StateHasChanged();
        }

        /// <summary>
        /// Runs setCustomCssSize after every render, not only the first one.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await JsRuntime.InvokeVoidAsync("setCustomCssSize");
            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// The sequence numbers are fixed literals so Blazor's diffing can match render-tree frames
        /// across renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<GestionModeleFormulaire>>(0);
            builder.AddComponentParameter(1, "Value", this);
            // IsFixed tells Blazor the value never changes, so descendants are not re-rendered
            // through cascade tracking; Actualiser covers that need.
            builder.AddComponentParameter(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(conteneur =>
            {
                conteneur.OpenComponent<MudItem>(4);
                conteneur.AddComponentParameter(5, "Class", "d-flex flex-column h-100");
                conteneur.AddAttribute(6, "ChildContent", (RenderFragment)(contenu =>
                {
                    contenu.OpenComponent<MudTabs>(7);
                    contenu.AddComponentParameter(8, "Elevation", 0);
                    contenu.AddComponentParameter(9, "Rounded", true);
                    contenu.AddComponentParameter(10, "ApplyEffectsToContainer", true);
                    contenu.AddComponentParameter(11, "PanelClass", "pa-6 h-100");
                    contenu.AddComponentParameter(12, "Class", "gestion-modeles-tabs h-100 flex-grow-1");
                    contenu.AddAttribute(13, "ChildContent", (RenderFragment)(onglets =>
                    {
                        onglets.OpenComponent<MudTabPanel>(14);
                        onglets.AddComponentParameter(15, "Text", "Configuration du formulaire");
                        onglets.AddAttribute(16, "ChildContent", (RenderFragment)(panneau =>
                        {
                            panneau.OpenComponent<Configuration>(17);
                            panneau.CloseComponent();
                        }));
                        onglets.CloseComponent();

                        onglets.OpenComponent<MudTabPanel>(19);
                        onglets.AddComponentParameter(20, "Text", "Export du formulaire");
                        onglets.AddAttribute(21, "ChildContent", (RenderFragment)(panneau =>
                        {
                            panneau.OpenComponent<Export>(22);
                            panneau.CloseComponent();
                        }));
                        onglets.CloseComponent();

                        onglets.OpenComponent<MudTabPanel>(24);
                        onglets.AddComponentParameter(25, "Text", "Publication du formulaire");
                        onglets.AddAttribute(26, "ChildContent", (RenderFragment)(panneau =>
                        {
                            panneau.OpenComponent<Publication>(27);
                            panneau.CloseComponent();
                        }));
                        onglets.CloseComponent();
                    }));
                    contenu.CloseComponent();

                    contenu.OpenComponent<MudItem>(29);
                    contenu.AddComponentParameter(30, "id", "gestionModeleFooter");
                    contenu.AddComponentParameter(31, "Class", "d-flex flex-grow-0 pt-2 pb-2 justify-content-center");
                    contenu.AddAttribute(32, "ChildContent", (RenderFragment)(pied =>
                    {
                        pied.OpenComponent<IconBouton>(33);
                        // DisabledEnregistrer is evaluated on each render, so the button follows
                        // the current model state.
                        pied.AddComponentParameter(34, "Disabled", DisabledEnregistrer());
                        pied.AddComponentParameter(35, "Color", Color.Primary);
                        pied.AddComponentParameter(36, "Variant", Variant.Filled);
                        pied.AddComponentParameter(37, "Libelle", PartageResources.Enregistrer);
                        pied.AddComponentParameter(38, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17 3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V7l-4-4zm-5 16c-1.66 0-3-1.34-3-3s1.34-3 3-3 3 1.34 3 3-1.34 3-3 3zm3-10H5V5h10v4z\"/>");
                        // Creating the callback with this as receiver makes the component
                        // re-render after Enregistrer completes.
                        pied.AddComponentParameter(39, "OnClick", EventCallback.Factory.Create(this, Enregistrer));
                        pied.CloseComponent();

                        pied.OpenComponent<IconBouton>(41);
                        pied.AddComponentParameter(42, "Libelle", PartageResources.Annuler);
                        pied.AddComponentParameter(43, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>");
                        pied.AddComponentParameter(44, "OnClick", EventCallback.Factory.Create(this, Annuler));
                        pied.CloseComponent();
                    }));
                    contenu.CloseComponent();
                }));
                conteneur.CloseComponent();
            }));
            builder.CloseComponent();
            // The style block sits outside the cascading value and makes both the tab container
            // and its panels scroll vertically.
            builder.AddMarkupContent(46, "<style>\r\n    .gestion-modeles-tabs {\r\n        overflow-y: scroll;\r\n    }\r\n\r\n        .gestion-modeles-tabs .mud-tabs-panels {\r\n            overflow-y: scroll;\r\n            flex: 0 1 auto;\r\n        }\r\n</style>");
        }
    }
}
