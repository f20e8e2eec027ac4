/*
 * Blazor component that lists a dossier's principal document and its annexes in a table, and lets
 * the user upload files, choose each file's attachment type, switch the principal document,
 * download files and delete them. Uploads go one by one through the Preparer API client. XML files
 * also pass a budget-document check, which can fix and lock nature and matière on the cascaded
 * Creer. The attachment types offered come from the children of the selected nature in Natures,
 * filtered by the matière code; GestionTypesAnnexes recomputes them and ActualiserListeTypeAnnexes
 * hands them to Creer. File names carry the type code as a "code-name" prefix, which the renaming
 * methods rewrite whenever a type changes. DossierCourant is changed in place, and the parent is
 * then told through DossierCourantChanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using Module.Actes.Helpers;
using Module.Actes.Modeles;
using Module.Actes.Nomenclature.Modeles;
using Module.Actes.Options.Modeles;
using Module.Core.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Partage.Helpers.Extensions;
using Partage.Helpers.Services;

namespace Module.Actes.Preparer.Composants
{
    /// <summary>
    /// Composant qui permet de gérer les documents dans la chaine des actes 
    /// </summary>
    public class MesDocuments : ComponentBase
    {
        /// <summary>
        /// Cascading parameter pour récupérer l'objet Creer contenant le dossierCourant.
        /// </summary>
        [CascadingParameter]
        public Creer Creer { get; set; } = new Creer();

        /// <summary>
        /// Liste des fichiers du zip
        /// </summary>
        public List<Fichier> FichiersDuZip = new();

        /// <summary>
        /// Je stocke le nom de la classe css du composant MesDocuments
        /// </summary>
        private string cssClassMesDocuments = "mes-documents";

        /// <summary>
        /// Permet de savoir si le chargement en cours
        /// </summary>
        private bool chargement = false;

        /// <summary>
        /// Permet de savoir si le téléchargement est en cours
        /// </summary>
        private bool chargementTelechargement = false;

        /// <summary>
        /// Permet de savoir si une erreur sur le document budgétaire a été signalée
        /// </summary>
        private bool erreurBudgetaire = false;

        /// <summary>
        /// Downloads a file from an absolute URL; TelechargerAnnexe uses it after it has resolved
        /// the URL through PreparerClient.
        /// </summary>
        [Inject]
        private ClientApi.Fichier ClientFichier { get; set; } = default!;

        /// <summary>
        /// API client for adding and deleting annexes, getting an annex's download URL and running
        /// the budget-document check on an uploaded XML file.
        /// </summary>
        [Inject]
        private ClientApi.Preparer PreparerClient { get; set; } = default!;

        [Inject]
        private BrowserService BrowserService { get; set; } = default!;

        /// <summary>
        /// Turns the relative annex URL returned by the API into an absolute one before the
        /// download.
        /// </summary>
        [Inject]
        private IConfiguration Configuration { get; set; } = null!;

        [Inject]
        private IJSRuntime JsRuntime { get; set; } = null!;

        [Inject]
        private NavigationManager Navigation { get; set; } = null!;

        [Inject]
        private Fluxor.IState<Authentification.Store.AuthentificationState> AuthentificationState { get; set; } = null!;

        [Inject]
        private HttpClient HttpClient { get; set; } = null!;

        [Inject]
        private IDialogService DialogService { get; set; } = null!;

        /// <summary>
        /// Shows this component's warnings and errors: duplicate files, too many files, an unsealed
        /// budget document and failed uploads. These failures are shown to the user instead of
        /// being thrown.
        /// </summary>
        [Inject]
        private ISnackbar Snackbar { get; set; } = null!;

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; } = null!;

        /// <summary>
        /// Nature tree. The Enfants of each nature are the candidate attachment types, which
        /// GestionTypesAnnexes filters by matière. When this list is empty, the recomputation of
        /// types returns early.
        /// </summary>
        [Parameter]
        public List<Classification> Natures { get; set; } = new List<Classification>();

        [Parameter]
        public string NomOption { get; set; } = string.Empty;

        [Parameter]
        public List<Options.Modeles.Options> Options { get; set; } = new List<Options.Modeles.Options>();

        /// <summary>
        /// Permet de stocker les types d'annexes sélectionnables 
        /// </summary>
        private readonly List<Classification> typesAnnexesSelectionnable = new();

        /// <summary>
        /// Obtient la liste des annexes dans le composant MesDocuments
        /// </summary>
        public List<Fichier> Annexes
        {
            // Returns a new empty list when no dossier is bound, so callers can enumerate it or
            // remove from it without a null check. Removals made on that fallback list are not
            // kept.
            get
            {
                return DossierCourant?.Annexes ?? new List<Fichier>();
            }
        }

        /// <summary>
        /// Obtient le document principal dans le composant MesDocuments
        /// </summary>
        public Fichier DocumentPrincipal
        {
            // Null when no dossier is bound or when the dossier has no principal document yet. The
            // renaming methods read it without a guard.
            get
            {
                return DossierCourant?.Document;
            }
        }

        /// <summary>
        /// Dossier courant de type DocumentActes pour gérer les documents associés dans le composant MesDocuments.
        /// </summary>
        [Parameter]
        public DocumentActes DossierCourant { get; set; }

        /// <summary>
        /// EventCallback pour notifier le changement du dossier courant (DossierCourant) dans le composant MesDocuments.
        /// </summary>
        [Parameter]
        public EventCallback<DocumentActes> DossierCourantChanged { get; set; }

        /// <summary>
        /// Etat du dossier courant dans le composant MesDocuments.
        /// </summary>
        [Parameter]
        public EtatDossier Etat { get; set; }

        /// <summary>
        /// Indique si le composant est utilisé dans le mode assistant ou pas.
        /// </summary>
        [Parameter]
        public bool ModeAssistant { get; set; }

        /// <summary>
        /// EventCallBack pour notifier le changement de la liste des natures dans le composant MesDocuments.
        /// </summary>
        [Parameter]
        public EventCallback<List<Classification>> NaturesChanged { get; set; }

        /// <summary>
        /// Obtient la liste des fichiers dans le composant MesDocuments
        /// </summary>
        private List<FichierMesDocuments> Fichiers
        {
            // Rebuilt on every access, and BuildRenderTree reads it several times per render. It
            // therefore always reflects DossierCourant as it stands, and it stays a plain computed
            // property rather than a cached field.
            get
            {
                List<FichierMesDocuments> list = new();
                if (Annexes != null && Annexes.Count() > 0)
                {
                    // Invalid entries are collected during the loop and removed only after it,
                    // because removing from a list that a foreach is enumerating throws.
                    List<Fichier> annexesToRemove = new();
                    foreach (Fichier fichier in Annexes)
                    {
                        // Entries that are null or carry Identifiant -1 (a file with no server
                        // identifier) get no row. Reading this property also prunes them from the
                        // dossier's annexes.
                        if (fichier != null && fichier.Identifiant != -1)
                        {
                            FichierMesDocuments doc = new(fichier);
                            list.Add(doc);
                        }
                        else
                        {
                            annexesToRemove.Add(fichier!);
                        }
                    }

                    foreach (Fichier annexesASupprimer in annexesToRemove)
                    {
                        Annexes.Remove(annexesASupprimer);
                    }
                }

                // A placeholder principal with Identifiant -1 gets no row. A real principal is
                // flagged so that its row shows the toggled principal button.
                if (DocumentPrincipal != null && DocumentPrincipal.Identifiant != -1)
                {
                    FichierMesDocuments doc = new(DocumentPrincipal);
                    doc.EstPrincipal = true;
                    list.Add(doc);
                }

                // Sorting on 0/1 puts the principal row first. OrderBy is stable, so annexes keep
                // their list order. The blink style in BuildRenderTree targets the first table
                // row, so it depends on this ordering.
                return list.OrderBy(f => f.EstPrincipal ? 0 : 1).ToList();
            }
        }

        private string HauteurComposantListeFichier
        {
            get
            {
                // 30vh keeps the table short inside the assistant. Outside the assistant the table
                // fills its container's height.
                return ModeAssistant ? "30vh" : "100%";
            }
        }

        /// <summary>
        /// OnInitializedAsync
        /// </summary>
        protected override Task OnInitializedAsync()
        {
            //On vérifie d'abord si le document principal a des contenues, ou alors on lui attribut une valeur de null.
            if (DossierCourant.Document != null && DossierCourant.Document.Identifiant == -1 && DossierCourant.Document.Contenu == null)
            {
                // A principal with Identifiant -1 and no content is an empty placeholder. Clearing
                // it matters because TraitementFichier makes an upload principal only when
                // Document is null. DossierCourant itself must be set before initialisation, since
                // it is dereferenced without a guard.
                DossierCourant.Document = null;
            }

            // Order matters: this pushes the freshly computed types to Creer, and
            // TypageBaseAnnexes then reads the codes back from Creer.TypesAnnexesSelectionnable.
            ActualiserListeTypeAnnexes();
            // Retypes the existing principal and annexes whose type is missing or no longer
            // offered for the current nature and matière.
            TypageBaseAnnexes();

            return base.OnInitializedAsync();
        }

        /// <summary>
        /// Cette méthode sert à obtenir la liste des codes à partir de la liste des types d'annexes sélectionnables
        /// </summary>
        /// <returns>Liste des codes de type d'annexes</returns>
        private List<string> ObtenirListeCodesSelectionnable()
        {
            // Reads the codes from Creer's list rather than from the local field, so the result
            // reflects whatever Creer last received. It returns an empty list when Creer holds
            // none, and TypageBaseAnnexes then does nothing.
            List<string> listeTypes = new();

            if (this.Creer.TypesAnnexesSelectionnable != null)
            {
                foreach (Classification type in Creer.TypesAnnexesSelectionnable)
                {
                    listeTypes.Add(type.Code);
                }
                listeTypes.Distinct();
            }

            return listeTypes;
        }

        /// <summary>
        /// Cette méthode sert à renomer le document principal avec le nouveau type de PJ
        /// </summary>
        /// <param name="codeType">Nouveau type du document principal</param>
        /// <param name="ancienType">Ancien type du document principal</param>
        private void RenomageDocumentPrincipalAvecType(string codeType, string ancienType)
        {
            // The type is set before the name is rewritten. ancienType serves only to decide
            // whether the current prefix can be replaced or the new code must be prepended.
            DossierCourant.Document.TypePJ = codeType;

            if (!(string.IsNullOrEmpty(ancienType)) && DossierCourant.Document.Nom.Contains(ancienType))
            {
                if (DossierCourant.Document.Nom.Split("-").Length > 1)
                {
                    // Example: name "A1-arrete.pdf", old type "A1", new type "B2". The name
                    // contains "A1" and splits into two parts, so the text before the first hyphen
                    // is replaced, giving "B2-arrete.pdf". String.Replace substitutes every
                    // occurrence of that segment in the name.
                    DossierCourant.Document.Nom = DossierCourant.Document.Nom.Replace(DossierCourant.Document.Nom.Split("-").First(), codeType);
                }
                else
                {
                    // The old type is found but there is no hyphen, so the code is prepended
                    // instead: "A1arrete.pdf" becomes "B2-A1arrete.pdf".
                    DossierCourant.Document.Nom = codeType + "-" + DossierCourant.Document.Nom;
                }
            }
            else
            {
                // Either there is no previous type or the name does not contain it, so the code is
                // simply prepended: "arrete.pdf" with new type "B2" becomes "B2-arrete.pdf".
                DossierCourant.Document.Nom = codeType + "-" + DossierCourant.Document.Nom;
            }
        }

        /// <summary>
        /// Cette méthode sert à renomer une annexe avec le nouveau type de PJ
        /// </summary>
        /// <param name="codeType">Nouveau type de l'annexe</param>
        /// <param name="ancienTypeAnnexe">Ancien type de l'annexe</param>
        /// <param name="idAnnexe">Identifiant de l'annexe</param>
        private void RenomageAnnexeAvecType(string codeType, string ancienTypeAnnexe, int idAnnexe)
        {
            // Applies the same rules as RenomageDocumentPrincipalAvecType to the annex whose
            // Identifiant equals idAnnexe. Each step looks the annex up again, so an annex with
            // that identifier must exist; otherwise FirstOrDefault yields null and the member
            // access throws.
            DossierCourant.Annexes.Where(a => a.Identifiant == idAnnexe).FirstOrDefault().TypePJ = codeType;

            if (!(string.IsNullOrEmpty(ancienTypeAnnexe)) && DossierCourant.Annexes.Where(a => a.Identifiant == idAnnexe).FirstOrDefault().Nom.Contains(ancienTypeAnnexe))
            {
                // Testing Contains("-") here is equivalent to the Split length test used for the
                // principal document.
                if (DossierCourant.Annexes.Where(a => a.Identifiant == idAnnexe).FirstOrDefault().Nom.Contains("-"))
                {
                    DossierCourant.Annexes.Where(a => a.Identifiant == idAnnexe).FirstOrDefault().Nom = DossierCourant.Annexes.Where(a => a.Identifiant == idAnnexe).FirstOrDefault().Nom.Replace(DossierCourant.Annexes.Where(a => a.Identifiant == idAnnexe).FirstOrDefault().Nom.Split("-").First(), codeType);
                }
                else
                {
                    DossierCourant.Annexes.Where(a => a.Identifiant == idAnnexe).FirstOrDefault().Nom = codeType + "-" + DossierCourant.Annexes.Where(a => a.Identifiant == idAnnexe).FirstOrDefault().Nom;
                }
            }
            else
            {
                DossierCourant.Annexes.Where(a => a.Identifiant == idAnnexe).FirstOrDefault().Nom = codeType + "-" + DossierCourant.Annexes.Where(a => a.Identifiant == idAnnexe).FirstOrDefault().Nom;
            }
        }

        /// <summary>
        /// Permet de typer la base déjà existante des annexes dans le composant MesDocuments
        /// </summary>
        private void TypageBaseAnnexes()
        {
            //Je controle si le document principal existe
            if (DossierCourant.Document != null)
            {
                //Dans un premier temps, je récupère la liste des types d'annexes sélectionnables
                List<string> listeCodes = ObtenirListeCodesSelectionnable();

                //Si il y a une ou plusieurs nature et matière sélectionnées, j'actualise les types d'annexes sélectionnables
                if (listeCodes.Count > 0)
                {
                    // A principal whose type is not among the selectable codes, for example after
                    // nature or matière changed, is retyped to the first code starting with "99"
                    // and renamed. First throws when no such code exists, so a non-empty code list
                    // is expected to contain one.
                    if (!string.IsNullOrEmpty(DossierCourant.Document.TypePJ) && !listeCodes.Contains(DossierCourant.Document.TypePJ))
                    {
                        RenomageDocumentPrincipalAvecType(listeCodes.First(t => t.ToLower().StartsWith("99")), DossierCourant.Document.TypePJ);
                    }
                    else if (string.IsNullOrEmpty(DossierCourant.Document.TypePJ))
                    {
                        // An untyped principal gets the same "99" code. The old type passed is
                        // empty, so the code is only prepended to the name.
                        RenomageDocumentPrincipalAvecType(listeCodes.First(t => t.ToLower().StartsWith("99")), string.Empty);
                    }

                    //Je contrôle si il y a des annexes dans le document principal  
                    if (DossierCourant.Annexes != null && listeCodes.Count > 0)
                    {
                        //Si il y a un document principal, je boucle sur toutes les annexes et je contrôle si elles sont compatibles avec la nature et la matière

                        foreach (Fichier annexe in DossierCourant.Annexes)
                        {
                            // Annexes follow the same two rules as the principal. Inside the loop
                            // only element properties change, never the list itself, so the
                            // foreach stays valid.
                            if (!string.IsNullOrEmpty(annexe.TypePJ) && !listeCodes.Contains(annexe.TypePJ))
                            {
                                RenomageAnnexeAvecType(listeCodes.First(t => t.ToLower().StartsWith("99")), annexe.TypePJ, annexe.Identifiant);
                            }
                            else if (string.IsNullOrEmpty(annexe.TypePJ))
                            {
                                // Untyped annex: it gets the "99" code, prepended to its name.
                                RenomageAnnexeAvecType(listeCodes.First(t => t.ToLower().StartsWith("99")), string.Empty, annexe.Identifiant);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Méthode pour changer le document principal avec le fichier courant
        /// </summary>
        /// <param name="valeur">Valeur booléenne pour savoir si c'est le document principal</param>
        /// <param name="fichier">Fichier courant</param>
        /// <returns></returns>
        private async Task ChangePrincipal(bool valeur, FichierMesDocuments fichier)
        {
            // Clears any blink class left from a previous swap. An off toggle (valeur false) then
            // returns immediately, so this way of clicking never leaves the dossier without a
            // principal.
            cssClassMesDocuments = "mes-documents";
            //Si la valeur de toggled est false, on ne fait rien
            if (!valeur) return;

            //Je vérifie que l'annexe que je veux changer n'est pas déjà dans les annexes du message
            bool existe = DossierCourant.Annexes.Any(a => a.Identifiant == DossierCourant.Document?.Identifiant);

            //Si elle n'est pas dans les annexes:
            if (existe == false)
            {
                //J'ajoute le document principal parmi les annexes
                DossierCourant.Annexes.Add(DossierCourant.Document);
            }

            // Je récupère le fichier qui va remplacer le document principal dans les annexes
            Fichier? annexeContenantLeNouveauPrincipal = DossierCourant.Annexes.First(a => a.Identifiant == fichier.Identifiant);
            // By this point the former principal has been appended to the annexes, unless an annex
            // with its identifier was already there. The clicked file is taken out of the annexes,
            // and it must be one of them, because First throws otherwise. The two files then
            // effectively swap places, and Document receives fichier.Base().
            if (annexeContenantLeNouveauPrincipal != null)
            {
                //Je supprime le fichier des annexes 
                DossierCourant.Annexes.Remove(annexeContenantLeNouveauPrincipal);
            }

            //J'ajoute ensuite l'animation
            cssClassMesDocuments = "mes-documents-image-clignote";
            // Started without await, so the parent is notified at once. The class returns to
            // normal 2.5 s later; meanwhile the blink plays on the first row, which Fichiers
            // reserves for the new principal.
            ResetCssMesDocuments();

            //On change le document principal:
            DossierCourant.Document = fichier.Base();

            // Re-renders before notifying the parent, so the swapped table appears without waiting
            // for the parent's handler.
            StateHasChanged();

            //On notifie le composant parent:
            await DossierCourantChanged.InvokeAsync();
        }

        /// <summary>
        /// Je remet la class du composant MesDocuments à mes-documents
        /// </summary>
        private async Task ResetCssMesDocuments()
        {
            // 2500 ms outlasts the 1.5 s animation declared in the style block, so the blink
            // finishes before the class is removed.
            await Task.Delay(2500);
            cssClassMesDocuments = "mes-documents";
            // An explicit render is needed because this code resumes after a delay, outside any
            // event handler that would trigger a render by itself.
            this.StateHasChanged();
        }

        /// <summary>
        /// Permet de controler si le document budgétaire est scellé
        /// </summary>
        /// <param name="annexeIdentifiant">Identifiant de l'annxe à controler</param>
        /// <param name="fichierNom">Nom du fichier à controler</param>
        /// <returns>Booléen pour savoir si le document budgétaire est scellé ou pas</returns>
        private async Task<bool> ControleDocumentBudgetaire(int annexeIdentifiant, string fichierNom, bool estDocPrincipal)
        {
            // Only XML files with a positive server identifier are checked. Any other file returns
            // true without an API call.
            if (!string.IsNullOrEmpty(fichierNom) && fichierNom.ToLower().EndsWith(".xml") && annexeIdentifiant > 0)
            {
                ControleDocumentBudgetaire? infosDocument = await PreparerClient.VerifierAnnexeControleBudgetaire(annexeIdentifiant);

                if (infosDocument == null)
                {
                    // An empty API answer counts as failure, so EnvoyerFichier discards the file.
                    // No specific message is shown here, only EnvoyerFichier's generic one.
                    return false;
                }

                bool documentEstBudgetaire = infosDocument.EstDocBudgetaire;

                bool documentEstBudgetaireEtScellé = documentEstBudgetaire && infosDocument.EstScelle;

                // The check applies to every XML principal and to any XML annex the API reports as
                // budgetary; a non-budgetary XML annex passes. For a principal, EstDocBudgetaire
                // false makes the sealed test false, so a non-budgetary XML principal is rejected.
                if (estDocPrincipal || documentEstBudgetaire)
                {
                    if (documentEstBudgetaireEtScellé)
                    {
                        // A sealed budget document sets nature "5" and matière "7.1" on Creer's
                        // dossier and locks both selectors. SupprimerDocument unlocks them when
                        // such an XML principal is deleted under those codes.
                        Creer.DossierCourant.Transaction.ActNature = "5";
                        Creer.DossierCourant.Transaction.Content = "7.1";
                        Creer.DesactiverNatureEtMatiere = true;
                    }
                    else
                    {
                        // This flag stops EnvoyerFichier from adding its generic error message on
                        // top of this one.
                        erreurBudgetaire = true;
                        Snackbar.Add("Veuillez sceller le document budgétaire pour pouvoir enregistrer l'Actes.", Severity.Error);

                        return false;
                    }

                    // This line is reached only on the sealed path, so the value stored is always
                    // true. Creer then refreshes with its own dossier and this component
                    // re-renders.
                    Creer.DossierCourant.DocumentBudgetaireValide = documentEstBudgetaireEtScellé;
                    Creer.ActualiserDossierCourant(Creer.DossierCourant);
                    StateHasChanged();
                }
            }

            return true;
        }

        /// <summary>
        /// Uploads one file, fills the row object from the API reply and runs the budget check. The
        /// file is then attached to the dossier as principal or annex, or discarded. The parent is
        /// notified at the end in every case except when the API rejects the upload.
        /// </summary>
        private async Task EnvoyerFichier(IBrowserFile browserFile, FichierMesDocuments fichier)
        {
            //Passage en parametre du contenu de fichier a null au lieu de 0
            byte[] contenu = null;

            //Si la taille du fichier est supérieure à 0
            if (browserFile.Size > 0)
            {
                // The whole file is buffered in memory. Passing int.MaxValue lifts
                // OpenReadStream's default limit of 512,000 bytes, which would otherwise throw for
                // larger files. An empty file is sent with null content.
                await using MemoryStream ms = new();
                await browserFile.OpenReadStream(int.MaxValue).CopyToAsync(ms);
                contenu = ms.ToArray();
            }

            //Je soumets le fichier à l'API
            (ReponseCreationAnnexe retourEnvoiFichier, string erreurMessage) = await PreparerClient.AjouterAnnexe(DossierCourant.Identifiant, TraitementNomExtensionFichier(browserFile.Name), contenu);

            // With no response, the API's message is shown and the method stops before the dossier
            // is touched or the parent is notified.
            if (retourEnvoiFichier == null)
            {
                Snackbar.Add(erreurMessage, Severity.Error);
                return;
            }

            // The server identifier replaces the row's value. When it is -1, the && below skips
            // the budget check and the upload counts as failed.
            fichier.Identifiant = retourEnvoiFichier.Identifiant;
            // The name becomes "code-libelle" with the first selectable type: "A1" and
            // "deliberation.pdf" give "A1-deliberation.pdf". With no selectable type the name is
            // the libelle alone and TypePJ is null.
            string codeType = typesAnnexesSelectionnable.FirstOrDefault()?.Code;
            fichier.Nom = (codeType == null ? string.Empty : codeType + "-") + retourEnvoiFichier.Libelle;
            fichier.Taille = retourEnvoiFichier.Taille;
            fichier.TypePJ = codeType;

            // Contrôle si document budgétaire scellé
            bool documentEnregistrer = fichier.Identifiant != -1 && await ControleDocumentBudgetaire(fichier.Identifiant, fichier.Nom, fichier.EstPrincipal);

            //Si le document est enregistré
            if (documentEnregistrer)
            {
                //Si c'est le document principal, on l'affecte à DocumentPrincipal sinon on l'ajoute aux annexes
                if (fichier.EstPrincipal)
                    DossierCourant.Document = fichier;
                else
                    DossierCourant.Annexes.Add(fichier);

                //Je modifie le fichier qui m'intéresse
                Fichiers.ForEach(fichierItem =>
                {
                    // Rows are matched by name, because the name is the only key the row has
                    // before the upload.
                    if (fichierItem.Nom == fichier.Nom)
                    {
                        fichierItem.Identifiant = fichier.Identifiant;
                        fichierItem.UploadEnCours = false;
                    }
                });

                // A sealed budget document may have just changed nature and matière, so the types
                // are recomputed and handed to Creer, and the name is rebuilt with the new first
                // code.
                ActualiserListeTypeAnnexes();

                codeType = typesAnnexesSelectionnable.FirstOrDefault()?.Code;
                fichier.Nom = (codeType == null ? string.Empty : codeType + "-") + retourEnvoiFichier.Libelle;
                fichier.Taille = retourEnvoiFichier.Taille;

                // XML files take the first selectable type. When the selectors are locked, the
                // principal (if it is a different file) and every other annex whose type is no
                // longer offered move to the "99" type, which must exist because First throws
                // otherwise.
                if (fichier.Nom.ToLower().EndsWith(".xml"))
                {
                    fichier.TypePJ = codeType;

                    if (Creer.DesactiverNatureEtMatiere)
                    {
                        if (fichier.Identifiant != DossierCourant.Document.Identifiant)
                        {
                            if (!typesAnnexesSelectionnable.Select(t => t.Code).Contains(DossierCourant.Document.TypePJ))
                            {
                                // The principal's name keeps its old prefix here; only TypePJ
                                // changes.
                                DossierCourant.Document.TypePJ = typesAnnexesSelectionnable.First(t => t.Code.StartsWith("99", StringComparison.CurrentCultureIgnoreCase)).Code;
                            }
                        }

                        foreach (Fichier annexe in DossierCourant.Annexes)
                        {
                            if (annexe.Identifiant != fichier.Identifiant)
                            {
                                if (!typesAnnexesSelectionnable.Select(t => t.Code).Contains(annexe.TypePJ))
                                {
                                    // Annex names also keep their old prefix; only TypePJ is
                                    // updated.
                                    annexe.TypePJ = typesAnnexesSelectionnable.First(t => t.Code.StartsWith("99", StringComparison.CurrentCultureIgnoreCase)).Code;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Other files default to the first "99" type, or to null when none is offered.
                    // ObtenirTypeAnnexe then types a null at the next render.
                    fichier.TypePJ = typesAnnexesSelectionnable.FirstOrDefault(t => t.Code.StartsWith("99", StringComparison.CurrentCultureIgnoreCase))?.Code;
                }
            }
            //Sinon, je supprime le fichier de la liste et j'affiche un message d'erreur
            else
            {
                if (fichier.EstPrincipal)
                {
                    // A rejected principal is cleared, so the next upload becomes principal. A
                    // rejected annex is looked up by name and removed if it is present.
                    DossierCourant.Document = null;
                }
                else
                {
                    Fichier? fichierASupprimer = DossierCourant.Annexes.FirstOrDefault(f => f.Nom == fichier.Nom);

                    if (fichierASupprimer != null)
                    {
                        DossierCourant.Annexes.Remove(fichierASupprimer);
                    }
                }

                if (!erreurBudgetaire)
                {
                    // The generic message is skipped when the budget check has already reported
                    // its own error.
                    Snackbar.Add("Une erreur est survenue lors de l'ajout du document : " + fichier.Nom, Severity.Error);
                }
            }

            //j'actualise le dossierCourant
            await DossierCourantChanged.InvokeAsync();
        }

        /// <summary>
        /// Supplies the select's value for a row during rendering, and can change data while doing
        /// so. An untyped file receives the first selectable type, which also renames it. A typed
        /// file triggers a recomputation of the selectable types, and every branch for it returns
        /// its TypePJ unchanged.
        /// </summary>
        private string ObtenirTypeAnnexe(FichierMesDocuments fichier)
        {
            if (fichier?.TypePJ == null)
            {
                if (typesAnnexesSelectionnable.Any())
                {
                    // TypageAnnexe uses only the first code of the sequence.
                    TypageAnnexe(typesAnnexesSelectionnable.Select(t => t.Code), fichier);
                }
                // With no selectable types, an untyped file keeps a null value and the select
                // shows nothing.
                return typesAnnexesSelectionnable.FirstOrDefault()?.Code;
            }
            else
            {
                // Recomputed on every render of every typed row, so the option list follows nature
                // and matière changes without an explicit refresh.
                GestionTypesAnnexes();
                if (typesAnnexesSelectionnable != null && !typesAnnexesSelectionnable.Any())
                {
                    return fichier.TypePJ;
                }
                else if (string.IsNullOrEmpty(fichier.TypePJ))
                {
                    return fichier.TypePJ;
                }

                return fichier.TypePJ;
            }
        }

        /// <summary>
        /// Rebuilds typesAnnexesSelectionnable in place from the current nature, read from Creer's
        /// dossier, and the current matière, read from this DossierCourant. If either is missing or
        /// Natures is empty, it returns early and keeps the previous list. The nature's code must
        /// be present in Natures, since its Enfants are read without a guard.
        /// </summary>
        public void GestionTypesAnnexes()
        {
            //je controle si j'ai accès au Natures et si Nature et Matiere sont sélectionnées
            if (!Natures.Any() || string.IsNullOrEmpty(Creer?.DossierCourant?.Transaction?.ActNature) || string.IsNullOrEmpty(DossierCourant?.Transaction?.Content))
            {
                return;
            }
            //je vide la list des types d'annexes
            typesAnnexesSelectionnable.Clear();
            // je recupere la nature en cours
            List<Classification> listeTypes = Natures.Where(n => n.Code == Creer.DossierCourant.Transaction.ActNature && n != null).FirstOrDefault().Enfants;
            //je récupère le code de la matière
            List<string> intervalMatieres = ObtenirCodesMatieres(Creer.DossierCourant.Transaction.Content);
            //je récupère les types de documents pour la nature et matiere en cours
            List<Classification> types = listeTypes.Where(ne => intervalMatieres.Any(c => c == ObtenirCodeMatiereNature(ne.Code))).ToList();

            // Example: nature children "71_X", "70_Y", "99_Z" and "20_W" with matière "7.1".
            // ObtenirCodesMatieres gives "71", "70" and "99". The part of each child code before
            // "_" is compared with these, which keeps the first three.
            if (types.Any())
                typesAnnexesSelectionnable.AddRange(types);

            if (DossierCourant.Document != null)
            {
                if (DossierCourant.Document.TypePJ == null)
                {
                    // A null principal type becomes an empty string. ObtenirTypeAnnexe tests only
                    // for null, so it no longer auto-types this document, while TypageBaseAnnexes
                    // still treats it as untyped through IsNullOrEmpty.
                    DossierCourant.Document.TypePJ = string.Empty;
                }
            }
        }

        /// <summary>
        /// Event target of the upload button; it delegates to TraitementFichier.
        /// </summary>
        private async Task NewOnInputFileChanged(InputFileChangeEventArgs e)
        {
            await TraitementFichier(e);
        }

        /// <summary>
        /// Example: "7.1" loses its dots to become "71", which yields "71", then "70" (first digit
        /// plus zero, reparsed as an integer), then "99". The code needs at least two characters
        /// and a leading digit. A null code returns null.
        /// </summary>
        private List<string> ObtenirCodesMatieres(string code)
        {
            if (code == null)
                return null;

            code = code.Replace(".", "");
            List<string> intervalMatieres = new();
            string intervalMax = $"{code[0]}{code[1]}";

            intervalMatieres.Add(intervalMax);
            // Parsing drops a leading zero: "0.5" becomes "05", which gives "0" here rather than
            // "00".
            intervalMatieres.Add(int.Parse($"{code[0]}0").ToString());
            intervalMatieres.Add("99");

            return intervalMatieres;
        }

        /// <summary>
        /// Returns the part before the first underscore, so "71_X" gives "71". A code without an
        /// underscore comes back whole. A null code gives an empty string, which matches no matière
        /// code.
        /// </summary>
        private string ObtenirCodeMatiereNature(string code)
        {
            if (code == null)
                return string.Empty;

            string[] codeMatiere = code.Split("_");

            if (codeMatiere == null)
                return null;

            return codeMatiere.First();
        }

        /// <summary>
        /// While the dossier is in the Preparer state, the deletion is only queued on
        /// Creer.AnnexesASupprimer. In any other state the API deletes the annex at once; if that
        /// call fails, the method returns and the row stays.
        /// </summary>
        private async Task SupprimerDocument(FichierMesDocuments annexe)
        {
            if (Etat == EtatDossier.Preparer)
            {
                Creer.AnnexesASupprimer.Add(annexe);
            }
            else
            {
                //on supprime le document
                if (!await PreparerClient.SupprimerAnnexe(annexe.Identifiant)) return;
            }

            //supprimer le document existant
            Annexes.Remove(annexe);

            // After this render, a deleted principal is replaced by the first annex, which leaves
            // the annex list. A deleted annex is instead removed from DossierCourant.Annexes by
            // identifier.
            StateHasChanged();

            //Si le document supprimé ets le doc principal on supprime le document principal
            if (annexe.EstPrincipal)
            {
                //Si le dossier a des annexes
                if (DossierCourant.Annexes.Any())
                {
                    //On prend la première annexes
                    Fichier premiereAnnexe = DossierCourant.Annexes.First();
                    //On affecte la première annexes comme doc principal
                    DossierCourant.Document = premiereAnnexe;
                    //On la supprime de la liste des annexes
                    DossierCourant.Annexes.Remove(premiereAnnexe);
                }
                else
                {
                    // No annex is left, so the dossier has no principal and the next upload
                    // becomes principal. Deleting an XML principal while the codes are "7.1" and
                    // "5" also unlocks nature and matière.
                    DossierCourant.Document = null;
                }
                //On déscéllé la nature et la matière parce que le dossier devrait contenir un document budgétaire non scellé
                if (annexe.Nom.ToLower().EndsWith(".xml")
                    && this.DossierCourant.Transaction.Content == "7.1"
                    && this.DossierCourant.Transaction.ActNature == "5")
                    this.Creer.DesactiverNatureEtMatiere = false;
            }
            else
            {
                //Supprimer le document des annexes
                DossierCourant.Annexes.Remove(Annexes.First(a => a.Identifiant == annexe.Identifiant));
            }

            // The parent receives the updated dossier explicitly.
            await DossierCourantChanged.InvokeAsync(DossierCourant);
        }

        /// <summary>
        /// A name counts as present when a row has exactly that name, or that name prefixed by any
        /// selectable code: "budget.xml" matches a row "A1-budget.xml". Rows are read through
        /// Fichiers, so invalid annexes are pruned as a side effect.
        /// </summary>
        private bool VerifierPresenceFichier(string nomFichier)
        {
            foreach (FichierMesDocuments f in Fichiers)
            {
                if (f.Nom == nomFichier)
                {
                    return true;
                }

                foreach (Classification typePresent in typesAnnexesSelectionnable)
                {
                    if (f.Nom == typePresent.Code + "-" + nomFichier)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private async Task TraitementFichier(InputFileChangeEventArgs e)
        {
            //nous allons nous assurer que l'utilisateur téléverse maximum 100 pièces jointes.
            chargement = true;
            // The count is checked before GetMultipleFiles, which throws when more files than its
            // maximum (100 here) are selected. In that case nothing from the batch is uploaded.
            if (e.FileCount > 100)
            {
                Snackbar.Add(string.Format("Vous pouvez sélectionner 100 fichiers maximum"), Severity.Warning);
                // The loading flag is reset on this early exit so that the table can show again.
                chargement = false;
                return;
            }

            //alimentation d'un tableau afin de recuperer l'ensemble des fichiers
            IReadOnlyList<IBrowserFile> tempListeFichiers = e.GetMultipleFiles(100);

            //Boucle sur le tableau de fichier pour récupérer chaque fichier et les envoyer à l'api l'un après l'autre
            foreach (IBrowserFile file in tempListeFichiers)
            {
                //je controle si le fichier n'est pas déjà present dans la liste
                if (VerifierPresenceFichier(file.Name))
                {
                    // Duplicates are skipped one at a time with a warning; the rest of the batch
                    // still uploads.
                    Snackbar.Add("Le document " + file.Name + " existe déjà", Severity.Warning);
                    continue;
                }

                // A file is principal only if the dossier has no principal at that moment. Uploads
                // run in sequence and EnvoyerFichier sets Document on success, so in a batch sent
                // to an empty dossier the first accepted file becomes principal and the rest
                // become annexes. If that upload fails, the next file is tried as principal.
                FichierMesDocuments fichier = new()
                {
                    Nom = TraitementNomExtensionFichier(file.Name),
                    Taille = file.Size,
                    UploadEnCours = true,
                    EstPrincipal = DossierCourant.Document == null
                };

                // Awaited one at a time, so server order follows selection order and the principal
                // test above sees the result of the previous upload.
                await EnvoyerFichier(file, fichier);
            }

            chargement = false;
            // An explicit render once the whole batch is done, so the loading indicator gives way
            // to the table.
            this.StateHasChanged();
        }

        private string TraitementNomExtensionFichier(string nom)
        {
            // Only the extension is lower-cased: "Rapport.PDF" gives "Rapport.pdf". Any directory
            // part of the name is dropped.
            string extension = Path.GetExtension(nom).ToLower();
            return Path.GetFileNameWithoutExtension(nom) + extension;
        }


        /// <summary>
        /// Permet de rediriger le type 99 avec le nouveau type selectionné
        /// </summary>
        /// <param name="valeur">Nouveau type</param>
        /// <param name="fichier">Fichier courant</param>
        private void TypageAnnexe(IEnumerable<string> valeur, FichierMesDocuments fichier)
        {
            // Only the first selected value is used, and the sequence must not be empty. The
            // principal document must exist, because its identifier is read without a guard.
            string nouveauType = valeur.ToList().FirstOrDefault().ToString();
            //J'enregistre l'ancien type, avant que le document ou l'annexe ne prenne le nouveau
            string ancienType = DocumentPrincipal.Identifiant == fichier.Identifiant ? DocumentPrincipal.TypePJ : Annexes.FirstOrDefault(f => f.Identifiant == fichier.Identifiant)?.TypePJ;

            // The old type is captured before any assignment, because the rename below needs it to
            // find and replace the existing prefix.
            if (DocumentPrincipal.Identifiant == fichier.Identifiant)
            {
                DocumentPrincipal.TypePJ = nouveauType;
            }
            else
            {
                Fichier fichierAModifier = Annexes.FirstOrDefault(f => f.Identifiant == fichier.Identifiant);

                if (fichierAModifier != null)
                {
                    fichierAModifier.TypePJ = nouveauType;
                }
            }

            //Si c'est le document principal
            if (fichier.Identifiant == DossierCourant.Document.Identifiant)
            {
                //On modifie le nom du document principal avec le nouveau type.
                DossierCourant.Document.TypePJ = nouveauType;
                // Renames with the old type so that "A1-x.pdf" becomes "B2-x.pdf" instead of
                // gaining a second prefix.
                RenomageDocumentPrincipalAvecType(nouveauType, ancienType);
            }
            else
            {
                //On modifie le nom des annexes avec le nouveau type. 
                DossierCourant.Annexes.Where(a => a.Identifiant == fichier.Identifiant).FirstOrDefault().TypePJ = nouveauType;
                //Je passe en paramettre le nouveau type
                RenomageAnnexeAvecType(nouveauType, ancienType, fichier.Identifiant);
            }
        }

        /// <summary>
        /// Méthode pour actualiser la liste des types d'annexes
        /// </summary>
        public void ActualiserListeTypeAnnexes()
        {
            //J'actualise les types sélectionnables
            GestionTypesAnnexes();
            //J'envoi la nouvelle liste dans le parent
            Creer.TypesAnnexesSelectionnable = typesAnnexesSelectionnable;
            // Re-renders so that every row's select shows the new options.
            StateHasChanged();
        }

        /// <summary>
        /// Méthode pour actualiser le document courant.
        /// </summary>
        public async Task ActualiserDossierCourant(DocumentActes dossierCourant)
        {
            // Re-renders this component before the parent handles the new dossier.
            StateHasChanged();
            await DossierCourantChanged.InvokeAsync(dossierCourant);
        }

        /// <summary>
        /// Méthode pour actualiser les types d'annexes
        /// </summary>
        public void ActualiserTypeAnnexes()
        {
            //J'actualise les types sélectionnables
            GestionTypesAnnexes();
            // Unlike ActualiserListeTypeAnnexes, this does not hand the new list to Creer.
            StateHasChanged();
        }

        /// <summary>
        /// Module pour télécharger l'annexe
        /// </summary>
        /// <param name="identifiantMessage">Identifiant du message</param>
        /// <param name="idAnnexe">Identifiant de l'annexe</param>
        /// <param name="nomFichier">Nom du fichier</param>
        public async Task TelechargerAnnexe(int identifiantMessage, int idAnnexe, string nomFichier)
        {
            // A single shared flag, so every row shows a spinner while any download runs. It goes
            // back to false after the download call returns.
            chargementTelechargement = true;
            // The API returns a relative URL, which is made absolute from configuration before the
            // file client fetches it under nomFichier.
            string url = await PreparerClient.ObtenirUrlAnnexe(identifiantMessage, idAnnexe);
            string urlAbsolue = Configuration.ObtenirUrlAbsolue(url);
            await ClientFichier.Telecharger(urlAbsolue, nomFichier);
            chargementTelechargement = false;
        }

        /// <summary>
        /// Construit l'affichage du composant MesDocuments
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Written directly against RenderTreeBuilder. Each sequence number is a constant tied
            // to its call site, and the renderer uses these numbers to diff between renders. When
            // adding frames, keep the numbers unique and fixed rather than computed.
            builder.OpenComponent<MudGrid>(0);
            builder.AddComponentParameter(1, "Class", "w-100");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(builder2 =>
            {
                builder2.OpenComponent<MudItem>(3);
                builder2.AddComponentParameter(4, "xs", 12);
                builder2.AddAttribute(5, "ChildContent", (RenderFragment)(builder3 =>
                {
                    builder3.OpenComponent<MudPaper>(6);
                    builder3.AddComponentParameter(7, "Elevation", 0);
                    builder3.AddAttribute(8, "ChildContent", (RenderFragment)(builder4 =>
                    {
                        builder4.OpenComponent<MudField>(9);
                        builder4.AddComponentParameter(10, "DisableUnderLine", true);
                        builder4.AddComponentParameter(11, "Class", "field-mes-documents");
                        builder4.AddAttribute(12, "ChildContent", (RenderFragment)(builder5 =>
                        {
                            builder5.OpenComponent<MudText>(13);
                            builder5.AddComponentParameter(14, "Typo", Typo.h6);
                            builder5.AddComponentParameter(15, "Color", Color.Primary);
                            // Section title, in primary colour.
                            builder5.AddAttribute(16, "ChildContent", (RenderFragment)(builder6 => builder6.AddContent(17, Resources.PreparerTitreDocument)));
                            builder5.CloseComponent();

                            // MudHidden with SmAndDown hides its content on small and extra-small
                            // screens, so this hint appears only on larger ones.
                            builder5.OpenComponent<MudHidden>(19);
                            builder5.AddComponentParameter(20, "Breakpoint", Breakpoint.SmAndDown);
                            builder5.AddAttribute(21, "ChildContent", (RenderFragment)(builder6 =>
                            {
                                builder6.OpenComponent<MudItem>(22);
                                builder6.AddComponentParameter(23, "Style", "text-align: center; margin-top:0px;");
                                builder6.AddAttribute(24, "ChildContent", (RenderFragment)(builder7 => builder7.AddContent(25, PartageResources.ChargerDocuments)));
                                builder6.CloseComponent();
                            }));
                            builder5.CloseComponent();

                            builder5.OpenComponent<MudItem>(27);
                            builder5.AddComponentParameter(28, "Class", "d-flex align-center justify-center mud-width-full pb-2");
                            builder5.AddAttribute(29, "ChildContent", (RenderFragment)(builder6 =>
                            {
                                builder6.OpenComponent<MudItem>(30);
                                builder6.AddComponentParameter(31, "xs", 11);
                                builder6.AddAttribute(32, "ChildContent", (RenderFragment)(builder7 =>
                                {
                                    builder7.OpenComponent<MudGrid>(33);
                                    builder7.AddAttribute(34, "ChildContent", (RenderFragment)(builder8 =>
                                    {
                                        // The upload button sits inside another MudHidden with the
                                        // same breakpoint, so it is likewise hidden on small
                                        // screens.
                                        builder8.OpenComponent<MudHidden>(35);
                                        builder8.AddComponentParameter(36, "Breakpoint", Breakpoint.SmAndDown);
                                        builder8.AddAttribute(37, "ChildContent", (RenderFragment)(builder9 =>
                                        {
                                            builder9.OpenComponent<MudItem>(38);
                                            builder9.AddComponentParameter(39, "Class", "d-flex;");
                                            builder9.AddComponentParameter(40, "Style", "margin-top:10px; margin-left: auto; margin-right: auto;");
                                            builder9.AddAttribute(41, "ChildContent", (RenderFragment)(builder10 =>
                                            {
                                                builder10.OpenComponent<MudGrid>(42);
                                                builder10.AddComponentParameter(43, "Spacing", 2);
                                                builder10.AddComponentParameter(44, "Class", "align-center");
                                                builder10.AddAttribute(45, "ChildContent", (RenderFragment)(builder11 =>
                                                {
                                                    builder11.OpenComponent<MudItem>(46);
                                                    builder11.AddComponentParameter(47, "Class", "d-flex");
                                                    builder11.AddAttribute(48, "ChildContent", (RenderFragment)(builder12 =>
                                                    {
                                                        builder12.OpenComponent<IconBouton>(49);
                                                        builder12.AddComponentParameter(50, "Tooltip", PartageResources.LibelleDragAndDropMultiple);
                                                        // Multiple selection is enabled; TraitementFichier
                                                        // caps a batch at 100 files.
                                                        builder12.AddComponentParameter(51, "InputMultipleFile", true);
                                                        builder12.AddComponentParameter(52, "IsInputFile", true);
                                                        builder12.AddComponentParameter(53, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5,20h14v-2H5V20z M5,10h4v6h6v-6h4l-7-7L5,10z\"/></g>");
                                                        builder12.AddComponentParameter(54, "Color", Color.Primary);
                                                        builder12.AddComponentParameter(55, "Variant", Variant.Filled);
                                                        builder12.AddComponentParameter(56, "Libelle", Resources.LibelleBoutonAjoutAnnexe);
                                                        builder12.AddComponentParameter(57, "AriaLabel", PartageResources.ChargerDocuments + " " + Resources.LibelleBoutonAjoutAnnexe);
                                                        // Each selection goes through NewOnInputFileChanged
                                                        // to the batch upload.
                                                        builder12.AddComponentParameter(58, "OnInputFileChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, NewOnInputFileChanged));
                                                        builder12.CloseComponent();
                                                    }));
                                                    builder11.CloseComponent();
                                                }));
                                                builder10.CloseComponent();
                                            }));
                                            builder9.CloseComponent();
                                        }));
                                        builder8.CloseComponent();

                                        // While a batch uploads, a loading indicator takes the
                                        // table's place. With no files and no upload in progress,
                                        // nothing is rendered in this slot.
                                        if (chargement)
                                        {
                                            builder8.OpenComponent<MudItem>(59);
                                            builder8.AddComponentParameter(60, "xs", 12);
                                            builder8.AddAttribute(61, "ChildContent", (RenderFragment)(builder9 =>
                                            {
                                                builder9.OpenComponent<Chargement>(62);
                                                builder9.CloseComponent();
                                            }));
                                            builder8.CloseComponent();
                                        }
                                        else if (Fichiers.Any())
                                        {
                                            builder8.OpenComponent<MudItem>(63);
                                            builder8.AddComponentParameter(64, "xs", 12);
                                            builder8.AddAttribute(65, "ChildContent", (RenderFragment)(builder9 =>
                                            {
                                                builder9.OpenComponent<MudList<string>>(66);
                                                builder9.AddComponentParameter(67, "Dense", true);
                                                // The table rows are built in
                                                // ConstruireTableauFichiers.
                                                builder9.AddAttribute(68, "ChildContent", (RenderFragment)(builder10 => ConstruireTableauFichiers(builder10)));
                                                builder9.CloseComponent();

                                                builder9.OpenElement(205, "div");
                                                builder9.AddContent(206, "Nombre de documents : ");
                                                // Counts the same rows the table shows, including
                                                // the principal.
                                                builder9.AddContent(207, Fichiers.Count());
                                                builder9.CloseElement();
                                            }));
                                            builder8.CloseComponent();
                                        }
                                    }));
                                    builder7.CloseComponent();
                                }));
                                builder6.CloseComponent();
                            }));
                            builder5.CloseComponent();
                        }));
                        builder4.CloseComponent();
                    }));
                    builder3.CloseComponent();
                }));
                builder2.CloseComponent();
            }));
            builder.CloseComponent();

            builder.AddMarkupContent(208, "\r\n\r\n\r\n");
            // The blink rule applies to the first row of the table body while the table carries
            // the class set in ChangePrincipal. It runs the clignoter animation once, over 1.5 s.
            builder.AddMarkupContent(209, "<style>\r\n    .mes-documents-image-clignote .mud-table-body .mud-table-row:first-child {\r\n        animation-duration: 1.5s;\r\n        animation-name: clignoter;\r\n        animation-iteration-count: 1;\r\n        transition: none;\r\n    }\r\n\r\n    .field-mes-documents {\r\n        margin-top: 0;\r\n    }\r\n\r\n    .itemMobile {\r\n        margin-top: auto;\r\n        margin-bottom: auto;\r\n        width: 100%;\r\n    }\r\n</style>");
        }

        /// <summary>
        /// Construit le tableau des fichiers du composant MesDocuments
        /// </summary>
        private void ConstruireTableauFichiers(RenderTreeBuilder builder)
        {
            // One row for each entry of Fichiers, with six cells: icon, attachment-type select,
            // name (click to download), size, principal toggle and delete button.
            builder.OpenComponent<MudTable<FichierMesDocuments>>(69);
            builder.AddComponentParameter(70, "Class", cssClassMesDocuments);
            builder.AddComponentParameter(71, "Items", Fichiers);
            builder.AddComponentParameter(72, "Hover", true);
            builder.AddComponentParameter(73, "Height", HauteurComposantListeFichier);
            builder.AddComponentParameter(74, "Dense", true);
            builder.AddComponentParameter(75, "FixedHeader", true);
            builder.AddComponentParameter(76, "Breakpoint", Breakpoint.None);
            builder.AddComponentParameter(77, "Striped", true);
            builder.AddComponentParameter(78, "Elevation", 0);
            builder.AddComponentParameter(79, "ColGroup", (RenderFragment)(colonnes =>
            {
                // Six column widths that add up to 100%, matching the six header and row cells
                // below.
                colonnes.AddMarkupContent(80, "<col style=\"width: 5%\">\r\n                                                <col style=\"width: 45%\">\r\n                                                <col style=\"width: 25%\">\r\n                                                <col style=\"width: 10%;\">\r\n                                                <col style=\"width: 10%;\">\r\n                                                <col style=\"width: 5%;\">");
            }));
            builder.AddComponentParameter(81, "HeaderContent", (RenderFragment)(entete =>
            {
                entete.OpenComponent<MudTh>(82);
                // The "Type" header labels the icon column.
                entete.AddAttribute(83, "ChildContent", (RenderFragment)(cellule => cellule.AddContent(84, "Type")));
                entete.CloseComponent();

                entete.OpenComponent<MudTh>(86);
                entete.AddAttribute(87, "ChildContent", (RenderFragment)(cellule =>
                {
                    cellule.AddMarkupContent(88, "\r\n                                                    Type annexe\r\n                                                    ");
                    cellule.OpenComponent<MudTooltip>(89);
                    cellule.AddAttribute(90, "TooltipContent", (RenderFragment)(infobulle =>
                    {
                        // The tooltip explains why the type select can be disabled.
                        infobulle.AddMarkupContent(91, "<div>Une nature et une matière sont obligatoire avant de pouvoir sélectionner un type d'annexe</div>");
                    }));
                    cellule.AddAttribute(92, "ChildContent", (RenderFragment)(infobulle =>
                    {
                        infobulle.OpenComponent<MudIcon>(93);
                        infobulle.AddComponentParameter(94, "Size", Size.Small);
                        infobulle.AddComponentParameter(95, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M11 7h2v2h-2zm0 4h2v6h-2zm1-9C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.41 0-8-3.59-8-8s3.59-8 8-8 8 3.59 8 8-3.59 8-8 8z\"/>");
                        infobulle.CloseComponent();
                    }));
                    cellule.CloseComponent();
                }));
                entete.CloseComponent();

                entete.OpenComponent<MudTh>(97);
                entete.AddAttribute(98, "ChildContent", (RenderFragment)(cellule => cellule.AddContent(99, Resources.PreparerLibelleTableauNom)));
                entete.CloseComponent();

                entete.OpenComponent<MudTh>(101);
                entete.AddAttribute(102, "ChildContent", (RenderFragment)(cellule => cellule.AddContent(103, Resources.PreparerLibelleTableauTaille)));
                entete.CloseComponent();

                entete.OpenComponent<MudTh>(105);
                entete.AddComponentParameter(106, "Style", "text-align: center;");
                entete.AddAttribute(107, "ChildContent", (RenderFragment)(cellule => cellule.AddContent(108, Resources.PreparerLibelleTableauPrincipal)));
                entete.CloseComponent();

                entete.OpenComponent<MudTh>(110);
                entete.AddAttribute(111, "ChildContent", (RenderFragment)(cellule => cellule.AddContent(112, PartageResources.Supprimer)));
                entete.CloseComponent();
            }));
            // RowTemplate receives each FichierMesDocuments as context, and every handler below
            // captures that row.
            builder.AddComponentParameter(113, "RowTemplate", (RenderFragment<FichierMesDocuments>)(context => ligne =>
            {
                //Icône du fichier
                ligne.OpenComponent<MudTd>(114);
                ligne.AddComponentParameter(115, "Style", "overflow-wrap: anywhere;");
                ligne.AddComponentParameter(116, "DataLabel", Resources.PreparerLibelleTableauNom);
                ligne.AddAttribute(117, "ChildContent", (RenderFragment)(cellule =>
                {
                    cellule.OpenComponent<MudItem>(118);
                    cellule.AddComponentParameter(119, "Class", "d-flex");
                    cellule.AddAttribute(120, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudIcon>(121);
                        // Icon and its CSS class both come from FichierHelper, based on the row.
                        item.AddComponentParameter(122, "Icon", FichierHelper.IconFichier(context));
                        item.AddComponentParameter(123, "Class", FichierHelper.ClassIcon(context, ""));
                        item.CloseComponent();
                    }));
                    cellule.CloseComponent();
                }));
                ligne.CloseComponent();

                //Type d'annexe
                ligne.OpenComponent<MudTd>(125);
                ligne.AddComponentParameter(126, "Style", "overflow-wrap: anywhere;");
                ligne.AddComponentParameter(127, "DataLabel", Resources.PreparerLibelleTableauNom);
                ligne.AddAttribute(128, "ChildContent", (RenderFragment)(cellule =>
                {
                    cellule.OpenComponent<MudItem>(129);
                    cellule.AddComponentParameter(130, "Class", "d-flex");
                    cellule.AddAttribute(131, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudSelect<string>>(132);
                        // The value is computed during rendering by ObtenirTypeAnnexe, which can
                        // type and rename an untyped file as a side effect.
                        item.AddComponentParameter(133, "Value", ObtenirTypeAnnexe(context));
                        item.AddComponentParameter(134, "Style", "align-self: center;  margin-top: -12px;");
                        item.AddComponentParameter(135, "AnchorOrigin", Origin.BottomCenter);
                        // Disabled only when both nature and matière are empty. With only one of
                        // them chosen the select stays enabled, and since GestionTypesAnnexes
                        // needs both to rebuild the options, the list stays as it was.
                        item.AddComponentParameter(136, "Disabled", string.IsNullOrEmpty(Creer.DossierCourant.Transaction.ActNature) && string.IsNullOrEmpty(DossierCourant.Transaction.Content));
                        item.AddComponentParameter(137, "Required", true);
                        item.AddComponentParameter(138, "RequiredError", "Le typage d'annexe est obligatoire");
                        // A change goes straight to TypageAnnexe, which retypes and renames the
                        // file in the dossier.
                        item.AddComponentParameter(139, "SelectedValuesChanged", EventCallback.Factory.Create<IEnumerable<string>>(this, (Action<IEnumerable<string>>)(v => TypageAnnexe(v, context))));
                        item.AddAttribute(140, "ChildContent", (RenderFragment)(selection =>
                        {
                            // Options are sorted by label, and their values are the codes stored
                            // in TypePJ.
                            foreach (Classification typeAnnexe in typesAnnexesSelectionnable.OrderBy(a => a.Libelle))
                            {
                                selection.OpenComponent<MudSelectItem<string>>(141);
                                selection.AddComponentParameter(142, "Value", typeAnnexe.Code);
                                selection.AddAttribute(143, "ChildContent", (RenderFragment)(option => option.AddContent(144, typeAnnexe.Libelle)));
                                selection.CloseComponent();
                            }
                        }));
                        item.CloseComponent();
                    }));
                    cellule.CloseComponent();
                }));
                ligne.CloseComponent();

                //Nom du fichier
                ligne.OpenComponent<MudTd>(146);
                ligne.AddComponentParameter(147, "Style", "overflow-wrap: anywhere;");
                ligne.AddComponentParameter(148, "DataLabel", Resources.PreparerLibelleTableauNom);
                ligne.AddAttribute(149, "ChildContent", (RenderFragment)(cellule =>
                {
                    cellule.OpenComponent<MudItem>(150);
                    cellule.AddComponentParameter(151, "Class", "d-flex");
                    cellule.AddAttribute(152, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudItem>(153);
                        item.AddComponentParameter(154, "Class", "d-flex");
                        item.AddComponentParameter(155, "Style", "margin-top: auto; margin-bottom: auto; padding-left: 5px; width: 100%;");
                        item.AddAttribute(156, "ChildContent", (RenderFragment)(contenu =>
                        {
                            contenu.OpenComponent<MudItem>(157);
                            contenu.AddComponentParameter(158, "Style", "cursor: pointer;");
                            // A click or a touch start on the name downloads this file, identified
                            // by the dossier and file identifiers and saved under its current
                            // name.
                            contenu.AddComponentParameter(159, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => TelechargerAnnexe(DossierCourant.Identifiant, context.Identifiant, context.Nom)));
                            contenu.AddComponentParameter(160, "ontouchstart", EventCallback.Factory.Create<TouchEventArgs>(this, () => TelechargerAnnexe(DossierCourant.Identifiant, context.Identifiant, context.Nom)));
                            contenu.AddAttribute(161, "ChildContent", (RenderFragment)(lien =>
                            {
                                lien.OpenComponent<MudTooltip>(162);
                                lien.AddComponentParameter(163, "Style", "text-align: center;");
                                lien.AddComponentParameter(164, "Text", context.Nom);
                                lien.AddAttribute(165, "ChildContent", (RenderFragment)(texte => texte.AddContent(166, context.Nom)));
                                lien.CloseComponent();
                            }));
                            contenu.CloseComponent();

                            // Shows a spinner while this row is still uploading or while any
                            // download runs, since chargementTelechargement is shared by all rows.
                            if (context.UploadEnCours || chargementTelechargement)
                            {
                                contenu.OpenComponent<MudProgressCircular>(167);
                                contenu.AddComponentParameter(168, "Color", Color.Primary);
                                contenu.AddComponentParameter(169, "Size", Size.Small);
                                contenu.AddComponentParameter(170, "Indeterminate", true);
                                contenu.AddComponentParameter(171, "Style", "margin-left: auto;");
                                contenu.CloseComponent();
                            }
                        }));
                        item.CloseComponent();
                    }));
                    cellule.CloseComponent();
                }));
                ligne.CloseComponent();

                //Taille du fichier
                ligne.OpenComponent<MudTd>(173);
                ligne.AddComponentParameter(174, "DataLabel", Resources.PreparerLibelleTableauTaille);
                // The size in bytes is formatted by TailleFormat for display.
                ligne.AddAttribute(175, "ChildContent", (RenderFragment)(cellule => cellule.AddContent(176, TailleFormat.BytesToString(context.Taille))));
                ligne.CloseComponent();

                //Document principal
                ligne.OpenComponent<MudTd>(178);
                ligne.AddComponentParameter(179, "DataLabel", Resources.PreparerLibelleTableauPrincipal);
                ligne.AddComponentParameter(180, "Style", "text-align: center;");
                ligne.AddAttribute(181, "ChildContent", (RenderFragment)(cellule =>
                {
                    cellule.OpenComponent<MudTooltip>(182);
                    cellule.AddComponentParameter(183, "RootClass", "liste-dossier-root-header-tooltip");
                    cellule.AddComponentParameter(184, "Text", context.EstPrincipal ? Resources.PreparerLibelleBoutonPrincipal : Resources.PreparerLibelleBoutonNonPrincipal);
                    cellule.AddAttribute(185, "ChildContent", (RenderFragment)(infobulle =>
                    {
                        infobulle.OpenComponent<MudToggleIconButton>(186);
                        infobulle.AddComponentParameter(187, "Style", "text-align: center;");
                        // The toggled state mirrors EstPrincipal, so the principal row shows the
                        // filled icon.
                        infobulle.AddComponentParameter(188, "Toggled", context.EstPrincipal);
                        infobulle.AddComponentParameter(189, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.42 0-8-3.58-8-8s3.58-8 8-8 8 3.58 8 8-3.58 8-8 8z\"/>");
                        infobulle.AddComponentParameter(190, "ToggledIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 7c-2.76 0-5 2.24-5 5s2.24 5 5 5 5-2.24 5-5-2.24-5-5-5zm0-5C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.42 0-8-3.58-8-8s3.58-8 8-8 8 3.58 8 8-3.58 8-8 8z\"/>");
                        infobulle.AddComponentParameter(191, "ToggledColor", Color.Primary);
                        infobulle.AddComponentParameter(192, "ToggledTitle", Resources.PreparerLibelleBoutonPrincipal);
                        // Toggling calls ChangePrincipal, which ignores the off state.
                        infobulle.AddComponentParameter(193, "ToggledChanged", EventCallback.Factory.Create<bool>(this, (Func<bool, Task>)(v => ChangePrincipal(v, context))));
                        infobulle.CloseComponent();
                    }));
                    cellule.CloseComponent();
                }));
                ligne.CloseComponent();

                //Suppression
                ligne.OpenComponent<MudTd>(195);
                ligne.AddComponentParameter(196, "DataLabel", PartageResources.Supprimer);
                ligne.AddComponentParameter(197, "Style", "text-align: center;");
                ligne.AddAttribute(198, "ChildContent", (RenderFragment)(cellule =>
                {
                    cellule.OpenComponent<MudIconButton>(199);
                    cellule.AddComponentParameter(200, "Style", "text-align: center;");
                    cellule.AddComponentParameter(201, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>");
                    cellule.AddComponentParameter(202, "aria-label", "delete");
                    // Deletion goes through SupprimerDocument, which either queues the server
                    // delete or performs it at once, depending on Etat.
                    cellule.AddComponentParameter(203, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SupprimerDocument(context)));
                    cellule.CloseComponent();
                }));
                ligne.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
