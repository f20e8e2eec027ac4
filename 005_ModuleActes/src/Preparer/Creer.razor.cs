/*
 * Drives the creation or editing of an act dossier, either inside a dialog or as a page, through
 * two steps rendered as child components (Informations and MesDocuments) that receive this
 * component as a cascading value. Loading either fetches an existing dossier or reserves a new
 * identifier from the server, then builds the step list. The children write their changes back
 * through DossierCourant, whose setter rerenders and notifies the parent. Saving deletes queued
 * annexes, validates the transaction and document names with snackbar messages, and stores the
 * saved dossier in DossierCrees. Transmitting saves first, then sends that stored dossier and
 * closes the dialog or returns to the preparation list.
 */
using Authentification.Store;
using Blazored.LocalStorage;
using System.Text.RegularExpressions;
using System.IO;
using Microsoft.AspNetCore.Components;
using Module.Actes.Helpers;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Partage.Composants.Certificats;
using Partage.Helpers.Services;
using Fluxor;
using Module.Actes.ClientApi;
using Module.Actes.Composants.Pages;
using Module.Actes.Modeles;
using Module.Actes.Nomenclature.Modeles;
using Module.Actes.Preparer.Composants;
using Module.Actes.Preparer.Dialogs;
using Module.Actes.Preparer.Modeles;
using PageBase = Module.Actes.Composants.Pages.PageBase;
using Fichier = Module.Actes.Modeles.Fichier;

namespace Module.Actes.Preparer
{
    public partial class Creer : ComponentBase
    {
        /// <summary>
        /// Step label compared by PrerequisOk against a step's Libelle; only a step with this label
        /// requires a valid main document before the user leaves it.
        /// </summary>
        public static string NomOptionsDocument { get; } = "Mesdocuments";
        public static string NomOptionsInformation { get; } = "Information";
        /// <summary>
        /// True only when both the documents step and the information step are complete, so a
        /// single missing field or annex type hides the action buttons.
        /// </summary>
        public bool BoutonActionVisible => VerifierMesDocuments() && VerificationInformations();

        #region Paramètres

        [Parameter]
        public List<Dossier> Dossiers { get; set; }

        [Parameter]
        public EventCallback<List<Dossier>> DossiersChanged { get; set; }

        /// <summary>
        /// Actualise la liste des dossiers en dehors de la boîte de dialogue (ex : page Dossier)
        /// </summary>
        [Parameter]
        public EventCallback OnActualiserListe { get; set; }

        /// <summary>
        /// Raised while saving, transmitting or cancelling, and lowered again afterwards.
        /// </summary>
        public bool DesactiverBoutons { get; set; }

        #endregion

        #region Paramètres cascades
        [CascadingParameter]
        public DialogCreer DialogCreer { get; set; }

        private DocumentActes dossierCourant;
        public DocumentActes DossierCourant
        {
            // Read directly, without a null check, by most validations below.
            get => dossierCourant;
            set
            {
                // A null assignment keeps the previous dossier, but the rerender and the parent
                // notification still run.
                if (value != null)
                    dossierCourant = value;
                StateHasChanged();
                // The parent callback is started without being awaited, so the setter returns
                // before the parent has refreshed.
                OnActualiser.InvokeAsync();
            }
        }

        public List<Dossier> DossierCrees { get; set; }

        public bool EnvoiNonComplet { get; set; }


        private List<Fichier> fichiers = new List<Fichier>();
        public List<Fichier> Fichiers
        {
            get => fichiers;
            set
            {
                // Unlike DossierCourant, a null value returns before any rerender or notification.
                if (value == null)
                    return;
                fichiers = value;
                StateHasChanged();
                OnActualiser.InvokeAsync();
            }
        }

        [Parameter]
        public int Identifiant { get; set; }

        public int IdentifiantDossier { get; set; }

        private int indexAssistant;
        public int IndexAssistant
        {
            get => indexAssistant;
            set
            {
                indexAssistant = value;
                // Rerendering here makes GetActive mark the new step, so Suivant, Precedent and
                // bar clicks only need to change the index.
                StateHasChanged();
            }
        }

        [Parameter]
        public bool IsDialog { get; set; }

        private bool modeAssistant;
        public bool ModeAssistant
        {
            get => modeAssistant;
            set
            {
                // The field is updated in every mode, but the choice is persisted and broadcast
                // only in table mode; outside it, ChargerDossier forces the wizard off.
                modeAssistant = value;

                if (!ModeTableau)
                    return;

                // Read back by OnInitializedAsync under the same key, so the user's last mode
                // survives a reload.
                LocalStorage.SetItem("mode_creation_assistant_Actes", value);
                StateHasChanged();
                OnActualiser.InvokeAsync();
            }
        }

