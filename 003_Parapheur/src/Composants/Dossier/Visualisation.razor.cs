/*
 * Displays one dossier at a time. The panel can show a document preview, its informations,
 * annotations, metadata or circuit, and the shown component can be swapped. ChargerParapheur is
 * the entry point, and OnParametersSetAsync also calls it when the route names a different
 * dossier. It resets Parapheur, starts rebuilding the file list through ChargerFichier and
 * OnChangeComposant, then fetches the parapheur through ChargerDossier. The fields Parapheur,
 * DossierCourant, ListItemFichiers, composant and the loading flags are shared by every method and
 * read at render time by the Composant* fragments. Editing the circuit saves the changes, records
 * a history entry and reloads the dossier; if the user may no longer act on the next step, the
 * dossier is dropped from the lists.
 */
using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Module.Parapheur.Composants.Dialog;
using Module.Parapheur.Composants.Pages;
using Module.Parapheur.Modeles;
using MudBlazor;
using MudBlazor.Services;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Partage.Helpers.Extensions;
using Partage.Helpers.Services;

namespace Module.Parapheur.Composants.Dossier;

public partial class Visualisation : ComponentBase
{
    /// <summary>
    /// API clients and services come from dependency injection. ClientDossier and DossiersClient
    /// share a type, as do ClientCircuit and CircuitsClient, and the methods below use each name as
    /// it stands.
    /// </summary>
    [Inject] private ClientApi.Historique ClientHistorique { get; set; }
    [Inject] private ClientApi.Circuit ClientCircuit { get; set; }
    [Inject] private ClientApi.Sae ClientSae { get; set; }
    [Inject] private ClientApi.Emplacement ClientEmplacement { get; set; }
    [Inject] private ClientApi.Dossier ClientDossier { get; set; }
    [Inject] private IState<AuthentificationState> AuthentificationState { get; set; }
    [Inject] private ISnackbar Snackbar { get; set; }
    [Inject] private ClientApi.Annexe AnnexesClient { get; set; }
    [Inject] private ClientApi.Dossier DossiersClient { get; set; }
    [Inject] private ClientApi.Circuit CircuitsClient { get; set; }
    [Inject] private BrowserService BrowserService { get; set; }
    [Inject] private IDialogService DialogService { get; set; }
    [Inject] private ResourcesHelper ResourcesHelper { get; set; }

    /// <summary>
    /// Passed negated to Apercu.AfficherBoutonPleinEcran, so the preview offers its full-screen
    /// button only when this component hides its own buttons.
    /// </summary>
    [Parameter] public bool AfficherBoutons { get; set; } = true;
    [Parameter] public EventCallback Close { get; set; }
    /// <summary>
    /// Overwritten from EtatRoute when that route value is present. EtatDossier.Suivi keeps a
    /// dossier in the lists after a circuit change, and the value 100 selects special empty-list
    /// texts.
    /// </summary>
    [Parameter, EditorRequired] public EtatDossier Etat { get; set; }
    /// <summary>
    /// The dossiers the visualisation can move through. ActionTermine clears their Selectionne
    /// flags, and AfficherPleinEcran hands them to the full-screen dialog and then reloads its
    /// first entry.
    /// </summary>
    [Parameter] public List<Modeles.Dossier> Dossiers { get; set; } = [];
    [Parameter] public EventCallback<List<Modeles.Dossier>> DossiersChanged { get; set; }
    [Parameter] public EventCallback OnChange { get; set; }
    [Parameter] public EventCallback OnStateHasChanged { get; set; }
    /// <summary>
    /// Raised by MiseAJourDossier with the pair (dossier identifier, number of emplacements).
    /// </summary>
    [Parameter] public EventCallback<(int, int)> UpdateEmplacement { get; set; }
    /// <summary>Dossier de la route <c>/parapheur/dossier/{Identifiant}</c> (page seule, hors liste).</summary>
    [Parameter] public int Identifiant { get; set; }
    /// <summary>État de la route <c>/parapheur/dossier/{Identifiant}/etat/{EtatRoute}</c>.</summary>
    [Parameter] public int? EtatRoute { get; set; }

    /// <summary>
    /// Non-null when this component is hosted inside the dialog. Selection flags, previous/next
    /// navigation, clearing composant before a reload, and removing a dossier all depend on it.
    /// </summary>
    [CascadingParameter] public DialogVisualisation DialogVisualisation { get; set; }
    [CascadingParameter] private MudDialogInstance MudDialog { get; set; }
    /// <summary>
    /// Used for page refreshes only when it is one of the signing, visa or follow-up pages, as
    /// ActualiserPageDossiers and ChargerDossiers check.
    /// </summary>
    [CascadingParameter] private PageBase LaPageDeBase { get; set; }
    /// <summary>
    /// Generic page whose Dossiers list, Actualiser, ModeTableau and ListeBase are updated after
    /// history or circuit changes.
    /// </summary>
    [CascadingParameter] private Partage.Composants.PageBase<Modeles.Dossier> Page { get; set; }

    /// <summary>
    /// The principal document comes first, followed by the annexes other than .p7s files.
    /// OnChangeComposant rebuilds the list from the server each time.
    /// </summary>
    public List<ListItemModel<Fichier>> ListItemFichiers { get; set; } = [];
    /// <summary>
    /// Usually holds just the current dossier, as set by InitialiserDossiersSelectionnes.
    /// ActionTermine appends the next dossier, and child components replace the list through
    /// two-way binding.
    /// </summary>
    public List<Modeles.Dossier> DossiersSelectionnes { get; set; } = [];
    /// <summary>
    /// Flat list built by ObtenirListeFichiers: the principal document, then the annexes. It is
    /// refreshed after annexes are added.
    /// </summary>
    public List<Fichier> ListeFichiers { get; set; } = [];
    public Modeles.Dossier DossierCourant { get; set; }
    /// <summary>
    /// Starts true so the empty-dossier fragment stays hidden until the first file load finishes.
    /// </summary>
    public bool Chargement { get; set; } = true;
    public bool ChargementApercu { get; set; }
    public bool ChargementDossier { get; set; }
    public string Erreur { get; set; }
    public bool ActiveOverlay { get; set; }

    /// <summary>
    /// Returns the annotation count boxed as an object, or null when there are no annotations; for
    /// example, 3 annotations give 3 and none give null.
    /// </summary>
    public object BadgeDataMessage
    {
        get
        {
            if (Parapheur.Annotations.Any())
            {
                return Parapheur.Annotations.Count;
            }

            return null;
        }
    }

    /// <summary>
    /// The fragment shown in the central panel. It is null before a choice is made, and
    /// OnAfterRenderAsync then falls back to the principal document.
    /// </summary>
    private RenderFragment composant;
    /// <summary>
    /// Assigned by the reference capture in ComposantApercu, so it stays null until a preview has
    /// rendered at least once.
    /// </summary>
    public Apercu Apercu;
    /// <summary>
    /// These starting instances are replaced by the captured components when the mobile toolbar in
    /// BoutonsActionsMobile renders.
    /// </summary>
    private MenuActions menuActions = new();
    private MenuDocuments menuDocuments = new();
    /// <summary>
    /// Identifier of the dossier whose documents were last selected. SetComposant compares it with
    /// DossierCourant to decide whether to reset the document selection.
    /// </summary>
    private int identifiantDossierCourant;
    private MudMenu menuDocEtActionsMobile;
    /// <summary>
    /// Starts as an empty model and is replaced at the start of each ChargerParapheur, then by the
    /// server result in ChargerDossier.
    /// </summary>
    private Modeles.Parapheur Parapheur { get; set; } = new ();
    /// <summary>
    /// Filled only for dossiers whose Etat is 2 when the SaeActive option is "1", and handed to the
    /// Informations panel.
    /// </summary>
    private TransfertSae TransfertSae { get; set; }
    private string overlayChargementTexte;
    /// <summary>
    /// Shared options for the add-annexes dialog: extra-extra-large width, full width, and no
    /// closing by clicking the backdrop.
    /// </summary>
    private readonly DialogOptions dialogOptions = new() { MaxWidth = MaxWidth.ExtraExtraLarge, FullWidth = true, BackdropClick = false };

