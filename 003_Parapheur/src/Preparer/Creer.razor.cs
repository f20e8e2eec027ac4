/*
 * Drives the screen that creates a new folder or edits an existing one before it is sent around
 * its circuit of actors. Charger builds six sections as render fragments over shared state: the
 * Parapheur model, Fichiers, ActeursCircuit, NatureSelectionne, ServiceSelectionne and the
 * out-of-circuit actors. Child components change that state through two-way bindings.
 * BuildRenderTree shows the sections either one at a time, as a wizard with a breadcrumb bar
 * driven by IndexAssistant, or stacked together. Saving goes through Enregistrer, which validates
 * and then calls EnregistrerDossier once, or once per principal file in batch mode; each call
 * posts a message to obtain an identifier and then sends the model. Transmettre saves before
 * transmitting, and the component either closes its hosting dialog with the created folders or
 * navigates back to the preparation list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Authentification.Store;
using Blazored.LocalStorage;
using CsvHelper;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Module.Core;
using Module.Parapheur.Composants.Dialog;
using Module.Parapheur.Composants.Pages;
using Module.Parapheur.Modeles;
using Module.Parapheur.Preparer.Composants;
using Module.Parapheur.Preparer.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Helpers.Services;
using System.Runtime.CompilerServices;
using Annexe = Module.Parapheur.ClientApi.Annexe;

namespace Module.Parapheur.Preparer
{
    /// <summary>
    /// The edit route binds Identifiant, and OnInitializedAsync loads that folder when it is above
    /// zero. The "nouveau" route leaves Identifiant at 0, so an empty model is used instead.
    /// </summary>
    [Authorize(Roles = "86-Créer")]
    [Route("/parapheur/preparer/nouveau")]
    [Route("/parapheur/preparer/editer/{Identifiant:int}")]
    public class Creer : ComponentBase
    {
        #region Properties

        /// <summary>
        /// Two methods use these extensions in different ways. MasquerPlacerSignatures matches the
        /// end of the lowercased file name, while PlacerSignatures compares the lowercased result
        /// of Path.GetExtension for equality. A file qualifies only if its extension string is
        /// listed exactly as stored here.
        /// </summary>
        private readonly List<string> extensionsPourPlacementSignature = Module.Parapheur.Helpers.Fichiers.ExtensionsConvertiblePdf;

        /// <summary>
        /// Steps of the circuit. EnregistrerEtFermer replaces this with the list read back from the
        /// Circuits child component, and the ActeursCircuitChanged binding can also replace it.
        /// ChargerParapheur clears and refills the same instance. On save it is copied into new
        /// Circuit objects, so the list itself is not sent as is.
        /// </summary>
        public List<Circuit> ActeursCircuit { get; set; } = new List<Circuit>();

        /// <summary>
        /// Shared by the Circuits and HorsCircuit fragments through their ActeursHorsCircuitChanged
        /// bindings. EnregistrerDossier converts it into Parapheur.UtilisateursAInformer.
        /// </summary>
        private List<ActeurHorsCircuit> acteursHorsCircuit = new List<ActeurHorsCircuit>();

        /// <summary>
        /// Backing field of Fichiers. PlacerSignatures can also overwrite it directly with the
        /// server's file list, which bypasses the Fichiers setter and its notifications.
        /// </summary>
        private List<Fichier> fichiers = new List<Fichier>();

        /// <summary>
        /// Collects one identifier per folder that CreerNouveauMessage creates in batch mode.
        /// TransmettreDossier transmits every entry in turn when the list holds more than one.
        /// </summary>
        private List<int> listIdentifiantTraitementParLot = new List<int>();

        [Parameter]
        public bool BoutonActions { get; set; } = true;

        /// <summary>
        /// Starts as true so the first render shows only the loader. While it is true, Enregistrer
        /// returns false immediately, which keeps a second save from starting while one is in
        /// progress. ChargerParapheur and Enregistrer reset it in finally blocks.
        /// </summary>
        public bool Chargement { get; set; } = true;

        [Inject]
        private IJSRuntime JsRuntime { get; set; }

        [Inject]
        private ClientApi.Dossier ClientDossier { get; set; }

        [Inject]
        private ClientApi.Circuit ClientCircuit { get; set; }

        [Inject]
        private ClientApi.Services ServicesClient { get; set; }

        [Inject]
        private ClientApi.Fonction FonctionClient { get; set; }

        [Inject]
        private ClientApi.Utilisateurs UtilisateursClient { get; set; }

        [Inject]
        private CacheSession CacheSession { get; set; }

        [Inject]
        private ISyncLocalStorageService LocalStorage { get; set; }

        [Inject]
        private ClientApi.Emplacement ClientEmplacement { get; set; }

        [Inject]
        private Annexe ClientAnnexe { get; set; }

        [Inject]
        private ClientApi.Preparer PreparerClient { get; set; }

        [Inject]
        private ClientApi.Dossier DossierClient { get; set; }

        [Inject]
        private BrowserService BrowserService { get; set; }

        [Inject]
        private NavigationManager Navigation { get; set; }

        [Inject]
        private IDialogService DialogService { get; set; }

        [Inject]
        private ISnackbar Snackbar { get; set; }

        [Inject]
        private IState<Authentification.Store.AuthentificationState> AuthentificationState { get; set; }

        [Inject]
        private System.Net.Http.HttpClient HttpClient { get; set; }

        [Inject]
        private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// Files the user removed in the documents section. The next EnregistrerDossier sends their
        /// identifiers to ModifierAnnexes and then empties this list.
        /// </summary>
        public List<Fichier> FichiersASupprimer { get; set; } = new List<Fichier>();

        /// <summary>
        /// When false, a successful save also asks the cascaded Page to refresh its displayed
        /// folders. Together with MudDialog, it also decides the top margin of the information
        /// button.
        /// </summary>
        [Parameter]
        public bool ModeTableau { get; set; } = true;

        public Module.Parapheur.Modeles.Parapheur Parapheur { get; set; } = new Module.Parapheur.Modeles.Parapheur();

        /// <summary>
        /// These six names are the NomOption keys of the sections built in Charger. PrerequisOk
        /// dispatches its checks on them and EstComposantVisible filters on them, so a renamed key
        /// must match in both places.
        /// </summary>
        public static string NomOptionsBlocOptions => "BlocOptions";

        public static string NomOptionsCircuit => "Circuit";

        public static string NomOptionsObservateurs => "Observateurs";

        public static string NomOptionsMesDocuments => "MesDocuments";

        public static string NomOptionsMessages => "Messages";

        public static string NomOptionsMonDossier => "MonDossier";

        #endregion Properties

        #region Methods

        /// <summary>
        /// In the light version, three sections are hidden: options, observers and messages. For
        /// example, "Circuit" stays visible in both versions, while "Messages" is visible only when
        /// VersionAllegee is false.
        /// </summary>
        public static bool EstComposantVisible(string libelle)
        {
            return Module.Parapheur.Parapheur.VersionAllegee ? !new List<string>
                {
                    NomOptionsBlocOptions,
                    NomOptionsObservateurs,
                    NomOptionsMessages
                }.Contains(libelle) :
                true;
        }

        /// <summary>
        /// Chooses how to leave the screen based on the folder state. The first branch also hands
        /// the folder back to the caller marked with state -1.
        /// </summary>
        public async Task Annuler()
        {
            // A folder in state 15 with no nature yet is cancelled on the server. DossierCourant
            // gets state -1 and is returned through the dialog result so the caller can update its
            // list. This branch uses MudDialog without checking it for null.
            if (Parapheur.Etat == 15 && !Parapheur.Natures.Any())
            {
                await DossierClient.AnnulerCreationDossier(Parapheur.Identifiant);
                DossierCourant.Etat = -1;
                MudDialog.Close(new List<Dossier> { DossierCourant });
            }
            else
            {
                // State 97 is the one CreerNouveauMessage assigns for a temporary save, as done by
                // PlacerSignatures. Such a draft is cancelled on the server while the loader shows
                // the deletion text; the text is cleared again afterwards.
                if (Parapheur.Etat == 97)
                {
                    texteChargement = $"{Resources.SuppressionFichiers}...";
                    Chargement = true;
                    await DossierClient.AnnulerCreationDossier(Parapheur.Identifiant);
                    Chargement = false;
                    texteChargement = string.Empty;
                }

                // Inside a dialog, the dialog is cancelled. As a routed page, the app navigates
                // back to the preparation list instead.
                if (MudDialog != null)
                {
                    MudDialog.Close(DialogResult.Cancel());
                }
                else
                {
                    Navigation.NavigateTo("parapheur/preparer");
                }
            }
        }

        /// <summary>
        /// Runs the same four checks as EstValide but without snackbars, so it can be evaluated
        /// during rendering. The &amp;&amp; operator stops at the first check that fails.
        /// </summary>
        public bool BoutonActionVisible()
        {
            return VerifierMesDocuments(false)
                   && VerifierMonDossier(false)
                   && VerifierCircuits(false)
                   && VerifierOptions(false);
        }

        /// <summary>
        /// Keeping the caller's Dossier in DossierCourant lets MettreAJourDossier later update that
        /// same row object instead of building a new one.
        /// </summary>
        public async Task ChargerParapheur(Dossier dossier)
        {
            DossierCourant = dossier;
            await ChargerParapheur(dossier.Identifiant);
        }

        public async Task ChargerParapheur(int identifiant)
        {
            // Reentrance guard: if a load is already running, a second call returns without doing
            // anything. The flag is released in the finally block, including on early return or
            // exception.
            if (!lockChargementParapheur)
            {
                lockChargementParapheur = true;
                try
                {
                    Chargement = true;
                    identifiantDossierOrigine = identifiant;
                    // Outside a dialog, or on medium and smaller screens, the wizard is switched
                    // off. The ModeAssistant setter does not persist this value when MudDialog is
                    // null.
                    if (MudDialog == null || Partage.Helpers.Ui.IsMdAndDown())
                    {
                        ModeAssistant = false;
                    }

                    // Renders the loader before the first await so it is visible while the server
                    // call runs.
                    StateHasChanged();

                    var parapheurCharge = await DossierClient.ChargerParapheur(identifiant);
                    // A null result leaves the previous model in place. The finally block still
                    // clears Chargement and the lock.
                    if (parapheurCharge == null)
                    {
                        return;
                    }

                    Parapheur = parapheurCharge;

                    // Signature locations are counted before the list is emptied: undetermined
                    // "#signature#" entries count as tags and determined ones as manual. For
                    // example, three signature entries with one determined give NbEmplacementTags
                    // 2 and NbEmplacementManuels 1.
                    Parapheur.NbEmplacementTags = Parapheur.Emplacements.Count(e => e.Tag == "#signature#" && !e.Determine);
                    Parapheur.NbEmplacementManuels = Parapheur.Emplacements.Count(e => e.Tag == "#signature#" && e.Determine);
                    Parapheur.Emplacements.Clear();

                    // The first stored nature becomes the selection. Its setter resets the circuit
                    // component and loads the models for that nature. Users with creation rights
                    // for signature and visa steps are then cached for this organisation and
                    // nature.
                    if (Parapheur.Natures.Any())
                    {
                        NatureSelectionne = Parapheur.Natures[0];
                        UtilisateursClient.MettreEnCacheUtilisateursDroitsCreer(AuthentificationState.Value.Authentification.Organisation.Identifiant, Circuit.TypeEtape.Signature, NatureSelectionne.Identifiant);
                        UtilisateursClient.MettreEnCacheUtilisateursDroitsCreer(AuthentificationState.Value.Authentification.Organisation.Identifiant, Circuit.TypeEtape.Visa, NatureSelectionne.Identifiant);
                    }

                    // Fichiers is rebuilt in a fixed order: the principal document first, marked
                    // as principal, then the other principal documents added by
                    // ChargerImprimanteVirtuelle, then the annexes.
                    Fichiers.Clear();
                    if (Parapheur.DocumentPrincipal != null)
                    {
                        Fichiers.Add(Parapheur.DocumentPrincipal);
                        Parapheur.DocumentPrincipal.EstPrincipal = true;
                        ChargerImprimanteVirtuelle();
                    }

                    // Chargement emplacements
                    if (Parapheur.DocumentPrincipal != null)
                    {
                        // Emplacements here counts signers that have at least one location. For
                        // example, three signers of which two have locations gives 2.
                        // PlacerSignatures later sets the same field to the total number of
                        // locations.
                        List<Emplacement> emplacements = await ClientEmplacement.RecupererEmplacement(Parapheur.DocumentPrincipal.Identifiant);
                        List<SignatairePdf> signatairesPdf = Module.Parapheur.Helpers.Emplacement.ChargerSignatairesPdf(ClientCircuit, Parapheur.Circuits, emplacements);
                        if (signatairesPdf != null)
                        {
                            Emplacements = signatairesPdf.Count(s => s.Emplacements.Any());
                        }
                    }

                    foreach (Fichier annexe in Parapheur.Annexes)
                    {
                        Fichiers.Add(annexe);
                    }

                    // The list is cleared and refilled rather than replaced, so components already
                    // holding this instance see the loaded steps.
                    if (ActeursCircuit.Count > 0)
                    {
                        ActeursCircuit.Clear();
                    }

                    Parapheur.Circuits.ForEach(c => { ActeursCircuit.Add(c); });
                    // The Circuits child exists only after its section has rendered once, hence
                    // the null-conditional calls.
                    composantCircuits?.InitialiserCircuit(false);

                    // Gives external steps without entries a blank external actor so the circuit
                    // editor has a row to show.
                    GererAffichageActeursExternes();

                    if (composantCircuits != null)
                    {
                        await composantCircuits?.ActualisationServiceFonctionVide(ActeursCircuit, true);
                    }
                }
                finally // S'assure que Chargement devient false meme s'il y a une erreur
                {
                    Chargement = false;
                    lockChargementParapheur = false;
                    StateHasChanged();
                }
            }
        }

        /// <summary>
        /// Reads the edited actors back from the Circuits child before saving, because that
        /// component keeps its own modified list. The buttons are disabled during the save. On
        /// success, the dialog closes with DossierCrees, or the page navigates back to the list.
        /// </summary>
        public async Task EnregistrerEtFermer()
        {
            DesactiverBoutons = true;
            if (composantCircuits != null)
            {
                ActeursCircuit = composantCircuits.ObtenirActeursCircuitModifie();
            }

            StateHasChanged();
            bool estValide = await Enregistrer();
            DesactiverBoutons = false;
            if (!estValide)
            {
                return;
            }

            if (MudDialog != null)
            {
                MudDialog.Close(DialogResult.Ok(DossierCrees));
            }
            else
            {
                Navigation.NavigateTo("parapheur/preparer");
            }
        }

        /// <summary>
        /// Returns true, meaning hide the button, when there are no files, no principal file, no
        /// file with a listed extension, or no signature step. The extension test looks at every
        /// file, not only the principal one. For example, with ".docx" listed, "Note.DOCX" would
        /// match because the name is lowercased first.
        /// </summary>
        public bool MasquerPlacerSignatures()
        {
            if (!Fichiers.Any())
            {
                return true;
            }

            if (!Fichiers.Any(f => f.EstPrincipal))
            {
                return true;
            }

            if (!Fichiers.Any(f => extensionsPourPlacementSignature.Any(e => f.Libelle.ToLower().EndsWith(e))))
            {
                return true;
            }

            return ActeursCircuit.All(c => c.Type != Circuit.TypeEtape.Signature);
        }

        /// <summary>
        /// Going back does no validation, unlike Suivant. The parent is notified through
        /// OnActualiser so it can re-render around the new section.
        /// </summary>
        public void Precedent()
        {
            IndexAssistant--;
            OnActualiser.InvokeAsync();
        }

        /// <summary>
        /// Validates the visible section at the given index, or at the current wizard index by
        /// default. Sections without a check, such as observers and messages, pass. The index
        /// refers to ComposantsVisible, so in the light version index 2 is the circuit and index 3
        /// does not exist, while in the full version index 3 is the options section.
        /// </summary>
        public bool PrerequisOk(int? indexComposant = null, bool afficherSnackBar = false, bool isBoutonSuivant = false)
        {
            indexComposant ??= IndexAssistant;
            ComposantPreparer item = ComposantsVisible()[indexComposant.Value];
            if (item.NomOption == NomOptionsMesDocuments)
            {
                return VerifierMesDocuments(afficherSnackBar, isBoutonSuivant);
            }

            if (item.NomOption == NomOptionsMonDossier)
            {
                return VerifierMonDossier(afficherSnackBar);
            }

            if (item.NomOption == NomOptionsCircuit)
            {
                return VerifierCircuits(afficherSnackBar);
            }

            if (item.NomOption == NomOptionsBlocOptions)
            {
                return VerifierOptions(afficherSnackBar);
            }

            return true;
        }

        /// <summary>
        /// Suivant validates the current section with snackbars shown before moving on. It passes
        /// isBoutonSuivant, so files still uploading do not block the move to the next step.
        /// </summary>
        public void Suivant()
        {
            if (!QuitterComposant())
            {
                return;
            }

            IndexAssistant++;
            OnActualiser.InvokeAsync();
        }

        /// <summary>
        /// Order matters: mandatory keywords are checked first, then the folder is saved, and
        /// transmission happens only if both succeed. The buttons are re-enabled in the finally
        /// block even if a step throws.
        /// </summary>
        public async Task Transmettre()
        {
            DesactiverBoutons = true;
            try
            {
                bool isValide = VerifierFormulaire();
                if (isValide)
                {
                    isValide = await Enregistrer();
                }

                if (!isValide)
                {
                    return;
                }

                await TransmettreDossier();
            }
            finally // S'assure que DesactiverBoutons devient false meme s'il y a une erreur
            {
                DesactiverBoutons = false;
            }
        }

        /// <summary>
        /// Sections are built before any load so the first render has content. The handler rebuilds
        /// them when authentication changes.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            Chargement = true;
            Charger();
            AuthentificationState.StateChanged += OnAuthentificationStateOnStateChanged;
            if (Identifiant > 0)
            {
                await ChargerParapheur(Identifiant);
            }
            else
            {
                Chargement = false;
            }

            // The stored preference is applied after loading, so it replaces any value
            // ChargerParapheur set. The getter still returns false on small screens.
            bool? localStorageAssistant = LocalStorage.GetItem<bool?>("mode_creation_assistant");
            if (localStorageAssistant != null)
            {
                ModeAssistant = localStorageAssistant.Value;
            }

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Works on the copies made in EnregistrerDossier. An external step whose first web signer
        /// is empty gets its external actor list reset to empty, which drops blank rows such as the
        /// placeholder GererAffichageActeursExternes adds. The method reads WebSignataires.First(),
        /// so an external step is expected to carry at least one web signer.
        /// </summary>
        private static List<Circuit> GererActeursExternes(List<Circuit> acteursCircuit)
        {
            if (!acteursCircuit.Any())
            {
                return acteursCircuit;
            }

            foreach (Circuit acteur in acteursCircuit)
            {
                if (acteur.Destinataire == Circuit.CategorieDestinataire.ActeurExterne && acteur.WebSignataires.First().EstVide())
                {
                    acteur.ActeursExterne = new List<EtapeActeurExterne>();
                }
            }

            return acteursCircuit;
        }

        /// <summary>
        /// The list order fixes both the wizard steps and the stacked order in standard mode. The
        /// fragments read the component's fields when they render, not when they are built here.
        /// ListComposantPreparer receives a copy of the list.
        /// </summary>
        private void Charger()
        {
            composants = new List<ComposantPreparer> {
                new ComposantPreparer(MesDocuments(NomOptionsMesDocuments), NomOptionsMesDocuments, Resources.PreparerTitreDocument),
                new ComposantPreparer(MonDossier(NomOptionsMonDossier), NomOptionsMonDossier, Resources.PreparerTitreDossier),
                new ComposantPreparer(Circuits(NomOptionsCircuit), NomOptionsCircuit, Resources.PreparerTitreActeur),
                new ComposantPreparer(BlocOptions(NomOptionsBlocOptions), NomOptionsBlocOptions, Resources.Options),
                new ComposantPreparer(HorsCircuit(),NomOptionsObservateurs, Resources.PreparerObservateurs),
                new ComposantPreparer(Messages(),NomOptionsMessages, Resources.Messages)
            };
            ListComposantPreparer = composants.ToList();
            StateHasChanged();
        }


        /// <summary>
        /// Adds every principal document other than the current principal one, matched by
        /// identifier, after it in Fichiers. With more than one principal document, the folder
        /// switches to batch handling: state 98, the logged-in user's service as the selected
        /// service, and a resource text as the label.
        /// </summary>
        private void ChargerImprimanteVirtuelle()
        {
            foreach (Fichier document in Parapheur.DocumentsPrincipaux.Where(d => d.Identifiant != Parapheur.DocumentPrincipal.Identifiant))
            {
                Fichiers.Add(document);
            }

            if (Parapheur.DocumentsPrincipaux.Count > 1)
            {
                Service servicePerso = new Service
                {
                    Identifiant = (int)AuthentificationState.Value.Authentification.Service.Identifiant,
                    Libelle = AuthentificationState.Value.Authentification.Service.Libelle
                };
                Parapheur.Etat = 98;
                TraitementParLot = true;
                ServiceSelectionne = servicePerso;
                Parapheur.Libelle = Resources.MesDocumentsNomSeraPrincipal;
            }

            StateHasChanged();
        }

        /// <summary>
        /// Builds a new filtered list on each call. IndexAssistant and GetActive index into this
        /// list, not into ListComposantPreparer.
        /// </summary>
        private List<ComposantPreparer> ComposantsVisible()
        {
            return ListComposantPreparer.Where(c => EstComposantVisible(c.NomOption)).ToList();
        }

        /// <summary>
        /// Creates a new message for the connected user through the API,
        /// unless the folder already exists and no batch creation is running.
        /// </summary>
        private async Task CreerNouveauMessage(bool creationParLot, bool temporaire)
        {
            // In single mode, an existing folder keeps its identifier and no message is posted. In
            // batch mode the check is skipped, so each principal file gets a new message even
            // after the first one has set Parapheur.Identifiant.
            if (!creationParLot && Parapheur.Identifiant > 0)
            {
                return;
            }

            // A permanent save starts the message in state 98 and a temporary one in state 97.
            // Annuler and EnregistrerDossier rely on that 97 value.
            int identifiantEtatDossier = 98;
            if (temporaire)
            {
                identifiantEtatDossier = 97;
            }

            // The payload identifies the logged-in user and organisation as both owner and
            // creator, with right 86 and an empty subject.
            var nouveauMessage = new
            {
                Etat = identifiantEtatDossier,
                IdentifiantOrganisation = AuthentificationState.Value.Authentification.Organisation.Identifiant,
                IdentifiantUtilisateur = AuthentificationState.Value.Authentification.Utilisateur.Identifiant,
                IdentifiantOrganisationCreateur = AuthentificationState.Value.Authentification.Organisation.Identifiant,
                IdentifiantUtilisateurCreateur = AuthentificationState.Value.Authentification.Utilisateur.Identifiant,
                IdentifiantDroit = 86,
                TypeMessage = AuthentificationState.Value.Authentification.Navigation.TypeMessage,
                Objet = ""
            };
            HttpResponseMessage httpResponseMessage = await HttpClient.PostAsJsonAsync<object>("api/message", nouveauMessage);
            // The response body must be a plain integer identifier. On a non-success status or a
            // non-numeric body, nothing changes and no error is raised, so a new folder keeps
            // identifier 0. For example, three principal files in batch mode add three identifiers
            // to listIdentifiantTraitementParLot.
            if (httpResponseMessage.IsSuccessStatusCode && int.TryParse(await httpResponseMessage.Content.ReadAsStringAsync(), out int identifiant))
            {
                Parapheur.Identifiant = identifiant;
                if (creationParLot)
                {
                    listIdentifiantTraitementParLot.Add(identifiant);
                }

                Parapheur.Etat = nouveauMessage.Etat;
            }
        }

        /// <summary>
        /// Mobile devices get the full-width container class from StylePage. Other devices get the
        /// padded, fixed-height one.
        /// </summary>
        private string CssClassContainerCreer()
        {
            return Partage.Helpers.Ui.EstMobile()
                ? "container-creer-mobile"
                : "px-0 container-creer";
        }

        /// <summary>
        /// Called after a successful batch save. If the folder was loaded from an existing
        /// identifier that held several principal documents, the original is cancelled and recorded
        /// in DossierCrees with state -1 so the caller can remove it. identifiantDossierOrigine is
        /// set only by ChargerParapheur, so new folders skip this.
        /// </summary>
        private async Task EnregistrementTraitementLotImprimanteVirtuelle()
        {
            if (Parapheur.DocumentsPrincipaux.Count > 1 && identifiantDossierOrigine != 0)
            {
                await DossierClient.AnnulerCreationDossier(identifiantDossierOrigine);
                DossierCrees.Add(new Dossier { Identifiant = identifiantDossierOrigine, Etat = -1 });
            }
        }

        /// <summary>
        /// Returns false without any message when a save or load is already running. Otherwise it
        /// validates with snackbars, drops the deadline if its option is off, and saves either one
        /// folder or one folder per principal file.
        /// </summary>
        private async Task<bool> Enregistrer()
        {
            if (Chargement)
            {
                return false;
            }

            try
            {
                Chargement = true;
                if (!EstValide())
                {
                    return false;
                }

                List<Fichier> fichiersPrincipaux = Fichiers.Where(f => f.EstPrincipal).ToList();
                if (!Parapheur.Configuration.DateLimite)
                {
                    Parapheur.DateLimite = null;
                }

                // Starts a fresh list of created folders on each call, so the dialog result
                // reflects only this save.
                DossierCrees = new List<Dossier>();
                if (fichiersPrincipaux.Count <= 1)
                {
                    return await EnregistrerDossier();
                }

                // In batch mode, each principal file becomes its own folder named after the file
                // without its extension. For example, "Rapport annuel.pdf" gives "Rapport annuel".
                // The first failure stops the loop, and folders saved before it remain saved.
                foreach (Fichier fichier in fichiersPrincipaux)
                {
                    Parapheur.DocumentPrincipal = fichier;
                    Parapheur.Libelle = Path.GetFileNameWithoutExtension(fichier.Libelle);
                    if (!await EnregistrerDossier(true))
                    {
                        return false;
                    }
                }

                await EnregistrementTraitementLotImprimanteVirtuelle();
                return true;
            }
            finally // S'assure que Chargement devient false meme s'il y a une erreur
            {
                Chargement = false;
            }
        }

        /// <summary>
        /// Step order: convert flagged files to PDF, obtain a message identifier, apply file
        /// deletions, copy the circuit, fill the model, call the API, then update the list row. A
        /// failed conversion stops before any message is created.
        /// </summary>
        private async Task<bool> EnregistrerDossier(bool creationParLot = false, bool temporaire = false)
        {
            foreach (Fichier fichier in Fichiers.Where(f => f.ConvertirPdf))
            {
                if (await PreparerClient.ConvertirAnnexePdf(fichier.Identifiant))
                {
                    fichier.EstConverti = true;
                }
                else
                {
                    Snackbar.Add(Resources.ErreurConversionPdf, Severity.Error);
                    return false;
                }
            }

            await CreerNouveauMessage(creationParLot, temporaire);

            if (FichiersASupprimer.Any())
            {
                // idPrincipal is null when no file is marked principal. The full list of current
                // file identifiers is sent along with the ones to delete.
                int? idPrincipal = Fichiers.Find(f => f.EstPrincipal)?.Identifiant;
                Annexe annexeClient = new Annexe(HttpClient);
                await annexeClient.ModifierAnnexes(Parapheur, FichiersASupprimer.ConvertAll(f => f.Identifiant), idPrincipal, Fichiers.ConvertAll(f => f.Identifiant));
                FichiersASupprimer.Clear();
            }

            // Remplacement du circuit
            List<Circuit> acteursCircuitApresModification = ActeursCircuit.ConvertAll(acteur => new Circuit
            {
                ActeursExterne = acteur.ActeursExterne,
                Type = acteur.Type,
                Identifiant = acteur.Identifiant,
                Destinataire = acteur.Destinataire,
                Libelle = acteur.Libelle,
                TypeSignatureActeurExterne = acteur.TypeSignatureActeurExterne,
                TypeOrdreSignatureActeurExterne = acteur.TypeOrdreSignatureActeurExterne,
                ActiverConsentementActeurExterne = acteur.ActiverConsentementActeurExterne
            });
            // The copies carry only the properties listed above, so other fields of the edited
            // steps are not sent. GererActeursExternes changes only the copies, which leaves
            // ActeursCircuit as the user edited it.
            acteursCircuitApresModification = GererActeursExternes(acteursCircuitApresModification);

            // Gestion Imprimante Virtuelle
            bool isTraitementParLot = Fichiers.Count(f => f.EstPrincipal) > 1;
            // In batch mode, DocumentsPrincipaux receives all principal files, and the
            // DocumentPrincipal set by Enregistrer's loop is kept. Otherwise the first principal
            // file becomes DocumentPrincipal. First requires a principal file, which
            // VerifierMesDocuments checks on the Enregistrer path.
            if (isTraitementParLot)
            {
                Parapheur.DocumentsPrincipaux = Fichiers.Where(f => f.EstPrincipal).ToList();
            }
            else
            {
                Parapheur.DocumentPrincipal = Fichiers.First(f => f.EstPrincipal);
            }

            Parapheur.Createur = ObtenirCreateur();
            Parapheur.Emetteur = ObtenirEmetteur();
            // The creation date is overwritten with the local time on every save, including saves
            // of an existing folder.
            Parapheur.DateCreation = DateTime.Now;
            // The model keeps only the selected nature. If NatureSelectionne is null, the list
            // holds a single null entry.
            Parapheur.Natures = new List<Nature> { NatureSelectionne };
            Parapheur.Annexes = Fichiers.Where(f => !f.EstPrincipal).ToList();
            Parapheur.Circuits = acteursCircuitApresModification;
            Parapheur.UtilisateursAInformer = acteursHorsCircuit.ConvertAll(a => new ActeurHorsCircuitParapheur(a));
            // Progress notifications are on when either start or end notification is on. For
            // example, start false and end true gives true.
            Parapheur.Configuration.InformerPersonnesEvolutionTraitement = Parapheur.Configuration.InformerPersonnesDebutTraitement || Parapheur.Configuration.InformerPersonnesFinTraitement;

            // A permanent save promotes a draft in state 97 to 98. A temporary save keeps the
            // current state.
            if (!temporaire)
            {
                if (Parapheur.Etat == 97)
                {
                    Parapheur.Etat = 98;
                }
            }

            try
            {
                // File contents are removed before sending. These are the same Fichier objects
                // held in Fichiers, so their Contenu is cleared there too.
                Parapheur.DocumentPrincipal.Contenu = null;
                Parapheur.DocumentsPrincipaux?.ForEach(f => f.Contenu = null);
                Parapheur.Annexes?.ForEach(a => a.Contenu = null);
                if (DossierCourant != null)
                {
                    DossierCourant.TypeSignatureDossier = (int)Parapheur.Configuration.Signature;
                }

                // A failed API result returns false without a snackbar. An exception is caught
                // below, logged to the console, and reported with the error snackbar.
                bool estSucces = (await PreparerClient.Enregistrer(Parapheur)).IsSucces;
                if (!estSucces) return false;

                if (!temporaire)
                {
                    Snackbar.Add(Resources.DossierEnregistre, Severity.Success, config => { config.SnackbarTypeClass = $"{config.SnackbarTypeClass} snackbar-enregistrement"; });
                }

                // In batch mode, DossierCourant is cleared so MettreAJourDossier builds a separate
                // row for each created folder.
                if (creationParLot)
                {
                    DossierCourant = null;
                }

                MettreAJourDossier(creationParLot);
                // Temporary saves from PlacerSignatures do not add to DossierCrees.
                if (!temporaire)
                {
                    DossierCrees.Add(DossierCourant);
                }

                if (!ModeTableau)
                {
                    if (Page?.ComposantListe != null)
                    {
                        Page.ActualiserDossiersAffiches(DossierCourant);
                    }
                }

                Page?.ActualiserDossier();
                return true;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
            }

            Snackbar.Add(Resources.EnregistrerDossierErreur, Severity.Error);
            return false;
        }

        /// <summary>
        /// Checks run in the screen's section order and stop at the first failure, so the user sees
        /// one error snackbar at a time.
        /// </summary>
        private bool EstValide()
        {
            if (!VerifierMesDocuments())
            {
                return false;
            }

            if (!VerifierMonDossier())
            {
                return false;
            }

            if (!VerifierCircuits())
            {
                return false;
            }

            if (!VerifierOptions())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gives every step with a null list, and every external step with an empty list, one blank
        /// external actor. For example, a non-external step with a null list also gets a list
        /// holding one blank entry.
        /// </summary>
        private void GererAffichageActeursExternes()
        {
            foreach (Circuit acteur in ActeursCircuit.Where(a => a.ActeursExterne == null || (!a.ActeursExterne.Any() && a.Destinataire == Circuit.CategorieDestinataire.ActeurExterne)))
            {
                acteur.ActeursExterne ??= new List<EtapeActeurExterne>();
                acteur.ActeursExterne.Add(new EtapeActeurExterne());
            }
        }

        /// <summary>
        /// The breadcrumb item is active when its position in the visible list equals
        /// IndexAssistant.
        /// </summary>
        private bool GetActive(ComposantPreparer itemAssistant)
        {
            return IndexAssistant == ComposantsVisible().IndexOf(itemAssistant);
        }

        /// <summary>
        /// Builds a new list row when in batch mode or when none exists, stamped with the folder
        /// identifier, the current time and the logged-in user as writer. It then copies the
        /// display fields from the saved model, so it must run after PreparerClient.Enregistrer has
        /// updated Parapheur.
        /// </summary>
        private void MettreAJourDossier(bool creationParLot)
        {
            if (creationParLot || DossierCourant == null)
            {
                // nouveau dossier courant (pour liste)
                DossierCourant = new Dossier
                {
                    Identifiant = Parapheur.Identifiant,
                    DateCreation = DateTime.Now.ToString(),
                    Redacteur = new Avatar(AuthentificationState.Value.Authentification.Utilisateur.ToString(), $"idUsr={AuthentificationState.Value.Authentification.Utilisateur.Identifiant}"),
                };
            }

            // An empty or missing service keeps the row's previous emitter service label.
            if (ServiceSelectionne != null && !string.IsNullOrEmpty(ServiceSelectionne.Libelle))
            {
                DossierCourant.LibelleServiceEmetteur = ServiceSelectionne.Libelle;
            }

            DossierCourant.EstConfidentiel = Parapheur.Configuration.Confidentiel;
            DossierCourant.Etat = Parapheur.Etat;
            DossierCourant.Libelle = Parapheur.Libelle;
            if (Parapheur.Natures.Any())
            {
                DossierCourant.LibelleNature = Parapheur.Natures.First().Libelle;
            }

            DossierCourant.NombrePiecesJointes = Parapheur.Annexes.Count;
            DossierCourant.NombreMessages = Parapheur.Annotations.Count;
            DossierCourant.LibelleModele = Parapheur.Modele.Libelle;
            DossierCourant.NombreEmplacements = Emplacements;
            DossierCourant.NombreSignataires = Parapheur.Circuits.Count(c => c.Type == Circuit.TypeEtape.Signature);
            DossierCourant.NombreMessages = Parapheur.Annotations.Count;
            DossierCourant.Referent.IdentifiantResponsable = Parapheur.Emetteur.Identifiant;
            DossierCourant.Referent.Tooltip = Parapheur.Emetteur.Libelle;
            // A missing deadline is shown as an empty string. A present one uses DateTime.ToString
            // with the current culture.
            DossierCourant.DateLimite = Parapheur.DateLimite.HasValue ? Parapheur.DateLimite.Value.ToString() : string.Empty;
        }

        /// <summary>
        /// The creator carries only the logged-in user's service, with no personal identifier.
        /// </summary>
        private Personne ObtenirCreateur()
        {
            return new Personne
            {
                ServiceSelectionne = new Element
                {
                    Identifiant = (int)AuthentificationState.Value.Authentification.Service.Identifiant,
                    Libelle = AuthentificationState.Value.Authentification.Service.Libelle
                }
            };
        }

        /// <summary>
        /// A previously chosen emitter is kept. Otherwise the logged-in user and their service
        /// become the emitter.
        /// </summary>
        private Personne ObtenirEmetteur()
        {
            if (Parapheur.Emetteur == null)
            {
                return new Personne
                {
                    Identifiant = (int)AuthentificationState.Value.Authentification.Utilisateur.Identifiant,
                    ServiceSelectionne = new Element
                    {
                        Identifiant = (int)AuthentificationState.Value.Authentification.Service.Identifiant,
                        Libelle = AuthentificationState.Value.Authentification.Service.Libelle
                    }
                };
            }

            return Parapheur.Emetteur;
        }

        /// <summary>
        /// Rebuilds the sections when the new authentication state is valid, so the fragments are
        /// recreated against current data.
        /// </summary>
        private void OnAuthentificationStateOnStateChanged(object sender, EventArgs a)
        {
            if (sender is State<AuthentificationState> etat && etat.Value.Authentification.EstValide())
            {
                Charger();
            }
        }

        /// <summary>
        /// Jumping forward validates every section from the current one up to the one before the
        /// target, and stops without moving at the first failure. For example, from index 0
        /// clicking index 3 checks sections 0, 1 and 2. Jumping backward is not checked.
        /// </summary>
        private void OnClickBarreAssistant(ComposantPreparer itemAssistant)
        {
            int index = ComposantsVisible().IndexOf(itemAssistant);
            if (index > IndexAssistant)
            {
                for (int i = IndexAssistant; i < index; i++)
                {
                    if (QuitterComposant(i) == false)
                    {
                        return;
                    }
                }
            }

            IndexAssistant = index;
            OnActualiser.InvokeAsync();
        }

        /// <summary>
        /// Re-renders this component and notifies the parent after the documents list changes.
        /// </summary>
        private void OnListFichiersChanged()
        {
            StateHasChanged();
            OnActualiser.InvokeAsync();
        }

        /// <summary>
        /// Requires at least one file with a listed extension. It then saves temporarily, which
        /// posts a message in state 97 for a new folder. After that it generates annex previews,
        /// detects signature tags server-side, and opens the annotation dialog.
        /// </summary>
        private async Task PlacerSignatures()
        {
            bool formatValide = extensionsPourPlacementSignature.Any(e => Fichiers.Any(f => System.IO.Path.GetExtension(f.Libelle)?.ToLower() == e));
            if (!formatValide)
            {
                Snackbar.Add(Resources.AucunFormatPlacementSignature, Severity.Error);
                return;
            }

            try
            {
                ChargementSignature = true;
                // If the temporary save fails, the dialog is not opened. The finally block still
                // clears ChargementSignature.
                if (!await EnregistrerDossier(false, true)) { return; }

                await ClientAnnexe.GenererApercusAnnexes(Parapheur.Identifiant);
                await ClientEmplacement.DetectionTags(Parapheur.Identifiant);

                DialogOptions dialogOptions = new DialogOptions { FullScreen = false, MaxWidth = MaxWidth.Medium };
                // Phones and ordinary tablets get a full-screen dialog. HD tablets and desktops
                // get a medium-width one.
                if (Partage.Helpers.Ui.EstMobileOuTablette() && !Partage.Helpers.Ui.EstTabletteHD())
                {
                    dialogOptions = new DialogOptions { FullScreen = true };
                }

                // For states 15 and 97, the files come from the server so the dialog sees their
                // stored versions. In other states, the current fichiers field is passed as is.
                if (Parapheur.Etat == 15 || Parapheur.Etat == 97)
                {
                    fichiers = await ClientAnnexe.ObtenirFichiers(Parapheur.Identifiant);
                }

                DialogParameters<Module.Parapheur.Composants.Dialog.Annoter> parameters = new DialogParameters<Module.Parapheur.Composants.Dialog.Annoter>
                {
                    { x => x.Parapheur, Parapheur },
                    { x => x.Fichiers, fichiers },
                    { x => x.AfficherSigner, true }
                };
                IDialogReference dialog = DialogService.Show<Module.Parapheur.Composants.Dialog.Annoter>(Resources.TitreFenetrePlacementSignature, parameters, dialogOptions);
                DialogResult result = await dialog.Result;

                // Only a three-element tuple holding a file list and two booleans is accepted. Any
                // other result, such as a cancelled dialog, leaves the counts and previews
                // unchanged.
                if (result.Data is ITuple { Length: 3 } tuple
                    && tuple[0] is List<Fichier> fichierRetour
                    && tuple[1] is bool
                    && tuple[2] is bool)
                {
                    List<Emplacement> emplacements = fichierRetour.SelectMany(f => f.Emplacements).ToList();
                    Parapheur.NbEmplacementTags = emplacements.Count(e => e.Tag == "#signature#" && !e.Determine);
                    Parapheur.NbEmplacementManuels = emplacements.Count(e => e.Tag == "#signature#" && e.Determine);
                    // Here Emplacements is the total number of locations across the returned
                    // files, not the number of signers used in ChargerParapheur.
                    Emplacements = emplacements.Count;
                    await ClientDossier.RegenererApercu(Parapheur.Identifiant);
                }
            }
            finally
            {
                ChargementSignature = false;
            }
        }

        /// <summary>
        /// Validation used when leaving a section: snackbars are shown and pending uploads do not
        /// block the move.
        /// </summary>
        private bool QuitterComposant(int? indexComposant = null)
        {
            return PrerequisOk(indexComposant, true, true);
        }

        /// <summary>
        /// With more than one batch identifier, each is transmitted in turn. The first failure
        /// stops the loop, and folders transmitted before it stay transmitted. With one identifier
        /// or none, the current folder's identifier is transmitted.
        /// </summary>
        private async Task<bool> TransmettreDossier()
        {
            int nombreDeDossier = listIdentifiantTraitementParLot.Count;
            if (nombreDeDossier > 1)
            {
                foreach (int identifiant in listIdentifiantTraitementParLot)
                {
                    bool estSucces = await PreparerClient.Transmettre(identifiant);
                    if (!estSucces)
                    {
                        Snackbar.Add(Resources.TransmissionDossierErreur, Severity.Error);
                        return false;
                    }
                }

                Snackbar.Add(string.Format(Resources.TransmissionDossierSucces, nombreDeDossier), Severity.Success, config => { config.SnackbarTypeClass = $"{config.SnackbarTypeClass} snackbar-transmission-lot"; });
            }
            else
            {
                bool estSucces = await PreparerClient.Transmettre(Parapheur.Identifiant);
                if (!estSucces)
                {
                    Snackbar.Add(string.Format(Resources.TransmissionDossierErreurLibelle, Parapheur.Libelle), Severity.Error);
                    return false;
                }

                Snackbar.Add(string.Format(Resources.TransmissionDossierSuccesLibelle, Parapheur.Libelle), Severity.Success, config => { config.SnackbarTypeClass = $"{config.SnackbarTypeClass} snackbar-transmission"; });
            }

            // In a dialog, every created folder is marked with state -1 before being returned.
            // Transmettre always saves first, so DossierCrees is set at this point.
            if (MudDialog != null)
            {
                DossierCrees.ForEach(d => { d.Etat = -1; });
                MudDialog.Close(DialogResult.Ok(DossierCrees));
            }
            else
            {
                // As a page, the current row is removed from the bound list, the parent is told
                // through DossiersChanged and OnActualiserListe, and the app navigates back.
                if (Dossiers?.Any() == true && DossierCourant != null)
                {
                    Dossiers.Remove(DossierCourant);
                    await DossiersChanged.InvokeAsync(Dossiers);
                }

                await OnActualiserListe.InvokeAsync();
                Navigation.NavigateTo("parapheur/preparer");
            }

            return true;
        }

        /// <summary>
        /// The circuit needs at least one step.
        /// </summary>
        private bool VerifierCircuits(bool afficherSnackbar = true)
        {
            if (ActeursCircuit.Any())
            {
                return true;
            }

            if (afficherSnackbar)
            {
                Snackbar.Add(Resources.ErreurActeurRequis, Severity.Error);
            }

            return false;
        }

        /// <summary>
        /// Skipped in the light version. Otherwise any mandatory keyword with an empty value blocks
        /// transmission, whatever its type, and the snackbar uses the default severity.
        /// </summary>
        private bool VerifierFormulaire()
        {
            if (Module.Parapheur.Parapheur.VersionAllegee)
            {
                return true;
            }

            if (NatureSelectionne == null || !NatureSelectionne.MotsClefs.Any(m => m.Obligatoire && string.IsNullOrEmpty(m.Contenu.Valeur)))
            {
                return true;
            }

            Snackbar.Add(string.Format(Resources.ErreurTransfertMotClefsManquants, Parapheur.Libelle));
            return false;
        }

        /// <summary>
        /// A null list fails without any message. A file still uploading blocks unless the call
        /// comes from Suivant. At least one principal file is required.
        /// </summary>
        private bool VerifierMesDocuments(bool afficherSnackbar = true, bool isBoutonSuivant = false)
        {
            if (Fichiers == null)
            {
                return false;
            }

            if (!isBoutonSuivant)
            {
                if (Fichiers.Any(f => f.UploadEnCours))
                {
                    if (afficherSnackbar)
                    {
                        Snackbar.Add(Resources.TransmissionDocumentsEnCours, Severity.Error);
                    }

                    return false;
                }
            }

            if (!Fichiers.Any(f => f.EstPrincipal))
            {
                if (afficherSnackbar)
                {
                    Snackbar.Add(Resources.ErreurDocPrincipalRequis, Severity.Error);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// The label and the nature are required, with snackbars. In the full version, mandatory
        /// keywords must also be valid for their type, but those failures show no message even when
        /// one is requested.
        /// </summary>
        private bool VerifierMonDossier(bool afficherSnackbar = true)
        {
            if (string.IsNullOrEmpty(Parapheur.Libelle))
            {
                if (afficherSnackbar)
                {
                    Snackbar.Add(Resources.ErreurLibelleDossierRequis, Severity.Error);
                }

                return false;
            }

            if (NatureSelectionne == null)
            {
                if (afficherSnackbar)
                {
                    Snackbar.Add(Resources.ErreurAucuneNatureSelectionne, Severity.Error);
                }

                return false;
            }

            if (Module.Parapheur.Parapheur.VersionAllegee)
            {
                return true;
            }

            if (NatureSelectionne.MotsClefs.Any(m => m.Obligatoire && m.Type == Partage.Helpers.EnumUtils.ToDescription(TypeMotClef.Chaine) && string.IsNullOrEmpty(m.Contenu.Valeur)))
            {
                return false;
            }

            // Numbers must parse as Int32. For example, "12.5" and "3000000000" both fail, while
            // "-7" passes.
            if (NatureSelectionne.MotsClefs.Any(m => m.Obligatoire && m.Type == Partage.Helpers.EnumUtils.ToDescription(TypeMotClef.Nombre) && !Int32.TryParse(m.Contenu.Valeur, out int _)))
            {
                return false;
            }

            if (NatureSelectionne.MotsClefs.Any(m => m.Obligatoire && m.Type == Partage.Helpers.EnumUtils.ToDescription(TypeMotClef.Date) && !m.Contenu.ValeurDate.HasValue))
            {
                return false;
            }


            return true;
        }

        /// <summary>
        /// Applies only when the deadline option is on. Nullable ToString gives an empty string
        /// when there is no value, so the check passes only when a date is set.
        /// </summary>
        private bool VerifierOptions(bool afficherSnackbar = true)
        {
            if (!Parapheur.Configuration.DateLimite)
            {
                return true;
            }

            bool isValide = !string.IsNullOrEmpty(Parapheur.DateLimite.ToString());
            if (!isValide & afficherSnackbar)
            {
                Snackbar.Add(Resources.ErreurDateLimiteRequis, Severity.Error);
            }

            return isValide;
        }

        #endregion Methods

        #region ModeAssistant

        /// <summary>
        /// Stored choice between wizard and stacked display. It defaults to wizard mode.
        /// </summary>
        private bool modeAssistant = true;

        /// <summary>
        /// Screens smaller than md always get standard mode, whatever the stored value.
        /// </summary>
        public bool ModeAssistant
        {
            get
            {
                if (Partage.Helpers.Ui.IsSmallerThanMd())
                {
                    return false;
                }

                return modeAssistant;
            }
            // Outside a dialog, only the field changes. In a dialog, the choice is saved under the
            // same local storage key read in OnInitializedAsync, and the component and its parent
            // re-render.
            set
            {
                modeAssistant = value;
                if (MudDialog == null)
                {
                    return;
                }

                LocalStorage.SetItem("mode_creation_assistant", value);
                StateHasChanged();
                OnActualiser.InvokeAsync();
            }
        }
        #endregion ModeAssistant

        #region ParametresMesDocuments

        /// <summary>
        /// Set by the reference capture in the MesDocuments fragment. It stays null until that
        /// section has rendered once.
        /// </summary>
        private Composants.MesDocuments composantMesDocuments;

        /// <summary>
        /// Stores both annex flags and forwards them to the captured documents component, but only
        /// in wizard mode.
        /// </summary>
        public void ActualiserOptionMesDocuments(bool toutDifuser, bool toutSigner)
        {
            DiffuserAnnexes = toutDifuser;
            SignerAnnexes = toutSigner;
            if (ModeAssistant)
            {
                this.composantMesDocuments.ActualiserOptions(DiffuserAnnexes, SignerAnnexes);
            }
            StateHasChanged();
        }
        #endregion ParametresMesDocuments

        #region ParametresOptions

        /// <summary>
        /// Warns when the deadline is cleared while the option is on but does not block anything.
        /// Enregistrer still refuses to save through VerifierOptions.
        /// </summary>
        public void ActualisationDateLimite(DateTime? date)
        {
            if (date == null && Parapheur.Configuration.DateLimite)
            {
                Snackbar.Add(Resources.ErreurDateLimiteRequis, Severity.Error);
            }
            OnActualiser.InvokeAsync();
            StateHasChanged();
        }
        #endregion ParametresOptions

        #region Services and Fonctions

        /// <summary>
        /// Set by the reference capture in the Circuits fragment and null until that section
        /// renders, which is why callers use the null-conditional operator.
        /// </summary>
        private Composants.Circuits composantCircuits;
        #endregion Services and Fonctions

        #region Cascading Values and Parameter

        /// <summary>
        /// Set only by ChargerParapheur. It stays 0 for a new folder, which keeps
        /// EnregistrementTraitementLotImprimanteVirtuelle from cancelling anything.
        /// </summary>
        private int identifiantDossierOrigine;

        private bool lockChargementParapheur;

        /// <summary>
        /// Non-null when hosted in a dialog. It decides between closing and navigating, shows the
        /// mode choice, persists the mode, and hides the bottom buttons.
        /// </summary>
        [CascadingParameter]
        private MudDialogInstance MudDialog { get; set; }

        /// <summary>
        /// Host page. After a save, it refreshes its folder and, when ModeTableau is false, its
        /// displayed list.
        /// </summary>
        [CascadingParameter]
        private Module.Parapheur.Composants.Pages.PageBase Page { get; set; }
        #endregion Cascading Values and Parameter

        #region ListeAssitant

        private List<ComposantPreparer> composants;

        public bool AvertissementFonctionServiceSansActeur { get; set; }

        public bool ChargementSignature { get; set; }

        public bool DesactiverBoutons { get; set; }

        public bool DiffuserAnnexes { get; set; }

        /// <summary>
        /// Row for the current folder in the caller's list. It is built anew for each folder in
        /// batch mode.
        /// </summary>
        public Module.Parapheur.Modeles.Dossier DossierCourant { get; set; }

        /// <summary>
        /// Null until the first Enregistrer. It holds the folders created or cancelled by the last
        /// save.
        /// </summary>
        public List<Dossier> DossierCrees { get; set; }

        /// <summary>
        /// Location count shown on the list row. It counts signers with locations after a load, and
        /// total locations after placement.
        /// </summary>
        public int Emplacements { get; set; }

        private int indexAssistant;

        public List<Module.Parapheur.Modeles.Fichier> Fichiers
        {
            get { return fichiers; }
            // A null value is ignored. Otherwise the list is replaced and both this component and
            // its parent re-render.
            set
            {
                if (value == null)
                {
                    return;
                }

                fichiers = value;
                StateHasChanged();
                OnActualiser.InvokeAsync();
            }
        }

        private Nature natureSelectionne;

        [Parameter]
        public int Identifiant { get; set; }

        /// <summary>
        /// Index into ComposantsVisible. Setting it re-renders, and the wizard render reads the
        /// section at this index, so it must stay within the visible list.
        /// </summary>
        public int IndexAssistant
        {
            get { return indexAssistant; }
            set
            {
                indexAssistant = value;
                StateHasChanged();
            }
        }

        [Parameter]
        public EventCallback OnActualiser { get; set; }

        public List<ComposantPreparer> ListComposantPreparer { get; set; }

        public Nature NatureSelectionne
        {
            get { return natureSelectionne; }
            // The circuit component is reset before the new nature is stored, and its models are
            // then loaded for that nature.
            set
            {
                composantCircuits?.InitialiserCircuit();
                natureSelectionne = value;
                composantCircuits?.ChargerModeles(value);
            }
        }

        [Parameter]
        public List<Dossier> Dossiers { get; set; }

        [Parameter]
        public EventCallback<List<Dossier>> DossiersChanged { get; set; }

        [Parameter]
        public EventCallback OnActualiserListe { get; set; }

        private Service serviceSelectionne;

        public Service ServiceSelectionne
        {
            get
            {
                return serviceSelectionne;
            }
            // A null value is ignored. Otherwise the service, including its user chain, is copied
            // into the emitter's selected service, and the circuit models are reloaded without a
            // nature filter.
            set
            {
                if (value == null) { return; }
                serviceSelectionne = value;
                this.Parapheur.Emetteur.ServiceSelectionne = new Element() { Identifiant= value.Identifiant, Libelle=value.Libelle, ChaineUtilisateurs=value.ChaineUtilisateurs };
                composantCircuits?.ChargerModeles(null);
            }
        }

        public bool SignerAnnexes { get; set; }

        public bool TraitementParLot { get; set; }

        /// <summary>
        /// Text under the loader. It is set only while Annuler cancels a draft.
        /// </summary>
        private string texteChargement;
        #endregion ListeAssitant

        #region ComposantsFonctions

        /// <summary>
        /// In the light version this returns an empty fragment, so the options section renders
        /// nothing even in standard mode.
        /// </summary>
        private RenderFragment BlocOptions(string nomOption)
        {
            return Module.Parapheur.Parapheur.VersionAllegee
                ? (_) =>
                {
                }
                : (_) =>
                {
                    _.OpenComponent<Module.Parapheur.Preparer.Composants.BlocOptions>(0);
                    _.AddAttribute(1, "NomOption", nomOption);
                    _.AddAttribute(2, "ActualiserDateLimite", EventCallback.Factory.Create<DateTime?>(this, date => ActualisationDateLimite(date)));
                    _.AddAttribute(3, "Parapheur", Parapheur);
                    _.AddAttribute(4, "ParapheurChanged", EventCallback.Factory.Create<Module.Parapheur.Modeles.Parapheur>(this, __value => Parapheur = __value));
                    _.CloseComponent();
                };
        }

        /// <summary>
        /// The child receives this component as PageCreer and its placement callback. Its
        /// ActeursCircuitChanged replaces the list, while FichiersChanged and ParapheurChanged only
        /// trigger a re-render. The attribute sequence numbers are fixed literals so render diffing
        /// stays stable.
        /// </summary>
        private RenderFragment Circuits(string nomOption)
        {
            return _ =>
            {
                _.OpenComponent<Module.Parapheur.Preparer.Composants.Circuits>(0);
                _.AddAttribute(1, "ActeursCircuit", ActeursCircuit);
                _.AddAttribute(2, "ActeursCircuitChanged", EventCallback.Factory.Create<List<Circuit>>(this, __value => ActeursCircuit = __value));
                _.AddAttribute(3, "Fichiers", Fichiers);
                _.AddAttribute(4, "FichiersChanged", EventCallback.Factory.Create<List<Fichier>>(this, StateHasChanged));
                _.AddAttribute(5, "Nature", NatureSelectionne);
                _.AddAttribute(6, "Parapheur", Parapheur);
                _.AddAttribute(7, "ParapheurChanged", EventCallback.Factory.Create<Module.Parapheur.Modeles.Parapheur>(this, StateHasChanged));
                _.AddAttribute(8, "ModeAssistant", ModeAssistant);
                _.AddAttribute(9, "PageCreer", this);
                _.AddAttribute(10, "OnClickPlacerSignatures", EventCallback.Factory.Create(this, PlacerSignatures));
                _.AddAttribute(11, "ActeursHorsCircuit", acteursHorsCircuit);
                _.AddAttribute(12, "ActeursHorsCircuitChanged", EventCallback.Factory.Create<List<ActeurHorsCircuit>>(this, __value => acteursHorsCircuit = __value));
                _.AddComponentReferenceCapture(13, (__value) => { composantCircuits = (Composants.Circuits)__value; });
                _.CloseComponent();
            };
        }

        /// <summary>
        /// Observers section. It renders empty in the light version and shares acteursHorsCircuit
        /// with the circuit section.
        /// </summary>
        private RenderFragment HorsCircuit()
        {
            return Module.Parapheur.Parapheur.VersionAllegee
                ? (_) =>
                {
                }
                : (_) =>
                {
                    _.OpenComponent<OptionsHorsCircuits>(0);
                    _.AddAttribute(1, "Parapheur", Parapheur);
                    _.AddAttribute(2, "ModeAssistant", ModeAssistant);
                    _.AddAttribute(3, "ActeursHorsCircuit", acteursHorsCircuit);
                    _.AddAttribute(4, "ActeursHorsCircuitChanged", EventCallback.Factory.Create<List<ActeurHorsCircuit>>(this, __value => acteursHorsCircuit = __value));

                    _.CloseComponent();
                };
        }

        /// <summary>
        /// Two-way bindings write back the annex flags, batch flag, files, deletions, label and
        /// emitter. Files go through the Fichiers setter, so the parent is notified too.
        /// </summary>
        private RenderFragment MesDocuments(string nomOption)
        {
            return _ =>
            {
                _.OpenComponent<Module.Parapheur.Preparer.Composants.MesDocuments>(0);
                _.AddAttribute(1, "ModeAssistant", this.ModeAssistant);
                _.AddAttribute(2, "DiffuserAnnexes", this.DiffuserAnnexes);
                _.AddAttribute(3, "DiffuserAnnexesChanged", EventCallback.Factory.Create<bool>(this, __value => DiffuserAnnexes = __value));
                _.AddAttribute(4, "SignerAnnexes", this.SignerAnnexes);
                _.AddAttribute(5, "SignerAnnexesChanged", EventCallback.Factory.Create<bool>(this, __value => SignerAnnexes = __value));
                _.AddAttribute(6, "TraitementParLot", this.TraitementParLot);
                _.AddAttribute(7, "TraitementParLotChanged", EventCallback.Factory.Create<bool>(this, __value => TraitementParLot = __value));
                _.AddAttribute(8, "Fichiers", this.Fichiers);
                _.AddAttribute(9, "FichiersChanged", EventCallback.Factory.Create<List<Fichier>>(this, __value => Fichiers = __value));
                _.AddAttribute(10, "FichiersASupprimer", this.FichiersASupprimer);
                _.AddAttribute(11, "FichiersASupprimerChanged", EventCallback.Factory.Create<List<Fichier>>(this, __value => FichiersASupprimer = __value));
                _.AddAttribute(12, "LibelleDossier", this.Parapheur.Libelle);
                _.AddAttribute(13, "LibelleDossierChanged", EventCallback.Factory.Create<string>(this, __value => Parapheur.Libelle = __value));
                _.AddAttribute(14, "Referent", this.Parapheur.Emetteur);
                _.AddAttribute(15, "ReferentChanged", EventCallback.Factory.Create<Personne>(this, __value => Parapheur.Emetteur = __value));
                _.AddAttribute(16, "Parapheur", this.Parapheur);
                _.AddAttribute(17, "ParapheurChanged", EventCallback.Factory.Create<Module.Parapheur.Modeles.Parapheur>(this, __value => Parapheur = __value));
                _.AddComponentReferenceCapture(18, (__value) => { this.composantMesDocuments = (Composants.MesDocuments)__value; });
                _.CloseComponent();
            };
        }

        /// <summary>
        /// Messages section. It renders empty in the light version and receives the current circuit
        /// steps.
        /// </summary>
        private RenderFragment Messages()
        {
            return Module.Parapheur.Parapheur.VersionAllegee
                ? (_) =>
                {
                }
                : (_) =>
                {
                    _.OpenComponent<MessageAnnotation>(0);
                    _.AddAttribute(1, "Parapheur", Parapheur);
                    _.AddAttribute(2, "ActeursCircuit", ActeursCircuit);
                    _.AddAttribute(3, "ModeAssistant", ModeAssistant);
                    _.CloseComponent();
                };
        }

        /// <summary>
        /// IsCreationParLot is computed at render time: true when more than one file is marked
        /// principal.
        /// </summary>
        private RenderFragment MonDossier(string nomOption)
        {
            return _ =>
            {
                _.OpenComponent<Module.Parapheur.Preparer.Composants.MonDossier>(0);
                _.AddAttribute(1, "IsCreationParLot", Fichiers.Count(f => f.EstPrincipal) > 1);
                _.AddAttribute(2, "ModeAssistant", ModeAssistant);
                _.AddAttribute(3, "LibelleDossier", Parapheur.Libelle);
                _.AddAttribute(4, "LibelleDossierChanged", EventCallback.Factory.Create<string>(this, __value => Parapheur.Libelle = __value));
                _.AddAttribute(5, "Service", ServiceSelectionne);
                _.AddAttribute(6, "ServiceChanged", EventCallback.Factory.Create<Service>(this, __value => ServiceSelectionne = __value));
                _.AddAttribute(7, "Nature", NatureSelectionne);
                _.AddAttribute(8, "NatureChanged", EventCallback.Factory.Create<Nature>(this, __value => NatureSelectionne = __value));
                _.AddAttribute(9, "Parapheur", Parapheur);
                _.AddAttribute(10, "ParapheurChanged", EventCallback.Factory.Create<Module.Parapheur.Modeles.Parapheur>(this, __value => Parapheur = __value));
                _.CloseComponent();
            };
        }
        #endregion ComposantsFonctions

        #region Utilitaires

        private string CssBoutonInfosiXSign()
        {
            // Remonté à hauteur du choix du mode, qui n'existe que dans le dialogue : sur la page, il passerait sous la barre de l'Intranet.
            return ModeTableau && MudDialog != null ? "flex: 0; text-align: right; margin-top: -36px !important" : "flex: 0; text-align: right; margin-top: 4px !important";
        }

        /// <summary>
        /// Runs after every render, not only the first. The two JavaScript functions must be
        /// defined on the page.
        /// </summary>
        protected override Task OnAfterRenderAsync(bool firstRender)
        {
            JsRuntime.InvokeVoidAsync("setAccessibilityRole");
            JsRuntime.InvokeVoidAsync("setNumericFieldAriaLabel");
            return base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// The dialog cannot be closed by clicking its backdrop. The method waits for the dialog to
        /// close before finishing.
        /// </summary>
        private async Task OuvrirDialogDetailsVersions()
        {
            DialogOptions dialogOptions = new DialogOptions { MaxWidth = MaxWidth.Large, BackdropClick = false };
            IDialogReference dialog = DialogService.Show<DialogDetailsVersions>("Détail versions et contact", dialogOptions);
            DialogResult result = await dialog.Result;
        }
        #endregion Utilitaires

        #region Rendu

        /// <summary>
        /// SVG inner markup passed as the Icon of an IconBouton.
        /// </summary>
        private const string IconeInformations = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M14,7h-4C8.9,7,8,7.9,8,9v6h2v7h4v-7h2V9C16,7.9,15.1,7,14,7z\"/><circle cx=\"12\" cy=\"4\" r=\"2\"/></g></g>";

        private const string IconeSauvegarder = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17 3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V7l-4-4zm-5 16c-1.66 0-3-1.34-3-3s1.34-3 3-3 3 1.34 3 3-1.34 3-3 3zm3-10H5V5h10v4z\"/>";

        private const string IconeTransmettre = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 8V4l8 8-8 8v-4H4V8z\"/>";

        /// <summary>
        /// Appended after the render tree. It defines the breadcrumb classes used by the wizard
        /// bar, the container classes returned by CssClassContainerCreer, and the mode-choice
        /// group.
        /// </summary>
        private const string StylePage = """
<style>
    :root {
        --breadcrumb-transition-time: 0.4s;
    }

    .dash-drop-zone {
        width: 100%;
    }

    .drag-item:hover {
        cursor: move;
    }

    .lien-assistant {
    }

    .custom-breadcrumb {
        border: 1px solid var(--mud-palette-primary);
        border-radius: var(--mud-default-borderradius);
        display: inline-flex;
        overflow: hidden;
    }

    .custom-breadcrumb-item {
        color: var(--mud-palette-text-primary) !important;
        background: var(--mud-palette-surface);
        outline: none;
        cursor: pointer;
        padding: 0.75em 0.75em 0.75em 2.25em;
        position: relative;
        text-decoration: none;
        transition: background 0.2s linear;
    }

        .custom-breadcrumb-item:hover:after,
        .custom-breadcrumb-item:hover {
            background: var(--mud-palette-primary-lighten);
            color: var(--mud-palette-primary-text) !important;
        }

        .custom-breadcrumb-item:after,
        .custom-breadcrumb-item:before {
            background: var(--mud-palette-surface);
            top: 0;
            bottom: 0;
            clip-path: polygon(100% 50%, -100% -50%, 0% 100%);
            content: "";
            left: 100%;
            position: absolute;
            transition: background 0.2s linear;
            width: 1em;
            z-index: 1;
        }

    .custom-breadcrumb-item-active,
    .custom-breadcrumb-item-active::after {
        background: var(--mud-palette-primary);
        color: var(--mud-palette-primary-text) !important;
    }

    .custom-breadcrumb-item:before {
        background: var(--mud-palette-primary);
        margin-left: 1px;
    }

    .custom-breadcrumb-item-active::before,
    .custom-breadcrumb-item:hover::before {
        background: var(--mud-palette-surface);
        margin-left: 1px;
    }

    .custom-breadcrumb-item:first-child {
        padding-left: 0.75em;
        border-right: none;
    }

    .custom-breadcrumb-item:last-child {
        border-right: none;
    }

        .custom-breadcrumb-item:last-child::after {
            display: none;
        }

    .container-creer {
        height: 100%;
        overflow: hidden;
    }

    .container-creer-mobile {
        width: 100% !important;
        margin-left: 0 !important;
        margin-right: 0 !important;
        padding: 0 !important;
        overflow-x: hidden;
        overflow-y: hidden;
    }

    .group-choix-mode {
        flex: 0;
    }

        .group-choix-mode .mud-radio {
            margin-left: 0 !important;
            margin-inline-start: 0 !important;
        }
</style>
""";

        /// <summary>
        /// Builds the layout top to bottom: the mode choice in a dialog on md and larger screens,
        /// the information button in the light version, the main zone, then the save and transmit
        /// buttons on the page. Sequence numbers are constant literals, which lets Blazor diff
        /// successive renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "Class", "d-flex flex-column h-100 overflow-y-auto");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(page =>
            {
                if (MudDialog != null && !Partage.Helpers.Ui.IsSmallerThanMd())
                {
                    page.OpenComponent<MudItem>(3);
                    page.AddAttribute(4, "xs", 12);
                    page.AddAttribute(5, "Class", "group-choix-mode");
                    page.AddAttribute(6, "ChildContent", (RenderFragment)(choixMode =>
                    {
                        choixMode.OpenComponent<MudRadioGroup<bool>>(7);
                        choixMode.AddAttribute(8, "Value", ModeAssistant);
                        choixMode.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<bool>(this, __value => ModeAssistant = __value));
                        choixMode.AddAttribute(10, "ChildContent", (RenderFragment)(options =>
                        {
                            options.OpenComponent<MudRadio<bool>>(11);
                            options.AddAttribute(12, "Value", true);
                            options.AddAttribute(13, "Color", Color.Primary);
                            options.AddAttribute(14, "Dense", true);
                            options.AddAttribute(15, "ChildContent", (RenderFragment)(texte => texte.AddContent(16, "Mode assistant")));
                            options.CloseComponent();

                            options.OpenComponent<MudRadio<bool>>(18);
                            options.AddAttribute(19, "Value", false);
                            options.AddAttribute(20, "Color", Color.Primary);
                            options.AddAttribute(21, "Dense", true);
                            options.AddAttribute(22, "ChildContent", (RenderFragment)(texte => texte.AddContent(23, "Mode standard")));
                            options.CloseComponent();
                        }));
                        choixMode.CloseComponent();
                    }));
                    page.CloseComponent();
                }

                if (Module.Parapheur.Parapheur.VersionAllegee && !Partage.Helpers.Ui.IsSmallerThanMd())
                {
                    page.OpenComponent<MudItem>(24);
                    page.AddAttribute(25, "xs", 12);
                    page.AddAttribute(26, "Class", "mr-1 mb-2");
                    page.AddAttribute(27, "Style", CssBoutonInfosiXSign());
                    page.AddAttribute(28, "ChildContent", (RenderFragment)(infos =>
                    {
                        infos.OpenComponent<IconBouton>(29);
                        infos.AddAttribute(30, "id", "detail-version");
                        infos.AddAttribute(31, "Color", Color.Primary);
                        infos.AddAttribute(32, "Libelle", Resources.iXSignBoutonInfoParapheur);
                        infos.AddAttribute(33, "Type", IconBouton.TypeBouton.Bouton);
                        infos.AddAttribute(34, "Icon", IconeInformations);
                        infos.AddAttribute(35, "Variant", Variant.Filled);
                        infos.AddAttribute(36, "OnClick", EventCallback.Factory.Create(this, OuvrirDialogDetailsVersions));
                        infos.CloseComponent();
                    }));
                    page.CloseComponent();
                }

                page.OpenComponent<MudItem>(37);
                page.AddAttribute(38, "xs", 12);
                page.AddAttribute(39, "Class", "flex-grow-1");
                page.AddAttribute(40, "ChildContent", (RenderFragment)(zone =>
                {
                    // While loading, only the loader is rendered and the rest of the zone is
                    // skipped.
                    if (Chargement)
                    {
                        zone.OpenComponent<MudContainer>(41);
                        zone.AddAttribute(42, "MaxWidth", MaxWidth.False);
                        zone.AddAttribute(43, "Class", CssClassContainerCreer());
                        zone.AddAttribute(44, "ChildContent", (RenderFragment)(conteneur =>
                        {
                            conteneur.OpenComponent<Partage.Composants.Chargement>(45);
                            conteneur.AddAttribute(46, "Texte", texteChargement);
                            conteneur.CloseComponent();
                        }));
                        zone.CloseComponent();
                        return;
                    }

                    zone.OpenComponent<MudContainer>(47);
                    zone.AddAttribute(48, "MaxWidth", MaxWidth.False);
                    zone.AddAttribute(49, "Class", CssClassContainerCreer());
                    zone.AddAttribute(50, "ChildContent", (RenderFragment)(conteneur =>
                    {
                        conteneur.OpenComponent<MudItem>(51);
                        conteneur.AddAttribute(52, "Style", "margin-left:5px; margin-right: 5px");
                        conteneur.AddAttribute(53, "ChildContent", (RenderFragment)(contenu =>
                        {
                            if (ModeAssistant)
                            {
                                contenu.OpenComponent<MudItem>(54);
                                contenu.AddAttribute(55, "Style", "text-align:center");
                                contenu.AddAttribute(56, "ChildContent", (RenderFragment)(barre =>
                                {
                                    barre.OpenElement(57, "nav");
                                    barre.AddAttribute(58, "class", "custom-breadcrumb");
                                    // Each link captures its own item, so a click validates up to
                                    // that item's position.
                                    foreach (ComposantPreparer item in ComposantsVisible())
                                    {
                                        barre.OpenComponent<MudLink>(59);
                                        barre.AddAttribute(60, "class", GetActive(item) ? "custom-breadcrumb-item custom-breadcrumb-item-active" : "custom-breadcrumb-item");
                                        barre.AddAttribute(61, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnClickBarreAssistant(item)));
                                        barre.AddAttribute(62, "ChildContent", (RenderFragment)(lien => lien.AddContent(63, item.Libelle)));
                                        barre.CloseComponent();
                                    }

                                    barre.CloseElement();
                                }));
                                contenu.CloseComponent();
                                // Wizard mode shows only the visible section at IndexAssistant
                                // under the breadcrumb.
                                contenu.AddContent(64, ComposantsVisible()[IndexAssistant].Composant);
                                return;
                            }

                            // Standard mode renders the full list. Sections hidden in the light
                            // version have empty fragments, so they add nothing.
                            foreach (ComposantPreparer composant in ListComposantPreparer)
                            {
                                contenu.AddContent(65, composant.Composant);
                            }
                        }));
                        conteneur.CloseComponent();
                    }));
                    zone.CloseComponent();
                }));
                page.CloseComponent();

                // The buttons appear only on the page and not while loading. In a dialog, actions
                // are expected from the host.
                if (MudDialog == null && !Chargement)
                {
                    page.OpenComponent<MudGrid>(66);
                    page.AddAttribute(67, "Spacing", 2);
                    page.AddAttribute(68, "Justify", Justify.Center);
                    page.AddAttribute(69, "Style", "width: 100%;");
                    page.AddAttribute(70, "Class", "flex-grow-1 mb-2");
                    page.AddAttribute(71, "ChildContent", (RenderFragment)(boutons =>
                    {
                        boutons.OpenComponent<IconBouton>(72);
                        boutons.AddAttribute(73, "Color", Color.Primary);
                        boutons.AddAttribute(74, "Disabled", DesactiverBoutons);
                        boutons.AddAttribute(75, "Libelle", Resources.Sauvegarder);
                        boutons.AddAttribute(76, "Type", IconBouton.TypeBouton.Bouton);
                        boutons.AddAttribute(77, "Icon", IconeSauvegarder);
                        boutons.AddAttribute(78, "OnClick", EventCallback.Factory.Create(this, EnregistrerEtFermer));
                        boutons.CloseComponent();

                        boutons.OpenComponent<IconBouton>(80);
                        boutons.AddAttribute(81, "Disabled", DesactiverBoutons);
                        boutons.AddAttribute(82, "Libelle", Partage.Composants.PartageResources.Transmettre);
                        boutons.AddAttribute(83, "Type", IconBouton.TypeBouton.Bouton);
                        boutons.AddAttribute(84, "Icon", IconeTransmettre);
                        boutons.AddAttribute(85, "Variant", Variant.Filled);
                        boutons.AddAttribute(86, "OnClick", EventCallback.Factory.Create(this, Transmettre));
                        boutons.CloseComponent();
                    }));
                    page.CloseComponent();
                }
            }));
            builder.CloseComponent();
            // The style block comes after the component tree, with a sequence number outside the
            // range used above.
            builder.AddMarkupContent(95, StylePage);
        }
        #endregion Rendu
    }
}