        [Parameter]
        public EventCallback OnActualiser { get; set; }

        [Inject]
        private WebsocketFactory WebsocketFactory { get; set; }

        #endregion


        #region Injections

        [Inject]
        private ClientApi.Preparer PreparerClient { get; set; }

        [Inject]
        private CertificatService CertificatService { get; set; }

        [Inject]
        private ISnackbar Snackbar { get; set; }

        [Inject]
        private ClientApi.Nomenclature ClientNomenclature { get; set; }

        [Inject]
        private ClientApi.Visualisation ClientVisualisation { get; set; }

        [Inject]
        private ClientApi.Preparer ClientPreparer { get; set; }

        [Inject]
        private IState<AuthentificationState> AuthentificationState { get; set; }

        [Inject]
        private NavigationManager Navigation { get; set; }

        [Inject]
        private ISyncLocalStorageService LocalStorage { get; set; }

        [Inject]
        private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }

        #endregion

        #region Attributs

        /// <summary>
        /// Used for loading subjects, natures and the classification date, and for resolving a
        /// subject label from its code.
        /// </summary>
        protected ClassificationHelper ClassificationHelper { get; set; }

        [CascadingParameter]
        private MudDialogInstance MudDialog { get; set; }

        [CascadingParameter]
        public PageBase Page { get; set; }

        [Parameter]
        public List<Classification> CategorieMatieres { get; set; } = new List<Classification>();

        public bool Chargement { get; set; } = true;

        /// <summary>
        /// Annexes removed in the UI but still on the server; Enregistrer deletes each one before
        /// it saves.
        /// </summary>
        public List<FichierMesDocuments> AnnexesASupprimer = new List<FichierMesDocuments>();

        public List<Fichier> FichiersASupprimer { get; set; } = new List<Fichier>();

        /// <summary>
        /// Ordered steps of the wizard; the assistant index and the bar refer to positions in this
        /// list.
        /// </summary>
        public List<ComposantPreparer> ListComposantPreparer { get; set; } = new List<ComposantPreparer>();

        [Parameter]
        public List<Classification> MatieresEnfants { get; set; } = new List<Classification>();

        [Parameter]
        public bool ModeTableau { get; set; } = true;

        /// <summary>
        /// Compared case-sensitively by VerifierExtension against the extension without its dot.
        /// </summary>
        private List<string> ExtensionsAutorisees = new List<string>() { "txt", "jpg", "jpeg", "png", "xml", "pdf", "doc", "docx", "xls", "xlsx" };

        private List<string> ExtensionsAutoriseesReel = new List<string>() { "txt", "jpg", "jpeg", "png", "xml", "pdf" };

        [Parameter]
        public List<Classification> Natures { get; set; } = new List<Classification>();

        public List<Classification> TypesAnnexesSelectionnable { get; set; } = new List<Classification>();

        public BoutonsCreer ComposantBoutonsCreer;

        public MesDocuments ComposantMesDocuments;

        public Informations ComposantInformations;

        /// <summary>
        /// Set when a loaded dossier's main document is XML, so nature and subject cannot be edited
        /// for it.
        /// </summary>
        public bool DesactiverNatureEtMatiere = false;

        /// <summary>
        /// Classification version read at start-up and stamped on the transaction at each save.
        /// </summary>
        private DateTime classificationDate;

        /// <summary>
        /// Tells MesDocuments whether the dossier was loaded for preparation or is still being
        /// created.
        /// </summary>
        private EtatDossier etat;

        #endregion

        /// <summary>
        /// Actualiser dialog creer
        /// </summary>
        public void ActualiserBoutons()
        {
            // In a dialog the buttons live in DialogCreer; on a page they live in the captured
            // BoutonsCreer component.
            if (DialogCreer != null)
                DialogCreer.ActualiserBoutons();
            else
                ComposantBoutonsCreer.Actualiser();
        }

        public async Task ActualiserDossierCourant(DocumentActes documentActes)
        {
            // Both children must already have been rendered, because their references are captured
            // by the render fragments built in Charger.
            await ComposantInformations.ActualiserDossierCourant(documentActes);
            await ComposantMesDocuments.ActualiserDossierCourant(documentActes);
        }