    public async Task ChargerParapheur(Modeles.Dossier dossier)
    {
        // In the dialog, the previously shown dossier loses its Selectionne flag before the new
        // one gains it, so that only the current one stays flagged.
        if (DialogVisualisation is not null && DossierCourant is not null)
        {
            DossierCourant.Selectionne = false;
        }

        DossierCourant = dossier;

        if (DialogVisualisation is not null && DossierCourant is not null)
        {
            DossierCourant.Selectionne = true;
        }

        Parapheur = new Modeles.Parapheur();

        Chargement = true;

        // A null dossier becomes -1. With that value, OnChangeComposant shows the empty-dossier
        // fragment and ChargerDossier skips the server call.
        int identifiant = dossier?.Identifiant ?? -1;
            
        Parapheur.Identifiant = identifiant;

        identifiantDossierCourant = identifiant;

        ChargerFichier(identifiant);

        // Parapheur.Etat is only meaningful after this call, which is why the SAE check comes
        // after it.
        await ChargerDossier(identifiant);

        // On vérifie si on peux afficher le bouton message du sae (dossier clos)
        if (Parapheur.Etat == 2)
        {
            // A missing SaeActive option yields null, which differs from "1", so no SAE
            // information is fetched.
            if (AuthentificationState.Value.Authentification.Options.FirstOrDefault(o => o.Cle == "SaeActive")?.Valeur == "1")
            {
                TransfertSae = await ClientSae.ObtenirInfosPourMessage(Parapheur.Identifiant);
            }
        }

        Chargement = false;
        StateHasChanged();
    }

    /// <summary>
    /// Projects the file models in menu order, principal first; the result is passed to the preview
    /// as its file list.
    /// </summary>
    public List<Fichier> ListFichiers()
    {
        return ListItemFichiers.ConvertAll(l => l.Model);
    }

    public bool ChargementEnCours()
    {
        // Before any preview has been captured, only the general Chargement flag counts.
        if (Apercu is null)
        {
            return Chargement;
        }

        if (ChargementApercu || ChargementDossier || Apercu.Chargement)
        {
            return true;
        }

        // Otherwise loading means the dossier or preview flags, or the preview's own flag; on
        // mobile or portrait screens the preview's mobile loading flag counts as well.
        return Ui.EstMobileOuPortrait() && Apercu.ChargementMobile;
    }

    /// <summary>
    /// Redessine la visualisation (flèches précédent / suivant du dialogue).
    /// </summary>
    public void Rafraichir() => StateHasChanged();

    /// <summary>
    /// Called by ChargerFichier when a fresh dossier is loaded, so that no document of the previous
    /// dossier stays selected.
    /// </summary>
    public void Reset()
    {
        menuDocuments.SelectedItem = null;
        ListItemFichiers.Clear();
    }

    protected override void OnInitialized()
    {
        // Both flags start true so ChargementEnCours reports loading until the first dossier load
        // and file load clear them.
        ChargementApercu = true;
        ChargementDossier = true;
        base.OnInitialized();
    }

    protected override async Task OnParametersSetAsync()
    {
        if (EtatRoute.HasValue)
        {
            // The route value is cast directly to EtatDossier, so it must hold one of that enum's
            // numeric values.
            Etat = (EtatDossier)EtatRoute.Value;
        }
        // Reloads only for a positive route identifier that differs from the one shown. For
        // example, Identifiant 42 with DossierCourant 42 skips the fetch, so a re-render with the
        // same parameters does not reload.
        if (Identifiant > 0 && DossierCourant?.Identifiant != Identifiant)
        {
            await ChargerParapheur(await ClientDossier.ChargerDossier(Identifiant));
        }
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Runs after every render. Once a component is shown and a document is selected, nothing
        // further is done.
        await base.OnAfterRenderAsync(firstRender);

        if (composant is not null && menuDocuments.SelectedItem is not null)
        {
            return;
        }

        // Si dossier est null ou que le dossier est chargé alors on passe au document principal
        if (DossierCourant is null || DossierCourant.Identifiant == Parapheur.Identifiant)
        {
            menuDocuments.SelectedValue = 0;
        }
        else // On sélectionne le document principal de la liste des fichiers
        {
            // If the file list has not been rebuilt yet, no principal is found and the method
            // returns, so the selection is tried again on a later render.
            ListItemModel<Fichier> liste = ListItemFichiers.Find(l => l.Model.EstPrincipal);
            if (liste is null)
            {
                return;
            }

            composant = ComposantApercu(liste.Model);
            menuDocuments.SelectedItem = liste.Ref;
        }
    }

    /// <summary>
    /// Only meaningful inside the dialog; elsewhere a finished action leaves the view as it is.
    /// </summary>
    private async Task ActionTermine()
    {
        if (DialogVisualisation is null)
        {
            return;
        }

        // On déselectionne tout les dossiers
        Dossiers.ForEach(d => d.Selectionne = false);

        // On passe au parapheur suivant
        if (await DialogVisualisation.Suivant())
        {
            // The dialog's new current dossier is appended, so DossiersSelectionnes can grow over
            // several finished actions.
            DossiersSelectionnes.Add(DialogVisualisation.DossierCourant);
        }
        else
        {
            // Si on a pas de suivant on ferme la visualisation
            MudDialog?.Close();
        }
    }

    private async Task ActualiserDossier()
    {
        if (DialogVisualisation is null)
        {
            return;
        }

        // Delegates to the dialog, which reloads its current dossier into this component.
        await DialogVisualisation.ChargerParapheur();
    }

    private async Task ActualiserPageDossiers()
    {
        if (LaPageDeBase is Signer.PageSigner or Viser.PageViser or Suivi.PageSuivi)
        {
            await LaPageDeBase.Actualiser();
        }
    }

    /// <summary>
    /// The message buttons are shown only for the Etat values listed here; for example, an Etat of
    /// 2 returns false.
    /// </summary>
    private bool AfficherBoutonsMessage() => new [] { 13, 12, 15, 97, 0 }.Contains(Parapheur.Etat);

