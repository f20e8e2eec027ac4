/*
 * Renders the folder-details section of a preparation form: a folder label field, a referent
 * picker and a service autocomplete (both hidden in the light version), a nature autocomplete and
 * an optional keyword block. On initialization it waits until the authentication state is valid,
 * moves a past deadline to now, and fills in the emitter (referent) from the logged-in user when
 * none is set. It then loads natures and services for that emitter and organisation.
 * LibelleDossier, Nature and Service are two-way bound parameters whose setters raise their
 * Changed callbacks. The Nature setter also rewrites the Parapheur's nature list and asks the
 * users client to cache users for visa and signature steps. Choosing a new referent in the dialog
 * replaces the emitter and reloads services, then natures, so both lists follow whoever is the
 * emitter.
 */
using System.Net.Http.Json;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using Module.Parapheur.ClientApi;
using Module.Parapheur.Modeles;
using MudBlazor;
using Partage.Helpers;
using Partage.Helpers.Extensions;
using Utilisateur = Module.Parapheur.ClientApi.Utilisateurs;
using ModeleUtilisateur = Partage.Helpers.Modeles.Utilisateur;
using ComposantUtilisateur = Partage.Composants.Dialog.DialogListeUtilisateurs;
using Module.Parapheur.Preparer.Composants;
using Authentification.Store;
using MudBlazor.Interfaces;
using Partage.Composants.Helpers;

namespace Module.Parapheur.Preparer.Composants;
using Modeles = Module.Parapheur.Modeles;

/// <summary>
/// Produces its whole UI in BuildRenderTree and the private RenderFragment helpers it chains to,
/// each opening and closing its own components.
/// </summary>
public class MonDossier : ComponentBase
{
    /// <summary>
    /// CSS added after the grid. It gives the referent name a thin bottom border that changes
    /// colour on hover, a pointer cursor and a primary-colour outline on keyboard focus, because
    /// that text acts as a button.
    /// </summary>
    private const string StyleReferent =
        "<style>\r\n    .referent {\r\n    }\r\n\r\n    .referent-libelle {\r\n        border: currentColor;\r\n        border-bottom-style: solid;\r\n        border-bottom-color: #c3c3c3;\r\n        padding-bottom: 4px;\r\n        border-bottom-width: thin;\r\n        cursor: pointer;\r\n    }\r\n\r\n        .referent-libelle:hover {\r\n            border-bottom-color: var(--mud-palette-lines-input)\r\n        }\r\n\r\n        .referent-libelle:focus-visible {\r\n            outline: solid var(--mud-palette-primary);\r\n        }\r\n\r\n</style>";

    /// <summary>
    /// Captured by AddComponentReferenceCapture in RenduChamps so OnAfterRender can select the
    /// label text; it stays null until that capture runs.
    /// </summary>
    private MudTextField<string> composantLibelleDossier;

    /// <summary>
    /// Backing field for LibelleDossier; only the setter writes it, so every real change goes
    /// through the callback.
    /// </summary>
    private string libelleDossier;

    /// <summary>
    /// Backing field for Nature; only the Nature setter writes it, so the side effects there run on
    /// every real change.
    /// </summary>
    private Nature nature;

    /// <summary>
    /// Backing field for Service; only the Service setter writes it.
    /// </summary>
    private Service service;
    [Inject]
    public Utilisateur ClientUtilisateur { get; set; }

    [Inject] private IJSRuntime JsRuntime { get; set; }

    [Inject] private ClientApi.Preparer PreparerClient { get; set; }

    [Inject] private Partage.Helpers.Avatar Avatar { get; set; }

    /// <summary>
    /// Used both to cache users with creation rights for each chosen nature and to supply the
    /// referent dialog's user list.
    /// </summary>
    [Inject] private Utilisateurs UtilisateursClient { get; set; }

    [Inject] private IDialogService DialogService { get; set; }

    [Inject] private Partage.Helpers.Services.BrowserService BrowserService { get; set; }

    [Inject] private IConfiguration Configuration { get; set; }

    /// <summary>
    /// Store that supplies the organisation, user and service identifiers used by every load;
    /// OnInitializedAsync polls it until it is valid.
    /// </summary>
    [Inject] private IState<AuthentificationState> AuthentificationState { get; set; }

    [Inject] private HttpClient HttpClient { get; set; }

    [Inject] private ResourcesHelper ResourcesHelper { get; set; }

