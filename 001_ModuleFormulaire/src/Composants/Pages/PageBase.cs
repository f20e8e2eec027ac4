/*
 * Blazor page that lists the dossiers for one state, either in a grid or in a list, and opens a
 * dialog to view a selected dossier. On initialisation it restores the date filter from local
 * storage, builds the toolbar and grid render fragments, and loads the natures and the form models
 * with their nature links in parallel. ChargerDossiers waits for that load, sends the advanced
 * search, the date and the nature and model selections to the search client, and then fills each
 * dossier's referent, its nature labels and, in the Suivi state, one column per field of its form.
 * The toolbar selects write their values into the page fields that the next ChargerDossiers call
 * reads.
 */
using System.Text.Json;
using Blazored.LocalStorage;
using Module.Formulaire.Composants.Commun;
using Module.Formulaire.Composants.Dialogs;
using Module.Formulaire.Composants.Tableaux;
using Module.Formulaire.Helpers;
using Module.Formulaire.Modeles;
using ModeleFormulaire = Module.Formulaire.Modeles.ModeleFormulaire;
using JsonConvert = Newtonsoft.Json.JsonConvert;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Newtonsoft.Json.Linq;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Composants.Modeles;
using Partage.Helpers;
using Partage.Helpers.Modeles;

using Partage.Composants.Champs;

namespace Module.Formulaire.Composants.Pages;