    private async Task AfficherPleinEcran()
    {
        // Medium width by default. Phones and non-HD tablets get a true full-screen dialog
        // instead.
        DialogOptions options = new() { FullScreen = false, MaxWidth = MaxWidth.Medium };

        if (Ui.EstMobileOuTablette() && !Ui.EstTabletteHD())
        {
            options = new DialogOptions { FullScreen = true };
        }

        // DossierCourant.Libelle is read here, so a current dossier must already be loaded when
        // the full-screen button is used.
        DialogParameters parametres = new()
        {
            { nameof(DialogVisualisation.Dossiers), Dossiers },
            { nameof(DialogVisualisation.DossierCourant), DossierCourant },
            { nameof(DialogVisualisation.Etat), Etat },
            { nameof(DialogVisualisation.Page), Page },
            { nameof(DialogVisualisation.Titre), DossierCourant.Libelle }
        };

        // Waits until the full-screen dialog closes before refreshing anything.
        await DialogService.Show<DialogVisualisation>(string.Empty, parametres, options).Result;

        // The property now holds a new list object that contains the same dossier instances.
        Dossiers = new List<Modeles.Dossier>(Dossiers);

        StateHasChanged();

        await Page.Actualiser();
        await ActualiserPageDossiers();

        // After the refresh, the first dossier of the list is reloaded, not necessarily the one
        // that was open before.
        Modeles.Dossier dossier = Dossiers.FirstOrDefault();

        if (dossier is not null)
        {
            await ChargerParapheur(dossier);
        }
    }

    private async Task AjouterAnnexes(List<Fichier> fichiers)
    {
        // On success, the flat file list and the menu list are rebuilt without jumping to the
        // principal document, and the count of files to sign is updated because new annexes may be
        // flagged for signing.
        if (await AnnexesClient.AjouterAnnexes(Parapheur, fichiers))
        {
            ObtenirListeFichiers();

            await OnChangeComposant(Parapheur.Identifiant, false);

            Snackbar.Add("Annexes ajoutées", Severity.Success);
            RecalculNombreFichiersASigner();
        }
        else
        {
            Snackbar.Add("Erreur lors de l'ajout des annexes", Severity.Error);
        }
    }

    private async Task ChargerDossier(int identifiant)
    {
        // Only positive identifiers reach the server. On an exception, a snackbar is shown, the
        // error is written to the console, and the Parapheur set before the call is kept.
        ChargementDossier = true;

        try
        {
            if (identifiant > 0)
            {
                Parapheur = await DossiersClient.ChargerParapheur(identifiant);
            }
        }
        catch (Exception e)
        {
            Snackbar.Add("Impossible de charger le parapheur depuis le serveur", Severity.Error);
            Console.WriteLine(e);
        }

        // Runs even after a failed load, but InitialiserDossiersSelectionnes leaves the selection
        // untouched when no matching dossier is found.
        InitialiserDossiersSelectionnes();

        ChargementDossier = false;
        StateHasChanged();

        // On mobile and tablet the parent is notified so that it can redraw around the loaded
        // dossier.
        if (Ui.EstMobileOuTablette())
        {
            await OnStateHasChanged.InvokeAsync();
        }
    }

    private async Task ChargerDossiers()
    {
        if (LaPageDeBase is Signer.PageSigner or Viser.PageViser or Suivi.PageSuivi)
        {
            await LaPageDeBase.ChargerDossiers();
        }
    }

    private async Task ChargerFichier(int identifiant, bool reset = true)
    {
        // With reset true, the document selection and file list are cleared first.
        // OnChangeDocument passes false to keep the current selection until the list is rebuilt.
        if (reset)
        {
            Reset();
        }

        // Always asks OnChangeComposant to navigate to the principal document.
        await OnChangeComposant(identifiant, true);
    }

    private async Task OnChangeDocument(int identifiant)
    {
        // Order matters: the count of files to sign is updated first, then the history is
        // refreshed from the server, then the file list is reloaded.
        RecalculNombreFichiersASigner();
        await MajHistorique();
        await ChargerFichier(identifiant, false);
    }

    /// <summary>
    /// Callback used by the preview to report its loading state; the panel is redrawn right away.
    /// </summary>
    private void OnChargementApercu(bool valeur)
    {
        ChargementApercu = valeur;
        StateHasChanged();
    }

    private void RecalculNombreFichiersASigner()
    {
        // The principal document always counts as one, plus each annex marked EstASigner; for
        // example, three annexes with two to sign give 3. DossierCourant must be non-null.
        DossierCourant.NombreFichiersASigner = 1 + Parapheur.Annexes.Count(a => a.EstASigner);
    }

    private bool CircuitEstModifie(List<Modeles.Circuit> parapheurCircuits, List<Modeles.Circuit> circuits)
    {
        // A change in the number of steps counts as a modification.
        if (parapheurCircuits.Count != circuits.Count)
        {
            return true;
        }

        // Steps are compared by position with Circuit.Equals, so the same steps in a different
        // order also count as modified.
        if (parapheurCircuits.Where((t, i) => !circuits[i].Equals(t)).Any())
        {
            return true;
        }

        return false;
    }

    private bool ActeurExterneModifie(List<Modeles.Circuit> parapheurCircuits, List<Modeles.Circuit> circuits)
    {
        // For each current step, the matching original step is looked up by Identifiant. The
        // counts of external signers, their signature type, order type and consent flag are
        // compared, then each signer's name, first name, email and phone, by position.
        foreach (Modeles.Circuit parapheurCircuit in parapheurCircuits)
        {
            try
            {
                // First throws when a step has no original with the same Identifiant. The catch
                // below then ends the whole check with false, and later steps are not examined.
                Modeles.Circuit circuit = circuits.First(c => c.Identifiant == parapheurCircuit.Identifiant);

                if (circuit.WebSignataires.Count != parapheurCircuit.WebSignataires.Count)
                {
                    return true;
                }

                if (circuit.TypeSignatureActeurExterne != parapheurCircuit.TypeSignatureActeurExterne)
                {
                    return true;
                }

                if (circuit.TypeOrdreSignatureActeurExterne != parapheurCircuit.TypeOrdreSignatureActeurExterne)
                {
                    return true;
                }

                if (circuit.ActiverConsentementActeurExterne != parapheurCircuit.ActiverConsentementActeurExterne)
                {
                    return true;
                }

                if (parapheurCircuit.WebSignataires.Count != 0)
                {
                    int indexSignataire = 0;

                    foreach (EtapeActeurExterne signataire in parapheurCircuit.WebSignataires)
                    {
                        if (signataire.Nom != circuit.WebSignataires[indexSignataire].Nom)
                        {
                            return true;
                        }

                        if (signataire.Prenom != circuit.WebSignataires[indexSignataire].Prenom)
                        {
                            return true;
                        }

                        if (signataire.Email != circuit.WebSignataires[indexSignataire].Email)
                        {
                            return true;
                        }

                        if (signataire.Telephone != circuit.WebSignataires[indexSignataire].Telephone)
                        {
                            return true;
                        }

                        indexSignataire++;
                    }
                }
            }
            catch
            {
                return false;
            }
        }

        return false;
    }

    private bool CircuitSignatureModifie(List<Modeles.Circuit> parapheurCircuits, List<Modeles.Circuit> circuits)
    {
        // Only steps of type Signature are kept on both sides, then compared by count and by
        // position. The result decides whether the preview must reload and which history type is
        // recorded.
        List<Modeles.Circuit> circuitsOrginal = parapheurCircuits.Where(e => e.Type == Modeles.Circuit.TypeEtape.Signature).ToList();

        List<Modeles.Circuit> circuitsDuplica = circuits.Where(e => e.Type == Modeles.Circuit.TypeEtape.Signature).ToList();

        return CircuitEstModifie(circuitsOrginal, circuitsDuplica);
    }
    private void FermerMenuDocEtActionsMobile()
    {
        // The menu is closed only on mobile or tablet, and only once BoutonsActionsMobile has
        // captured it.
        if (Ui.EstMobileOuTablette() && menuDocEtActionsMobile is not null)
        {
            menuDocEtActionsMobile.CloseMenuAsync();
        }
    }