        public async Task AnnulerEtFermer()
        {
            DesactiverBoutons = true;
            StateHasChanged();
            // Cleans up only a dossier that already has a server identifier and a main document;
            // otherwise nothing is sent to the server.
            if (DossierCourant is {Identifiant: > -1} && DossierCourant.Document != null)
            {
                // The main document is deleted through the same annex call as the attached files.
                var listeAnnexe = new List<int> { DossierCourant.Document.Identifiant };
                listeAnnexe.AddRange(DossierCourant.Annexes.Select(a => a.Identifiant));
                foreach (var annexeIdentifiant in listeAnnexe)
                {
                    // These deletions are started without being awaited; only the dossier deletion
                    // below is awaited.
                    ClientPreparer.SupprimerAnnexe(annexeIdentifiant);
                }
                await ClientPreparer.SupprimerDossier(DossierCourant.Identifiant);
            }
            DesactiverBoutons = false;
        }
        /// <summary>
        /// Charge le dossier existant ou en crée un nouveau
        /// </summary>
        /// <returns></returns>
        public async Task ChargerDossier(int identifiantDossier)
        {
            try
            {
                IdentifiantDossier = identifiantDossier;
                // On a page with no identifier there is nothing to load, and the finally block
                // still clears Chargement.
                if (!IsDialog && identifiantDossier <= 0)
                {
                    return;
                }
                
                Chargement = true;

                if (!ModeTableau)
                {
                    ModeAssistant = false;
                    StateHasChanged();
                }

                // A positive identifier means an existing dossier; zero or less creates a new one
                // and reserves an identifier for it.
                if (identifiantDossier > 0)
                {
                    // Assigned through the setter, so a null result leaves the previous dossier in
                    // place.
                    DossierCourant = await ClientVisualisation.ChargerDossier(identifiantDossier, true);
                    // An XML main document locks nature and subject for the rest of the edit.
                    if (DossierCourant != null && DossierCourant.Document.Nom.ToLower().EndsWith(".xml"))
                    {
                        DesactiverNatureEtMatiere = true;
                    }
                    etat = EtatDossier.Preparer;
                }
                else
                {
                    await CreerDossier();
                    etat = EtatDossier.EnCoursDeCreation;
                }
                // The step list is rebuilt only after DossierCourant is set, so the fragments bind
                // the loaded dossier.
                Charger();
            }
            finally
            {
                Chargement = false;
                StateHasChanged();
            }
        }

        public async Task EnregistrerEtFermer()
        {
            DesactiverBoutons = true;
            var result = await Enregistrer();
            DesactiverBoutons = false;

            // On a failed save, Enregistrer or EstValide has already shown its message, so the
            // view stays open for corrections.
            if (!result)
                return;
            
            // A dialog returns the saved dossier to its caller through DossierCrees; on a page the
            // user is sent back to the preparation list.
            if (MudDialog != null)
                MudDialog.Close(DialogResult.Ok(DossierCrees));
            else
                Navigation.NavigateTo("actes/preparer", false, false);
        }
        /// <summary>
        /// Récupère de manière synchrone la liste des codes de type de classification "Type d'annexé"
        /// </summary>
        public void ObtenirListeTypeAnnexes()
        {
            // The documents child exists only after its step has been rendered, so before that the
            // call does nothing.
            if (ComposantMesDocuments != null)
                ComposantMesDocuments.ActualiserListeTypeAnnexes();
        }

        public void Precedent()
        {
            // No bounds check is made here; the step buttons are expected to offer this only when
            // a previous step exists.
            IndexAssistant--;
            OnActualiser.InvokeAsync();
        }

        public bool PrerequisOk(int? indexComposant = null)
        {
            // Defaults to the step currently shown.
            indexComposant ??= IndexAssistant;
            //Valider que le document principal soit présent lors du changement de composant. 
            //Si changement depuis les fonctionnalité ou autre, le principal à changé, il faut valider
            var nomComposant = ComposantsVisible()[indexComposant.Value].Libelle;
            // Only the step labelled NomOptionsDocument has a prerequisite; every other step
            // passes.
            return nomComposant != NomOptionsDocument || VerifierDocPrincipal(DossierCourant.Document);
        }

        public void Suivant()
        {
            IndexAssistant++;
            OnActualiser.InvokeAsync();
        }

        /// <summary>
        /// Enregistre puis transmet le dossier
        /// </summary>
        /// <returns></returns>
        public async Task Transmettre()
        {
            try
            {
                // Buttons stay disabled across both the save and the send, and the finally block
                // restores them on success, on failure or on an exception.
                DesactiverBoutons = true;

                // The send uses DossierCrees, which only a successful save fills in.
                if (!await Enregistrer())
                    return;

                await TransmettreDossier();
            }
            finally
            {
                DesactiverBoutons = false;
            }
        }