    /// <summary>
    /// Natures available to the current emitter. ChargerNatures replaces this list wholesale and
    /// RechercheNatures reorders it for the autocomplete.
    /// </summary>
    public List<Nature> Natures { get; set; } = new();

    public List<Personne> Referents { get; set; } = new();

    /// <summary>
    /// Services available to the current emitter; replaced by ChargerServices and reordered by
    /// RechercheServices.
    /// </summary>
    public List<Service> Services { get; set; } = new();

    /// <summary>
    /// When true, the folder label field is disabled.
    /// </summary>
    [Parameter] public bool IsCreationParLot { get; set; }

    [Parameter]
    public string LibelleDossier
    {
        get => libelleDossier;
        set
        {
            // Stops an unchanged value, such as one pushed back by the parent through two-way
            // binding, from raising the callback again.
            if (libelleDossier == value)
                return;

            libelleDossier = value;
            LibelleDossierChanged.InvokeAsync(value);
        }
    }

    [Parameter] public EventCallback<string> LibelleDossierChanged { get; set; }

    [Parameter] public bool ModeAssistant { get; set; }

    [Parameter]
    public Nature Nature
    {
        get => nature;
        set
        {
            if (nature == value)
                return;

            nature = value;

            // When there is no Parapheur or the nature is being cleared, the value is still
            // stored, but no callback fires and the Parapheur's nature list keeps its old content.
            // RechercheNatures clears the nature this way when the search text is empty.
            if (Parapheur == null || nature == null)
                return;

            NatureChanged.InvokeAsync(value);

            // After these two lines the Parapheur holds exactly one nature, the one just chosen.
            Parapheur.Natures.Clear();
            Parapheur.Natures.Add(nature);

            // Without a users client, the Parapheur is still updated; only the user caching is
            // skipped.
            if (UtilisateursClient == null)
                return;

            // Notification de la mise à jour de la liste des utilisateurs
            UtilisateursClient.MettreEnCacheUtilisateursDroitsCreer(
                AuthentificationState.Value.Authentification.Organisation.Identifiant,
                Circuit.TypeEtape.Visa,
                nature.Identifiant);
            // Both the visa and the signature step are cached for the new nature within the
            // current organisation, once for each non-null nature change.
            UtilisateursClient.MettreEnCacheUtilisateursDroitsCreer(
                AuthentificationState.Value.Authentification.Organisation.Identifiant,
                Circuit.TypeEtape.Signature,
                nature.Identifiant);
        }
    }

    [Parameter] public EventCallback<Nature> NatureChanged { get; set; }

    /// <summary>
    ///     Permet le changement d'onglet via la page de base
    /// </summary>
    [Parameter]
    public Nature NatureSelectionne { get; set; }

    [Parameter] public Modeles.Parapheur Parapheur { get; set; }

    [Parameter] public EventCallback<Modeles.Parapheur> ParapheurChanged { get; set; }

    /// <summary>
    ///     Permet uniquement de remonter le referent modifier
    /// </summary>
    [Parameter]
    public EventCallback<Personne> ReferentChanged { get; set; }

    [Parameter]
    public Service Service
    {
        get => service;
        set
        {
            // Unlike Nature, a null service still raises ServiceChanged, and nothing on the
            // Parapheur changes here; ChargerServices copies the service into the emitter itself.
            if (service == value)
                return;

            service = value;
            ServiceChanged.InvokeAsync(value);
        }
    }

    [Parameter] public EventCallback<Service> ServiceChanged { get; set; }

    protected override void OnAfterRender(bool firstRender)
    {
        // Only on the first render, in assistant mode, for a folder not marked deleted and with a
        // label, the whole label is selected so that typing replaces it. Parapheur must be
        // non-null here because its state is read before any other check.
        if (firstRender && ModeAssistant && Parapheur.Etat != (int)EtatDossier.Supprime && LibelleDossier != null)
            composantLibelleDossier?.SelectRangeAsync(0, LibelleDossier.Length);

        // Called after every render, not only the first.
        JsRuntime.InvokeVoidAsync("setAutocomplete");
        base.OnAfterRender(firstRender);
    }