    private void InitialiserDossiersSelectionnes()
    {
        if (Parapheur is null)
        {
            return;
        }

        // Outside the dialog, the dossier is found in Dossiers by the parapheur identifier; inside
        // it, the dialog's current dossier is used. When nothing is found, the previous selection
        // stays.
        Modeles.Dossier dossier = DialogVisualisation is null ? Dossiers?.FirstOrDefault(d => d.Identifiant == Parapheur.Identifiant) : DossierCourant;

        if (dossier is null)
        {
            return;
        }

        DossiersSelectionnes = new List<Modeles.Dossier> { dossier };
    }

    /// <summary>
    /// Forwards the dossier identifier and its number of emplacements to the parent.
    /// </summary>
    private Task MiseAJourDossier(Modeles.Dossier dossier) => UpdateEmplacement.InvokeAsync((dossier.Identifiant, dossier.NombreEmplacements));
    private void ObtenirListeFichiers()
    {
        ListeFichiers.Clear();

        // The principal document is always first, followed by every annex in server order; .p7s
        // files are not filtered out here.
        ListeFichiers.Add(Parapheur.DocumentPrincipal);

        if (Parapheur.Annexes.Any())
        {
            ListeFichiers.AddRange(Parapheur.Annexes);
        }

        StateHasChanged();
    }

    private async Task OnChangeComposant(int identifiant, bool naviguerVersDocPrincipal = false, bool onchangeDepuisInformation = false)
    {
        // The error is cleared before each attempt. Inside the dialog, the old panel content is
        // dropped so the previous dossier's preview does not linger during the fetch.
        ChargementApercu = true;
        Erreur = null;

        if (DialogVisualisation is not null)
        {
            composant = null;
        }

        // Identifiers of zero or less, such as the -1 used for a null dossier, show the
        // empty-dossier message without any server call.
        if (identifiant <= 0)
        {
            composant = ComposantVide();

            StateHasChanged();

            return;
        }

        Chargement = true;

        StateHasChanged();

        // Fetches every file of the dossier, including the principal document.
        List<Fichier> fichiers = await AnnexesClient.ObtenirFichiers(identifiant);

        ListItemFichiers.Clear();

        Fichier principal = fichiers?.Find(f => f.EstPrincipal);
        // With no principal document, an error alert replaces the panel and the method returns,
        // leaving ChargementApercu and Chargement as they were set above.
        if (principal is null)
        {
            Erreur = "Le dossier ne contient pas de document principal";
            composant = ComposantErreur();

            return;
        }

        // Files with the .p7s extension are left out of the menu list.
        List<Fichier> annexes = fichiers.Where(f => !f.EstPrincipal && !f.EstExtension(".p7s")).ToList();

        ListItemFichiers.Add(new ListItemModel<Fichier>(principal));
        ListItemFichiers.AddRange(annexes.ConvertAll(a => new ListItemModel<Fichier>(a)));

        // Used on a fresh load: the principal document becomes both the selected menu entry and
        // the shown preview.
        if (naviguerVersDocPrincipal)
        {
            menuDocuments.SelectedElement(principal);
            SetComposant(ComposantApercu(principal), true);
        }

        if (onchangeDepuisInformation)
        {
            // The list always contains the principal document at this point, so LastOrDefault
            // returns an entry. It is the last entry in the list, which may be the principal
            // itself when there are no annexes.
            Fichier dernierFichier = ListItemFichiers.LastOrDefault().Model;

            menuDocuments.SelectedElement(dernierFichier);
            SetComposant(ComposantApercu(dernierFichier), true);
        }
            
        ChargementApercu = false;
        Chargement = false;

        StateHasChanged();
    }

    /// <summary>
    /// Ouvre le dialog pour ajouter des annexes
    /// </summary>
    private async Task OpenDialogAjouterAnnexes()
    {
        // Flow: open the dialog, stop if it is cancelled or returns anything other than a file
        // list, show the overlay, apply the configuration flags, upload, select the first uploaded
        // file, refresh the history, then hide the overlay.
        DialogParameters parametres = new()
        {
            { nameof(DialogAjouterAnnexes.Parapheur), Parapheur }
        };

        IDialogReference dialog = DialogService.Show<DialogAjouterAnnexes>("Ajouter annexes", parametres, dialogOptions);
        DialogResult result = await dialog.Result;

        if (result.Canceled)
        {
            return;
        }

        if (result.Data is not List<Fichier> fichiers)
        {
            return;
        }

        overlayChargementTexte = Resources.ChargementAjoutAnnexes;
        ActiveOverlay = true;
        StateHasChanged();

        // When the configuration says so, every new annex is marked for signing or as public
        // before upload, so the server receives these flags with the files.
        if (Parapheur.Configuration.AnnexesSignables)
        {
            fichiers.ForEach(f => f.EstASigner = true);
        }

        if (Parapheur.Configuration.AnnexesPubliques)
        {
            fichiers.ForEach(f => f.EstPublique = true);
        }

        await AjouterAnnexes(fichiers);

        // The first chosen file is found in the rebuilt list by its Identifiant; when no entry
        // matches, null is selected and previewed.
        Fichier dernierFichier = ListItemFichiers.FirstOrDefault(i => i.Model.Identifiant == fichiers.FirstOrDefault()?.Identifiant)?.Model;

        menuDocuments.SelectedElement(dernierFichier);
        SetComposant(ComposantApercu(dernierFichier), true);

        await MajHistorique();

        ActiveOverlay = false;
        overlayChargementTexte = string.Empty;
    }