        public bool VerificationInformations()
        {
            // Each required transaction field is checked in turn, and any empty one stops the
            // check with false: act number, subject code, object, nature, and decision date.
            if (string.IsNullOrEmpty(DossierCourant?.Transaction.ActID))
                return false;

            if (string.IsNullOrEmpty(DossierCourant?.Transaction.Content))
                return false;

            if (string.IsNullOrEmpty(DossierCourant?.Transaction.Subject))
                return false;

            if (string.IsNullOrEmpty(DossierCourant?.Transaction.ActNature))
                return false;

            if (DossierCourant?.Transaction.ActDate == null)
                return false;

            return true;
        }

        public bool VerifierMesDocuments()
        {
            // The rule order matters: main document present, server identifier assigned, main
            // document typed, then the annex rules.
            if (DossierCourant?.Document == null)
                return false;

            if (DossierCourant?.Identifiant < 0)
                return false;

            if (string.IsNullOrEmpty(DossierCourant?.Document.TypePJ))
                return false;

            // An XML main document needs at least one annex ending in .pdf, compared
            // case-insensitively; for example, main.xml with a single annex.png fails.
            if (DossierCourant != null && DossierCourant.Document.Nom.ToLower().EndsWith(".xml"))
            {
                if (!DossierCourant.Annexes.Any(d => d.Nom.ToLower().EndsWith(".pdf")))
                    return false;
            }

            // Every annex must carry a type; one untyped annex fails the whole step.
            if (DossierCourant.Annexes.Any())
            {
                foreach (var annexe in DossierCourant.Annexes)
                {
                    if (string.IsNullOrEmpty(annexe.TypePJ))
                        return false;
                }
            }
            return true;
        }

        #region Méthodes protégées

        protected override async Task OnInitializedAsync()
        {
            // The saved mode is applied before the dossier loads; ChargerDossier may then override
            // it outside table mode.
            var modeCreationAssistant = LocalStorage.GetItem<bool?>("mode_creation_assistant_Actes");
            if (modeCreationAssistant != null)
                ModeAssistant = (bool)modeCreationAssistant;

            // Rebuilds the steps once authentication becomes valid; see
            // OnAuthentificationStateOnStateChanged.
            AuthentificationState.StateChanged += OnAuthentificationStateOnStateChanged;
            await ChargerDossier(Identifiant);
            
            // Classifications load after the dossier, so subjects, natures and the version date
            // fill in once ChargerDossier has finished.
            var classifications = await ClientNomenclature.ChargerClassifications(true);
            
            MatieresEnfants = ClassificationHelper.ChargerMatieres(classifications);
            Natures = ClassificationHelper.ChargerNatures(classifications);
            classificationDate = ClassificationHelper.ChargerDateClassification(classifications);

            await base.OnInitializedAsync();
        }

        #endregion

        #region Méthodes privées

        private void Charger()
        {
            // Informations is step 0 and Mes documents step 1; these labels are the Libelle values
            // that PrerequisOk compares against NomOptionsDocument.
            ListComposantPreparer = new List<ComposantPreparer>()
            {
                new(Informations(), "Informations"),
                new(MesDocuments(), "Mes documents")
            };
            
            StateHasChanged();
        }

        private List<ComposantPreparer> ComposantsVisible()
        {
            // Single point through which every index lookup goes, so GetActive, the bar and
            // PrerequisOk all share one ordering.
            return ListComposantPreparer;
        }

        private async Task<bool> CreerDossier()
        {
            // The ??= goes through the setter, which accepts any non-null value.
            DossierCourant ??= new DocumentActes();
            // A dossier that already has an identifier other than -1 is kept as it is, and no new
            // identifier is requested.
            if (DossierCourant.Identifiant != -1)
                return true;

            var utilisateur = AuthentificationState.Value.Authentification;
            var identifiant = await ClientPreparer.ObtenirNouvelIdentifiant(utilisateur);

            // The server answers -1 when it cannot allocate an identifier; the dossier then keeps
            // its old identifier and no transaction is created.
            if (identifiant == -1)
            {
                Snackbar.Add(Partage.Composants.PartageResources.ErreurServeur, Severity.Normal);
                return false;
            }

            DossierCourant.Identifiant = identifiant;
            // A new identifier always comes with an empty transaction, which the Informations step
            // then fills in.
            DossierCourant.Transaction = new TransactionActes();
            return true;
        }

