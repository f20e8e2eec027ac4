/*
 * A Blazor component for preparing a form's export to the parapheur: the transfer and model
 * options, then a nature, a referent, a service and a circuit model. It works on an
 * ExportVersParapheurConfiguration received as a parameter. Each selection property writes the
 * chosen identifier (0 when null) into that configuration and raises
 * ExportVersParapheurConfigurationChanged. Initialization chains the lists: natures, then the
 * referent, then that referent's services, then the circuits for the chosen service and nature,
 * because each list depends on the selection before it. After changes, OnActualiserValider is
 * raised so the parent can revalidate. Markup is built by hand in BuildRenderTree with MudBlazor
 * components.
 */
using Authentification.Modeles;
using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Module.Formulaire.Modeles;
using Module.Parapheur.Helpers;
using Module.Parapheur.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Dialog;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Partage.Helpers.Modeles;
using Nature = Module.Parapheur.Modeles.Nature;
using Avatar = Partage.Helpers.Avatar;

namespace Module.Formulaire.Composants.GestionModeleFormulaire;

/// <summary>
/// Derives directly from ComponentBase and produces its whole UI in BuildRenderTree, so every
/// layout change is made in C# with explicit sequence numbers.
/// </summary>
public class ExportParapheur : ComponentBase
{
    [Inject]
    public Module.Parapheur.ClientApi.Preparer ClientParapheurPreparer { get; set; }