    /// <summary>
    /// Ouvre le dialog pour changer le circuit
    /// </summary>
    private async Task OuvrirDialogModifierCircuit()
    {
        // The viser option is disabled as soon as any Signature step has a DateRealisation, as
        // DisabledModificationCircuit returns.
        DialogParameters<ModifierCircuit> parametres = new()
        {
            { x => x.Parapheur, Parapheur },
            { x => x.DesactiverViseur, DisabledModificationCircuit() }
        };

        DialogOptions options = new()
        {
            MaxWidth = MaxWidth.ExtraExtraLarge,
            FullWidth = true,
            BackdropClick = false
        };

        // The dialog receives Parapheur itself, and the checks below read its edits from
        // Parapheur.Circuits. This clone and the saved signature type are therefore the only
        // record of the previous state, restored when the dialog is cancelled.
        List<Modeles.Circuit> circuits = ListExtensions.Clone(Parapheur.Circuits);
        TypeSignature typeSignature = Parapheur.Configuration.Signature;

        IDialogReference dialogReference = DialogService.Show<ModifierCircuit>(Resources.TitreDialogModifierCircuit, parametres, options);
        DialogResult dialogResult = await dialogReference.Result;

        if (dialogResult.Canceled)
        {
            Parapheur.Circuits = circuits;
            Parapheur.Configuration.Signature = typeSignature;

            return;
        }

        // Three independent checks: steps changed by position, signature type changed, or external
        // signers changed. When none applies, nothing is saved.
        bool circuitModifie = CircuitEstModifie(Parapheur.Circuits, circuits);
        bool etapeTypeSignatureModifie = Parapheur.Configuration.Signature != typeSignature;

        bool acteurExterneModifie = ActeurExterneModifie(Parapheur.Circuits, circuits);

        // Si il y a pas de changement on ne traite pas
        if (!circuitModifie && !etapeTypeSignatureModifie && !acteurExterneModifie)
        {
            return;
        }

        // The finally block clears the loading flags on every exit, including the early returns
        // after a failed save.
        try
        {
            ChargementDossier = true;
            StateHasChanged();

            // The signature type is saved before the circuit; if that save fails, the circuit is
            // not sent.
            if (etapeTypeSignatureModifie)
            {
                if (!await ClientDossier.EnregistrerTypeSignature(Parapheur.Identifiant, Parapheur.Configuration.Signature))
                {
                    Snackbar.Add(Resources.ErreurModificationTypeSignature, Severity.Error);
                    return;
                }
            }

            bool circuitSignatureModifie = false;

            if (circuitModifie || acteurExterneModifie)
            {
                if (!await CircuitsClient.Enregistrer(Parapheur.Identifiant, Parapheur.Circuits))
                {
                    Snackbar.Add("Impossible d'enregistrer la modification du circuit", Severity.Error);
                    return;
                }

                // Emplacements are reloaded after a circuit save because they depend on the steps.
                Parapheur.Emplacements = await ClientEmplacement.ChargerEmplacements(Parapheur.Identifiant);

                circuitSignatureModifie = CircuitSignatureModifie(Parapheur.Circuits, circuits);
                if (circuitSignatureModifie)
                {
                    Apercu.ActiverChargement();
                }

                // Code starts at -1 and is replaced by the value the server returns; the entry is
                // then added to the local history so it shows without a reload.
                Modeles.Historique historique = new()
                {
                    Code = -1,
                    Type = circuitSignatureModifie ? Modeles.Historique.TypeHistorique.ModificationCircuitSignature : Modeles.Historique.TypeHistorique.ModificationCircuit,
                    Utilisateur = new Element { Identifiant = (int)AuthentificationState.Value.Authentification.Utilisateur.Identifiant, Libelle = AuthentificationState.Value.Authentification.Utilisateur.ToString() },
                    Date = DateTime.Now
                };
                historique.Code = await ClientHistorique.EnregistrerHistorique(Parapheur.Identifiant, historique);
                Parapheur.Historiques.Add(historique);
            }

            // The dossier summary is reloaded and replaced at the same index in
            // DossiersSelectionnes and in the page list, so that both hold the fresh instance.
            DossierCourant = await ClientDossier.ChargerDossier(Parapheur.Identifiant);
            DossierCourant.Selectionne = true;

            Modeles.Dossier dossierCourant = DossiersSelectionnes.FirstOrDefault(d => d.Identifiant == Parapheur.Identifiant);
            int indexCourant = DossiersSelectionnes.IndexOf(dossierCourant);
            // Page /parapheur/dossier/{Identifiant} : ni liste ni dialogue autour de la visualisation.
            if (indexCourant >= 0)
                DossiersSelectionnes[indexCourant] = DossierCourant;

            menuActions.Actualiser();

            // Outside the dialog the cascading Page is used; inside it, the dialog's page is used.
            // When neither exists, index stays -1 and the page is left alone.
            Partage.Composants.PageBase<Modeles.Dossier> pageBase = Page ?? DialogVisualisation?.Page;

            Modeles.Dossier dossier = pageBase?.Dossiers.FirstOrDefault(d => d.Identifiant == Parapheur.Identifiant);
            int index = pageBase?.Dossiers.IndexOf(dossier) ?? -1;
            if (index >= 0)
            {
                pageBase.Dossiers[index] = DossierCourant;
                pageBase.Actualiser(false);
            }

            // Rebuilds the label of each external-actor step as "Signature via Websignature" plus
            // " parallèle" or " séquentielle". Its description lists the signers sorted by last
            // name then first name, joined by <br/>.
            List<Modeles.Circuit> circuitsExternes = Parapheur.Circuits.Where(c => c.Destinataire == Modeles.Circuit.CategorieDestinataire.ActeurExterne).ToList();

            foreach (Modeles.Circuit circuitExterne in circuitsExternes)
            {
                circuitExterne.Libelle = "Signature via Websignature";

                if (circuitExterne.TypeOrdreSignatureActeurExterne == EnumUtils.ToDescription(TypeOrdreSignatureActeurExterne.Parallele))
                {
                    circuitExterne.Libelle += " parallèle";
                }
                else
                {
                    circuitExterne.Libelle += " séquentielle";
                }

                circuitExterne.ChaineDescription = string.Join("<br/>", circuitExterne.WebSignataires.OrderBy(e => e.Nom + ' ' + e.Prenom).Select(a => a.ToString()).ToList());
            }

            // The first step not yet done for this parapheur decides whether the user keeps access
            // after the change.
            Modeles.Circuit premiereEtapeNonRealise = Parapheur.Circuits.First(c => !c.EstRealise(Parapheur));

            // The server regenerates the preview before the access check and any preview reload.
            await ClientDossier.RegenererApercu(Parapheur.Identifiant);

            if (await EstAutoriseSurEtape(premiereEtapeNonRealise))
            {
                // Still authorized: the preview is reloaded only when Signature steps changed,
                // matching the ActiverChargement call above.
                if (circuitSignatureModifie)
                {
                    await Apercu.ChargerFichier();
                }
            }
            else
            {
                Modeles.Dossier dossierASuppr = DossierCourant;

                // Not authorized: outside the dialog, the dossier is removed from Dossiers unless
                // the state is Suivi, the page lists are reloaded, and the first dossier is
                // selected.
                if (DialogVisualisation is null)
                {
                    if (Etat != EtatDossier.Suivi)
                    {
                        Dossiers.Remove(dossierASuppr);
                    }

                    await ChargerDossiers();
                    await ActualiserPageDossiers();

                    if (Page?.ListeBase != null)
                    {
                        Page.ListeBase.ListeDossiers.Liste.DefinirDossiersAffiches();
                        await Page.ListeBase.ListeDossiers.Liste.SelectionnerPremierDossier();
                    }
                }
                else
                {
                    // Inside the dialog, the dialog reloads first. Unless the state is Suivi, the
                    // dossier is then removed from navigation and from Dossiers, and the
                    // visualisation closes.
                    await DialogVisualisation.ChargerParapheur();

                    if (Etat != EtatDossier.Suivi)
                    {
                        DialogVisualisation.SupprimerDossier(dossierASuppr.Identifiant);
                        Dossiers.Remove(dossierASuppr);
                        await Close.InvokeAsync();
                    }
                }
            }
        }
        finally
        {
            ChargementDossier = false;
            Apercu.Chargement = false;
            StateHasChanged();
        }
    }
    private async Task<bool> EstAutoriseSurEtape(Modeles.Circuit etape)
    {
        // One server call per check, using the step's Code.
        return await ClientCircuit.VerifierDroitsEtape(etape.Code);
    }

    private async Task Precedent()
    {
        // Clears the document selection before the dialog moves to the previous dossier.
        // DialogVisualisation must be non-null here.
        menuDocuments.ResetSelectedElement();
        await DialogVisualisation.Precedent();
    }