        private async Task<bool> Enregistrer()
        {
            try
            {
                Chargement = true;
                // Deletions are sent before validation, so they still happen when validation then
                // fails.
                foreach (var annexe in AnnexesASupprimer)
                {
                    await PreparerClient.SupprimerAnnexe(annexe.Identifiant);
                }

                if (DossierCourant != null && !EstValide(DossierCourant))
                    return false;

                // Stamped on every save, so a re-save records the classification version loaded at
                // start-up.
                DossierCourant.Transaction.ClassificationVersionDate = classificationDate;
                var dossierEnregistre = await ClientPreparer.Enregistrer(DossierCourant);
                if (dossierEnregistre == null)
                {
                    Snackbar.Add("Une erreur est survenue", Severity.Error);
                    return false;
                }

                // Outside table mode, the row showing this dossier in the host page is updated in
                // place instead of reloading the whole list.
                if (!ModeTableau)
                {
                    if (Page?.ListeBase != null)
                    {
                        var dossierModifier = Page.Dossiers.FirstOrDefault(d => d.Identifiant == DossierCourant.Identifiant);
                        var index = Page.Dossiers.IndexOf(dossierModifier);
                        if (index >= 0)
                        {
                            // The row copies the saved values, and the subject label is looked up
                            // from the subject code among the loaded subjects.
                            dossierModifier.Actes = dossierEnregistre;
                            dossierModifier.Libelle = dossierEnregistre.Nom;
                            dossierModifier.DateDecision = dossierEnregistre.Transaction.ActDate.Value;
                            dossierModifier.Nature = dossierEnregistre.NatureActeLong;
                            dossierModifier.LibelleMatiere = ClassificationHelper.ObtenirLibelleMatiere(dossierEnregistre.Transaction.Content, MatieresEnfants);
                            dossierModifier.Objet = dossierEnregistre.Transaction.Subject.ToString();
                            Page.ActualiserDossierAffiche(index, dossierModifier);
                        }
                    }
                }

                // Always holds a single entry built from the server's copy, which
                // TransmettreDossier and the dialog result use.
                DossierCrees = new List<Dossier>
                {
                    new() 
                    {
                        Identifiant = dossierEnregistre.Identifiant,
                        Actes = dossierEnregistre
                    }
                };
                
                return true;
            }
            finally
            {
                Chargement = false;
            }
        }

        private bool EstValide(DocumentActes actes)
        {
            // The first three checks each show their own message and stop at the first failure.
            if (string.IsNullOrEmpty(actes.Transaction?.ActID))
            {
                Snackbar.Add("Numéro de transaction obligatoire", Severity.Error);
                return false;
            }

            if (actes.Transaction?.ActDate == null)
            {
                Snackbar.Add("Date de décision obligatoire", Severity.Error);
                return false;
            }

            if (string.IsNullOrEmpty(actes.Transaction?.Subject))
            {
                Snackbar.Add("Objet obligatoire", Severity.Error);
                return false;
            }

            // Name collisions are checked before the format rules, so a collision is reported even
            // when other fields are also wrong.
            if (!VerifierNomDocuments(actes))
            {
                Snackbar.Add("Impossible d'enregistrer l'acte, deux documents posséderont le même nom après traitement du module.", Severity.Error);
                return false;
            }

            // The && chain stops at the first false, so at most one further message appears; a
            // non-positive identifier fails without any message.
            return actes.Identifiant > 0 &&
                   VerifierDocPrincipal(actes.Document) &&
                   VerifierNumeroActes(actes) &&
                   VerifierDateDecisionActe(actes) &&
                   VerifierNumeroActePrecedent(actes) &&
                   VerifierFormatAnnexe(actes);
        }

        private bool GestionEnvoiComplet()
        {
            // Only the exact value "O" counts; any other value, including lower case or null,
            // yields false.
            if(DossierCourant.Transaction.DocumentPapier == "O")
                return true;

            return false;
        }

        private bool GetActive(ComposantPreparer itemAssistant)
        {
            // IndexOf uses reference equality, so only the instances from the current list can
            // match.
            return IndexAssistant == ComposantsVisible().IndexOf(itemAssistant);
        }

        private void OnAuthentificationStateOnStateChanged(object sender, EventArgs a)
        {
            // Events from any other sender, or an authentication that is not valid, leave the
            // steps untouched.
            if (sender is not State<AuthentificationState> etatAuthentification || !etatAuthentification.Value.Authentification.EstValide())
                return;

            Charger();
        }