    protected override async Task OnInitializedAsync()
    {
        // Polls every 100 ms until authentication is valid, because everything below reads the
        // organisation, user and service from that state. If it never becomes valid,
        // initialization never finishes.
        while (!AuthentificationState.Value.Authentification.EstValide())
            await Task.Delay(100);

        // A deadline already in the past is moved to the current time; for example, a deadline of
        // yesterday becomes now.
        if (Parapheur.DateLimite < DateTime.Now)
            Parapheur.DateLimite = DateTime.Now;

        // The emitter must be settled first, because natures and services are both loaded for
        // Parapheur.Emetteur.Identifiant.
        ChargementReferent();
        await ChargerNatures();
        await ChargerServices();
        StateHasChanged();

        await base.OnInitializedAsync();
    }

    private void ChargementReferent()
    {
        // The default referent is the logged-in user: the label is first name, a space and last
        // name, and the selected service is the user's current service.
        var personneDeDepart = new Personne
        {
            Libelle = AuthentificationState.Value.Authentification.Utilisateur.Prenom + " " +
                      AuthentificationState.Value.Authentification.Utilisateur.Nom,
            Identifiant = (int)AuthentificationState.Value.Authentification.Utilisateur.Identifiant,
            ServiceSelectionne = new Element
            {
                Identifiant = (int)AuthentificationState.Value.Authentification.Service.Identifiant,
                Libelle = AuthentificationState.Value.Authentification.Service.Libelle
            }
        };

        // The emitter is replaced only when its label is null or empty, so an emitter that already
        // has a label is kept. Emetteur itself must not be null.
        if (string.IsNullOrEmpty(Parapheur.Emetteur.Libelle))
            Parapheur.Emetteur = personneDeDepart;
    }

    private async Task ChargerNatures()
    {
        Natures = await PreparerClient.ObtenirListeNatures(Parapheur.Emetteur.Identifiant,
            AuthentificationState.Value.Authentification.Organisation.Identifiant);

        // A null or empty result leaves Nature as it was, and Natures may then be null for the
        // search function.
        if (Natures == null || !Natures.Any())
            return;

        // A current nature still present in the new list, matched by Identifiant, is kept.
        // Otherwise the first entry is assigned through the setter, with its callback and caching.
        // For example, after a referent change, if nature 7 is missing from the new list, the
        // first nature replaces it.
        if (Nature != null && Natures.Any(n => n.Identifiant == Nature.Identifiant))
            return;


        Nature = Natures.First();
    }

    private async Task ChargerServices()
    {
        // variables temporaire ne sachant pas si c'est comme pour la phase dossier
        var idServiceSelectionne = Parapheur.Emetteur.ServiceSelectionne.Identifiant;

        // The emitter's previous service id is read before this reload so it can be matched again
        // in the fresh list.
        Services =
            await PreparerClient.ObtenirListeServices(Parapheur.Emetteur.Identifiant,
                AuthentificationState.Value.Authentification.Organisation.Identifiant);

        // The service whose Identifiant equals the previous one is preferred, with the first
        // service as the fallback: previous id 12 against services [3, 5] gives service 3. Nothing
        // changes when the list is null or empty.
        if (Services != null && Services.Any())
        {
            var serviceSelectionne = Services.FirstOrDefault(s => s.Identifiant == idServiceSelectionne);
            Service = serviceSelectionne ?? Services.FirstOrDefault();

            // A new Element copies the label, id and user chain of the chosen service, so the
            // emitter points at a service that is actually in the list.
            Parapheur.Emetteur.ServiceSelectionne = new Element
            {
                Libelle = Service.Libelle,
                Identifiant = Service.Identifiant,
                ChaineUtilisateurs = Service.ChaineUtilisateurs
            };
        }


        StateHasChanged();
    }

    /// <summary>
    ///     MudAutocomplete NE supporte PAS MudItemsProviderDelegate. Même si implémenté, il écrase les résultats actuels avec
    ///     zéro résultat !
    ///     Solution temporaire : renvoyer la liste complète quand la barre de recherche est vide
    ///     ET lorsqu'elle contient un texte, renvoyer d'abord les éléments contenant les termes tapés
    ///     puis les autres.
    /// </summary>
    private async Task<IEnumerable<Nature>> RechercheNatures(string value)
    {
        // There is no asynchronous work here; the method is async only to fit the autocomplete's
        // SearchFunc signature.
        await Task.CompletedTask;

        if (string.IsNullOrEmpty(value))
        {
            // An empty search clears the nature through the setter, which raises no callback for
            // null, and offers the whole list.
            Nature = null;
            return Natures;
        }

        // Case-insensitive substring match using the invariant culture. For example, typing "con"
        // against [Achat, Contrat, Décision] lists Contrat first, then Achat and Décision. Except
        // also drops repeated entries from the remainder, using the type's equality.
        var listeComportant = Natures.Where(n => n.Libelle.Contains(value, StringComparison.InvariantCultureIgnoreCase));
        var listeRestante = Natures.Except(listeComportant);

        return listeComportant.Concat(listeRestante);
    }