    private void SetComposant(RenderFragment comp, bool isDoc = false)
    {
        // On ferme le menu en version mobile quand on change le composant OU le document pour voir direct le résultat
        if (Ui.EstMobileOuTablette() && menuDocEtActionsMobile is not null)
        {
            menuDocEtActionsMobile.CloseMenuAsync();
        }
        
        // Choosing a document resets the actions menu. If the dossier changed since the last
        // document choice, the document menu goes back to value 0; otherwise it keeps the selected
        // item's value. For example, going from dossier 7 to 9 resets it to 0.
        if (isDoc)
        {
            menuActions.SelectedValue = 0;

            if (DossierCourant.Identifiant != identifiantDossierCourant)
            {
                menuDocuments.SelectedValue = 0;
            }
            else if (menuDocuments.SelectedItem is not null)
            {
                menuDocuments.SelectedValue = menuDocuments.SelectedItem.Value;
            }

            identifiantDossierCourant = DossierCourant.Identifiant;
        }
        else
        {
            // Choosing a non-document panel clears the document selection.
            menuDocuments.SelectedValue = null;
        }

        composant = comp;
    }

    /// <summary>
    /// DossierCourant must be loaded; the flag is passed to the informations, annotations and
    /// metadata panels.
    /// </summary>
    private bool EstObservateur() => DossierCourant.EstSuiviObservateur;

    private async Task Suivant()
    {
        // Clears the document selection, then asks the dialog for the next dossier.
        menuDocuments?.ResetSelectedElement();
        await DialogVisualisation?.Suivant();
    }

    private async Task SupprimerDossier(Modeles.Dossier dossier)
    {
        // Only removes the dossier from the dialog's navigation; nothing happens outside the
        // dialog.
        DialogVisualisation?.SupprimerDossier(dossier.Identifiant);

        await Task.CompletedTask;
    }

    // Méthodes composants
    private RenderFragment ComposantCircuit()
    {
        // Each Composant* fragment reads Parapheur, DossierCourant, Etat and the other fields when
        // it renders, not when it is created, so a stored fragment shows the current data.
        return builder =>
        {
            builder.OpenComponent<Circuit>(0);
            builder.AddComponentParameter(1, nameof(Circuit.Parapheur), Parapheur);
            builder.CloseComponent();
        };
    }

    private RenderFragment ComposantInformations()
    {
        return builder =>
        {
            builder.OpenComponent<Informations>(0);
            builder.AddComponentParameter(1, nameof(Informations.Parapheur), Parapheur);
            builder.AddComponentParameter(2, nameof(Informations.Dossier), DossierCourant);
            builder.AddComponentParameter(3, nameof(Informations.EtatCourant), Etat);
            builder.AddComponentParameter(4, nameof(Informations.EstObservateur), EstObservateur());
            // A change made in the informations panel rebuilds the file list and selects its last
            // entry, through the third argument of OnChangeComposant.
            builder.AddComponentParameter(5, nameof(Informations.OnChange), EventCallback.Factory.Create(this, async () => await OnChangeComposant(Parapheur.Identifiant, false, true)));
            builder.AddComponentParameter(6, nameof(Informations.TransfertSae), TransfertSae);
            builder.CloseComponent();
        };
    }