        private void OnClickBarreAssistant(ComposantPreparer itemAssistant)
        {
            var index = ComposantsVisible().IndexOf(itemAssistant);
            // Every jump, backward or forward, is refused while the information step is
            // incomplete.
            if (!VerificationInformations())
            {
                Snackbar.Add(string.Format(Resources.InformationsMaquantes), Severity.Warning);
                return;
            }

            // Moving forward checks each step being left, from the current one up to the one
            // before the target; for example, from 0 to 2 it checks steps 0 and 1 and stops at the
            // first that fails.
            if (index > IndexAssistant)
            {
                for (var i = IndexAssistant; i < index; i++)
                {
                    if (!QuitterComposant(i))
                        return;
                }
            }

            IndexAssistant = index;
            OnActualiser.InvokeAsync();
        }

        private string OverflowXDialog()
        {
            // Horizontal overflow is hidden only inside a dialog; on a page no style is applied.
            if (MudDialog == null)
                return string.Empty;

            return "overflow-x: hidden;";
        }

        private DocumentActes PeuplerModele(DocumentActes result)
        {
            // Builds a copy of a dossier in which the transaction fields are copied one by one and
            // the main document and annexes are copied by reference.
            var modele = new DocumentActes();
            modele.Nom = result.Nom;
            modele.Issuer = result.Issuer;
            modele.Transaction = new TransactionActes();
            modele.Transaction.ActID = result.Transaction.ActID;
            modele.Transaction.ActDate = result.Transaction.ActDate;
            modele.Transaction.ActNature = result.Transaction.ActNature;
            modele.Transaction.Subject = result.Transaction.Subject;
            modele.Transaction.PreviousActID = result.Transaction.PreviousActID;

            var matiereTrouvee = false;
            if (MatieresEnfants == null || MatieresEnfants.Count == 0)
            {
                Snackbar.Add("Aucune matière n'est disponible", Severity.Warning);
            }
            else
            {
                foreach (var matiere in MatieresEnfants)
                {
                    // Only second-level subjects are searched, and the outer loop stops searching
                    // after the first match; with no match, Content stays empty.
                    if (!matiereTrouvee && matiere.Enfants.Count > 0)
                    {
                        foreach (var sousMatiere in matiere.Enfants)
                        {
                            // Subject codes are compared with every "&nbsp;" removed, but the
                            // stored code keeps the markup; for example, an input of 1.2 matches a
                            // child code written with &nbsp; and that child code is what gets
                            // stored.
                            if (sousMatiere.Code.Replace("&nbsp;", "") == result.Transaction.Content)
                            {
                                modele.Transaction.Content = sousMatiere.Code;
                                matiereTrouvee = true;
                                break;
                            }
                        }
                    }
                }
            }

            modele.Document = result.Document;
            modele.Annexes = result.Annexes;
            modele.Transaction.DocumentPapier = result.Transaction.DocumentPapier;
            modele.NomDocumentBudgetaire = result.NomDocumentBudgetaire;

            // A budget document name overrides the copied nature and subject with "5" and "7.1",
            // even when a subject was matched above.
            if (!string.IsNullOrEmpty(modele.NomDocumentBudgetaire))
            {
                modele.Transaction.ActNature = "5";
                modele.Transaction.Content = "7.1";
            }

            return modele;
        }