    /// <summary>
    ///     MudAutocomplete NE supporte PAS MudItemsProviderDelegate. Même si implémenté, il écrase les résultats actuels avec
    ///     zéro résultat !
    ///     Solution temporaire : renvoyer la liste complète quand la barre de recherche est vide
    ///     ET lorsqu'elle contient un texte, renvoyer d'abord les éléments contenant les termes tapés
    ///     puis les autres.
    /// </summary>
    private async Task<IEnumerable<Service>> RechercheServices(string value)
    {
        // Synchronous like RechercheNatures; the await only satisfies the async signature.
        await Task.CompletedTask;

        if (string.IsNullOrEmpty(value))
        {
            // Unlike the nature search, clearing the service here does raise ServiceChanged with
            // null.
            Service = null;
            return Services;
        }

        // Same ordering rule as for natures: matching service labels first, then the rest.
        var listeComportant = Services.Where(n => n.Libelle.Contains(value, StringComparison.InvariantCultureIgnoreCase));
        var listeRestante = Services.Except(listeComportant);

        return listeComportant.Concat(listeRestante);
    }

    /// <summary>
    /// Asks the users client for the list tied to the current organisation and user identifiers.
    /// </summary>
    private async Task<List<ModeleUtilisateur>> ObtenirUtilisateurs()
    {
        var authentification = AuthentificationState.Value.Authentification;
        return await UtilisateursClient.ObtenirListeUtilisateursPartageDroitSurNature(
            authentification.Organisation.Identifiant, authentification.Utilisateur.Identifiant);
    }

    private async Task SelectionReferent()
    {
        var options = new DialogOptions
        {
            MaxWidth = MaxWidth.Medium,
            FullWidth = true
        };

        // Below the md breakpoint, the dialog takes the full screen.
        if (Ui.IsSmallerThanMd())
        {
            options.MaxWidth = MaxWidth.ExtraExtraLarge;
            options.FullScreen = true;
        }

        var authentification = AuthentificationState.Value.Authentification;
        // The dialog receives the running task rather than its result, so it can await the user
        // list itself.
        var parametres = new DialogParameters
        {
            { "TaskChargerUtilisateurs", UtilisateursClient.ObtenirListeUtilisateursPartageDroitSurNature(authentification.Organisation.Identifiant, authentification.Utilisateur.Identifiant) }
        };

        var result = await DialogService.Show<ComposantUtilisateur>(Resources.PreparerReferent, parametres, options).Result;

        // Cancelling, a result that is not a HashSet of users, or an empty set all leave the
        // referent unchanged.
        if (result.Canceled)
            return;
        if (result.Data is not HashSet<ModeleUtilisateur> listeUtilisateursSelectionne)
            return;

        // Only one user is used. A HashSet has no defined order, so with several selected users
        // the one picked is not tied to selection order.
        var utilisateurSelectionne = listeUtilisateursSelectionne.FirstOrDefault();
        if (utilisateurSelectionne == null)
            return;

        // The new referent starts with the logged-in user's service. ChargerServices then replaces
        // it with a matching service or the first service available to that referent.
        var personneSelectionne = new Personne
        {
            Libelle = utilisateurSelectionne.NomUtilisateur,
            Identifiant = utilisateurSelectionne.Identifiant,
            ServiceSelectionne = new Element
            {
                Identifiant = (int)AuthentificationState.Value.Authentification.Service.Identifiant,
                Libelle = AuthentificationState.Value.Authentification.Service.Libelle
            }
        };

        Parapheur.Emetteur = personneSelectionne;
        // Services are reloaded before natures, both for the new emitter's Identifiant, so the
        // nature may switch to the first one if the old nature is no longer offered.
        await ChargerServices();
        await ChargerNatures();
        StateHasChanged();
    }

    /// <summary>
    /// Alt text for the referent avatar, built from the current emitter label.
    /// </summary>
    private string AltReferent()
    {
        return
            string.Format(
                "Choix du référent, référent actuel : " +
                Parapheur.Emetteur.Libelle);
    }

