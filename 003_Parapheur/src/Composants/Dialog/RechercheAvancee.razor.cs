/*
 * Provides the code-behind of a dialog for building a search over parapheur folders by state,
 * signature type, nature, service, circuit model, keywords and users (writers, referents,
 * reviewers, signatories). Selections from MudSelect lists and user dialogs are written into
 * `ModuleRecherche`, the base class's `Recherche` seen as this module's type. Choosing a nature
 * triggers a server load of the matching circuit models. Loading a saved profile goes through
 * `OnChangeProfil`, which raises the `onChangeProfil` flag so that the property setters do not
 * wipe fields while the profile's values are being restored. User names are kept in a static
 * id-to-name cache, filled by server lookups or by the user selection dialog.
 */
using Authentification.Modeles;
using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Module.Core.Modeles;
using Module.Parapheur.Helpers;
using Module.Parapheur.Modeles;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Partage.Helpers.Extensions;

namespace Module.Parapheur.Composants.Dialog;

public partial class RechercheAvancee : Partage.Composants.RechercheAvancee.RechercheAvanceeBase<Module.Parapheur.Modeles.Recherche>
{
    [Inject]
    private Partage.Helpers.Avatar Avatar { get; set; }

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }

    [Inject]
    public Module.Parapheur.ClientApi.Utilisateurs ClientUtilisateurs { get; set; }

    [Inject]
    public IState<AuthentificationState> AuthentificationState { get; set; }

    [Inject]
    public HttpClient HttpClient { get; set; }

    [Inject]
    public Module.Parapheur.ClientApi.Recherche ClientRecherche { get; set; }

    [Inject]
    public Module.Parapheur.ClientApi.Services ServicesClient { get; set; }

    [Inject]
    public Module.Parapheur.ClientApi.Natures NatureClient { get; set; }

    [Inject]
    public Module.Parapheur.ClientApi.Profil ProfilClient { get; set; }

    /// <summary>
    /// Dictionnaire associant les ids utilisateur aux noms/prénoms utilisateurs,
    /// ce dictionnaire cache tous les noms/prénoms des utilisateurs déjà chargés.
    /// </summary>
    private static Dictionary<int, string> nomUtilisateurDictionnary = new();
    /// <summary>
    /// True while the circuit models for the selected natures are being fetched in `RemplirChamps`.
    /// </summary>
    private bool chargementModeles;
    private MudSelect<IdLibelle> composantSelectEtat;
    private MudSelect<Nature> composantNatures;
    private MudSelect<Service> composantServices;
    private MudSelect<IdLibelle> composantTypeSignatures;
    private List<IdLibelle> optionsModelesDeCircuit = new();

    private List<Nature> optionsNatures = new();

    private List<Service> optionsServices = new();
    /// <summary>
    /// Set during `OnChangeProfil` so the `Natures` setter keeps keywords and users coming from the
    /// loaded profile.
    /// </summary>
    private bool onChangeProfil;

    //Converterters
    private readonly Func<Nature, string> natureDisplayConverter = n => n?.Libelle;
    private List<IdLibelle> selectedEtats = new();
    private List<IdLibelle> typeSignatures = new();
    private readonly Func<Service, string> serviceDisplayConverter = s => s?.Libelle;
    private IEnumerable<Service> services = new List<Service>();
    private IEnumerable<Nature> natures = new List<Nature>();
    /// <summary>
    /// Read once when the component is created, from a static flag of the module.
    /// </summary>
    private bool estVersionAllegee = global::Module.Parapheur.Parapheur.VersionAllegee;

    private List<IdLibelle> optionsEtats = new()
    {
        Module.Parapheur.Helpers.Etat.ObtenirIdLibelle(EtatDossier.Traite),
        Module.Parapheur.Helpers.Etat.ObtenirIdLibelle(EtatDossier.Envoye),
        Module.Parapheur.Helpers.Etat.ObtenirIdLibelle(EtatDossier.Annule),
        Module.Parapheur.Helpers.Etat.ObtenirIdLibelle(EtatDossier.Erreur),
        Module.Parapheur.Helpers.Etat.ObtenirIdLibelle(EtatDossier.Refuse),
        Module.Parapheur.Helpers.Etat.ObtenirIdLibelle(EtatDossier.EnAttenteVisa),
        Module.Parapheur.Helpers.Etat.ObtenirIdLibelle(EtatDossier.EnAttenteDeSignature),
        Module.Parapheur.Helpers.Etat.ObtenirIdLibelle(EtatDossier.EnCoursDeSignature),
        Module.Parapheur.Helpers.Etat.ObtenirIdLibelle(EtatDossier.EnAttenteDeSignatureOuVisaServeurLiberatoire),
        Module.Parapheur.Helpers.Etat.ObtenirIdLibelle(EtatDossier.EnAttenteDeSignatureOuVisaServeurLiberatoire),
        Module.Parapheur.Helpers.Etat.ObtenirIdLibelle(EtatDossier.EnAttenteDeTransmission)
    };

    /// <summary>
    /// Identifiers 0 to 3 are cast to `TypeSignature` in `OnChangeTypeSignatures`; any that the
    /// enum does not define are dropped there.
    /// </summary>
    private readonly List<IdLibelle> optionsTypesDeSignature = new()
    {
        new IdLibelle(0, Resources.Electronique),
        new IdLibelle(1, Resources.Manuscrite),
        new IdLibelle(2, Resources.Scannee),
        new IdLibelle(3, Resources.Horodatee)
    };

    public IEnumerable<Nature> Natures
    {
        get => natures;
        set
        {
            natures = value;

            // Outside a profile load, a new nature selection invalidates the writers, reviewers
            // and signatories, whose candidate lists are loaded by nature. Referents are left
            // alone because their list comes from the organisation and user, not from the natures.
            if (onChangeProfil == false)
            {
                // Reprise des mots clefs uniquement si nous avons sélectionné une seule nature
                ModuleRecherche.MotsClefs = natures.Count() == 1 ? natures.First().MotsClefs : new List<MotClef>();

                ModuleRecherche.Redacteurs.Clear();
                ModuleRecherche.Viseurs.Clear();
                ModuleRecherche.Signataires.Clear();
            }

            // Not awaited, so the circuit model load runs on after the setter returns.
            RemplirChamps();
        }
    }

    public ProfilRecherche? Profil { get; set; }

    public IEnumerable<Service> Services
    {
        get => services;
        set
        {
            services = value;
            // Only the identifiers are kept in the search; the `Service` objects stay in the
            // `services` field for the select component.
            ModuleRecherche.Services = services.Select(s => s.Identifiant).ToList();
        }
    }

    public Module.Parapheur.Modeles.Recherche ModuleRecherche
    {
        // Yields null if the base `Recherche` is not this module's `Recherche` type.
        get => Recherche as Recherche;
        set
        {
            Recherche = value;
            Actualiser();
        }
    }

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        // The flag stays raised until the option lists are loaded and the selected profile has
        // been applied.
        chargementCriteresRecherche = true;

        // Si l'IdProfil de la recherche est nul alors on l'initalise à -2
        // pour que si on soit redirigé vers la recherche avec une recherche dans la query
        // le système charge la recherche comme une recherche temporaire plutôt que comme une recherche de profil sauvegardée
        if (Recherche.IdProfil == 0)
        {
            Recherche.IdProfil = -2;
        }

        chargementCriteresRecherche = true;
        // Both option lists must be loaded before `OnChangeProfil`, which looks up the profile's
        // natures and services in them.
        optionsNatures = await NatureClient.ObtenirNatures();
        optionsServices = await ServicesClient.ObtenirServices();

        await base.OnInitializedAsync();
        await OnChangeProfil(ProfilSelectionne);

        chargementCriteresRecherche = false;
    }

    private bool BoutonProfilDisabled()
    {
        // Identifier -1 and predefined profiles are treated as not editable by the user.
        return Profil != null && (Profil.Predefini || Profil.Identifiant == -1);
    }

    /// <summary>
    /// Est ce que le bouton enregistrer le pofil est desactivé
    /// </summary>
    /// <returns></returns>
    private bool BoutonSauvegardeDisabled()
    {
        if (Profil == null)
        {
            return true;
        }

        // For example, with an editable saved profile whose stored search equals the current one,
        // the result is true because there is nothing new to save.
        return BoutonProfilDisabled() || onChangeProfil ||
               Profil.Recherche.Equals(Recherche);
    }

    /// <summary>
    /// Charger tous les noms des utilisateurs stockés dans la recherche que je ne connais pas encore
    /// </summary>
    /// <returns></returns>
    private async Task ChargerNomUtilisateurs()
    {
        // Gathers the ids from the four user lists; a user present in several lists is fetched
        // only once thanks to `Distinct`.
        List<int> idUtilisateurs = new List<int>();
        idUtilisateurs.AddRange(ModuleRecherche.Redacteurs);
        idUtilisateurs.AddRange(ModuleRecherche.Referents);
        idUtilisateurs.AddRange(ModuleRecherche.Viseurs);
        idUtilisateurs.AddRange(ModuleRecherche.Signataires);

        foreach (int id in idUtilisateurs.Distinct())
        {
            if (nomUtilisateurDictionnary.ContainsKey(id) == false)
            {
                // One server request per unknown id, awaited one after another.
                Partage.Helpers.Modeles.PrenomNom prenomNom = await ClientRecherche.ObtenirPrenomNomUtilisateur(id);
                nomUtilisateurDictionnary.Add(id, $"{prenomNom.Prenom} {prenomNom.Nom}");
            }
        }
    }

    private void Initialiser()
    {
        // Resets the nature ids and the circuit models when no nature is selected.
        ModuleRecherche.Natures = new();
        ModuleRecherche.ModelesCircuit.Clear();
        optionsModelesDeCircuit.Clear();
    }

    private string ObtenirNomUtilisateur(int idUtilisateur)
    {
        if (nomUtilisateurDictionnary.TryGetValue(idUtilisateur, out string nom))
        {
            return nom;
        }

        // An id not yet cached, for instance before `ChargerNomUtilisateurs` finishes, shows as an
        // empty name.
        return string.Empty;
    }

    private void OnChangeEtats(IEnumerable<IdLibelle> etats)
    {
        // Rebuilds the state ids from scratch, so an unselected state disappears from the search.
        ModuleRecherche.Etats.Clear();

        selectedEtats = etats.ToList();

        foreach (int identifiant in etats.Select(t => t.Identifiant))
        {
            ModuleRecherche.Etats.Add(identifiant);
        }
    }

    private void OnChangeTypeSignatures(IEnumerable<IdLibelle> typesSignatures)
    {
        ModuleRecherche.TypeSignatures.Clear();

        typeSignatures = typesSignatures.ToList();

        foreach (var identifiant in typesSignatures.Select(t => t.Identifiant))
        {
            if (Enum.IsDefined(typeof(TypeSignature), identifiant))
            {
                ModuleRecherche.TypeSignatures.Add((TypeSignature)identifiant);
            }
        }
    }

    /// <summary>
    /// With no nature selected, the related fields are reset and nothing is requested from the
    /// server.
    /// </summary>
    private async Task RemplirChamps()
    {
        if (Natures.Count() == 0)
        {
            Initialiser();
            return;
        }

        chargementModeles = true;
        // The nature ids are written before the request because `ObtenirModelesCircuits` and
        // `ObtenirUtilisateursParNature` both read them from the search.
        ModuleRecherche.Natures = Natures.Select(n => n.Identifiant).ToList();
        optionsModelesDeCircuit = await ClientRecherche.ObtenirModelesCircuits(ModuleRecherche.Natures);
        chargementModeles = false;

        // Re-renders so the select shows the new circuit models before the keywords are
        // reassigned.
        StateHasChanged();

        ModuleRecherche.MotsClefs = ModuleRecherche.MotsClefs.Clone();
    }

    private async Task SelectionRedacteurs()
    {
        ModuleRecherche.Redacteurs = await SelectionUtilisateurs(ModuleRecherche.Redacteurs, TypeUtilisateur.Redacteur);
        StateHasChanged();
    }

    private async Task SelectionReferents()
    {
        ModuleRecherche.Referents = await SelectionUtilisateurs(ModuleRecherche.Referents, TypeUtilisateur.Referent);
        StateHasChanged();
    }

    private async Task SelectionSignataires()
    {
        ModuleRecherche.Signataires = await SelectionUtilisateurs(ModuleRecherche.Signataires, TypeUtilisateur.Signataire);
        StateHasChanged();
    }

    /// <summary>
    /// Opens the multi-select user dialog and returns the new id list for the given role. Users
    /// already chosen are passed as excluded.
    /// </summary>
    private async Task<List<int>> SelectionUtilisateurs(List<int> idsUtilisateurs, TypeUtilisateur typeUtilisateur)
    {
        // Captures the current organisation and user, needed only for the referent list.
        Authentification.Modeles.Authentification authentification = AuthentificationState.Value.Authentification;

        Task<List<Partage.Helpers.Modeles.Utilisateur>> ObtenirListUtilisateurs()
        {
            switch (typeUtilisateur)
            {
                case TypeUtilisateur.Referent:
                {
                    return ClientUtilisateurs.ObtenirListeUtilisateursPartageDroitSurNature(authentification.Organisation.Identifiant, authentification.Utilisateur.Identifiant);
                }
                case TypeUtilisateur.Redacteur:
                {
                    return ObtenirUtilisateursParNature(typeUtilisateur);
                }
                case TypeUtilisateur.Viseur:
                {
                    return ObtenirUtilisateursParNature(typeUtilisateur);
                }
                case TypeUtilisateur.Signataire:
                {
                    return ObtenirUtilisateursParNature(typeUtilisateur);
                }
                // Only the four roles above are handled.
                default:
                    throw new ArgumentOutOfRangeException(nameof(typeUtilisateur));
            }
        }

        // The task is handed to the dialog without being awaited, so the dialog can open while the
        // users are still loading.
        var task = ObtenirListUtilisateurs();

        DialogOptions options = new DialogOptions { MaxWidth = MaxWidth.ExtraLarge, FullWidth = true };
        // On screens narrower than medium, the dialog switches from a wide window to full screen.
        if (Ui.IsSmallerThanMd())
        {
            options.MaxWidth = MaxWidth.Small;
            options.FullScreen = true;
        }

        DialogParameters<Partage.Composants.Dialog.DialogListeUtilisateurs> parameters = new()
        {
            { x => x.TaskChargerUtilisateurs, task },
            { x => x.SelectionMultiple, true },
            { x => x.UtilisateursExclus, idsUtilisateurs }
        };

        string title = typeUtilisateur switch
        {
            TypeUtilisateur.Referent => Resources.Referents,
            TypeUtilisateur.Redacteur => Partage.Composants.PartageResources.Redacteurs,
            TypeUtilisateur.Viseur => Resources.Viseurs,
            TypeUtilisateur.Signataire => Resources.Signataires,
            _ => string.Empty,
        };

        var dialog = await DialogService.Show<Partage.Composants.Dialog.DialogListeUtilisateurs>(title, parameters, options).Result;

        if (dialog.Canceled)
        {
            // Cancelling keeps the previous selection unchanged.
            return idsUtilisateurs;
        }

        if (dialog.Data is not HashSet<Partage.Helpers.Modeles.Utilisateur> data)
        {
            // Any result that is not a set of users empties the selection for this role.
            return new List<int>();
        }

        // Mise à jour du cache des utilisateurs
        foreach (var utilisateur in data)
        {
            if (nomUtilisateurDictionnary.ContainsKey(utilisateur.Identifiant) == false)
            {
                nomUtilisateurDictionnary.Add(utilisateur.Identifiant, utilisateur.Prenom + " " + utilisateur.Nom);
            }
        }

        return data.Select(u => u.Identifiant).ToList();
    }

    private async Task SelectionViseurs()
    {
        ModuleRecherche.Viseurs = await SelectionUtilisateurs(ModuleRecherche.Viseurs, TypeUtilisateur.Viseur);
        StateHasChanged();
    }

    /// <summary>
    /// Gives the CSS class that tells a filled user field from an empty one.
    /// </summary>
    private string UtilisateursFieldClass(List<int> utilisateurs)
    {
        if (utilisateurs.Any())
        {
            return "utilisateurs-field";
        }

        return "utilisateurs-field-empty";
    }

    private async Task<List<Partage.Helpers.Modeles.Utilisateur>> ObtenirUtilisateursParNature(TypeUtilisateur typeUtilisateur)
    {
        // The candidate users depend on the nature ids currently in the search and on the role
        // requested.
        return UtilisateurHelper.ConvertUtilisateurRecherche(await ClientRecherche.ChargerUtilisateursParNature(ModuleRecherche.Natures, typeUtilisateur));
    }

    /// <inheritdoc />
    public override async Task OnChangeProfil(Partage.Helpers.Modeles.ProfilRecherche profil)
    {
        // While this flag is set, the `Natures` setter keeps the profile's keywords and users
        // instead of clearing them.
        onChangeProfil = true;

        // Vider le setSelect pour éviter qu'il y est des valeurs non-sélectionnnées visuellement mais dans le set select
        composantTypeSignatures?.Clear();
        composantSelectEtat?.Clear();
        composantNatures?.Clear();
        composantServices?.Clear();

        // The profile's search may not be typed yet and is converted first, possibly from JSON.
        Recherche recherche = (Recherche)ConvertirRecherche(profil.Recherche);

        // `First` throws if the profile holds a signature type or state missing from the option
        // lists.
        recherche.TypeSignatures.ForEach(t => typeSignatures.Add(optionsTypesDeSignature.First(o => o.Identifiant == (int)t)));
        recherche.Etats.ForEach(t => selectedEtats.Add(optionsEtats.First(o => o.Identifiant == t)));

        // Assigning these properties runs their setters, which write the ids and start loading the
        // circuit models.
        Natures = optionsNatures.Where(o => recherche.Natures.Contains(o.Identifiant)).ToList();
        Services = optionsServices.Where(o => recherche.Services.Contains(o.Identifiant)).ToList();

        // A copy becomes the current search, so edits in the dialog are not written to the
        // profile's own search.
        Recherche = (Partage.Helpers.Modeles.IRecherche)recherche.Clone();

        // Runs again now that `Recherche` has been replaced, so the nature ids and circuit models
        // are written into the new search.
        await RemplirChamps();
        // Names must be loaded before rendering, otherwise the user fields would show empty names.
        await ChargerNomUtilisateurs();

        StateHasChanged();

        // The flag is lowered before the base call, so later nature changes clear users and
        // keywords again.
        onChangeProfil = false;
        await base.OnChangeProfil(profil);
    }

    public void Actualiser()
    {
        StateHasChanged();
    }

    /// <inheritdoc />
    protected override bool IsEqualsRecherche(dynamic dynProfilRecherche, Partage.Helpers.Modeles.IRecherche recherche)
    {
        // The stored profile search may arrive untyped and is converted before comparing with
        // `Equals`.
        Recherche convertedProfilRecherche = ConvertirRecherche(dynProfilRecherche);

        return convertedProfilRecherche.Equals(recherche);
    }

    /// <inheritdoc />
    protected override Partage.Helpers.Modeles.IRecherche ConvertirRecherche(dynamic recherche)
    {
        // Anything that is not already this module's `Recherche` is turned into text with
        // `ToString` and deserialised from JSON.
        if (recherche is not Module.Parapheur.Modeles.Recherche)
        {
            recherche = JsonUtils.Deserialize<Recherche>(recherche.ToString());
        }

        return recherche;
    }

    /// <summary>
    /// Déclencher l'action d'un composant lors du field.KeyDown
    /// </summary>
    /// <param name="e"></param>
    /// <param name="task"></param>
    private async Task ChampUtilisateurKeyDown(KeyboardEventArgs e, Func<Task> task)
    {
        // Only the Enter key runs the action; any other key is ignored.
        if (e.Key == "Enter")
        {
            await task();
        }
    }
}