    private RenderFragment ComposantDocuments()
    {
        return builder =>
        {
            // The documents menu receives this component as a fixed cascading value. Its OnChange
            // reloads the history and file list through OnChangeDocument.
            builder.OpenComponent<CascadingValue<Visualisation>>(0);
            builder.AddComponentParameter(1, "Value", this);
            builder.AddComponentParameter(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", new RenderFragment(b =>
            {
                b.OpenComponent<MenuDocuments>(4);
                b.AddComponentParameter(5, nameof(MenuDocuments.Parapheur), Parapheur);
                b.AddComponentParameter(6, nameof(MenuDocuments.OnChange), EventCallback.Factory.Create(this, async () => await OnChangeDocument(Parapheur.Identifiant)));
                b.CloseComponent();
            }));
            builder.CloseComponent();
        };
    }

    private RenderFragment ComposantAnnotations()
    {
        return builder =>
        {
            builder.OpenComponent<Annotations>(0);
            builder.AddComponentParameter(1, nameof(Annotations.Parapheur), Parapheur);
            // A change in annotations only triggers a redraw, which recomputes BadgeDataMessage.
            builder.AddComponentParameter(2, nameof(Annotations.OnChange), EventCallback.Factory.Create(this, StateHasChanged));
            builder.AddComponentParameter(3, nameof(Annotations.EstObservateur), EstObservateur());
            builder.CloseComponent();
        };
    }

    private RenderFragment ComposantMetadonnees()
    {
        return builder =>
        {
            builder.OpenComponent<Metadonnees>(0);
            builder.AddComponentParameter(1, nameof(Metadonnees.Parapheur), Parapheur);
            builder.AddComponentParameter(2, nameof(Metadonnees.EstObservateur), EstObservateur());
            builder.CloseComponent();
        };
    }

    private RenderFragment ComposantApercu(Fichier fichier)
    {
        // Unlike the other fragments, this one captures the given file. The dialog is cascaded as
        // a fixed value, and may be null outside the dialog.
        return builder =>
        {
            builder.OpenComponent<CascadingValue<DialogVisualisation>>(0);
            builder.AddComponentParameter(1, "Value", DialogVisualisation);
            builder.AddComponentParameter(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", new RenderFragment(b =>
            {
                b.OpenComponent<Apercu>(4);
                b.AddComponentParameter(5, nameof(Apercu.Parapheur), Parapheur);
                b.AddComponentParameter(6, nameof(Apercu.Fichier), fichier);
                b.AddComponentParameter(7, nameof(Apercu.Dossier), DossierCourant);
                b.AddComponentParameter(8, nameof(Apercu.AfficherBoutonPleinEcran), !AfficherBoutons);
                b.AddComponentParameter(9, nameof(Apercu.AfficherPleinEcran), EventCallback.Factory.Create(this, AfficherPleinEcran));
                b.AddComponentParameter(10, nameof(Apercu.Fichiers), ListFichiers());
                b.AddComponentParameter(11, nameof(Apercu.UpdateDossier), EventCallback.Factory.Create<Modeles.Dossier>(this, MiseAJourDossier));
                b.AddComponentParameter(12, nameof(Apercu.DossiersSelectionnes), DossiersSelectionnes);
                b.AddComponentParameter(13, nameof(Apercu.DossiersSelectionnesChanged), EventCallback.Factory.CreateInferred(this, __value => DossiersSelectionnes = __value, DossiersSelectionnes));
                // Each render of the preview stores its instance in Apercu, which
                // ChargementEnCours and the circuit update rely on.
                b.AddComponentReferenceCapture(14, instance => { Apercu = (Apercu)instance; });
                b.CloseComponent();
            }));
            builder.CloseComponent();
        };
    }

    private RenderFragment ComposantErreur()
    {
        return builder =>
        {
            builder.OpenComponent<MudAlert>(0);
            builder.AddComponentParameter(1, nameof(MudAlert.Severity), Severity.Error);
            builder.AddAttribute(2, nameof(MudAlert.ChildContent), new RenderFragment(b =>
            {
                // Shows the Erreur value as it is at render time.
                b.AddContent(3, Erreur);
            }));
            builder.CloseComponent();
        };
    }

    private RenderFragment ComposantVide()
    {
        return builder =>
        {
            builder.OpenComponent<MudHidden>(0);
            // Hidden while Chargement is true, so the "no dossier" text does not flash during a
            // load.
            builder.AddComponentParameter(1, nameof(MudHidden.Hidden), Chargement);
            builder.AddAttribute(2, nameof(MudHidden.ChildContent), new RenderFragment(build =>
            {
                build.OpenComponent<MudItem>(3);
                build.AddComponentParameter(4, nameof(MudItem.Class), "d-flex h-100");
                build.AddAttribute(5, nameof(MudItem.ChildContent), new RenderFragment(b =>
                {
                    b.OpenComponent<MudText>(6);
                    b.AddComponentParameter(7, nameof(MudText.Class), "flex-grow-1 align-self-center");
                    b.AddComponentParameter(8, nameof(MudText.Style), "text-align: center;");
                    b.AddAttribute(9, nameof(MudText.ChildContent), new RenderFragment(ba =>
                    {
                        ba.AddContent(10, ObtenirTexteAucunDossier((int)Etat));
                    }));
                    b.CloseComponent();
                }));
                build.CloseComponent();
            }));
            builder.CloseComponent();
        };
    }

    private string ObtenirTexteAucunDossier(int etat)
    {
        // For the value 100, the text depends on whether the page has run a search; any other
        // value gives the generic no-dossier text.
        if (etat == 100)
        {
            if (Page.RechercheEffectuee)
            {
                return PartageResources.MessageHistoriqueTableauVide;
            }

            return PartageResources.TexteAfficheTableauVide;
        }

        return PartageResources.AucunDossier;
    }


    private bool DisabledModificationCircuit()
    {
        // Returns true once any Signature step has been done; OuvrirDialogModifierCircuit passes
        // this as DesactiverViseur.
        if (Parapheur.Circuits.Any(c => c.DateRealisation is not null && c.Type == Modeles.Circuit.TypeEtape.Signature))
        {
            return true;
        }

        return false;
    }

    private async Task MajHistorique()
    {
        // The history is fetched from the server, then shared with the matching dossier of the
        // page so the list shows the same entries.
        Parapheur.Historiques = await ClientDossier.ObtenirHistorique(Parapheur.Identifiant);

        Modeles.Dossier dossier = Page.Dossiers.FirstOrDefault(d => d.Identifiant == Parapheur.Identifiant);
        if (dossier is not null)
        {
            dossier.Historiques = Parapheur.Historiques;
        }

        // In table mode the list is not refreshed here.
        if (Page.ModeTableau)
        {
            return;
        }

        Page.ListeBase?.ListeDossiers?.Liste?.Actualiser(false);
    }

    public RenderFragment BoutonsActionsMobile()
    {
        // Mobile toolbar with the main buttons, a menu holding the documents menu and the actions
        // menu, previous and next buttons, and a "Dossier n sur m" counter. It reads
        // DialogVisualisation without null checks, so it needs the dialog as host.
        return builder =>
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, nameof(MudItem.Class), "flex-grow-0 flex-column bottom-toolbar d-flex");
            builder.AddAttribute(2, nameof(MudItem.ChildContent), new RenderFragment(build =>
            {
                build.OpenComponent<MudItem>(3);
                build.AddComponentParameter(4, nameof(MudItem.Class), "d-flex");
                build.AddAttribute(5, nameof(MudItem.ChildContent), new RenderFragment(b =>
                {
                    b.OpenComponent<MudItem>(6);
                    b.AddComponentParameter(7, nameof(MudItem.Class), "boutons-principaux d-flex");
                    b.AddAttribute(8, nameof(MudItem.ChildContent), new RenderFragment(ba =>
                    {
                        ba.OpenComponent<MudItem>(9);
                        ba.AddComponentParameter(10, nameof(MudItem.Class), "flex-grow-0 d-flex");
                        ba.AddComponentParameter(11, nameof(MudItem.Style), "z-index: 1 !important");
                        ba.AddAttribute(12, nameof(MudItem.ChildContent), new RenderFragment(a1 =>
                        {
                            a1.OpenComponent<VisualisationBoutons>(13);
                            a1.AddComponentParameter(14, nameof(VisualisationBoutons.AfficherUniquementPrincipaux), true);
                            a1.AddComponentParameter(15, nameof(VisualisationBoutons.Etat), Etat);
                            a1.AddComponentParameter(16, nameof(VisualisationBoutons.Close), EventCallback.Factory.Create(this, Close));
                            a1.AddComponentParameter(17, nameof(VisualisationBoutons.OnActionTermine), EventCallback.Factory.Create(this, ActionTermine));
                            a1.AddComponentParameter(18, nameof(VisualisationBoutons.OnSupprimerDossier), EventCallback.Factory.Create<Modeles.Dossier>(this, SupprimerDossier));
                            a1.AddComponentParameter(19, nameof(VisualisationBoutons.OnActualiserDossier), EventCallback.Factory.Create(this, ActualiserDossier));
                            a1.AddComponentParameter(20, nameof(VisualisationBoutons.Dossiers), DossiersSelectionnes);
                            // The buttons and the menus all share DossiersSelectionnes through
                            // two-way binding, so a change made by one component is seen by the
                            // others.
                            a1.AddComponentParameter(21, nameof(VisualisationBoutons.DossiersChanged), EventCallback.Factory.CreateInferred(this, __value => DossiersSelectionnes = __value, DossiersSelectionnes));
                            a1.CloseComponent();

                            a1.OpenComponent<MudMenu>(22);
                            a1.AddComponentParameter(23, nameof(MudMenu.PopoverClass), "popup-visualisation-documents");
                            a1.AddComponentParameter(24, nameof(MudMenu.Class), "menu-visualisation-documents");
                            a1.AddComponentParameter(25, nameof(MudMenu.Size), Size.Small);
                            a1.AddComponentParameter(26, nameof(MudMenu.Icon), "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 8c1.1 0 2-.9 2-2s-.9-2-2-2-2 .9-2 2 .9 2 2 2zm0 2c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm0 6c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z\"/>");
                            a1.AddComponentParameter(27, nameof(MudMenu.AnchorOrigin), Origin.BottomCenter);
                            a1.AddComponentParameter(28, nameof(MudMenu.TransformOrigin), Origin.TopCenter);
                            a1.AddAttribute(29, nameof(MudMenu.ChildContent), new RenderFragment(a2 =>
                            {
                                a2.OpenComponent<MudItem>(30);
                                a2.AddComponentParameter(31, nameof(MudItem.Class), "visualisation-documents");
                                a2.AddAttribute(32, nameof(MudItem.ChildContent), new RenderFragment(a3 =>
                                {
                                    a3.OpenComponent<MenuDocuments>(33);
                                    a3.AddComponentParameter(34, "AfficherOptions", false);
                                    a3.AddComponentParameter(35, "Parapheur", Parapheur);
                                    a3.AddComponentParameter(36, "ListItemFichiers", ListItemFichiers);
                                    a3.AddComponentParameter(37, "OnClick", EventCallback.Factory.Create<Fichier>(this, fichier => SetComposant(ComposantApercu(fichier), true)));
                                    a3.AddComponentParameter(38, "OnChange", EventCallback.Factory.Create(this, async () => await OnChangeDocument(Parapheur.Identifiant)));
                                    // This capture replaces the menuDocuments field with the
                                    // rendered menu, so later selection calls act on the visible
                                    // one.
                                    a3.AddComponentReferenceCapture(39, __value => menuDocuments = (MenuDocuments)__value);
                                    a3.CloseComponent();
                                }));
                                a2.CloseComponent();

                                a2.OpenComponent<MudDivider>(40);
                                a2.AddComponentParameter(41, "Style", "background-color: var(--mud-palette-primary)");
                                a2.CloseComponent();

                                a2.OpenComponent<CascadingValue<DialogVisualisation>>(42);
                                a2.AddComponentParameter(43, "Value", DialogVisualisation);
                                a2.AddComponentParameter(44, "IsFixed", true);
                                a2.AddAttribute(45, "ChildContent", new RenderFragment(a3 =>
                                {
                                    a3.OpenComponent<MenuActions>(46);
                                    a3.AddComponentParameter(47, "AfficherBoutonsMessage", AfficherBoutonsMessage());
                                    a3.AddComponentParameter(48, "Parapheur", Parapheur);
                                    a3.AddComponentParameter(49, "BadgeDataMessage", BadgeDataMessage);
                                    a3.AddComponentParameter(50, "Apercu", Apercu);
                                    a3.AddComponentParameter(51, "DossierCourant", DossierCourant);
                                    a3.AddComponentParameter(52, "ListItemFichiers", ListItemFichiers);
                                    a3.AddComponentParameter(53, "Etat", Etat);
                                    // Each action entry swaps the central panel with
                                    // SetComposant(..., false), which also clears the document
                                    // selection.
                                    a3.AddComponentParameter(54, "OnClickInformations", EventCallback.Factory.Create(this, () => SetComposant(ComposantInformations(), false)));
                                    a3.AddComponentParameter(55, "OnClickMessage", EventCallback.Factory.Create(this, () => SetComposant(ComposantAnnotations(), false)));
                                    a3.AddComponentParameter(56, "OnClickMotsClefs", EventCallback.Factory.Create(this, () => SetComposant(ComposantMetadonnees(), false)));
                                    a3.AddComponentParameter(57, "OnClickCircuits", EventCallback.Factory.Create(this, () => SetComposant(ComposantCircuit(), false)));
                                    a3.AddComponentParameter(58, "OnCloseMenu", EventCallback.Factory.Create(this, FermerMenuDocEtActionsMobile));
                                    a3.AddComponentParameter(59, "Close", EventCallback.Factory.Create(this, Close));
                                    a3.AddComponentParameter(60, "OnActionTermine", EventCallback.Factory.Create(this, ActionTermine));
                                    a3.AddComponentParameter(61, "OnSupprimerDossier", EventCallback.Factory.Create<Modeles.Dossier>(this, SupprimerDossier));
                                    a3.AddComponentParameter(62, "OnActualiserDossier", EventCallback.Factory.Create(this, ActualiserDossier));
                                    a3.AddComponentParameter(63, "DossiersSelectionnes", DossiersSelectionnes);
                                    a3.AddComponentParameter(64, "DossiersSelectionnesChanged", EventCallback.Factory.CreateInferred(this, __value => DossiersSelectionnes = __value, DossiersSelectionnes));
                                    // This capture replaces the menuActions field, so the
                                    // menuActions.Actualiser call after a circuit change acts on
                                    // this menu.
                                    a3.AddComponentReferenceCapture(65, __value => menuActions = (MenuActions)__value);
                                    a3.CloseComponent();
                                }));
                                a2.CloseComponent();
                            }));
                            // Captured so that FermerMenuDocEtActionsMobile and SetComposant can
                            // close this menu.
                            a1.AddComponentReferenceCapture(66, __value => menuDocEtActionsMobile = (MudMenu)__value);
                            a1.CloseComponent();
                        }));
                        ba.CloseComponent();
                    }));
                    b.CloseComponent();

                    b.OpenComponent<MudItem>(67);
                    b.AddComponentParameter(68, nameof(MudItem.Class), "flex-grow-1");
                    b.CloseComponent();

                    b.OpenComponent<MudItem>(69);
                    b.AddAttribute(70, nameof(MudItem.ChildContent), new RenderFragment(a4 =>
                    {
                        a4.OpenComponent<MudButtonGroup>(71);
                        a4.AddComponentParameter(72, nameof(MudButtonGroup.Variant), Variant.Outlined);
                        a4.AddComponentParameter(73, nameof(MudButtonGroup.Class), "suivant-precedent");
                        a4.AddAttribute(74, nameof(MudButtonGroup.ChildContent), new RenderFragment(a5 =>
                        {
                            a5.OpenComponent<MudTooltip>(75);
                            a5.AddComponentParameter(76, nameof(MudTooltip.Text), PartageResources.TooltipDossierPrecedent);
                            // A disabled button gets the hidden-tooltip class so its tooltip is
                            // hidden too; the same rule applies to the next button.
                            a5.AddComponentParameter(77, nameof(MudTooltip.Class), DialogVisualisation.DisablePrecedent() ? "hidden-tooltip" : "");
                            a5.AddAttribute(78, nameof(MudTooltip.ChildContent), new RenderFragment(a6 =>
                            {
                                a6.OpenComponent<MudIconButton>(79);
                                a6.AddComponentParameter(80, nameof(MudIconButton.Disabled), DialogVisualisation.DisablePrecedent());
                                a6.AddComponentParameter(81, nameof(MudIconButton.Size), Size.Small);
                                a6.AddComponentParameter(82, nameof(MudIconButton.Icon), "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M7.41 15.41L12 10.83l4.59 4.58L18 14l-6-6-6 6z\"/>");
                                a6.AddComponentParameter(83, nameof(MudIconButton.OnClick), EventCallback.Factory.Create<MouseEventArgs>(this, async () => await Precedent()));
                                a6.CloseComponent();
                            }));
                            a5.CloseComponent();

                            a5.OpenComponent<MudTooltip>(84);
                            a5.AddComponentParameter(85, nameof(MudTooltip.Text), PartageResources.TooltipDossierSuivant);
                            a5.AddComponentParameter(86, nameof(MudTooltip.Class), DialogVisualisation.DisableSuivant() ? "hidden-tooltip" : "");
                            a5.AddAttribute(87, nameof(MudTooltip.ChildContent), new RenderFragment(a7 =>
                            {
                                a7.OpenComponent<MudIconButton>(88);
                                a7.AddComponentParameter(89, nameof(MudIconButton.Disabled), DialogVisualisation.DisableSuivant());
                                a7.AddComponentParameter(90, nameof(MudIconButton.Size), Size.Small);
                                a7.AddComponentParameter(91, nameof(MudIconButton.Icon), "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M7.41 8.59L12 13.17l4.59-4.58L18 10l-6 6-6-6 1.41-1.41z\"/>");
                                a7.AddComponentParameter(92, nameof(MudIconButton.OnClick), EventCallback.Factory.Create<MouseEventArgs>(this, async () => await Suivant()));
                                a7.CloseComponent();
                            }));
                            a5.CloseComponent();
                        }));
                        a4.CloseComponent();
                    }));
                    b.CloseComponent();
                }));
                build.CloseComponent();

                build.OpenComponent<MudItem>(93);
                build.AddComponentParameter(94, nameof(MudItem.Style), "text-align: end;");
                build.AddAttribute(95, nameof(MudItem.ChildContent), new RenderFragment(a8 =>
                {
                    a8.AddMarkupContent(96, "\r\n                    Dossier ");
                    // Index is zero-based, so it is shifted by one for display; for example, Index
                    // 0 with 5 dossiers reads "Dossier 1 sur 5".
                    a8.AddContent(97, DialogVisualisation.Index + 1);
                    a8.AddContent(98, " sur ");
                    a8.AddContent(99, DialogVisualisation.Dossiers.Count);
                }));
                build.CloseComponent();
            }));
            builder.CloseComponent();
        };
    }
}