    private async Task OnKeyDown(KeyboardEventArgs e)
    {
        // Enter opens the same dialog as a click, since the referent text carries role button and
        // tabindex 0 for keyboard users.
        if (e.Key == "Enter")
            await SelectionReferent();
    }

    /// <summary>
    /// Wraps the content in a full-width grid item and a paper with no elevation, then adds the
    /// referent style block after the grid.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudGrid>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(grille =>
        {
            grille.OpenComponent<MudItem>(2);
            grille.AddAttribute(3, "xs", 12);
            grille.AddAttribute(4, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudPaper>(5);
                item.AddAttribute(6, "Elevation", 0);
                item.AddAttribute(7, "ChildContent", (RenderFragment)RenduContenuDossier);
                item.CloseComponent();
            }));
            grille.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(101, "\r\n\r\n\r\n");
        builder.AddMarkupContent(102, StyleReferent);
    }

    private void RenduContenuDossier(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudField>(8);
        builder.AddAttribute(9, "DisableUnderLine", true);
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(champ =>
        {
            champ.OpenComponent<MudText>(11);
            champ.AddAttribute(12, "Typo", Typo.h6);
            champ.AddAttribute(13, "Color", Color.Primary);
            champ.AddAttribute(14, "ChildContent",
                (RenderFragment)(titre => titre.AddContent(15, Resources.PreparerTitreDossier)));
            champ.CloseComponent();
            champ.AddMarkupContent(16, "\r\n                ");
            champ.OpenComponent<MudItem>(17);
            champ.AddAttribute(18, "Class", "d-flex align-center justify-center mud-width-full pb-2");
            champ.AddAttribute(19, "ChildContent", (RenderFragment)(conteneur =>
            {
                conteneur.OpenComponent<MudItem>(20);
                // The field column spans 11 of 12 columns from medium screens up and the full
                // width below.
                conteneur.AddAttribute(21, "xs", Ui.IsSmallerThanMd() ? 12 : 11);
                conteneur.AddAttribute(22, "ChildContent", (RenderFragment)(colonne =>
                {
                    colonne.OpenComponent<MudGrid>(23);
                    colonne.AddAttribute(24, "ChildContent", (RenderFragment)RenduChamps);
                    colonne.CloseComponent();
                }));
                conteneur.CloseComponent();
            }));
            champ.CloseComponent();
        }));
        builder.CloseComponent();

        // Keywords are shown only when a nature is chosen, it has keywords and the light version
        // flag is off. MotsClefs must not be null whenever a nature is set.
        if (Nature != null && Nature.MotsClefs.Any() && !Module.Parapheur.Parapheur.VersionAllegee)
        {
            builder.OpenComponent<MotsClefs>(98);
            builder.AddAttribute(99, "Liste", Nature?.MotsClefs);
            builder.AddAttribute(100, "ModeAssistant", ModeAssistant);
            builder.CloseComponent();
        }
    }

    private void RenduChamps(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(25);
        builder.AddAttribute(26, "xs", 12);
        builder.AddAttribute(27, "sm", 6);
        builder.AddAttribute(28, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudTextField<string>>(29);
            item.AddAttribute(30, "id", "libelle-dossier");
            // Autofocus applies only in assistant mode and never on mobile or tablet.
            item.AddAttribute(31, "AutoFocus", !Ui.EstMobileOuTablette() && ModeAssistant);
            item.AddAttribute(32, "Disabled", IsCreationParLot);
            item.AddAttribute(33, "Label", Resources.PreparerNomDossier);
            item.AddAttribute(34, "Variant", Variant.Text);
            item.AddAttribute(35, "Class", "mb-4");
            item.AddAttribute(36, "Value", LibelleDossier);
            // Writes through the LibelleDossier setter so that the parent's callback fires.
            item.AddAttribute(37, "ValueChanged",
                EventCallback.Factory.Create<string>(this, valeur => LibelleDossier = valeur));
            item.AddComponentReferenceCapture(38,
                reference => composantLibelleDossier = (MudTextField<string>)reference);
            item.CloseComponent();
        }));
        builder.CloseComponent();

        // The light version hides both the referent and the service fields; the label and nature
        // fields are always rendered.
        if (!Module.Parapheur.Parapheur.VersionAllegee)
        {
            builder.OpenComponent<MudItem>(39);
            builder.AddAttribute(40, "xs", 12);
            builder.AddAttribute(41, "sm", 6);
            builder.AddAttribute(42, "Class", "referent");
            builder.AddAttribute(43, "ChildContent", (RenderFragment)RenduReferent);
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(66);
            builder.AddAttribute(67, "xs", 12);
            builder.AddAttribute(68, "sm", 6);
            builder.AddAttribute(69, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudAutocomplete<Service>>(70);
                // With no item limit, the autocomplete can list the whole reordered service list.
                item.AddAttribute(71, "MaxItems", default(int?));
                item.AddAttribute(72, "id", "select-service");
                item.AddAttribute(73, "PopoverClass", "items-service");
                item.AddAttribute(74, "SelectValueOnTab", true);
                // The cancellation token is ignored because the search returns immediately.
                item.AddAttribute(75, "SearchFunc", new Func<string, CancellationToken, Task<IEnumerable<Service>>>((valeur, _) => RechercheServices(valeur)));
                item.AddAttribute(76, "AnchorOrigin", Origin.BottomCenter);
                item.AddAttribute(77, "Variant", Variant.Text);
                item.AddAttribute(78, "Label", Resources.PreparerService);
                // The null-conditional lets a cleared selection display without throwing.
                item.AddAttribute(79, "ToStringFunc", new Func<Service, string>(s => s?.Libelle));
                item.AddAttribute(80, "Value", Service);
                item.AddAttribute(81, "ValueChanged",
                    EventCallback.Factory.Create<Service>(this, valeur => Service = valeur));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }

        builder.OpenComponent<MudItem>(82);
        builder.AddAttribute(83, "xs", 12);
        builder.AddAttribute(84, "sm", 6);
        builder.AddAttribute(85, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudAutocomplete<Nature>>(86);
            item.AddAttribute(87, "MaxItems", default(int?));
            item.AddAttribute(88, "id", "select-nature");
            item.AddAttribute(89, "PopoverClass", "items-nature");
            item.AddAttribute(90, "SelectValueOnTab", true);
            item.AddAttribute(91, "SearchFunc", new Func<string, CancellationToken, Task<IEnumerable<Nature>>>((valeur, _) => RechercheNatures(valeur)));
            item.AddAttribute(92, "AnchorOrigin", Origin.BottomCenter);
            item.AddAttribute(93, "Variant", Variant.Text);
            item.AddAttribute(94, "Label", Resources.PreparerNature);
            item.AddAttribute(95, "ToStringFunc", new Func<Nature, string>(n => n?.Libelle));
            item.AddAttribute(96, "Value", Nature);
            item.AddAttribute(97, "ValueChanged",
                EventCallback.Factory.Create<Nature>(this, valeur => Nature = valeur));
            item.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenduReferent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(44);
        builder.AddAttribute(45, "Typo", Typo.body2);
        builder.AddAttribute(46, "Class", "mb-2");
        builder.AddAttribute(47, "ChildContent",
            (RenderFragment)(titre => titre.AddContent(48, Resources.PreparerReferent)));
        builder.CloseComponent();
        builder.AddMarkupContent(49, "\r\n                                    ");

        builder.OpenComponent<MudText>(50);
        builder.AddAttribute(51, "Class", "referent-libelle");
        // Clicking the referent text opens the selection dialog; OnKeyDown gives keyboard users
        // the same action.
        builder.AddAttribute(52, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SelectionReferent));
        builder.AddAttribute(53, "tabindex", "0");
        builder.AddAttribute(54, "role", "button");
        builder.AddAttribute(55, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnKeyDown));
        builder.AddAttribute(56, "ChildContent", (RenderFragment)(libelle =>
        {
            libelle.OpenComponent<MudAvatar>(57);
            libelle.AddAttribute(58, "Style", "vertical-align: bottom;");
            libelle.AddAttribute(59, "Size", Size.Small);
            libelle.AddAttribute(60, "ChildContent", (RenderFragment)(avatar =>
            {
                avatar.OpenComponent<MudImage>(61);
                // The avatar URL is built from the current emitter's Identifiant, so it follows a
                // referent change on the next render.
                avatar.AddAttribute(62, "Src", Avatar.ObtenirUrl(Parapheur.Emetteur.Identifiant, true));
                avatar.AddAttribute(63, "Alt", AltReferent());
                avatar.CloseComponent();
            }));
            libelle.CloseComponent();
            libelle.AddMarkupContent(64, "\r\n                                        ");
            // Shows the emitter label, which changes once SelectionReferent replaces the emitter.
            libelle.AddContent(65, Parapheur.Emetteur.Libelle);
        }));
        builder.CloseComponent();
    }
}