    [Inject]
    public Module.Formulaire.ClientApi.Nature ClientNature { get; set; }

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }

    [Inject]
    public IState<AuthentificationState> AuthentificationState { get; set; }

    [Inject]
    public IDialogService DialogService { get; set; }

    [Inject]
    public Avatar Avatar { get; set; }

    /// <summary>
    /// Defaults to a fresh configuration so the property setters below can write into it before or
    /// without a parent binding.
    /// </summary>
    [Parameter]
    public ExportVersParapheurConfiguration ExportVersParapheurConfiguration { get; set; } = new ExportVersParapheurConfiguration();

    /// <summary>
    /// Raised by every selection setter with the same configuration instance; the setters do not
    /// await the returned task, so they return before the parent has handled it.
    /// </summary>
    [Parameter] public EventCallback<ExportVersParapheurConfiguration> ExportVersParapheurConfigurationChanged { get; set; }

    /// <summary>
    /// Chooses which nature list is loaded at initialization and whether the two model-only
    /// switches are rendered.
    /// </summary>
    [Parameter] public bool IsModele { get; set; }

    /// <summary>
    /// No backing field: reads and writes go straight to the configuration, so the switch always
    /// reflects the current parameter object.
    /// </summary>
    public bool Transfert
    {
        get { return ExportVersParapheurConfiguration.Transfert; }
        set
        {
            ExportVersParapheurConfiguration.Transfert = value;
            ExportVersParapheurConfigurationChanged.InvokeAsync(ExportVersParapheurConfiguration);
        }
    }

    public bool PeutChangerModele
    {
        get { return ExportVersParapheurConfiguration.PeutChangerModele; }
        set
        {
            ExportVersParapheurConfiguration.PeutChangerModele = value;
            ExportVersParapheurConfigurationChanged.InvokeAsync(ExportVersParapheurConfiguration);
        }
    }

    public bool AnnexeJsonParapheur
    {
        get { return ExportVersParapheurConfiguration.AnnexeJsonParapheur; }
        set
        {
            ExportVersParapheurConfiguration.AnnexeJsonParapheur = value;
            ExportVersParapheurConfigurationChanged.InvokeAsync(ExportVersParapheurConfiguration);
        }
    }

    /// <summary>
    /// Captured once in OnInitializedAsync from the Fluxor state and later used for the
    /// organisation, user and service identifiers.
    /// </summary>
    private Authentification.Modeles.Authentification auth;

    private Module.Parapheur.Modeles.Service selectedService;
    /// <summary>
    /// Clearing the service (null) stores 0 in the configuration, which OnInitializedAsync treats
    /// as "no saved service" the next time the component starts.
    /// </summary>
    public Module.Parapheur.Modeles.Service SelectedService
    {
        get
        {
            return selectedService;
        }
        set
        {
            selectedService = value;
            ExportVersParapheurConfiguration.Service = value?.Identifiant ?? 0;
            ExportVersParapheurConfigurationChanged.InvokeAsync(ExportVersParapheurConfiguration);
        }
    }

    public int SelectedIdNature { get; set; }

    private Nature selectedNature = null;
    /// <summary>
    /// Same pattern as SelectedService: null becomes Nature = 0, which the next initialization
    /// treats as "no saved nature" and replaces with the first nature in the list.
    /// </summary>
    public Nature SelectedNature
    {
        get
        {
            return selectedNature;
        }
        set
        {
            selectedNature = value;
            ExportVersParapheurConfiguration.Nature = value?.Identifiant ?? 0;
            ExportVersParapheurConfigurationChanged.InvokeAsync(ExportVersParapheurConfiguration);
        }
    }

    private Circuit selectedCircuit;
    /// <summary>
    /// Stores the circuit identifier in the configuration's Modele field, which is read back at
    /// initialization to reselect the saved circuit.
    /// </summary>
    public Circuit SelectedCircuit
    {
        get { return selectedCircuit; }
        set
        {
            selectedCircuit = value;
            ExportVersParapheurConfiguration.Modele = value?.Identifiant ?? 0;
            ExportVersParapheurConfigurationChanged.InvokeAsync(ExportVersParapheurConfiguration);
        }
    }

    private Personne _selectedReferent;
    /// <summary>
    /// Stores the referent identifier; ReinitialiserReferent sets this to null, which writes 0.
    /// </summary>
    public Personne SelectedReferent
    {
        get { return _selectedReferent; }
        set
        {
            _selectedReferent = value;
            ExportVersParapheurConfiguration.Referent = value?.Identifiant ?? 0;
            ExportVersParapheurConfigurationChanged.InvokeAsync(ExportVersParapheurConfiguration);
        }
    }

    /// <summary>
    /// Services depend on the selected referent, natures on the user and organisation, and circuits
    /// on both the selected service and nature; each list is replaced, not mutated, when reloaded.
    /// </summary>
    private List<Module.Parapheur.Modeles.Service> services = new List<Module.Parapheur.Modeles.Service>();
    private List<Nature> natures = new List<Nature>();
    private List<Circuit> circuits = new List<Circuit>();

    /// <summary>
    /// Raised after nature, service, circuit and referent changes, and once at the end of
    /// initialization, so the parent can recheck the configuration.
    /// </summary>
    [Parameter]
    public EventCallback OnActualiserValider { get; set; }

    /// <summary>
    /// Candidate referents, tried in order by ObtenirReferent when no referent is saved in the
    /// configuration.
    /// </summary>
    [Parameter]
    public int IdReferentFormulaire { get; set; }

    [Parameter]
    public int IdReferentConfiguration { get; set; }

    [Inject]
    public Module.Parapheur.ClientApi.Recherche ClientParapheurRecherche { get; set; }

    /// <summary>
    /// True for the whole of OnInitializedAsync: the loader replaces the selects, and
    /// ChargerCircuits does not auto-pick or clear a circuit, leaving that choice to the
    /// initialization code.
    /// </summary>
    private bool chargement;

    /// <summary>
    /// Order matters: nature first, because the referent rights check and the circuit lookup need
    /// SelectedNature, then referent, services, service and circuit.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        chargement = true;

        auth = AuthentificationState.Value.Authentification;



        // In model mode, all organisation natures are listed (with three flags passed as is);
        // otherwise only natures the current user may create a dossier in.
        if (IsModele)
        {
            natures = await ClientParapheurPreparer.ObtenirListeNatures((long)auth.Organisation.Identifiant, false, true, true);
        }
        else
        {
            natures = await ClientParapheurPreparer.ObtenirListeNaturesDroitCreation(auth.Utilisateur.Identifiant, (long)auth.Organisation.Identifiant);
        }








        // Initialiser les natures, les services et les modèles
        if (ExportVersParapheurConfiguration.Nature > 0)
        {
            // A saved nature is restored with reinitialiserReferent false so the saved referent,
            // service and model are kept; if the id is no longer in the list, FirstOrDefault gives
            // null and Nature becomes 0.
            await OnChangeNature(natures.FirstOrDefault(n => n.Identifiant == ExportVersParapheurConfiguration.Nature), false);
        }
        else
        {
            // With no saved nature, the first nature is picked with the default reinitialisation,
            // which also resets Referent, Service and Modele to 0, so the branches below fall back
            // to their defaults.
            await OnChangeNature(natures.FirstOrDefault());
        }


        if (ExportVersParapheurConfiguration.Referent > 0)
        {
            // A saved referent is restored by name only, without rechecking rights on the nature.
            PrenomNom prenomNom = await ClientParapheurRecherche.ObtenirPrenomNomUtilisateur(ExportVersParapheurConfiguration.Referent);

            SelectedReferent = new Personne
            {
                Identifiant = ExportVersParapheurConfiguration.Referent,
                Libelle = $"{prenomNom.Prenom} {prenomNom.Nom}"
            };
        }
        else
        {
            // Clears referent, services and circuit (writing 0 for each into the configuration) so
            // the service and model lookups below use their defaults.
            ReinitialiserReferent(); // => Va désélectionner les auto initialisations des nature, service et modeles.

            // May be null when no candidate has rights on the nature or no nature is selected; the
            // services then stay empty.
            SelectedReferent = await ObtenirReferent();
        }

        // Passing false loads the list without auto-selecting, because the next block picks the
        // saved service or the user's own service.
        await ChargerServicesReferent(false);


        if (ExportVersParapheurConfiguration.Service != 0)
        {
            // If the saved service is not among the referent's services, the selection becomes
            // null and Service is written as 0.
            await OnChangeService(services.FirstOrDefault(s => s.Identifiant == ExportVersParapheurConfiguration.Service));
        }
        else
        {
            // Defaults to the logged-in user's service when the referent offers it, otherwise
            // null.
            await OnChangeService(services.FirstOrDefault(s => s.Identifiant == auth.Service.Identifiant));
        }




        if (ExportVersParapheurConfiguration.Modele > 0)
        {
            // The circuit list was loaded by OnChangeService above; a saved model missing from it
            // yields a null selection.
            await OnChangeCircuit(circuits.FirstOrDefault(c => c.Identifiant == ExportVersParapheurConfiguration.Modele));
        }
        else
        {
            await OnChangeCircuit(circuits.FirstOrDefault());
        }



        // Mise à jour des sélections
        if (ExportVersParapheurConfiguration.Modele > 0)
        {
            SelectedCircuit = circuits.FirstOrDefault(c => c.Identifiant == ExportVersParapheurConfiguration.Modele);
        }

        // Final notification, once every selection has been restored.
        await OnActualiserValider.InvokeAsync();

        // From here on, ChargerCircuits auto-selects or clears circuits when the service changes.
        chargement = false;
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Priority: the form's referent, else the configuration's referent, else the current user,
    /// each kept only if it passes the rights check. Example: IdReferentFormulaire 12 with no right
    /// gives null, the configuration's id is skipped because of the else-if, and the current user
    /// is tried next.
    /// </summary>
    private async Task<Personne> ObtenirReferent()
    {
        Personne referent = null;

        if (IdReferentFormulaire > 0)
        {
            referent = await VerifierEtSelectionnerReferent(IdReferentFormulaire);
        }
        else if (IdReferentConfiguration > 0)
        {
            referent = await VerifierEtSelectionnerReferent(IdReferentConfiguration);
        }

        referent ??= await VerifierEtSelectionnerReferent((int)auth.Utilisateur.Identifiant);
        return referent;
    }

    /// <summary>
    /// Returns null when no nature is selected or the user lacks rights on it; otherwise builds a
    /// Personne whose label is the first name and surname separated by a space.
    /// </summary>
    private async Task<Personne> VerifierEtSelectionnerReferent(int idReferent)
    {
        if (SelectedNature is null)
        {
            return null;
        }

        bool peutRemplir = await ClientNature.UtilisateurPossedeDroitSurNatureParapheur(idReferent, SelectedNature.Identifiant);

        if (peutRemplir == false)
        {
            return null;
        }


        PrenomNom prenomNom = await ClientParapheurRecherche.ObtenirPrenomNomUtilisateur(idReferent);

        return new Personne
        {
            Identifiant = idReferent,
            Libelle = $"{prenomNom.Prenom} {prenomNom.Nom}"
        };
    }

    /// <summary>
    /// Clears the referent and everything that depends on it, because services come from the
    /// referent and circuits from the service; each setter writes 0 and raises the change callback,
    /// so the parent gets several notifications.
    /// </summary>
    private void ReinitialiserReferent()
    {
        SelectedReferent = null;
        services = new List<Module.Parapheur.Modeles.Service>();
        SelectedService = null;
        circuits = new List<Circuit>();
        SelectedCircuit = null;
    }

    private async Task OnChangeCircuit(Circuit circuit)
    {
        SelectedCircuit = circuit;
        await OnActualiserValider.InvokeAsync();
    }

    /// <summary>
    /// The service must be set before ChargerCircuits, which reads SelectedService to query the
    /// models.
    /// </summary>
    private async Task OnChangeService(Module.Parapheur.Modeles.Service service)
    {
        SelectedService = service;
        await ChargerCircuits();
        await OnActualiserValider.InvokeAsync();
    }

    /// <summary>
    /// User changes in the nature select pass true, so picking a new nature empties referent,
    /// services and circuits, and the user must choose a referent again; initialization passes
    /// false to keep saved values.
    /// </summary>
    private async Task OnChangeNature(Nature nature, bool reinitialiserReferent = true)
    {
        SelectedNature = nature;

        if (reinitialiserReferent)
        {
            ReinitialiserReferent();
        }


        await OnActualiserValider.InvokeAsync();
    }

    /// <summary>
    /// Needs both a service and a nature; otherwise the list and the selection are cleared and a
    /// render is requested.
    /// </summary>
    private async Task ChargerCircuits()
    {
        if (SelectedService is not null && SelectedNature is not null)
        {
            circuits = await ClientParapheurPreparer.ObtenirModeles((long)SelectedService.Identifiant, SelectedNature.Identifiant, (long)auth.Organisation.Identifiant);

            // Only circuits with a positive identifier are offered.
            circuits = circuits.Where(c => c.Identifiant > 0).ToList();

            if (chargement == false)
            {
                // Outside initialization, the current circuit is kept if it is still in the new
                // list. Otherwise the only circuit is chosen, or none: with 3 circuits and the old
                // id absent, the selection becomes null; with exactly 1, it is selected.
                if (SelectedCircuit == null || (SelectedCircuit != null && circuits.Any(c => c.Identifiant == SelectedCircuit.Identifiant) == false))
                {
                    await OnChangeCircuit(circuits.Count == 1 ? circuits.FirstOrDefault() : null);
                }
            }
            return;
        }
        circuits = new List<Circuit>();
        SelectedCircuit = null;
        StateHasChanged();
    }

    /// <summary>
    /// Needs SelectedNature to be set; SelectionReferent checks this before calling. Loads users of
    /// that nature with the Redacteur type and converts them to the shared Utilisateur model.
    /// </summary>
    private async Task<List<Partage.Helpers.Modeles.Utilisateur>> ObtenirUtilisateursParNature()
    {
        return UtilisateurHelper.ConvertUtilisateurRecherche(await ClientParapheurRecherche.ChargerUtilisateursParNature(new List<int> { SelectedNature.Identifiant }, TypeUtilisateur.Redacteur));
    }

    /// <summary>
    /// Opens the user picker for the current nature; without a nature nothing happens.
    /// </summary>
    private async Task SelectionReferent()
    {
        if (SelectedNature is null)
        {
            return;
        }

        DialogOptions options = new DialogOptions()
        {
            MaxWidth = MaxWidth.Medium,
            FullWidth = true,
        };

        // Calling the method here starts the fetch before the dialog opens; the dialog receives
        // the Task rather than the finished list.
        var parameters = new DialogParameters
        {
            { "TaskChargerUtilisateurs", ObtenirUtilisateursParNature() }
        };

        var resultDialog = await DialogService.Show<DialogListeUtilisateurs>(Module.Parapheur.Resources.PreparerReferent, parameters, options).Result;


        // A cancelled dialog leaves the referent unchanged.
        if (resultDialog.Canceled)
            return;

        // The result is used only if it is a HashSet of users; any other data type ends the method
        // without changes.
        HashSet<Partage.Helpers.Modeles.Utilisateur>? hashSetResult = resultDialog.Data as HashSet<Partage.Helpers.Modeles.Utilisateur>;
        if (hashSetResult == null)
            return;

        // The first user of the set becomes the referent, so the set is expected to hold at least
        // one user; First throws on an empty set.
        Partage.Helpers.Modeles.Utilisateur referentUtilisateur = hashSetResult.First();
        // The label here is the user name from the dialog, not the first-name and surname form
        // built by VerifierEtSelectionnerReferent.
        Personne referent = new Personne() { Libelle = referentUtilisateur.NomUtilisateur, Identifiant = referentUtilisateur.Identifiant };
        SelectedReferent = referent;

        // Reloads services for the new referent and, through majService true, auto-selects a lone
        // service, which in turn reloads circuits.
        await ChargerServicesReferent();

        StateHasChanged();
        await OnActualiserValider.InvokeAsync();
    }

    /// <summary>
    /// With no referent the method returns and leaves the list as it is. When majService is true, a
    /// single service is selected and any other count clears the selection. Example: 1 service is
    /// picked; 2 leave null for the user. Either way OnChangeService reloads circuits.
    /// </summary>
    private async Task ChargerServicesReferent(bool majService = true)
    {
        if (SelectedReferent is null)
            return;

        services = await ClientParapheurPreparer.ObtenirListeServices(SelectedReferent.Identifiant, (long)auth.Organisation.Identifiant);

        if (majService)
        {
            await OnChangeService(services.Count == 1 ? services.FirstOrDefault() : null);
        }
    }

    /// <summary>
    /// Layout: intro text, the transfer switch, two switches shown only in model mode, then either
    /// the loader or two rows (nature and referent, then service and circuit), and finally an
    /// inline style block.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals tied to source position, which Blazor's diff uses to
        // match frames between renders; inside loops the same number is repeated on purpose.
        builder.OpenComponent<MudItem>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(contenu =>
            contenu.AddContent(2, "Pré-configurer votre dossier parapheur lors de l'export de votre formulaire.")));
        builder.CloseComponent();

        builder.OpenComponent<MudSwitch<bool>>(3);
        builder.AddAttribute(4, "Color", Color.Primary);
        builder.AddAttribute(5, "Value", Transfert);
        // Binding goes through the property setter, so toggling updates the configuration and
        // raises the change callback.
        builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool valeur) => Transfert = valeur));
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(contenu =>
            contenu.AddContent(8, "Transférer automatiquement")));
        builder.CloseComponent();

        if (IsModele)
        {
            builder.OpenComponent<MudSwitch<bool>>(9);
            builder.AddAttribute(10, "Color", Color.Primary);
            builder.AddAttribute(11, "Label", "Permettre aux utilisateurs qui rempliront le formulaire de changer le modèle de circuit lors de la saisie (modèles disponibles sur la nature fixée)");
            builder.AddAttribute(12, "Value", PeutChangerModele);
            builder.AddAttribute(13, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool valeur) => PeutChangerModele = valeur));
            builder.CloseComponent();

            builder.OpenComponent<MudSwitch<bool>>(14);
            builder.AddAttribute(15, "Color", Color.Primary);
            builder.AddAttribute(16, "Label", "Ajouter les données brutes JSON en tant qu'annexe du dossier iXParapheur lors du transfert");
            builder.AddAttribute(17, "Value", AnnexeJsonParapheur);
            builder.AddAttribute(18, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool valeur) => AnnexeJsonParapheur = valeur));
            builder.CloseComponent();
        }

        // While initialization runs, the loader replaces the selects so they never show partly
        // restored values.
        if (chargement)
        {
            builder.OpenComponent<Chargement>(19);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<MudItem>(20);
            builder.AddAttribute(21, "Class", "d-flex gap-4");
            builder.AddAttribute(22, "ChildContent", (RenderFragment)(ligne =>
            {
                ligne.OpenComponent<MudItem>(23);
                ligne.AddAttribute(24, "xs", 6);
                ligne.AddAttribute(25, "Class", "container-select-natures");
                ligne.AddAttribute(26, "ChildContent", (RenderFragment)(colonne =>
                {
                    colonne.OpenComponent<MudSelect<Nature>>(27);
                    colonne.AddAttribute(28, "Dense", true);
                    colonne.AddAttribute(29, "Label", PartageResources.Nature);
                    colonne.AddAttribute(30, "ToStringFunc", new Func<Nature, string>(n => n.Libelle));
                    colonne.AddAttribute(31, "Value", SelectedNature);
                    // Passes true so that a nature chosen by the user resets the referent, service
                    // and circuit chain.
                    colonne.AddAttribute(32, "ValueChanged", EventCallback.Factory.Create<Nature>(this, new Func<Nature, Task>(n => OnChangeNature(n, true))));
                    colonne.AddAttribute(33, "FullWidth", true);
                    colonne.AddAttribute(34, "AnchorOrigin", Origin.BottomLeft);
                    colonne.AddAttribute(35, "TransformOrigin", Origin.TopLeft);
                    colonne.AddAttribute(36, "ChildContent", (RenderFragment)(liste =>
                    {
                        // Virtualize renders only the nature items in view, which keeps a long
                        // nature list cheap to open.
                        liste.OpenComponent<Virtualize<Nature>>(37);
                        liste.AddAttribute(38, "Items", natures);
                        liste.AddAttribute(39, "ChildContent", (RenderFragment<Nature>)(nature => element =>
                        {
                            element.OpenComponent<MudSelectItem<Nature>>(40);
                            element.AddAttribute(41, "Value", nature);
                            element.AddAttribute(42, "ChildContent", (RenderFragment)(texte => texte.AddContent(43, nature.Libelle)));
                            element.CloseComponent();
                        }));
                        liste.CloseComponent();
                    }));
                    colonne.CloseComponent();
                }));
                ligne.CloseComponent();

                ligne.OpenComponent<MudItem>(44);
                ligne.AddAttribute(45, "xs", 6);
                ligne.AddAttribute(46, "Class", "referent");
                ligne.AddAttribute(47, "ChildContent", (RenderFragment)(colonne =>
                {
                    // With a referent, its label and avatar are shown and clicking reopens the
                    // picker; without one, a clickable placeholder is shown instead.
                    if (SelectedReferent != null)
                    {
                        colonne.OpenComponent<MudText>(48);
                        colonne.AddAttribute(49, "Typo", Typo.body2);
                        colonne.AddAttribute(50, "Class", "mb-2");
                        colonne.AddAttribute(51, "ChildContent", (RenderFragment)(texte => texte.AddContent(52, Module.Parapheur.Resources.PreparerReferent)));
                        colonne.CloseComponent();

                        colonne.OpenComponent<MudItem>(53);
                        colonne.AddAttribute(54, "Class", "formulaire-referent-libelle pb-1");
                        colonne.AddAttribute(55, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SelectionReferent));
                        colonne.AddAttribute(56, "ChildContent", (RenderFragment)(referent =>
                        {
                            referent.OpenComponent<MudItem>(57);
                            referent.AddAttribute(58, "Class", "d-flex");
                            referent.AddAttribute(59, "ChildContent", (RenderFragment)(detail =>
                            {
                                detail.OpenComponent<MudAvatar>(60);
                                detail.AddAttribute(61, "Style", "vertical-align: bottom;");
                                detail.AddAttribute(62, "Size", Size.Small);
                                detail.AddAttribute(63, "ChildContent", (RenderFragment)(image =>
                                {
                                    image.OpenComponent<MudImage>(64);
                                    // The referent identifier is cast to long for the avatar URL
                                    // lookup.
                                    image.AddAttribute(65, "Src", Avatar.ObtenirUrl((long)SelectedReferent.Identifiant, true));
                                    image.CloseComponent();
                                }));
                                detail.CloseComponent();

                                detail.OpenComponent<MudItem>(66);
                                detail.AddAttribute(67, "Class", "pl-2");
                                detail.AddAttribute(68, "ChildContent", (RenderFragment)(texte => texte.AddContent(69, SelectedReferent.Libelle)));
                                detail.CloseComponent();
                            }));
                            referent.CloseComponent();
                        }));
                        colonne.CloseComponent();
                        // Ends this fragment so the placeholder below is not also rendered when a
                        // referent exists.
                        return;
                    }

                    colonne.OpenComponent<MudItem>(70);
                    colonne.AddAttribute(71, "Class", "h-100 formulaire-referent-libelle d-flex flex-column");
                    colonne.AddAttribute(72, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SelectionReferent));
                    colonne.AddAttribute(73, "ChildContent", (RenderFragment)(selection =>
                    {
                        // The growing empty div pushes the placeholder text to the bottom of the
                        // full-height column, aligning it with the select labels beside it.
                        selection.AddMarkupContent(74, "<div Class=\"flex-grow-1\"></div>");
                        selection.OpenComponent<MudItem>(75);
                        selection.AddAttribute(76, "Class", "flex-grow-0");
                        selection.AddAttribute(77, "ChildContent", (RenderFragment)(texte => texte.AddContent(78, "Sélectionnez un référent")));
                        selection.CloseComponent();
                    }));
                    colonne.CloseComponent();
                }));
                ligne.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(79);
            builder.AddAttribute(80, "Class", "d-flex pt-2 gap-4");
            builder.AddAttribute(81, "ChildContent", (RenderFragment)(ligne =>
            {
                ligne.OpenComponent<MudItem>(82);
                ligne.AddAttribute(83, "xs", 6);
                ligne.AddAttribute(84, "ChildContent", (RenderFragment)(colonne =>
                {
                    colonne.OpenComponent<MudSelect<Module.Parapheur.Modeles.Service>>(85);
                    colonne.AddAttribute(86, "Dense", true);
                    colonne.AddAttribute(87, "Label", Module.Parapheur.Resources.Service);
                    colonne.AddAttribute(88, "Value", SelectedService);
                    // Choosing a service triggers OnChangeService, which reloads the circuit list
                    // and may auto-pick or clear the circuit.
                    colonne.AddAttribute(89, "ValueChanged", EventCallback.Factory.Create<Module.Parapheur.Modeles.Service>(this, new Func<Module.Parapheur.Modeles.Service, Task>(s => OnChangeService(s))));
                    colonne.AddAttribute(90, "ToStringFunc", new Func<Module.Parapheur.Modeles.Service, string>(n => n.Libelle));
                    colonne.AddAttribute(91, "FullWidth", true);
                    colonne.AddAttribute(92, "AnchorOrigin", Origin.BottomLeft);
                    colonne.AddAttribute(93, "TransformOrigin", Origin.TopLeft);
                    colonne.AddAttribute(94, "ChildContent", (RenderFragment)(liste =>
                    {
                        // Items come from the services list as last loaded for the referent; an
                        // empty list gives an empty select.
                        foreach (Module.Parapheur.Modeles.Service s in services)
                        {
                            liste.OpenComponent<MudSelectItem<Module.Parapheur.Modeles.Service>>(95);
                            liste.AddAttribute(96, "Value", s);
                            liste.AddAttribute(97, "ChildContent", (RenderFragment)(texte => texte.AddContent(98, s.Libelle)));
                            liste.CloseComponent();
                        }
                    }));
                    colonne.CloseComponent();
                }));
                ligne.CloseComponent();

                ligne.OpenComponent<MudItem>(99);
                ligne.AddAttribute(100, "xs", 6);
                ligne.AddAttribute(101, "ChildContent", (RenderFragment)(colonne =>
                {
                    colonne.OpenComponent<MudItem>(102);
                    colonne.AddAttribute(103, "Class", "flex-grow-1");
                    colonne.AddAttribute(104, "ChildContent", (RenderFragment)(conteneur =>
                    {
                        conteneur.OpenComponent<MudSelect<Circuit>>(105);
                        conteneur.AddAttribute(106, "Dense", true);
                        conteneur.AddAttribute(107, "Label", Module.Parapheur.Resources.ModeleCircuit);
                        conteneur.AddAttribute(108, "ToStringFunc", new Func<Circuit, string>(n => n.Libelle));
                        conteneur.AddAttribute(109, "Value", SelectedCircuit);
                        // A user-chosen circuit is only stored and announced; nothing else is
                        // reloaded.
                        conteneur.AddAttribute(110, "ValueChanged", EventCallback.Factory.Create<Circuit>(this, new Func<Circuit, Task>(c => OnChangeCircuit(c))));
                        conteneur.AddAttribute(111, "FullWidth", true);
                        conteneur.AddAttribute(112, "AnchorOrigin", Origin.BottomLeft);
                        conteneur.AddAttribute(113, "TransformOrigin", Origin.TopLeft);
                        conteneur.AddAttribute(114, "ChildContent", (RenderFragment)(liste =>
                        {
                            foreach (Circuit circuit in circuits)
                            {
                                liste.OpenComponent<MudSelectItem<Circuit>>(115);
                                liste.AddAttribute(116, "Value", circuit);
                                liste.AddAttribute(117, "ChildContent", (RenderFragment)(texte => texte.AddContent(118, circuit.Libelle)));
                                liste.CloseComponent();
                            }
                        }));
                        conteneur.CloseComponent();
                    }));
                    colonne.CloseComponent();
                }));
                ligne.CloseComponent();
            }));
            builder.CloseComponent();
        }

        // Inline styles for the classes used above are emitted on every render. Of the two hover
        // rules with the same selector, the later one takes effect.
        builder.AddMarkupContent(119, @"<style>

    .container-select-natures div:not(.mud-select) {
        height: auto !important;
    }

    .referent {
    }

    .formulaire-referent-libelle {
        border: currentColor;
        border-bottom-style: solid;
        border-bottom-color: var(--mud-palette-lines-inputs);
        padding-bottom: 2px !important;
        border-bottom-width: thin;
        cursor: pointer;
    }

        .formulaire-referent-libelle:hover {
            border-bottom-color: #c3c3c3;
        }

        .formulaire-referent-libelle:hover {
            border-bottom-color: var(--mud-palette-lines-input)
        }

</style>");
    }
}