        private RenderFragment MesDocuments() => builder =>
        {
            // IsFixed makes the child receive this component once, without subscribing it to later
            // changes of the cascading value.
            builder.OpenComponent<CascadingValue<Creer>>(0);
            builder.AddComponentParameter(1, "Value", this);
            builder.AddComponentParameter(2, "IsFixed", true);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(builder2 =>
            {
                builder2.OpenComponent<MesDocuments>(0);
                builder2.AddComponentParameter(1, "ModeAssistant", ModeAssistant);
                builder2.AddComponentParameter(2, "Etat", etat);
                builder2.AddComponentParameter(3, "Natures", Natures);
                builder2.AddComponentParameter(4, "NaturesChanged",
                    EventCallback.Factory.Create<List<Classification>>(this, __value => Natures = __value));

                builder2.AddComponentParameter(5, "DossierCourant", DossierCourant);
                // Changes from the child go through the DossierCourant setter, so a null from the
                // child is ignored but still triggers a refresh.
                builder2.AddComponentParameter(6, "DossierCourantChanged",
                    EventCallback.Factory.Create<DocumentActes>(this, __value => DossierCourant = __value));
                // Captures the rendered child so that ActualiserDossierCourant and
                // ObtenirListeTypeAnnexes can call it directly.
                builder2.AddComponentReferenceCapture(7, __value => ComposantMesDocuments = (MesDocuments)__value);

                builder2.CloseComponent();
            }));
            builder.CloseComponent();
        };

        private RenderFragment Informations() => builder =>
        {
            builder.OpenComponent<CascadingValue<Creer>>(0);
            builder.AddComponentParameter(1, "Value", this);
            builder.AddComponentParameter(2, "IsFixed", true);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(builder2 =>
            {
                // Same pattern as MesDocuments, with a smaller set of parameters and its own
                // sequence numbers.
                builder2.OpenComponent<Informations>(0);
                builder2.AddComponentParameter(1, "ModeAssistant", ModeAssistant);
                builder2.AddComponentParameter(2, "DossierCourant", DossierCourant);
                builder2.AddComponentParameter(3, "DossierCourantChanged", EventCallback.Factory.Create<DocumentActes>(this, __value => DossierCourant = __value));
                builder2.AddComponentReferenceCapture(4, __value => ComposantInformations = (Informations)__value);
                builder2.CloseComponent();
            }));
            builder.CloseComponent();
        };

        private bool QuitterComposant(int? indexComposant = null)
        {
            return PrerequisOk(indexComposant);
        }

        private async Task<bool> TransmettreDossier()
        {
            // Relies on Enregistrer having filled DossierCrees just before; Transmettre only calls
            // this after a successful save.
            var dossier = DossierCrees.FirstOrDefault();
            // A helper is built for each send with the preparation client, the certificate service
            // and the socket factory it needs.
            PreparerHelper preparerHelper = new(ClientPreparer, CertificatService, WebsocketFactory);
            
            // The second flag tells an authentication failure apart from other send errors.
            var (valide, authential) = await preparerHelper.EnvoyerDossier(dossier, dossier.Etat);

            if (!valide)
            {
                // A certificate authentication failure gets its own message; every other failure
                // shows the generic send error.
                var plConsignationMessage = string.Format(authential 
                    ? Partage.Composants.PartageResources.ErreurAuthentificationParCertificat 
                    : Resources.EnvoiDossierErreurLibelle);
                Snackbar.Add(plConsignationMessage, Severity.Error);

                return false;
            }

            Snackbar.Add(string.Format(Resources.EnvoiDossierSuccesLibelle, dossier.Libelle), Severity.Success);
            if (MudDialog != null)
            {
                // The dialog's caller receives the transmitted dossiers with Etat set to -1.
                DossierCrees.ForEach(d => d.Etat = -1);
                MudDialog.Close(DialogResult.Ok(DossierCrees)); 
            }
            else
            {
                // On a page, the transmitted dossier is removed from the bound list and the parent
                // is notified before it reloads and navigates away.
                if (Dossiers.Any() && DossierCourant != null)
                {
                    var dossierPourRemove = Dossiers.Where(d => d.Identifiant == DossierCourant.Identifiant).FirstOrDefault();
                    if (dossierPourRemove != null)
                    {
                        Dossiers.Remove(dossierPourRemove);
                        await DossiersChanged.InvokeAsync(Dossiers);
                    }
                }

                await OnActualiserListe.InvokeAsync();
                Navigation.NavigateTo("actes/preparer", false, false);
            }
            
            return true;
        }

        private bool VerifierDateDecisionActe(DocumentActes actes)
        {
            if (actes.Transaction?.ActDate == null)
            {
                // Reached only when the date is null, so the message shows an empty value.
                Snackbar.Add($"Date de la transaction vide : {actes.Transaction.ActDate}", Severity.Error);
                return false;
            }

            return true;
        }

        private bool VerifierDocPrincipal(Fichier document)
        {
            // An identifier below zero counts as not uploaded, just like a missing document.
            if (document == null || document.Identifiant < 0)
            {
                Snackbar.Add("Le document principal est manquant", Severity.Error);
                return false;
            }

            // Rejects names holding any character that Path.GetInvalidFileNameChars reports for
            // the running platform.
            if (document.Nom.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                Snackbar.Add("Le document " + document.Nom + " contient des caractères invalides", Severity.Error);
                return false;
            }

            return true;
        }

        private bool VerifierExtension(string fichier)
        {
            if (string.IsNullOrEmpty(fichier))
                return false;

            // Path.GetExtension keeps the leading dot, which Trim removes; for example,
            // rapport.PDF gives PDF, which is not found because the lookup is case-sensitive.
            var extension = Path.GetExtension(fichier).Trim('.');
            return !string.IsNullOrEmpty(extension) && ExtensionsAutorisees.Contains(extension);
        }

        private bool VerifierFormatAnnexe(DocumentActes actes)
        {
            // Applies only when the main document is XML, the nature is "5", the subject is "7.1",
            // and there is at least one annex.
            if (!string.IsNullOrEmpty(actes.Document?.Nom) && actes.Document.Nom.ToLower().EndsWith(".xml") &&
                actes.Transaction.ActNature == "5" && actes.Transaction.Content == "7.1" && actes.Annexes != null && actes.Annexes.Count > 0)
            {
                foreach (var annexe in actes.Annexes)
                {
                    var nomAnnexeMinuscule = annexe.Nom.ToLower();
                    // Extensions are lower-cased first, so scan.JPG passes and scan.gif fails.
                    if (!nomAnnexeMinuscule.EndsWith(".pdf") && !nomAnnexeMinuscule.EndsWith(".jpg") &&
                        !nomAnnexeMinuscule.EndsWith(".jpeg") && !nomAnnexeMinuscule.EndsWith(".png"))
                    {
                        Snackbar.Add("Extension invalide. Document : " + annexe.Nom, Severity.Error);
                        return false;
                    }
                }
            }

            return true;
        }

        private bool VerifierNomDocuments(DocumentActes actes)
        {
            // Every pair of files with different identifiers is compared, so the main document is
            // checked against every annex and each annex against every other.
            var autresDocs = new List<Fichier>();
            autresDocs.Add(actes.Document);
            autresDocs.AddRange(actes.Annexes);

            foreach (var autreDoc in autresDocs)
            {
                foreach (var unDoc in autresDocs)
                {
                    if (unDoc.Identifiant != autreDoc.Identifiant)
                    {
                        var autreDocNom = autreDoc.Nom;
                        var unDocNom = unDoc.Nom;
                        // A name not already starting with its type gets the type and a hyphen in
                        // front; for example, type T1 with acte.pdf gives T1-acte.pdf.
                        if (!autreDocNom.StartsWith(autreDoc.TypePJ))
                        {
                            autreDocNom = autreDoc.TypePJ + "-" + autreDoc.Nom;
                        }

                        if (!unDocNom.StartsWith(unDoc.TypePJ))
                        {
                            unDocNom = unDoc.TypePJ + "-" + unDoc.Nom;
                        }

                        // Both the prefixed form and a name that already carried the prefix can
                        // collide; for example, acte.pdf and T1-acte.pdf, both of type T1, both
                        // become T1-acte.pdf.
                        if (unDocNom == autreDocNom)
                            return false;
                    }
                }
            }

            return true;
        }

        private bool VerifierNumeroActePrecedent(DocumentActes actes)
        {
            // An empty previous act number is optional and passes.
            if (string.IsNullOrEmpty(actes.Transaction?.PreviousActID))
            {
                return true;
            }

            // Expects three digits, nine letters or digits, eight digits, a segment of one to
            // fifteen characters, and two upper-case letters, joined by hyphens; for example,
            // 001-ABC123456-12345678-DEL01-AI. With no anchors, a matching run anywhere in the
            // value passes.
            if (!Regex.IsMatch(actes.Transaction.PreviousActID,
                    @"[0-9]{3}-[a-zA-Z0-9]{9}-[0-9]{8}-[A-Za-z0-9-_]{1,15}-[A-Z]{2}"))
            {
                Snackbar.Add("Identifiant de la transaction précédente invalide : " + actes.Transaction.PreviousActID, Severity.Error);
                return false;
            }


            return true;
        }

        private bool VerifierNumeroActes(DocumentActes actes)
        {
            if (string.IsNullOrEmpty(actes?.Transaction?.ActID))
            {
                Snackbar.Add("L'identifiant de la transaction est vide", Severity.Error);
                return false;
            }

            // The value must be at least two characters long, made of letters, digits, underscores
            // or hyphens, and must end with a letter or digit; the lookahead rejects one fixed
            // leading sequence. For example, AB-12 passes, while AB- and A both fail.
            if (!Regex.IsMatch(actes.Transaction.ActID, "^" + 
                                                        "(?!　　　　　　　　　　　　　　　　　　　　　　　　)" + 
                                                        "[a-zA-Z0-9_-]+" +
                                                        "[a-zA-Z0-9]" +
                                                        "$"))
            {
                Snackbar.Add("Identifiant de la transaction invalide : " + actes.Transaction.ActID, Severity.Error);
                return false;
            }

            return true;
        }

        #endregion
    }
}