public class PageBase : Partage.Composants.PageBase<Dossier>
{
    /// <summary>
    /// State of the page, supplied by the parent. It chooses the table-mode key, the right used to
    /// load natures, and the form models requested, and Suivi turns on dynamic columns.
    /// </summary>
    [Parameter] public EtatDossier EtatEnum { get; set; }
    [Inject] public ISyncLocalStorageService LocalStorage { get; set; } = null!;
    [Inject] private ClientApi.Association ClientAssociation { get; set; } = null!;
    [Inject] private ClientApi.ModeleFormulaire ClientModeleFormulaire { get; set; } = null!;
    [Inject] private ClientApi.Nature ClientNature { get; set; } = null!;
    [Inject] private ClientApi.Recherche ClientRecherche { get; set; } = null!;
    [Inject] Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; } = null!;

    /// <summary>
    /// Date filter bound two-way to the date search component, restored in OnInitializedAsync and
    /// saved at the start of every ChargerDossiers.
    /// </summary>
    private RechercheConfigurationDate rechercheDate = new();

    /// <summary>
    /// Starts as a completed task, so a ChargerDossiers call made before OnInitializedAsync assigns
    /// the real load goes on without natures or models.
    /// </summary>
    private Task chargementReferentiels = Task.CompletedTask;

    private List<Nature> natures = [];

    // Liste complète des modèles de formulaire
    private List<ModeleFormulaire> modelesFormulaire = [];

    public bool RechargerColonnesDynamiques;

    /// <summary>
    /// Both stay null until the user picks a value; ChargerDossiers then sends null id lists
    /// through the null-conditional ToList.
    /// </summary>
    private IEnumerable<int> selectedIdsNature;
    private IEnumerable<int> selectedIdsModele;

    /// <summary>
    /// Form model id mapped to field path and column label. It is cleared on each load and filled
    /// by TraitementColonnesDynamiques, and every dossier of the same model shares one inner
    /// dictionary instance.
    /// </summary>
    private Dictionary<int, Dictionary<string, string>> keysLabelParFormulaire = new();

    private string CleLocalStorageRechercheDate()
    {
        return $"formulaire-recherche-date";
    }

    public BarreOutils BarreOutils;

    private readonly int tailleMaxLabelSyncFusion = 127; //Limite de caractères pour le label dans les colonnes de Syncfusion   

    /// <summary>
    /// État du module.
    /// </summary>
    public override int Etat => (int)this.EtatEnum;

    /// <summary>
    /// Shows the viewing dialog for one dossier and refreshes the page after the dialog closes. A
    /// null dossier does nothing.
    /// </summary>
    public override async Task AfficherMessage(Dossier dossier)
    {
        if (dossier is null)
            return;

        var options = new DialogOptions { MaxWidth = MaxWidth.Medium, BackdropClick = false};
        // On mobile the options object is replaced, not modified, so the medium width and the
        // blocked backdrop click are not kept.
        if (Ui.EstMobile())
                options = new DialogOptions { FullScreen = true };

        var parameters = new DialogParameters();
        
        // Clears the selection flag on every loaded dossier so that only the clicked dossier is
        // marked.
        this.Dossiers.ForEach(d => d.Selectionne = false);
        dossier.Selectionne = true;

        // The dialog receives the dossiers currently shown, taken from the grid in table mode and
        // from the list otherwise, rather than the full loaded set.
        List<Dossier> dossiersAffiches;
        if (ModeTableau)
            dossiersAffiches = await this.TableauDossiers.ObtenirDossiersAffiches();
        else
            dossiersAffiches = ListeBase.ListeDossiers.Liste.ObtenirDossiersAffiches();

        parameters.Add(nameof(DialogVisualisation.Dossiers), dossiersAffiches);
        parameters.Add(nameof(DialogVisualisation.DossierCourant), dossier);
        parameters.Add(nameof(DialogVisualisation.Etat), this.EtatEnum);
        parameters.Add(nameof(DialogVisualisation.Page), this);
        parameters.Add(nameof(DialogVisualisation.Titre), dossier.Libelle);
        parameters.Add(nameof(DialogVisualisation.ModelesFormulaire), modelesFormulaire);

        // Waits for the dialog result, so Actualiser runs only after the user closes the dialog.
        await this.DialogService.Show<DialogVisualisation>(string.Empty, parameters, options).Result;

        await this.Actualiser(true);
    }

    /// <summary>
    /// Returns the dossier's referent id only when its form model is loaded and includes the
    /// referent; otherwise returns -1. ChargerDossiers turns -1 into 0.
    /// </summary>
    private int VerifierReferent(Dossier dossier)
    {
        var modele = modelesFormulaire.FirstOrDefault(m => m.Identifiant == dossier.IdentifiantFormulaire);

        if(modele == null || modele.IsReferentIncluded == false)
            return -1;

        return dossier.IdentifiantReferent;
    }

    /// <summary>
    /// Loads the dossiers for the current state and enriches each one. OnChargerDossiers is called
    /// in every case, even after an early return or an error.
    /// </summary>
    public override async Task ChargerDossiers()
    {
        // Les natures et les modèles sont lus avant les saisies (libellés des natures, colonnes dynamiques)
        await chargementReferentiels;
        // The returned task is discarded without being awaited, so the search below does not wait
        // for it and any exception from it is not observed here.
        _ = BarreOutilsBase.OnDebounceIntervalElapsed(null!);
        // The date filter is saved before the Aucun check, so it is persisted even when nothing is
        // loaded.
        LocalStorage.SetItem(CleLocalStorageRechercheDate(), rechercheDate);
        
        try
        {
            if (this.EtatEnum == EtatDossier.Aucun)
                return;

            // Sets the loading flag and renders it before the remote call.
            this.Chargement = true;
            StateHasChanged();


            Recherche recherche = new Recherche();

            if (RechercheAvanceeBase != null)
            {
                // Serialising and deserialising copies the base advanced-search object into this
                // module's Recherche type, matching properties by name. Without an advanced search
                // a new Recherche is used.
                string jsonRechercheAvanceeBase = JsonConvert.SerializeObject(RechercheAvanceeBase);
                recherche = JsonConvert.DeserializeObject<Recherche>(jsonRechercheAvanceeBase);
            }

            recherche.DateCreation = rechercheDate;            
            recherche.IdsNature = selectedIdsNature?.ToList();
            recherche.IdsModele = selectedIdsModele?.ToList();

            var dossiers = await ClientRecherche.ChargerRecherche(EtatEnum, recherche, SessionStorage);
            this.Dossiers = dossiers;

            keysLabelParFormulaire.Clear();

            // A failure on one dossier is swallowed by the inner catch. That dossier may stay
            // partly updated while the loop goes on with the next one.
            foreach (var dossier in this.Dossiers)
            {
                try
                {
                    ModeleFormulaire modele = null;
                    dossier.Selectionne = false;

                    //On récupère le libellé du modèle de formulaire associé au dossier afin d'avoir les natures associées
                    //Pour certains dossiers qui n'ont pas de référents, c'est la première fois que le code recherche le modele donc on vérifie
                    //si les noms sont bien presents

                    if (dossier.IdentifiantReferent > 0)
                    {
                        // Example: a dossier with referent 12 whose model has IsReferentIncluded
                        // false gets -1 here, and the next block sets it to 0 with an empty
                        // referent label.
                        dossier.IdentifiantReferent = VerifierReferent(dossier);
                    }

                    if (dossier.IdentifiantReferent <= 0) //On n'inclut pas le référent dans les recherches pour le modèle actuel
                    {
                        dossier.IdentifiantReferent = 0;
                        dossier.LibelleReferent = string.Empty;
                    }

                    modele = modelesFormulaire.FirstOrDefault(m => m.Identifiant == dossier.IdentifiantFormulaire);

                    // A dossier with no model among the loaded ones, or a model without linked
                    // natures, gets a fixed message as its nature label and no dynamic columns.
                    if(modele == null || modele.IdsNature == null || modele.IdsNature.Count == 0)
                    {
                        dossier.LibelleNature = "Les informations des natures n'ont pas pu être récupérées, le modèle de formulaire associé semble ne plus être publié actuellement";
                        continue;
                    }

                    // Keeps only the natures that were loaded for the page's right. Example: model
                    // natures [1, 3] with loaded natures 1 and 2 give the label of nature 1 alone
                    // and IdsNature [1].
                    List<Nature> naturesModele = natures.Where(n => modele.IdsNature.Contains(n.Id)).ToList();

                    dossier.LibelleNature = string.Join(",", naturesModele.Select(n => n.Libelle));
                    dossier.IdsNature = naturesModele.Select(n => n.Id).ToList();                   

                    // Traitement dynamique pour les onglets
                    if (this.EtatEnum == EtatDossier.Suivi)
                    {
                        TraitementColonnesDynamiques(dossier);

                    }
                }
                catch (Exception)
                {
                }
            }



            // Pour régler le soucis des filtres multiples sur le tableau
            if(this.EtatEnum == EtatDossier.Suivi)
            {
                // Needs the grid reference captured by RenderTableau.
                await this.TableauDossiers.DefaultGrid.ClearFilteringAsync();
            }


            // Keeps the full loaded set apart from Dossiers, which later filtering can change.
            this.tousLesDossiers = this.Dossiers;
            this.RechargerColonnesDynamiques = true;

            if (!ModeTableau)
            {
                try
                {
                    await ListeBase.ListeDossiers.Liste.Initialiser();
                    StateHasChanged();
                }
                catch (Exception)
                {
                }
            }
        }
        catch (Exception exception)
        {
            Console.WriteLine(exception);
        }
        finally
        {
            // On the normal path RechargerColonnesDynamiques is true at this point, so the
            // argument is false. After an early return or an exception the argument uses whatever
            // value the field held before.
            this.OnChargerDossiers(this.ModeTableau && !this.RechargerColonnesDynamiques);
        }
    } 

    /// <summary>
    /// Builds the dynamic column values of one dossier from its JSON values and its form model. The
    /// caller has already checked that the model exists.
    /// </summary>
    private void TraitementColonnesDynamiques(Dossier dossier)
    {
        if (string.IsNullOrEmpty(dossier.Valeurs))
            return;

        var modele = modelesFormulaire.FirstOrDefault(m => m.Identifiant == dossier.IdentifiantFormulaire);
        try
        {
            // Any parse or lookup error below is caught by the outer catch and logged with the
            // dossier id, so the dossier is left without dynamic values.
            JToken json = JToken.Parse(dossier.Valeurs);

            //On récupère la liste des clés du modèle de formulaire du dossier (première balise)
            List<string> keys = json
                                    .Select(v => ((dynamic)v).GetType().GetProperty("Name").GetValue(v))
                                    .Where(k => k != null)
                                    .Select(k => (string)k.ToString())
                                    .ToList();

            // The label dictionary for a model is created once, for the first dossier of that
            // model, and reused by the later ones.
            keysLabelParFormulaire.TryAdd(modele.Identifiant, new Dictionary<string, string>());

            // Créer une structure de composants récursive plus complète
            var components = Module.Formulaire.Helpers.ModeleFormulaire.GetComponents(modele);

            foreach (var key in keys)
            {
                // The submit key is never turned into a column.
                if (key == "submit")
                    continue;

                // Chercher le composant de façon plus récursive
                var component = components.FirstOrDefault(c => c.Key == key) ?? 
                                RechercherComposantDansStructure(components, key);

                if (component == null)
                    continue;

                var componentKeys = Module.Formulaire.Helpers.ModeleFormulaire.GetComponentKeys(component);

                try
                {
                    //On ajoute les clés et labels associés dans un dictionnaire pour savoir si un composant n'est pas déjà présent dans les colonnes du Syncfusion
                    foreach (var component_key in componentKeys)
                    {
                        string label = component_key.Label;

                        //Pour eviter un buffer overflows (label trop long)
                        if (label.Length > tailleMaxLabelSyncFusion )
                        {
                            label = label.Substring(0, tailleMaxLabelSyncFusion);
                        }

                        keysLabelParFormulaire[modele.Identifiant].TryAdd(component_key.Field, label);                       
                    }
                }
                catch(Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }
            }

            if (string.IsNullOrEmpty(dossier.Valeurs))
                return;

            // The dossier holds a reference to the model's shared dictionary, so fields added
            // while later dossiers are processed also appear in the KeysLabels of earlier dossiers
            // of that model.
            dossier.KeysLabels = keysLabelParFormulaire[dossier.IdentifiantFormulaire];

            foreach (var keyLbl in dossier.KeysLabels)
            {
                // Missing fields become an empty string. The comparison ignores case, so "True"
                // and "FALSE" also become Oui and Non.
                string? value = GetValue(json, keyLbl.Key) ?? string.Empty;

                // Traitement basique - les true/false seront déjà formatés par le backend
                // mais on garde ce code au cas où
                if (value.ToLower() == "true")
                    value = "Oui";
                else if (value.ToLower() == "false")
                    value = "Non";

                // Writes each value through the dossier's indexer, keyed by the field path.
                dossier[keyLbl.Key] = value;
            }
        }
        catch(Exception ex)
        {
            Console.WriteLine($"Erreur traitement colonnes dynamiques sur le dossier {dossier.Identifiant} : {ex}");
        }
    }

    /// <summary>
    /// Depth-first search that returns the first component with the key. For each component it
    /// checks the component itself, then the cells of its table rows, then its sub-components, then
    /// its layout columns. A null or empty list returns null.
    /// </summary>
    private Component RechercherComposantDansStructure(List<Component> components, string key)
    {
        if (components == null || !components.Any())
            return null;

        // Recherche à tous les niveaux
        foreach (var component in components)
        {
            // Vérifier directement dans ce composant
            if (component.Key == key)
                return component;
            
            // Chercher dans les composants de type table
            var foundInTable = RechercheComposantDansTable(component, key);
            if (foundInTable != null)
                return foundInTable;
            
            // Chercher dans les sous-composants standard
            var found = RechercherComposantDansStructure(component.Components?.ToList(), key);
            if (found != null)
                return found;
            
            // Chercher dans les colonnes (pour les layouts)
            if (component.Columns != null)
            {
                var foundInColumn = RechercheComposantDansColonnes(component.Columns, key);
                if (foundInColumn != null)
                    return foundInColumn;
            }
        }
        
        return null;
    }

    /// <summary>
    /// Searches the components of each layout column. It checks the component, its direct children,
    /// a full recursive search of its children, and then its own nested columns.
    /// </summary>
    private Component RechercheComposantDansColonnes(List<Component.Column> colonnes, string key)
    {
        foreach(var colonne in colonnes)
        {
            foreach(var comp in colonne.Components)
            {
                if(comp.Key == key)
                    return comp;

                var foundInTableComponent = comp.Components?.FirstOrDefault(c => c.Key == key);
                if(foundInTableComponent != null)
                    return foundInTableComponent;

                var foundInComponent = comp.Components?.FirstOrDefault(c => c.Key == key);
                if(foundInComponent != null)
                    return foundInComponent;
                
                var foundInStructure = RechercherComposantDansStructure(comp.Components?.ToList(), key);
                if(foundInStructure != null)
                    return foundInStructure;
                
                // Recherche récursive dans les composants internes
                if(comp.Columns != null)
                {
                    var foundInNestedColumn = RechercheComposantDansColonnes(comp.Columns, key);
                    if(foundInNestedColumn != null)
                        return foundInNestedColumn;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Searches the components inside each cell of each row returned by GetRows. A null cell gives
    /// a null list, which the recursive search treats as no match.
    /// </summary>
    private Component RechercheComposantDansTable(Component component, string key)
    {
        if (component == null)
            return null;

        var rows = component.GetRows();
        if (rows == null)
            return null;

        foreach (var row in rows)
        {
            foreach (var cell in row)
            {
                var found = RechercherComposantDansStructure(cell?.Components?.ToList(), key);
                if (found != null)
                    return found;

                var foundInCell = RechercherComposantDansStructure(cell?.Components?.ToList(), key);
                if (foundInCell != null)
                    return foundInCell;
            }
        }

        return null;
    }


    /// <summary>
    /// Follows a key whose parts are separated by underscores through nested JSON objects. Example:
    /// "adresse_ville" finds the top-level property adresse, moves into its value, then finds ville
    /// and returns the text of its value. If any part is missing the result is an empty string.
    /// </summary>
    private static string GetValue(JToken jsonValeurs, string key)
    {
        var keys = key.Split('_');
        JToken? temp = null;

        foreach (var keySplit in keys)
        {
            if (jsonValeurs == null)
                break;

            temp = jsonValeurs
                .FirstOrDefault(v => v.GetType().GetProperty("Name").GetValue(v)?.ToString() == keySplit);
            // FirstOrDefault on a property gives its value, so the next part is searched inside
            // that value.
            jsonValeurs = temp != null ? temp.FirstOrDefault() : null;
        }

        // jsonValeurs contient maintenant le champ
        var value = temp != null ? temp.FirstOrDefault()?.ToString() : null;

        value = value == null ? string.Empty : value;
        return value;

    }

    /// <summary>
    /// Converts the base advanced search into this module's Recherche by a JSON round trip.
    /// </summary>
    public override IRecherche ConvertDynamicRecherche()
    {
        var rechercheAvanceeJson = JsonConvert.SerializeObject(RechercheAvanceeBase);
        return JsonConvert.DeserializeObject<Recherche>(rechercheAvanceeJson);
    }

    public override Task<DialogResult> OuvrirDialogRechercheAvanceeModule(string titre, DialogParameters parametres, DialogOptions options)
    {
        return base.OuvrirDialogRechercheAvanceeModule(titre, parametres, options);
    }

    /// <summary>
    /// Restores the saved date filter or falls back to a new one, chooses the table-mode key for
    /// the state, and builds both render fragments. The natures and models are awaited before the
    /// base initialisation runs.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        this.Chargement = true;

        //On retourne les éléments de localstorage

        this.rechercheDate = LocalStorage.GetItem<RechercheConfigurationDate>(CleLocalStorageRechercheDate()) ?? new();

        // States other than Preparer and Suivi get an empty table-mode key.
        this.cleModeTableau = this.EtatEnum switch
        {
            EtatDossier.Preparer => "FormulairePreparerTableau",
            EtatDossier.Suivi => "FormulaireSuiviTableau",
            _ => string.Empty,
        };


        this.IdModule = Formulaire.ObtenirIdentifiant();

        // Composants de la page
        this.ComposantBarreOutils = this.RenderBarreOutils();
        this.ComposantTableau = this.RenderTableau();

        // The task is kept in a field so that ChargerDossiers can await the same load.
        chargementReferentiels = Task.WhenAll(ChargementNatures(), ChargementModeles());
        await chargementReferentiels;

        await base.OnInitializedAsync();
    }

    async Task ChargementNatures()
    {
        // Suivi loads natures with the viewing right; every other state uses the entry-creation
        // right.
        var droit = this.EtatEnum == EtatDossier.Suivi ? DroitEnum.visualisation : DroitEnum.create_saisie;
        var naturesCharges = await ClientNature.ChargerNature(droit);
        natures = naturesCharges;
        StateHasChanged();
    }

    /// <summary>
    /// Loads the form models, passing true in the Suivi state, then the model–nature associations,
    /// and stores each model's nature ids. A model with no association gets an empty list.
    /// </summary>
    async Task ChargementModeles()
    {
        modelesFormulaire = await ClientModeleFormulaire.ChargerModeles(this.EtatEnum == EtatDossier.Suivi);

        var associations = await ClientAssociation.ChargerAssociations();
                
        //On associe les informations des modèles avec les natures associées
        foreach (var item in modelesFormulaire)
        {
            item.IdsNature = associations.Where(a => a.IdentifiantFormulaire == item.Identifiant)
                .Select(a => a.IdentifiantNature)
                .ToList();
        }
    }

    /// <summary>
    /// Choices for the model select. With no nature selected it returns every model; otherwise it
    /// returns the models linked to at least one selected nature. Both results are sorted by label.
    /// </summary>
    private List<ModeleFormulaire> GetModeles()
    {
        if (selectedIdsNature == null || !selectedIdsNature.Any())
        {
            return modelesFormulaire.OrderBy(m => m.Libelle).ToList();
        }

        return modelesFormulaire
            .Where(m => selectedIdsNature.Any(n => m.IdsNature.Contains(n)))
            .OrderBy(m => m.Libelle)
            .ToList();
    }

    public OptionsListeDossiers ObtenirOptions(EtatDossier etat)
    {
        return new OptionsListeDossiers();
    }

    /// <summary>
    /// Toolbar fragment. The page is cascaded as a fixed value, and then come the toolbar, the date
    /// search whose click runs ChargerDossiers, and the nature and model selects. Blazor compares
    /// frames by these constant sequence numbers, so they must stay stable.
    /// </summary>
    private RenderFragment RenderBarreOutils() => __builder =>
    {
        __builder.OpenComponent<CascadingValue<PageBase>>(0);
        __builder.AddComponentParameter(1, "Value", this);
        __builder.AddComponentParameter(2, "IsFixed", true);
        __builder.AddAttribute(3, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<BarreOutils>(4);
            __builder2.AddComponentParameter(5, "NaturesSelectionnees", selectedIdsNature);
            __builder2.AddComponentParameter(6, "Etat", EtatEnum);
            __builder2.AddComponentParameter(7, "ModelesFormulaire", modelesFormulaire);
            __builder2.AddComponentParameter(8, "Dossiers", this.Dossiers);
            // The toolbar can replace the page's dossier list through this callback.
            __builder2.AddComponentParameter(9, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, value => this.Dossiers = value));
            __builder2.AddComponentReferenceCapture(10, value => this.BarreOutils = (BarreOutils)value);
            __builder2.CloseComponent();

            __builder2.OpenComponent<RechercheDateTableauDeBord>(12);
            __builder2.AddComponentParameter(13, "OnClick", EventCallback.Factory.Create(this, this.ChargerDossiers));
            __builder2.AddComponentParameter(14, "RechercheDate", rechercheDate);
            __builder2.AddComponentParameter(15, "RechercheDateChanged", EventCallback.Factory.Create<RechercheConfigurationDate>(this, value => rechercheDate = value));
            __builder2.AddAttribute(16, "ChildContent", (RenderFragment)(__builder3 =>
            {
                __builder3.OpenComponent<MudItem>(17);
                __builder3.AddComponentParameter(18, "Class", "d-md-flex");
                __builder3.AddAttribute(19, "ChildContent", (RenderFragment)(__builder4 =>
                {
                    __builder4.OpenComponent<MudSelect<int>>(20);
                    __builder4.AddComponentParameter(21, "Class", "pl-1 pr-1");
                    // Shows a nature id by its label, or null when the id is not among the loaded
                    // natures.
                    __builder4.AddComponentParameter(22, "ToStringFunc", new Func<int, string>(i => natures.FirstOrDefault(n => n.Id == i)?.Libelle));
                    __builder4.AddComponentParameter(23, "AnchorOrigin", Origin.BottomCenter);
                    __builder4.AddComponentParameter(24, "Label", PartageResources.Nature);
                    __builder4.AddComponentParameter(25, "Dense", true);
                    __builder4.AddComponentParameter(26, "MultiSelection", false);
                    __builder4.AddComponentParameter(27, "Clearable", true);
                    __builder4.AddComponentParameter(28, "SelectedValues", selectedIdsNature);
                    // Stores the chosen nature. It is read by the next search and by GetModeles
                    // for the model choices.
                    __builder4.AddComponentParameter(29, "SelectedValuesChanged", EventCallback.Factory.Create<IEnumerable<int>>(this, value => selectedIdsNature = value));
                    __builder4.AddAttribute(30, "ChildContent", (RenderFragment)(__builder5 =>
                    {
                        foreach (var item in natures)
                        {
                            __builder5.OpenComponent<MudSelectItem<int>>(31);
                            __builder5.AddComponentParameter(32, "Value", item.Id);
                            __builder5.AddAttribute(33, "ChildContent", (RenderFragment)(__builder6 => __builder6.AddContent(34, item.Libelle)));
                            __builder5.CloseComponent();
                        }
                    }));
                    __builder4.CloseComponent();

                    __builder4.OpenComponent<MudSelect<int>>(36);
                    __builder4.AddComponentParameter(37, "Class", "pl-1 pr-1");
                    __builder4.AddComponentParameter(38, "ToStringFunc", new Func<int, string>(i => modelesFormulaire.FirstOrDefault(n => n.Identifiant == i)?.Libelle));
                    __builder4.AddComponentParameter(39, "AnchorOrigin", Origin.BottomCenter);
                    __builder4.AddComponentParameter(40, "Label", Resources.ModeleFormulaire);
                    __builder4.AddComponentParameter(41, "Dense", true);
                    __builder4.AddComponentParameter(42, "MultiSelection", false);
                    __builder4.AddComponentParameter(43, "Clearable", true);
                    __builder4.AddComponentParameter(44, "SelectedValues", selectedIdsModele);
                    __builder4.AddComponentParameter(45, "SelectedValuesChanged", EventCallback.Factory.Create<IEnumerable<int>>(this, value => selectedIdsModele = value));
                    __builder4.AddAttribute(46, "ChildContent", (RenderFragment)(__builder5 =>
                    {
                        // Model choices depend on the selected nature through GetModeles and are
                        // rebuilt on each render.
                        foreach (var item in GetModeles())
                        {
                            __builder5.OpenComponent<MudSelectItem<int>>(47);
                            __builder5.AddComponentParameter(48, "Value", item.Identifiant);
                            __builder5.AddAttribute(49, "ChildContent", (RenderFragment)(__builder6 => __builder6.AddContent(50, item.Libelle)));
                            __builder5.CloseComponent();
                        }
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    };

    /// <summary>
    /// Grid fragment. It cascades the page, routes message clicks to AfficherMessage, and captures
    /// the grid instance that AfficherMessage and ChargerDossiers use.
    /// </summary>
    private RenderFragment RenderTableau() => __builder =>
    {
        __builder.OpenComponent<CascadingValue<PageBase>>(51);
        __builder.AddComponentParameter(52, "Value", this);
        __builder.AddComponentParameter(53, "IsFixed", true);
        __builder.AddAttribute(54, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<TableauDossiers<Dossier>>(55);
            __builder2.AddComponentParameter(56, "MessageClick", EventCallback.Factory.Create<Dossier>(this, async (Dossier dossier) => await this.AfficherMessage(dossier)));
            __builder2.AddComponentReferenceCapture(57, value => this.TableauDossiers = (TableauDossiers<Dossier>)value);
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    };
}
