/*
 * Blazor component, rendered in code through a RenderTreeBuilder, that lets the user add documents
 * to a dossier from browser files, a zip archive, a form or a URL, uploads each one, and lists
 * them in a table where each can be marked principal, to sign, public or to convert to PDF. Adding
 * a file first creates the dossier on the server when Parapheur.Identifiant is not positive. A zip
 * is then unpacked and the user picks its principal document, while plain files are read one at a
 * time; each file is checked by VerifierAnnexe and sent by CreerAnnexe. The parent and the
 * component share the Fichiers list: it is changed in place and FichiersChanged is raised
 * afterwards. The global toggles DiffuserAnnexes and SignerAnnexes are written back to
 * Parapheur.Configuration and rewrite the per-file flags, while per-file checkboxes recompute the
 * toggles without touching other files.
 */
using System.Net;
using System.Net.Http.Json;
using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using Module.Parapheur.Helpers;
using Module.Parapheur.Modeles;
using Module.Parapheur.Preparer.Helpers;
using Newtonsoft.Json;
using Partage.Helpers;
using Partage.Helpers.Services;
using Partage.Composants.Helpers;

namespace Module.Parapheur.Preparer.Composants;

public class MesDocuments : ComponentBase
{
    /// <summary>
    /// SVG inner markup handed to the Icon parameters of the buttons and icons built by the render
    /// methods below.
    /// </summary>
    private const string IconeTeleverser = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5,20h14v-2H5V20z M5,10h4v6h6v-6h4l-7-7L5,10z\"/></g>";
    private const string IconeFormulaire = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 21h18v-2H3v2zm0-4h18v-2H3v2zm0-4h18v-2H3v2zm0-4h18V7H3v2zm0-6v2h18V3H3z\"/>";
    private const string IconeLien = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3.9 12c0-1.71 1.39-3.1 3.1-3.1h4V7H7c-2.76 0-5 2.24-5 5s2.24 5 5 5h4v-1.9H7c-1.71 0-3.1-1.39-3.1-3.1zM8 13h8v-2H8v2zm9-6h-4v1.9h4c1.71 0 3.1 1.39 3.1 3.1s-1.39 3.1-3.1 3.1h-4V17h4c2.76 0 5-2.24 5-5s-2.24-5-5-5z\"/>";
    private const string IconeInfo = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M11 7h2v2h-2zm0 4h2v6h-2zm1-9C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.41 0-8-3.59-8-8s3.59-8 8-8 8 3.59 8 8-3.59 8-8 8z\"/>";
    private const string IconeAvertissement = "<path d=\"M1 21h22L12 2 1 21zm12-3h-2v-2h2v2zm0-4h-2v-4h2v4z\"/>";
    private const string IconeEditer = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 17.25V21h3.75L17.81 9.94l-3.75-3.75L3 17.25zM20.71 7.04c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.39-.39-1.02-.39-1.41 0l-1.83 1.83 3.75 3.75 1.83-1.83z\"/>";
    private const string IconeApercu = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 4.5C7 4.5 2.73 7.61 1 12c1.73 4.39 6 7.5 11 7.5s9.27-3.11 11-7.5c-1.73-4.39-6-7.5-11-7.5zM12 17c-2.76 0-5-2.24-5-5s2.24-5 5-5 5 2.24 5 5-2.24 5-5 5zm0-8c-1.66 0-3 1.34-3 3s1.34 3 3 3 3-1.34 3-3-1.34-3-3-3z\"/>";
    private const string IconeRadioVide = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.42 0-8-3.58-8-8s3.58-8 8-8 8 3.58 8 8-3.58 8-8 8z\"/>";
    private const string IconeRadioCoche = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 7c-2.76 0-5 2.24-5 5s2.24 5 5 5 5-2.24 5-5-2.24-5-5-5zm0-5C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.42 0-8-3.58-8-8s3.58-8 8-8 8 3.58 8 8-3.58 8-8 8z\"/>";
    private const string IconeSupprimer = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>";

    /// <summary>
    /// Filled by the Blazor injector before OnInitializedAsync runs; the ClientApi clients carry
    /// the server calls for preparing, annexes and dossiers.
    /// </summary>
    [Inject] private ClientApi.Options OptionsClient { get; set; }
    [Inject] private ClientApi.Preparer PreparerClient { get; set; }
    [Inject] private ClientApi.Annexe AnnexeClient { get; set; }
    [Inject] private ClientApi.Dossier DossierClient { get; set; }
    [Inject] private BrowserService BrowserService { get; set; }
    [Inject] private IConfiguration Configuration { get; set; }
    [Inject] private IJSRuntime JsRuntime { get; set; }
    [Inject] private NavigationManager Navigation { get; set; }
    [Inject] private IState<AuthentificationState> AuthentificationState { get; set; }
    [Inject] private HttpClient HttpClient { get; set; }
    [Inject] private IDialogService DialogService { get; set; }
    [Inject] private ISnackbar Snackbar { get; set; }

    [Inject] private ResourcesHelper ResourcesHelper { get; set; }

    /// <summary>
    /// Shared by the URL, form and zip dialogs: extra large, full width, and BackdropClick false so
    /// a click outside the dialog does not close it.
    /// </summary>
    public DialogOptions DialogOptions = new ()
    {
        MaxWidth = MaxWidth.ExtraLarge,
        FullWidth = true,
        BackdropClick = false
    };

    /// <summary>
    /// Files from the last zip: cleared at each extraction and reassigned in
    /// ChoisirFichierPrincipalZip before the choice dialog opens.
    /// </summary>
    public List<Fichier> FichiersDuZip = new ();

    /// <summary>
    /// Class given to the table; ChangePrincipal switches it to mes-documents-image-clignote, whose
    /// rule in BuildRenderTree animates the first row, and resets it at its next call.
    /// </summary>
    private string cssClassMesDocuments = "mes-documents";

    /// <summary>
    /// While true, ConstruireGrilleDocuments shows the add buttons and a loading indicator in place
    /// of the list.
    /// </summary>
    private bool chargement = false;
    /// <summary>
    /// Set once in OnInitializedAsync; they decide whether the form and URL buttons are rendered.
    /// </summary>
    private bool depotFormulaire = false;
    private bool depotUrl = false;
    /// <summary>
    /// Once set, in ModeAjout with public annexes, every Diffuser checkbox stays disabled; no
    /// method here sets it back to false.
    /// </summary>
    private bool desactiverDiffuser = false;
    private bool diffuserAnnexes = false;
    private List<Fichier> fichiers;
    private string libelleDossier;
    private Personne referent;
    /// <summary>
    /// True unless a zip was just extracted without a principal being kept or chosen; when it is
    /// false, NewOnInputFileChanged clears the principal, sign and public flags of every file.
    /// </summary>
    private bool selectionZip = true;
    private bool signerAnnexes = false;
    private bool traitementParLot = false;
    /// <summary>
    /// Last "transfer finished" message, removed before the next one is added so that only one
    /// stays on screen.
    /// </summary>
    private Snackbar transfertSnackbar;

    /// <summary>
    /// Bound parameter whose setter goes through SetDiffuserAnnexes with impacterFichiers true, so
    /// assigning it also rewrites the public flag of every file.
    /// </summary>
    [Parameter]
    public bool DiffuserAnnexes
    {
        get => diffuserAnnexes;
        set => SetDiffuserAnnexes(value);
    }

    /// <summary>
    /// Updates the global public toggle. The per-file checks pass impacterFichiers false, so that
    /// only the toggle, Parapheur.Configuration and the parent change and the other files keep
    /// their own values.
    /// </summary>
    public void SetDiffuserAnnexes(bool nouvelleValeur, bool impacterFichiers = true)
    {
        // An unchanged value does nothing, so assigning the same value again leaves the per-file
        // flags as the user set them.
        if (this.DiffuserAnnexes == nouvelleValeur)
        {
            return;
        }

        diffuserAnnexes = nouvelleValeur;

        // Parapheur or its Configuration may be null at this point; the exception is swallowed so
        // the toggle and the files are still updated.
        try
        {
            this.Parapheur.Configuration.AnnexesPubliques = nouvelleValeur;
        }
        catch (Exception)
        {
            // Ignored
        }

        if (impacterFichiers)
        {
            // Every file takes the new value, the principal included.
            Fichiers?.ForEach(f => f.EstPublique = nouvelleValeur);

            // AnnexesPubliques holds nouvelleValeur once the write above succeeded, so in
            // ModeAjout turning the toggle on makes every file public and locks all Diffuser
            // checkboxes.
            if (this.ModeAjout && this.Parapheur.Configuration.AnnexesPubliques)
            {
                Fichiers?.ForEach(f => f.EstPublique = true);
                desactiverDiffuser = true;
            }
        }

        // Started but not awaited, because this method is synchronous; the parent is told of the
        // change even when impacterFichiers is false.
        DiffuserAnnexesChanged.InvokeAsync(nouvelleValeur);
    }

    [Parameter] public EventCallback<bool> DiffuserAnnexesChanged { get; set; }


    /// <summary>
    /// The comparison is on the reference, so edits made inside the same list do not reach this
    /// setter; the methods below raise FichiersChanged themselves after such edits.
    /// </summary>
    [Parameter]
    public List<Fichier> Fichiers
    {
        get => fichiers;
        set
        {
            if (fichiers == value)
            {
                return;
            }

            fichiers = value;
            FichiersChanged.InvokeAsync(value);
        }
    }

    /// <summary>
    /// Receives the documents removed while the dossier has a server id; SupprimerDocument adds to
    /// it, so it must hold a list at that point.
    /// </summary>
    [Parameter] public List<Fichier> FichiersASupprimer { get; set; }

    [Parameter] public EventCallback<List<Fichier>> FichiersASupprimerChanged { get; set; }

    [Parameter] public EventCallback<List<Fichier>> FichiersChanged { get; set; }

    /// <summary>
    /// Dossier title, written by several methods from file names with the extension stripped; each
    /// change is pushed to the parent.
    /// </summary>
    [Parameter]
    public string LibelleDossier
    {
        get => libelleDossier;
        set
        {
            if (libelleDossier == value)
            {
                return;
            }

            libelleDossier = value;
            LibelleDossierChanged.InvokeAsync(value);
        }
    }

    [Parameter] public EventCallback<string> LibelleDossierChanged { get; set; }

    /// <summary>
    /// Set from the form dialog when it returns a ReferentDocument.
    /// </summary>
    [Parameter]
    public Personne Referent
    {
        get => referent;
        set
        {
            if (referent == value)
            {
                return;
            }

            referent = value;
            ReferentChanged.InvokeAsync(value);
        }
    }

    [Parameter] public EventCallback<Personne> ReferentChanged { get; set; }

    /// <summary>
    /// When true, the Principal, Signer and Supprimer columns are dropped, the title and the
    /// options toolbar are hidden, and a first file is not made principal.
    /// </summary>
    [Parameter] public bool ModeAjout { get; set; }

    /// <summary>
    /// Only changes the table height, which becomes 30vh.
    /// </summary>
    [Parameter] public bool ModeAssistant { get; set; }
    [Parameter] public Module.Parapheur.Modeles.Parapheur Parapheur { get; set; }
    [Parameter] public EventCallback<Module.Parapheur.Modeles.Parapheur> ParapheurChanged { get; set; }

    [Parameter]
    public bool SignerAnnexes
    {
        get => signerAnnexes;
        set => SetSignerAnnexes(value);
    }

    /// <summary>
    /// Updates the global sign toggle, in the same way as SetDiffuserAnnexes, and writes it to
    /// AnnexesSignables.
    /// </summary>
    public void SetSignerAnnexes(bool nouvelleValeur, bool impacterFichiers = true)
    {
        if (this.SignerAnnexes == nouvelleValeur)
        {
            return;
        }

        signerAnnexes = nouvelleValeur;

        try
        {
            this.Parapheur.Configuration.AnnexesSignables = nouvelleValeur;
        }
        catch (Exception)
        {
            // Ignored
        }

        if (impacterFichiers)
        {
            // Only non-principal files are touched; the EstASigner flag of the principal stays as
            // it is.
            Fichiers?.Where(f => f.EstPrincipal == false).ToList().ForEach(f => f.EstASigner = nouvelleValeur);

            // A document to sign must be public, so turning signing on also turns DiffuserAnnexes
            // on and makes every file public; turning signing off leaves publicity alone.
            if (nouvelleValeur)
            {
                SetDiffuserAnnexes(nouvelleValeur);
            }
        }

        SignerAnnexesChanged.InvokeAsync(nouvelleValeur);
    }

    [Parameter] public EventCallback<bool> SignerAnnexesChanged { get; set; }

    /// <summary>
    /// Batch mode allows several principal documents; leaving it brings them down to one.
    /// </summary>
    [Parameter]
    public bool TraitementParLot
    {
        get => traitementParLot;
        set
        {
            if (traitementParLot == value)
            {
                return;
            }

            traitementParLot = value;

            if (!traitementParLot)
            {
                // Keeps the principal when there is exactly one; with none or several, the file at
                // index 0 becomes the principal. For example, three principals among four files
                // leave only the first file principal.
                Fichier fichierPrincipal = Fichiers.First();

                if (Fichiers.Where(f => f.EstPrincipal).ToList().Count == 1)
                {
                    fichierPrincipal = Fichiers.Where(f => f.EstPrincipal).ToList().First();
                }

                Fichiers.ForEach(f => f.EstPrincipal = false);

                Fichiers.Where(f => f == fichierPrincipal).ToList().First().EstPrincipal = true;
                // The dossier title follows the remaining principal, without extension: "note.pdf"
                // gives "note".
                LibelleDossier = Path.GetFileNameWithoutExtension(Fichiers.Where(f => f == fichierPrincipal).ToList().First().Libelle);
                FichiersChanged.InvokeAsync();
            }

            TraitementParLotChanged.InvokeAsync(value);
        }
    }

    [Parameter] public EventCallback<bool> TraitementParLotChanged { get; set; }

    /// <summary>
    /// Rows of the table and of the counter: files holding a signature and .p7s files are hidden
    /// here, though they stay in Fichiers and still count in the All and Any checks of the other
    /// methods.
    /// </summary>
    private List<Fichier> DocumentsAffiches => Fichiers.Where(f => !f.ContientSignature && !f.EstExtension(".p7s")).ToList();

    /// <summary>
    /// "100%" in normal use, "30vh" in assistant mode.
    /// </summary>
    private string HauteurComposantListeFichier => !ModeAssistant ? "100%" : "30vh";
    
    /// <summary>
    /// Handler of a per-file Diffuser checkbox: it sets the file, notifies the parent, then
    /// recomputes the toggle from all files with impacterFichiers false. With three files of which
    /// two are public, checking the third makes All true and turns DiffuserAnnexes on without
    /// changing the other files.
    /// </summary>
    public async Task VerificationDiffuser(bool valeur, Fichier fichier)
    {
        fichier.EstPublique = valeur;
        await FichiersChanged.InvokeAsync();
        SetDiffuserAnnexes(Fichiers.All(f => f.EstPublique == true), false);
    }

    /// <summary>
    /// Handler of a per-file Signer checkbox. Checking it also makes the file public; both toggles
    /// are then recomputed from every file. Because impacterFichiers is false, SignerAnnexes
    /// becoming true here does not force publicity on the other files.
    /// </summary>
    public async Task VerificationSigner(bool valeur, Fichier fichier)
    {
        fichier.EstASigner = valeur;
        if (valeur)
        {
            fichier.EstPublique = true;
        }

        await FichiersChanged.InvokeAsync();
        SetDiffuserAnnexes(Fichiers.All(f => f.EstPublique == true), false);
        SetSignerAnnexes(Fichiers.All(f => f.EstASigner == true), false);
    }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // If the static configuration cannot be read, depotUrl stays false and the URL button
            // is not shown.
            depotUrl = Module.Parapheur.Parapheur.Configuration.DepotViaURL;
        }
        catch (Exception)
        {
            // Ignored.
        }

        // With more than one file, the toggles are derived from the non-principal files. Going
        // through the setters means that, when a value changes, every file is rewritten to it.
        // Signing is set second, so a true SignerAnnexes also forces DiffuserAnnexes on.
        if (Fichiers.Count > 1)
        {
            DiffuserAnnexes = Fichiers.Where(f => !f.EstPrincipal).All(f => f.EstPublique);
            SignerAnnexes = Fichiers.Where(f => !f.EstPrincipal).All(f => f.EstASigner);
        }

        // Depositing forms depends on the authenticated user held in the Fluxor store.
        depotFormulaire = AuthentificationState.Value.PossedeFormulaire();
        StateHasChanged();
        await base.OnInitializedAsync();
    }


    /// <summary>
    /// Preview is disabled for any name without a .pdf extension (a null extension also counts as
    /// different) and while the upload is running.
    /// </summary>
    private static bool DisableApercu(Fichier fichier)
    {
        return Path.GetExtension(fichier.Libelle)?.ToLower() != ".pdf" || fichier.UploadEnCours;
    }

    /// <summary>
    /// Three routes. When Etat is 15, or there is neither content in memory nor a URL, the file is
    /// downloaded through ClientApi.Fichier. A file known only by its URL and name opens in a new
    /// tab through the JS function afficherDocumentDansNouvelOnglet. Any other file's bytes go to
    /// openPdfByByteArray.
    /// </summary>
    private async Task AfficherDocument(Fichier fichier)
    {
        if (this.Parapheur.Etat == 15 || (fichier.Contenu == null && string.IsNullOrEmpty(fichier.UrlFichier)))
        {
            ClientApi.Fichier fichierClientApi = new (HttpClient, JsRuntime);
            await fichierClientApi.Telecharger(fichier, Configuration);
            return;
        }

        try
        {
            if (fichier.Contenu == null && !string.IsNullOrEmpty(fichier.UrlFichier) && !string.IsNullOrEmpty(fichier.Libelle))
            {
                await JsRuntime.InvokeVoidAsync("afficherDocumentDansNouvelOnglet", fichier.UrlFichier, fichier.Libelle);
                return;
            }

            await JsRuntime.InvokeVoidAsync("openPdfByByteArray", fichier.Contenu);
        }
        catch (OutOfMemoryException)
        {
            Snackbar.Add(Resources.MesDocumentsFichierTropVolumineux, Severity.Error);
        }
        finally
        {
            // Runs on every way out of the try, including the early return for URL files.
            chargement = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Handler of the Principal toggle or checkbox for one file.
    /// </summary>
    private async Task ChangePrincipal(bool valeur, Fichier fichier)
    {
        // Resetting the class first lets the blink animation start again at the next exclusive
        // choice.
        cssClassMesDocuments = "mes-documents";

        // The last principal cannot be unchecked: when one or no file is principal, the uncheck is
        // refused with an error message.
        if (!valeur && Fichiers.Count(f => f.EstPrincipal) <= 1)
        {
            Snackbar.Add(Resources.PreprerSnackbarDocPrincipal, Severity.Error);
            return;
        }

        fichier.EstPrincipal = valeur;

        // Outside batch mode the choice is exclusive. The other files lose the flag and the chosen
        // one moves to index 0, where the blink rule and the JS scroll to the top make it visible.
        // The JS call is not awaited.
        if (!TraitementParLot)
        {
            _ = JsRuntime.InvokeVoidAsync("scrollTopListe", "mud-table-container");
            cssClassMesDocuments = "mes-documents-image-clignote";
            Fichiers.Where(f => f != fichier).ToList().ForEach(f => f.EstPrincipal = false);

            Fichiers.Remove(fichier);
            Fichiers.Insert(0, fichier);

            // The title is replaced only when it still matches some file's name without extension,
            // so a title typed by the user is kept. With the title "rapport" and the files
            // "rapport.pdf" and "annexe.docx", choosing the second one gives "annexe".
            if (Fichiers.Any(f => Path.GetFileNameWithoutExtension(f.Libelle) == Path.GetFileNameWithoutExtension(LibelleDossier)))
            {
                LibelleDossier = Path.GetFileNameWithoutExtension(fichier.Libelle);
            }
        }
        else
        {
            // In batch mode the title becomes the full Libelle of the principal when exactly one
            // file is principal, otherwise a resource text.
            string libelleDocumentPrincipal = Resources.MesDocumentsNomSeraPrincipal;

            if (Fichiers.Count(f => f.EstPrincipal) == 1)
            {
                libelleDocumentPrincipal = Fichiers.First(f => f.EstPrincipal).Libelle;
            }

            LibelleDossier = libelleDocumentPrincipal;
        }

        // A manual choice of principal ends the zip state, so the next NewOnInputFileChanged does
        // not clear the flags.
        if (!selectionZip)
        {
            selectionZip = true;
        }

        await FichiersChanged.InvokeAsync();
    }

    /// <summary>
    /// Asks the server to convert an uploaded annex, found by its Identifiant.
    /// </summary>
    private async Task<bool> ConvertirPdf(Fichier fichier)
    {
        return await PreparerClient.ConvertirAnnexePdf(fichier.Identifiant);
    }

    /// <summary>
    /// Wraps EnvoyerFichier. Whatever the outcome, the finally block clears UploadEnCours and
    /// re-renders. Only a success on a file without a signature shows the "transfer finished"
    /// message, which replaces the previous one.
    /// </summary>
    private async Task<bool> CreerAnnexe(Fichier fichier)
    {
        bool result = false;

        try
        {
            result = await EnvoyerFichier(fichier);

            return result;
        }
        finally
        {
            fichier.UploadEnCours = false;
            if (result && !fichier.ContientSignature)
            {
                if (transfertSnackbar != null)

                {
                    Snackbar.Remove(transfertSnackbar);
                }

                transfertSnackbar = Snackbar.Add(string.Format(Resources.MesDocumentsTransfertTermine, fichier.Libelle), Severity.Info);
            }

            StateHasChanged();
        }
    }

    /// <summary>
    /// Creates an empty dossier for the authenticated user and copies its server id and state onto
    /// Parapheur, which the later uploads use. On failure it shows a server error and returns
    /// false.
    /// </summary>
    private async Task<bool> CreerDossier()
    {
        Authentification.Modeles.Authentification authentification = AuthentificationState.Value.Authentification;

        (bool isSucces, int idParapheur, int etat) = await DossierClient.CreerDossier(authentification, true);

        if (!isSucces)
        {
            Snackbar.Add(Resources.ErreurServeur, Severity.Normal);
            return false;
        }

        this.Parapheur.Identifiant = idParapheur;
        this.Parapheur.Etat = etat;
        return true;
    }


    /// <summary>
    /// Chooses how to send a file. An already uploaded file marked for conversion is only
    /// converted. A file without bytes goes through the URL route. Any other file's bytes are
    /// posted with AjouterAnnexe.
    /// </summary>
    private async Task<bool> EnvoyerFichier(Fichier fichier)
    {
        if (fichier.Identifiant > 0 && fichier.ConvertirPdf)
        {
            return await ConvertirPdf(fichier);
        }

        if (fichier.Contenu == null)
        {
            return await EnvoyerFichiersViaUrl(fichier);
        }

        // Retries AjouterAnnexe: failures 1 to 3 loop again and the fourth one (nbTentatives 4)
        // gives up, so at most four calls are made. The file is then removed from the list, and
        // the error is logged and shown.
        int nbTentatives = 0;
        while (true)
        {
            nbTentatives++;
            if (!await AnnexeClient.AjouterAnnexe(this.Parapheur, fichier))
            {
                if (nbTentatives <= 3)
                {
                    continue;
                }

                Fichiers.Remove(fichier);
                string message = $"Erreur lors du téléchargement vers le serveur du document {fichier.Libelle}";
                Console.WriteLine(message);
                Snackbar.Add(message, Severity.Error);
                return false;
            }

            break;
        }

        // Corrompu is set by VerifierAnnexe, which runs before CreerAnnexe; the annex just sent is
        // then deleted on the server and the send counts as failed.
        if (fichier.Corrompu)
        {
            await AnnexeClient.SupprimerAnnexe(fichier.Identifiant);
            return false;
        }

        // Conversion runs only when it was asked for; without it, a successful upload returns
        // true.
        return !fichier.ConvertirPdf || await ConvertirPdf(fichier);
    }

    /// <summary>
    /// The server fetches the document from its URL; the JSON body carries the URL, the name, the
    /// principal flag and the dossier id.
    /// </summary>
    private async Task<bool> EnvoyerFichiersViaUrl(Fichier fichier)
    {
        if (string.IsNullOrEmpty(fichier.UrlFichier))
        {
            Snackbar.Add(string.Format(Resources.MesDocumentsDeposerUrlVide, fichier.Libelle), Severity.Error);
            return false;
        }

        var postData = new
        {
            urlFichier = fichier.UrlFichier,
            libelle = fichier.Libelle,
            estPrincipal = fichier.EstPrincipal,
            idParapheur = this.Parapheur.Identifiant
        };

        HttpResponseMessage request = await HttpClient.PostAsJsonAsync("ParapheurDossiers/DeposerDocumentViaURL", postData);

        string error = null;

        if (request.StatusCode == HttpStatusCode.OK)
        {
            // Newtonsoft returns a string for a JSON string body and an object for a JSON object.
            // A string is taken as the server's error message; an object supplies identifiant and
            // taille.
            dynamic result = JsonConvert.DeserializeObject(await request.Content.ReadAsStringAsync());

            if (result.GetType() == typeof(string))
            {
                error = result;
            }
            else if (result != null)
            {
                fichier.Identifiant = result.identifiant;
                fichier.Taille = result.taille;
                return true;
            }
        }

        // Any other outcome, such as a status other than OK, falls back to the generic message,
        // and the failed file is then taken out of the list.
        error ??= string.Format(Resources.MesDocumentsDeposerUrlErreur, fichier.Libelle);

        Snackbar.Add(error, Severity.Error);

        Fichiers.Remove(fichier);

        return false;
    }

    /// <summary>
    /// Unpacks the uploaded zip into Fichier objects marked as uploading. An I/O error or invalid
    /// data shows a message and returns null.
    /// </summary>
    private async Task<List<Fichier>> ExtractionFichierZip(InputFileChangeEventArgs e)
    {
        try
        {
            chargement = true;
            selectionZip = true;
            FichiersDuZip.Clear();
            // int.MaxValue lifts the default size limit of OpenReadStream, so large archives can
            // be read.
            List<Fichier> fichiersDuZip = await ZipService.ExtractFiles(e.File.OpenReadStream(int.MaxValue));
            fichiersDuZip.ForEach(f => f.UploadEnCours = true);

            return fichiersDuZip;
        }
        catch (IOException ex)
        {
            Console.WriteLine(ex.Message);
            Snackbar.Add("Une erreur est survenu, veuillez consulter la console du navigateur pour plus d'informations", Severity.Error);
            return null;
        }
        catch (InvalidDataException ex)
        {
            Console.WriteLine(ex.Message);
            Snackbar.Add("Une erreur est survenu, le fichier zip est peut-être protégé par un mot de passe", Severity.Error);
            return null;
        }
        finally
        {
            // Left false on every way out; ChoisirFichierPrincipalZip sets it back to true when a
            // principal is kept or chosen.
            selectionZip = false;
            chargement = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Handler of the upload button. The dossier must exist before anything is sent, so it is
    /// created first, and the whole handler stops if that fails.
    /// </summary>
    private async Task NewOnInputFileChanged(InputFileChangeEventArgs e)
    {
        if (this.Parapheur.Identifiant <= 0)
        {
            try
            {
                chargement = true;
                if (!await CreerDossier())
                {
                    return;
                }
            }
            finally
            {
                chargement = false;
            }
        }

        // Exactly one file whose name ends in .zip (in any case) is unpacked; a selection of
        // several files, zips included, is uploaded as it is.
        if (e.FileCount == 1 && e.File.Name.ToLower().EndsWith(".zip"))
        {
            List<Fichier> fichiersDuZip = await ExtractionFichierZip(e);
            if (fichiersDuZip != null)
            {
                fichiersDuZip = await ChoisirFichierPrincipalZip(fichiersDuZip);
                await TraitementFichiersZip(fichiersDuZip);
                // A zip names the dossier after the archive, replacing any earlier title.
                LibelleDossier = Path.GetFileNameWithoutExtension(e.File.Name);
            }
        }
        else
        {
            await TraitementFichier(e);
        }

        // Nothing is left to adjust if every file was rejected.
        if (!Fichiers.Any())
        {
            return;
        }

        if (!this.ModeAjout)
        {
            // Outside ModeAjout the file at index 0 is marked principal, in addition to any
            // principal already present.
            Fichiers.First().EstPrincipal = true;
        }

        // The following steps apply to every file in the list, not only to the new ones. The
        // ModeAjout lock comes first, then the two toggles. The reset for a zip without a chosen
        // principal comes last and overrides them all.
        if (this.ModeAjout && this.Parapheur.Configuration.AnnexesPubliques)
        {
            desactiverDiffuser = true;
            Fichiers.ForEach(f => f.EstPublique = true);
        }

        if (DiffuserAnnexes)
        {
            Fichiers.ForEach(f => f.EstPublique = true);
        }

        if (SignerAnnexes)
        {
            Fichiers.ForEach(f => f.EstASigner = true);
        }

        if (!selectionZip)
        {
            Fichiers.ForEach(f => f.EstPrincipal = false);
            Fichiers.ForEach(f => f.EstASigner = false);
            Fichiers.ForEach(f => f.EstPublique = false);
        }

        if (string.IsNullOrEmpty(LibelleDossier))
        {
            // When the title is still empty, it falls back to the first file's name without
            // extension.
            LibelleDossier = Path.GetFileNameWithoutExtension(Fichiers.First().Libelle);
        }

        StateHasChanged();
    }

    /// <summary>
    /// Header toggle for conversion. If any file is marked, all files are unmarked; otherwise every
    /// name not ending in .pdf is marked. With "a.docx" and "b.pdf" both unmarked, one click marks
    /// a.docx only and a second click unmarks it.
    /// </summary>
    private async Task OnClickHeaderConvertirPdf()
    {
        if (Fichiers.Count == 0)
        {
            return;
        }

        if (Fichiers.Any(f => f.ConvertirPdf))
        {
            Fichiers.ForEach(f => f.ConvertirPdf = false);
        }
        else
        {
            foreach (Fichier fichier in Fichiers)
            {
                fichier.ConvertirPdf = !fichier.Libelle.ToLower().EndsWith(".pdf");
            }
        }

        await FichiersChanged.InvokeAsync();
    }

    /// <summary>
    /// A click on the Diffuser header does nothing while signing is on, since files to sign must
    /// stay public. It also does nothing when there is only one file.
    /// </summary>
    private async Task OnClickHeaderDiffuserAnnexes()
    {
        if (SignerAnnexes)
        {
            return;
        }

        if (Fichiers.Count == 1)
        {
            return;
        }

        SetDiffuserAnnexes(!DiffuserAnnexes);

        await FichiersChanged.InvokeAsync();
    }

    /// <summary>
    /// A click on the Principal header only acts in batch mode. With several principals, every file
    /// but the first loses the flag and the first keeps its own value; with one or none, every file
    /// becomes principal.
    /// </summary>
    private async Task OnClickHeaderPrincipal()
    {
        if (!TraitementParLot)
        {
            return;
        }

        if (Fichiers.Count(f => f.EstPrincipal) > 1)
        {
            Fichiers.TakeLast(Fichiers.Count - 1).ToList().ForEach(f => f.EstPrincipal = false);
        }
        else
        {
            Fichiers.ForEach(f => f.EstPrincipal = true);
        }

        await FichiersChanged.InvokeAsync();
    }

    /// <summary>
    /// A click on the Signer header flips SignerAnnexes for the non-principal files; it is ignored
    /// when there is only one file.
    /// </summary>
    private async Task OnClickHeaderSignerAnnexes()
    {
        if (Fichiers.Count == 1)
        {
            return;
        }

        SetSignerAnnexes(!SignerAnnexes);

        await FichiersChanged.InvokeAsync();
    }

    /// <summary>
    /// The URL dialog returns a Fichier; a cancel or any other result type ends the handler.
    /// </summary>
    private async Task OpenPopUpFichierUrl()
    {
        DialogParameters parameters = new ();
        var displayDialog = DialogService.Show<DialogFichierUrl>(Resources.LibellePopUpFichierUrl, parameters, DialogOptions);
        var result = await displayDialog.Result;

        if (result.Canceled)
        {
            return;
        }

        Fichier fichier = result.Data as Fichier;

        if (fichier == null)
        {
            return;
        }

        // Le document est déposé dans le dossier : un nouveau dossier est d'abord créé, comme pour un fichier ou un formulaire.
        if (this.Parapheur.Identifiant <= 0 && !await CreerDossier())
        {
            return;
        }

        // The first document names the dossier if it has no title yet and, outside ModeAjout,
        // becomes principal.
        if (Fichiers.Count < 1)
        {
            if (string.IsNullOrEmpty(LibelleDossier))
            {
                LibelleDossier = Path.GetFileNameWithoutExtension(fichier.Libelle);
            }

            if (!this.ModeAjout)
            {
                fichier.EstPrincipal = true;
            }
        }

        // Annexes follow the two toggles; the principal keeps its own flags.
        if (!fichier.EstPrincipal)
        {
            fichier.EstASigner = SignerAnnexes;
            fichier.EstPublique = DiffuserAnnexes;
        }

        // Added before sending, so that EnvoyerFichiersViaUrl or the retry loop can remove it
        // again on failure.
        Fichiers.Add(fichier);

        // CreerAnnexe goes through EnvoyerFichier, which takes the URL route when the file has no
        // Contenu.
        await CreerAnnexe(fichier);

        StateHasChanged();
    }

    /// <summary>
    /// The form dialog receives the dossier id as IdMessage, so the dossier is created first when
    /// it is missing.
    /// </summary>
    private async Task OpenPopUpFormulaire()
    {
        if (this.Parapheur.Identifiant <= 0)
        {
            await CreerDossier();
        }

        DialogParameters parameters = new () { { "IdMessage", this.Parapheur.Identifiant } };
        IDialogReference displayDialog = DialogService.Show<DialogFormulaire>(Resources.LibellePopUpFormulaire, parameters, DialogOptions);
        DialogResult result = await displayDialog.Result;

        if (result.Canceled)
        {
            return;
        }

        // The dialog data is read dynamically; it is expected to expose ReferentDocument and
        // Fichiers members.
        dynamic donnees = result.Data;
        Personne personne = donnees.ReferentDocument as Personne;
        List<Fichier> fichiers = donnees.Fichiers as List<Fichier>;

        if (!fichiers.Any())
        {
            return;
        }

        // Marking the files as forms makes DisabledOptionPrincipal lock the Principal column once
        // a form is principal.
        fichiers.ForEach(f => f.IsFormulaire = true);

        if (personne != null)
        {
            Referent = personne;
        }

        // The first form file may become principal when the list was empty; the others are annexes
        // and follow the two toggles.
        Fichier fichier = fichiers.First();

        List<Fichier> fichiersAAjouter = fichiers.Skip(1).ToList();


        if (Fichiers.Count < 1)
        {
            if (string.IsNullOrEmpty(LibelleDossier))
            {
                LibelleDossier = Path.GetFileNameWithoutExtension(fichier.Libelle);
            }

            if (!this.ModeAjout)
            {
                fichier.EstPrincipal = true;
            }
        }

        fichiersAAjouter.ForEach(f =>
        {
            f.EstASigner = SignerAnnexes;
            f.EstPublique = DiffuserAnnexes;
        });

        // All form files, the first one included, are appended at the end of the list.
        Fichiers.AddRange(fichiers);
        StateHasChanged();
    }

    /// <summary>
    /// Renames a document through a dialog. The server is updated before the local name, so a
    /// failed rename leaves the row unchanged and shows an error.
    /// </summary>
    private async Task EditerLibelleDocument(Fichier annexe)
    {
        var parameters = new DialogParameters { { "FichierBase", annexe } };
        var displayDialog = DialogService.Show<DialogEditerLibelleDocument>(Resources.EditerLibelleDocument, parameters);
        var result = await displayDialog.Result;

        if (result.Canceled)
        {
            return;
        }

        string nouveauLibelle = (string)result.Data;

        // Appel a l'API pour mettre a jour le document

        if (!await AnnexeClient.ModifierLibelleDocument(annexe.Identifiant, nouveauLibelle))
        {
            Snackbar.Add(Resources.ErreurModificationLibelleDocument, Severity.Error);
            return;
        }

        annexe.Libelle = nouveauLibelle;
        Snackbar.Add(Resources.SuccessModificationLibelleDocument, Severity.Success);
        await FichiersChanged.InvokeAsync();
    }

    /// <summary>
    /// Removes a row locally. If the principal is removed, the file now at index 0 is promoted, so
    /// the list keeps a principal as long as it has files.
    /// </summary>
    private async Task SupprimerDocument(Fichier annexe)
    {
        Fichiers.Remove(annexe);

        if (annexe.EstPrincipal && Fichiers.Any())
        {
            Fichiers.First().EstPrincipal = true;
        }

        // Recorded in FichiersASupprimer only when the dossier already has a server id.
        if (this.Parapheur.Identifiant > 0)
        {
            FichiersASupprimer.Add(annexe);
        }

        await FichiersChanged.InvokeAsync();
    }

    /// <summary>
    /// Uploads browser files one at a time. Each file is added to the list with its spinner and
    /// rendered, then read, checked and sent, before the next one starts.
    /// </summary>
    private async Task TraitementFichier(InputFileChangeEventArgs e)
    {
        const int nombreMaxFichiers = 1000;

        // Checked before GetMultipleFiles, which throws when more files than its maximum are
        // selected. The whole selection is refused with a warning that shows the limit and the
        // count.
        if (e.FileCount > nombreMaxFichiers)
        {
            Snackbar.Add(string.Format(Resources.MesDocumentsNombreLimiteImport, nombreMaxFichiers, e.FileCount), Severity.Warning);
            return;
        }

        IReadOnlyList<IBrowserFile> fichiersATraiter = e.GetMultipleFiles(nombreMaxFichiers);

        foreach (IBrowserFile browserFile in fichiersATraiter)
        {
            // A name already in the list is skipped with a warning. The comparison uses the raw
            // name, before truncation, and is case-sensitive.
            if (Fichiers.Any(a => a.Libelle == browserFile.Name))
            {
                Snackbar.Add(Resources.PreparerErreurUploadDocument, Severity.Warning);
                continue;
            }

            string nomTraite = TraitementNomFichier(browserFile.Name);

            // An empty name is rejected with an error and the file is skipped.
            if (string.IsNullOrEmpty(nomTraite))
            {
                Snackbar.Add(Resources.ErreurObtenirLenthDossierTemps, Severity.Error);
                continue;
            }

            Fichier fichier = new ()
            {
                Libelle = nomTraite,
                Taille = browserFile.Size,
                UploadEnCours = true,
                EstASigner = false,
                EstPublique = false
            };

            Fichiers.Add(fichier);

            StateHasChanged();

            await VerifierContenuEtEnvoyerFichier(browserFile, fichier);
        }
    }


    /// <summary>
    /// L'utilisateur choisit le document principal du zip (DialogFichierZip), placé en tête ; sans choix, aucun document n'est principal.
    /// Un dossier qui a déjà son document principal le garde : les fichiers du zip y sont des annexes, sans choix à faire.
    /// </summary>
    private async Task<List<Fichier>> ChoisirFichierPrincipalZip(List<Fichier> fichiers)
    {
        if (Fichiers.Any(f => f.EstPrincipal))
        {
            selectionZip = true;
            return fichiers;
        }

        FichiersDuZip = fichiers;
        DialogParameters parametres = new() { { nameof(DialogFichierZip.FichiersDuZip), fichiers } };
        DialogResult resultat = await DialogService.Show<DialogFichierZip>(Resources.PreprerLibellePopUpZip, parametres, DialogOptions).Result;
        // A cancel, a result that is not a list, or a list without a principal all give null. The
        // files then come back in their order and selectionZip stays false, so
        // NewOnInputFileChanged clears every flag.
        Fichier principal = (resultat.Canceled ? null : resultat.Data as List<Fichier>)?.FirstOrDefault(f => f.EstPrincipal);
        if (principal == null)
        {
            return fichiers;
        }

        selectionZip = true;
        // Ordering by a bool in descending order puts the chosen file first. The sort is stable,
        // so the others keep their order: [a, b, c] with b chosen gives [b, a, c].
        return fichiers.OrderByDescending(f => f == principal).ToList();
    }

    /// <summary>
    /// Same flow for zip entries, whose content comes from the extraction: names are truncated, and
    /// each file is added, rendered, checked and sent in turn.
    /// </summary>
    private async Task TraitementFichiersZip(List<Fichier> fichiers)
    {
        foreach (Fichier fichier in fichiers)
        {
            string nomTraite = TraitementNomFichier(fichier.Libelle);

            if (string.IsNullOrEmpty(nomTraite))
            {
                Snackbar.Add(Resources.ErreurObtenirLenthDossierTemps, Severity.Error);
                continue;
            }

            fichier.Libelle = nomTraite;
            Fichiers.Add(fichier);

            StateHasChanged();

            await VerifierContenuEtEnvoyerFichier(fichier);
        }
    }

    /// <summary>
    /// Caps names at 100 characters while keeping the extension, and warns with both the old and
    /// the new name. A 120-character name ending in ".pdf" keeps its first 96 characters plus
    /// ".pdf", which makes 100 in all.
    /// </summary>
    private string TraitementNomFichier(string nomFichierBase)
    {
        int nombreCaractereMax = 100;
        string nomFichier = nomFichierBase;

        if (nomFichier.Length > nombreCaractereMax)
        {
            string nomFichierAvantModif = nomFichier;
            string extension = Path.GetExtension(nomFichier);
            nomFichier = $"{nomFichier.Substring(0, nombreCaractereMax - extension.Length)}{extension}";

            Snackbar.Add(string.Format(Resources.AvertissementNomFichierTronque, nomFichierAvantModif, nomFichier), Severity.Warning);
        }

        return nomFichier;
    }

    /// <summary>
    /// Server-side check of a file through a new Annexe client built on the shared HttpClient. On
    /// failure the file is flagged Corrompu and removed from the list, the message is shown and
    /// logged, and its annex is deleted when it already has an id.
    /// </summary>
    private async Task VerifierAnnexe(Fichier fichier)
    {
        ClientApi.Annexe annexeClient = new (HttpClient);

        Core.Modeles.RetourApi<string> retourApi = await annexeClient.VerifierAnnexe(fichier);

        if (retourApi.IsSucces)
        {
            return;
        }

        fichier.Corrompu = true;
        Snackbar.Add(retourApi.Message, Severity.Error);

        Console.WriteLine(retourApi.Message);
        Fichiers.Remove(fichier);

        if (fichier.Identifiant > 0)
        {
            await AnnexeClient.SupprimerAnnexe(fichier.Identifiant);
        }
    }

    /// <summary>
    /// Reads the whole browser file into memory, then checks and sends it. A zero-byte file leaves
    /// Contenu null, so EnvoyerFichier takes the URL route for it.
    /// </summary>
    private async Task VerifierContenuEtEnvoyerFichier(IBrowserFile browserFile, Fichier fichier)
    {
        byte[] contenu = null;

        if (browserFile.Size > 0)
        {
            MemoryStream ms = new ();
            try
            {
                // int.MaxValue lifts the default read limit of OpenReadStream.
                await browserFile.OpenReadStream(int.MaxValue).CopyToAsync(ms);
                contenu = ms.ToArray();
            }
            finally
            {
                if (ms != null)
                {
                    await ms.DisposeAsync();
                }
            }
        }

        fichier.Contenu = contenu;

        // Checking comes first. A file flagged Corrompu is still passed to CreerAnnexe, and
        // EnvoyerFichier then deletes it on the server after the upload.
        await VerifierAnnexe(fichier);
        await CreerAnnexe(fichier);
    }
    /// <summary>
    /// Overload for zip entries, which already carry their content.
    /// </summary>
    private async Task VerifierContenuEtEnvoyerFichier(Fichier fichier)
    {
        await VerifierAnnexe(fichier);
        await CreerAnnexe(fichier);
    }

    /// <summary>
    /// Tooltip of the form button, which is disabled whenever a principal exists.
    /// </summary>
    private string ToolTipAjoutFormulaire()
    {
        if (Fichiers.Any(f => f.EstPrincipal))
        {
            return "Impossible d’ajouter un formulaire. Un document principal est déjà présent.";
        }

        return Resources.ToolTipBoutonDepotFormulaire;
    }

    /// <summary>
    /// Calls the JS function setCheckboxRole after every render, not only the first one.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await JsRuntime.InvokeVoidAsync("setCheckboxRole");
        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Lets a holder of the component set both toggles. They go through the setters, so the files
    /// are rewritten, and a true signer forces DiffuserAnnexes on whatever diffuser was.
    /// </summary>
    public void ActualiserOptions(bool diffuser, bool signer)
    {
        DiffuserAnnexes = diffuser;
        SignerAnnexes = signer;
        StateHasChanged();
    }

    /// <summary>
    /// A form set as principal locks the choice and shows a tooltip of its own; otherwise the text
    /// follows the file's state.
    /// </summary>
    private string TooltipOptionPrincipal(Fichier fichier)
    {
        if (DisabledOptionPrincipal())
        {
            return Resources.TooltipInterditPrincipalFormulaire;
        }
        return fichier.EstPrincipal ? Resources.PreparerLibelleBoutonPrincipal : Resources.PreparerLibelleBoutonNonPrincipal;
    }

    private bool DisabledOptionPrincipal()
    {
        // On ne peut pas cocher principal si le fichier est un formulaire
        return Fichiers.Any(f => f.EstPrincipal && f.IsFormulaire);
    }

    /// <summary>
    /// Builds the markup in code. Each RenderFragment lambda gets its own builder, so sequence
    /// numbers start again at 0 inside it; they must stay constant for each position so that Blazor
    /// can diff renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudGrid>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(grille =>
        {
            grille.OpenComponent<MudItem>(0);
            grille.AddComponentParameter(1, "xs", 12);
            grille.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudPaper>(0);
                item.AddComponentParameter(1, "Elevation", 0);
                item.AddAttribute(2, "ChildContent", (RenderFragment)(papier =>
                {
                    papier.OpenComponent<MudField>(0);
                    papier.AddComponentParameter(1, "DisableUnderLine", true);
                    papier.AddComponentParameter(2, "Class", "field-mes-documents");
                    papier.AddAttribute(3, "ChildContent", (RenderFragment)ConstruireContenu);
                    papier.CloseComponent();
                }));
                item.CloseComponent();
            }));
            grille.CloseComponent();
        }));
        builder.CloseComponent();

        // Inline style block. The margin of .field-mes-documents is -30px in ModeAjout and 0
        // otherwise.
        builder.OpenElement(2, "style");
        builder.AddMarkupContent(3, "\n    .mes-documents-image-clignote .mud-table-body .mud-table-row:first-child {\n        animation-duration: 1.5s;\n        animation-name: clignoter;\n        animation-iteration-count: 1;\n        transition: none;\n    }\n\n    .field-mes-documents {\n        margin-top: ");
        builder.AddContent(4, ModeAjout ? "-30px" : "0");
        builder.AddMarkupContent(5, "\n    }\n\n    .itemMobile {\n        margin-top: auto;\n        margin-bottom: auto;\n        width: 100%;\n    }\n\n    .toolbar-options-fichiers .mud-switch {\n        margin-bottom: 0 !important;\n    }\n\n    .mes-documents .mud-table-container {\n        display: inline-table !important;\n    }\n");
        builder.CloseElement();
    }

    /// <summary>
    /// Renders the title outside ModeAjout and a help text hidden below the md breakpoint, then the
    /// centred grid of buttons and documents.
    /// </summary>
    private void ConstruireContenu(RenderTreeBuilder builder)
    {
        if (!ModeAjout)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h6);
            builder.AddComponentParameter(2, "Color", Color.Primary);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(texte => texte.AddContent(0, Resources.PreparerTitreDocument)));
            builder.CloseComponent();
        }

        if (!Partage.Helpers.Ui.IsSmallerThanMd())
        {
            builder.OpenComponent<MudItem>(4);
            builder.AddComponentParameter(5, "Style", "text-align: center; margin-top:0px;");
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(texte => texte.AddContent(0, Partage.Composants.PartageResources.ChargerDocuments)));
            builder.CloseComponent();
        }

        builder.OpenComponent<MudItem>(7);
        builder.AddComponentParameter(8, "Class", "d-flex align-center justify-center mud-width-full pb-2");
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(centre =>
        {
            centre.OpenComponent<MudItem>(0);
            centre.AddComponentParameter(1, "xs", 11);
            centre.AddAttribute(2, "ChildContent", (RenderFragment)(colonne =>
            {
                colonne.OpenComponent<MudGrid>(0);
                colonne.AddAttribute(1, "ChildContent", (RenderFragment)ConstruireGrilleDocuments);
                colonne.CloseComponent();
            }));
            centre.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The add buttons come first and stay visible. While chargement is set, a loading indicator
    /// replaces the rest; an empty list ends here. Otherwise the options toolbar (outside
    /// ModeAjout), the table and the document count follow.
    /// </summary>
    private void ConstruireGrilleDocuments(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "Class", "d-flex");
        builder.AddComponentParameter(2, "Style", "margin-top:10px; margin-left: auto; margin-right: auto;");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(boutons =>
        {
            boutons.OpenComponent<MudGrid>(0);
            boutons.AddComponentParameter(1, "Spacing", 2);
            boutons.AddComponentParameter(2, "Class", "align-center");
            boutons.AddAttribute(3, "ChildContent", (RenderFragment)(ligne =>
            {
                ligne.OpenComponent<MudItem>(0);
                ligne.AddComponentParameter(1, "Class", "d-flex");
                ligne.AddAttribute(2, "ChildContent", (RenderFragment)ConstruireBoutonsAjout);
                ligne.CloseComponent();
            }));
            boutons.CloseComponent();
        }));
        builder.CloseComponent();

        if (chargement)
        {
            builder.OpenComponent<MudItem>(4);
            builder.AddComponentParameter(5, "xs", 12);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(attente =>
            {
                attente.OpenComponent<Partage.Composants.Chargement>(0);
                attente.CloseComponent();
            }));
            builder.CloseComponent();
            return;
        }

        if (!Fichiers.Any())
        {
            return;
        }

        if (!ModeAjout)
        {
            builder.OpenComponent<MudItem>(7);
            builder.AddComponentParameter(8, "Class", "d-flex flex-column flex-md-row toolbar-options-fichiers");
            builder.AddComponentParameter(9, "xs", 12);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)ConstruireOptions);
            builder.CloseComponent();
        }

        builder.OpenComponent<MudItem>(11);
        builder.AddComponentParameter(12, "xs", 12);
        builder.AddAttribute(13, "ChildContent", (RenderFragment)(liste =>
        {
            liste.OpenComponent<MudList<Fichier>>(0);
            liste.AddComponentParameter(1, "Dense", true);
            liste.AddAttribute(2, "ChildContent", (RenderFragment)ConstruireTableau);
            liste.CloseComponent();

            liste.OpenElement(3, "div");
            liste.AddContent(4, "Nombre de documents : ");
            // Counts DocumentsAffiches, so signature and .p7s files are left out of the number.
            liste.AddContent(5, DocumentsAffiches.Count);
            liste.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders the upload button, which accepts several files. The form button appears when
    /// depotFormulaire is set and is disabled once a principal exists. The URL button and its help
    /// icon appear when depotUrl is set.
    /// </summary>
    private void ConstruireBoutonsAjout(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Partage.Composants.IconBouton>(0);
        builder.AddComponentParameter(1, "Tooltip", Partage.Composants.PartageResources.LibelleDragAndDropMultiple);
        builder.AddComponentParameter(2, "InputMultipleFile", true);
        builder.AddComponentParameter(3, "IsInputFile", true);
        builder.AddComponentParameter(4, "Icon", IconeTeleverser);
        builder.AddComponentParameter(5, "Color", Color.Primary);
        builder.AddComponentParameter(6, "Variant", Variant.Filled);
        builder.AddComponentParameter(7, "Libelle", Resources.LibelleBoutonAjoutAnnexe);
        builder.AddComponentParameter(8, "AriaLabel", Partage.Composants.PartageResources.ChargerDocuments + " " + Resources.LibelleBoutonAjoutAnnexe);
        builder.AddComponentParameter(9, "OnInputFileChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, NewOnInputFileChanged));
        builder.CloseComponent();

        if (depotFormulaire)
        {
            builder.OpenComponent<Partage.Composants.IconBouton>(10);
            builder.AddComponentParameter(11, "Tooltip", ToolTipAjoutFormulaire());
            builder.AddComponentParameter(12, "Disabled", Fichiers.Any(f => f.EstPrincipal));
            builder.AddComponentParameter(13, "Icon", IconeFormulaire);
            builder.AddComponentParameter(14, "Color", Color.Primary);
            builder.AddComponentParameter(15, "Variant", Variant.Filled);
            builder.AddComponentParameter(16, "Libelle", Resources.LibelleBoutonAjoutAnnexeDepuisFormulaire);
            builder.AddComponentParameter(17, "AriaLabel", Partage.Composants.PartageResources.ChargerDocuments + " " + Resources.LibelleBoutonAjoutAnnexeDepuisFormulaire);
            builder.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create(this, OpenPopUpFormulaire));
            builder.CloseComponent();
        }

        if (depotUrl)
        {
            builder.OpenComponent<Partage.Composants.IconBouton>(20);
            builder.AddComponentParameter(21, "Icon", IconeLien);
            builder.AddComponentParameter(22, "Color", Color.Primary);
            builder.AddComponentParameter(23, "Variant", Variant.Filled);
            builder.AddComponentParameter(24, "Libelle", Resources.LibelleBoutonAjoutAnnexeDepuisURL);
            builder.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create(this, OpenPopUpFichierUrl));
            builder.CloseComponent();

            AjouterAideInfo(builder, 30, Resources.ToolTipBoutonDepotUrl, null, "margin-top: 6px");
        }
    }

    /// <summary>
    /// The global switches call the property setters, so flipping a switch rewrites every file's
    /// flag. The Diffuser switch is disabled while signing is on.
    /// </summary>
    private void ConstruireOptions(RenderTreeBuilder builder)
    {
        AjouterInterrupteur(builder, 0, Resources.PreparerLibelleBoutonToutSigner, false, SignerAnnexes, valeur => SignerAnnexes = valeur);
        AjouterInterrupteur(builder, 10, Resources.PreparerLibelleBoutonToutDiffuser, SignerAnnexes, DiffuserAnnexes, valeur => DiffuserAnnexes = valeur);

        // When Etat is 15, the batch switch and the missing-principal warning are not rendered.
        if (this.Parapheur.Etat == 15)
        {
            return;
        }

        builder.OpenComponent<MudItem>(20);
        builder.AddComponentParameter(21, "Class", "d-flex");
        builder.AddAttribute(22, "ChildContent", (RenderFragment)(lot =>
        {
            AjouterInterrupteur(lot, 0, Resources.PreparerLibelleBoutontraitementLot, false, TraitementParLot, valeur => TraitementParLot = valeur);
            AjouterAideInfo(lot, 10, Resources.ToolTipBoutontraitementLot, "align-self: center;", null);
        }));
        builder.CloseComponent();

        // Warning shown outside ModeAjout while no file is principal.
        if (!Fichiers.Any(f => f.EstPrincipal) && !ModeAjout)
        {
            builder.OpenComponent<MudItem>(30);
            builder.AddComponentParameter(31, "Class", "ml-2 d-flex align-self-center");
            builder.AddAttribute(32, "ChildContent", (RenderFragment)(erreur =>
            {
                erreur.OpenComponent<MudIcon>(0);
                erreur.AddComponentParameter(1, "Icon", IconeAvertissement);
                erreur.AddComponentParameter(2, "Color", Color.Error);
                erreur.CloseComponent();

                erreur.OpenElement(3, "span");
                erreur.AddAttribute(4, "class", "ml-1");
                erreur.AddAttribute(5, "style", "color: var(--mud-palette-error); align-self: inherit;");
                erreur.AddContent(6, Resources.ErreurDocPrincipalRequis);
                erreur.CloseElement();
            }));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Rows come from DocumentsAffiches; the class taken from cssClassMesDocuments carries the
    /// first-row blink.
    /// </summary>
    private void ConstruireTableau(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTable<Fichier>>(0);
        builder.AddComponentParameter(1, "Class", cssClassMesDocuments);
        builder.AddComponentParameter(2, "Items", DocumentsAffiches);
        builder.AddComponentParameter(3, "Hover", true);
        builder.AddComponentParameter(4, "Height", HauteurComposantListeFichier);
        builder.AddComponentParameter(5, "FixedHeader", true);
        builder.AddComponentParameter(6, "Dense", true);
        builder.AddComponentParameter(7, "Breakpoint", Breakpoint.None);
        builder.AddComponentParameter(8, "HorizontalScrollbar", true);
        builder.AddComponentParameter(9, "Elevation", 0);
        builder.AddAttribute(10, "ColGroup", (RenderFragment)ConstruireColonnes);
        builder.AddAttribute(11, "HeaderContent", (RenderFragment)ConstruireEntetes);
        builder.AddAttribute(12, "RowTemplate", (RenderFragment<Fichier>)(fichier => ligne => ConstruireLigne(ligne, fichier)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Column widths must match the headers and cells. ModeAjout gives 6 columns: 70+5+5+10+5+5 =
    /// 100%. Otherwise there are 9 columns: 55+5+5+10+5+5+5+5+5 = 100%, the extra three being
    /// Principal, Signer and Supprimer.
    /// </summary>
    private void ConstruireColonnes(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "col");
        builder.AddAttribute(1, "style", "width: " + (ModeAjout ? "70%" : "55%") + ";");
        builder.CloseElement();
        builder.AddMarkupContent(2, "<col style=\"width: 5%;\"><col style=\"width: 5%;\"><col style=\"width: 10%;\">");

        if (!ModeAjout)
        {
            builder.AddMarkupContent(3, "<col style=\"width: 5%;\"><col style=\"width: 5%;\">");
        }

        builder.AddMarkupContent(4, "<col style=\"width: 5%;\"><col style=\"width: 5%;\">");

        if (!ModeAjout)
        {
            builder.AddMarkupContent(5, "<col style=\"width: 5%;\">");
        }
    }

    /// <summary>
    /// Headers use sequences 0 to 80 in steps of 10, since AjouterEntete uses up to sequence+3. The
    /// Principal header only acts in batch mode; Signer, Diffuser and conversion are always
    /// clickable.
    /// </summary>
    private void ConstruireEntetes(RenderTreeBuilder builder)
    {
        AjouterEntete(builder, 0, null, null, Resources.PreparerLibelleTableauNom);
        AjouterEntete(builder, 10, null, null, null);
        AjouterEntete(builder, 20, "white-space: nowrap;", null, Resources.ApercuPDF);
        AjouterEntete(builder, 30, null, null, Resources.PreparerLibelleTableauTaille);

        if (!ModeAjout)
        {
            AjouterEntete(builder, 40, TraitementParLot ? "cursor: pointer" : "", OnClickHeaderPrincipal, Resources.PreparerLibelleTableauPrincipal);
            AjouterEntete(builder, 50, "cursor: pointer", OnClickHeaderSignerAnnexes, Resources.PreparerLibelleTableauSigner);
        }

        AjouterEntete(builder, 60, "cursor: pointer", OnClickHeaderDiffuserAnnexes, Resources.PreparerLibelleTableauDiffuser);
        AjouterEntete(builder, 70, "cursor: pointer; white-space: nowrap;", OnClickHeaderConvertirPdf, Resources.PreparerLibelleCoversionPdf);

        if (!ModeAjout)
        {
            AjouterEntete(builder, 80, null, null, Resources.Supprimer);
        }
    }

    private void ConstruireLigne(RenderTreeBuilder builder, Fichier fichier)
    {
        AjouterCellule(builder, 0, Resources.PreparerLibelleTableauNom, "overflow-wrap: anywhere; min-width:250px;", nom => ConstruireCelluleNom(nom, fichier));

        AjouterCellule(builder, 10, Resources.EditerLibelleDocument, "text-align: center;", edition => AjouterInfobulle(edition, 0, Resources.EditerLibelleDocument, bouton =>
        {
            bouton.OpenComponent<MudIconButton>(0);
            bouton.AddComponentParameter(1, "Icon", IconeEditer);
            bouton.AddComponentParameter(2, "aria-label", "editerNomDocument");
            bouton.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await EditerLibelleDocument(fichier)));
            bouton.CloseComponent();
        }));

        // The preview cell stays empty for names not ending in .pdf.
        AjouterCellule(builder, 20, null, "text-align: center;", apercu =>
        {
            if (!fichier.Libelle.ToLower().EndsWith(".pdf"))
            {
                return;
            }

            AjouterInfobulle(apercu, 0, Resources.ApercuPDF, bouton =>
            {
                bouton.OpenComponent<MudIconButton>(0);
                bouton.AddComponentParameter(1, "Disabled", DisableApercu(fichier));
                bouton.AddComponentParameter(2, "Icon", IconeApercu);
                bouton.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _ = AfficherDocument(fichier); }));
                bouton.AddComponentParameter(4, "Title", "bouton aperçu");
                bouton.CloseComponent();
            });
        });

        AjouterCellule(builder, 30, Resources.PreparerLibelleTableauTaille, null, taille => taille.AddContent(0, TailleFormat.BytesToString(fichier.Taille)));

        // Principal is a radio-like toggle outside batch mode and a checkbox inside it; both call
        // ChangePrincipal and are disabled when a form is principal.
        if (!ModeAjout)
        {
            AjouterCellule(builder, 40, Resources.PreparerLibelleTableauPrincipal, "text-align: center;", principal => AjouterInfobulle(principal, 0, TooltipOptionPrincipal(fichier), choix =>
            {
                if (!TraitementParLot)
                {
                    choix.OpenComponent<MudToggleIconButton>(0);
                    choix.AddComponentParameter(1, "Style", "margin-top:-5px;");
                    choix.AddComponentParameter(2, "Toggled", fichier.EstPrincipal);
                    choix.AddComponentParameter(3, "Icon", IconeRadioVide);
                    choix.AddComponentParameter(4, "ToggledIcon", IconeRadioCoche);
                    choix.AddComponentParameter(5, "ToggledColor", Color.Primary);
                    choix.AddComponentParameter(6, "ToggledTitle", Resources.PreparerLibelleBoutonPrincipal);
                    choix.AddComponentParameter(7, "ToggledChanged", EventCallback.Factory.Create<bool>(this, async valeur => await ChangePrincipal(valeur, fichier)));
                    choix.AddComponentParameter(8, "aria-label", "principal");
                    choix.AddComponentParameter(9, "Disabled", DisabledOptionPrincipal());
                    choix.CloseComponent();
                    return;
                }

                AjouterCaseACocher(choix, DisabledOptionPrincipal(), fichier.EstPrincipal, EventCallback.Factory.Create<bool>(this, async valeur => await ChangePrincipal(valeur, fichier)), null);
            }));

            // The Signer checkbox is disabled on the principal document.
            AjouterCellule(builder, 50, Resources.PreparerLibelleTableauSigner, "text-align: center;", signer => AjouterInfobulle(
                signer,
                0,
                fichier.EstASigner ? Resources.PreparerLibelleBoutonSigner : Resources.PreparerLibelleBoutonNonSigner,
                caseSigner => AjouterCaseACocher(caseSigner, fichier.EstPrincipal, fichier.EstASigner, EventCallback.Factory.Create<bool>(this, async valeur => await VerificationSigner(valeur, fichier)), "checkbox signer")));
        }

        // The Diffuser checkbox is disabled on the principal, on files to sign (signing implies
        // public) and when desactiverDiffuser is set.
        AjouterCellule(builder, 60, Resources.PreparerLibelleTableauDiffuser, "text-align: center;", diffuser => AjouterInfobulle(
            diffuser,
            0,
            fichier.EstPublique ? Resources.PreparerLibelleBoutonDiffuser : Resources.PreparerLibelleBoutonNonDiffuser,
            caseDiffuser => AjouterCaseACocher(caseDiffuser, fichier.EstPrincipal || fichier.EstASigner || desactiverDiffuser, fichier.EstPublique, EventCallback.Factory.Create<bool>(this, async valeur => await VerificationDiffuser(valeur, fichier)), "checkbox diffuser")));

        AjouterCellule(builder, 70, Resources.PreparerLibelleCoversionPdf, "text-align: center;", conversion =>
        {
            // The checkbox is rendered once, because of the return, for the first convertible
            // extension the name ends with, PDF excluded. It is disabled once the file is
            // EstConverti. Its change sets ConvertirPdf directly without raising FichiersChanged.
            foreach (string extension in Module.Parapheur.Helpers.Fichiers.ExtensionsConvertiblePdf)
            {
                if (!fichier.Libelle.ToLower().EndsWith(extension) || extension == ".pdf")
                {
                    continue;
                }

                AjouterInfobulle(
                    conversion,
                    0,
                    fichier.ConvertirPdf ? Resources.PreparerLibelleBoutonCoversionPdf : Resources.PreparerLibelleBoutonNonCoversionPdf,
                    caseConversion => AjouterCaseACocher(caseConversion, fichier.EstConverti, fichier.ConvertirPdf, EventCallback.Factory.Create<bool>(this, valeur => fichier.ConvertirPdf = valeur), null));
                return;
            }
        });

        if (!ModeAjout)
        {
            AjouterCellule(builder, 80, Resources.Supprimer, "text-align: center;", suppression =>
            {
                suppression.OpenComponent<MudIconButton>(0);
                suppression.AddComponentParameter(1, "Icon", IconeSupprimer);
                suppression.AddComponentParameter(2, "aria-label", "delete");
                suppression.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await SupprimerDocument(fichier)));
                suppression.CloseComponent();
            });
        }
    }

    /// <summary>
    /// The icon and its class come from PdfViewer. Clicking the name downloads the file, and a
    /// spinner shows while UploadEnCours is set.
    /// </summary>
    private void ConstruireCelluleNom(RenderTreeBuilder builder, Fichier fichier)
    {
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "Class", "d-flex");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudIcon>(0);
            item.AddComponentParameter(1, "Icon", PdfViewer.IconFichier(fichier));
            item.AddComponentParameter(2, "Class", PdfViewer.ClassIcon(fichier, ""));
            item.CloseComponent();

            item.OpenComponent<MudItem>(3);
            item.AddComponentParameter(4, "Class", "d-flex");
            item.AddComponentParameter(5, "Style", "margin-top: auto; margin-bottom: auto; padding-left: 5px; width: 100%;");
            item.AddAttribute(6, "ChildContent", (RenderFragment)(libelle =>
            {
                libelle.OpenComponent<MudItem>(0);
                libelle.AddComponentParameter(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await Module.Parapheur.Helpers.Fichiers.Telecharger(fichier, HttpClient, JsRuntime, Configuration)));
                libelle.AddComponentParameter(2, "Style", "cursor: pointer;");
                libelle.AddAttribute(3, "ChildContent", (RenderFragment)(texte => texte.AddContent(0, fichier.Libelle)));
                libelle.CloseComponent();

                if (fichier.UploadEnCours)
                {
                    libelle.OpenComponent<MudProgressCircular>(4);
                    libelle.AddComponentParameter(5, "Color", Color.Primary);
                    libelle.AddComponentParameter(6, "Size", Size.Small);
                    libelle.AddComponentParameter(7, "Indeterminate", true);
                    libelle.AddComponentParameter(8, "Style", "margin-left: auto;");
                    libelle.CloseComponent();
                }
            }));
            item.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses the sequences from sequence to sequence+3, so calls must be spaced by at least 4. A
    /// null style, click or text leaves that part out.
    /// </summary>
    private void AjouterEntete(RenderTreeBuilder builder, int sequence, string style, Func<Task> onClick, string texte)
    {
        builder.OpenComponent<MudTh>(sequence);

        if (style != null)
        {
            builder.AddComponentParameter(sequence + 1, "Style", style);
        }

        if (onClick != null)
        {
            builder.AddComponentParameter(sequence + 2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        }

        if (texte != null)
        {
            builder.AddAttribute(sequence + 3, "ChildContent", (RenderFragment)(contenu => contenu.AddContent(0, texte)));
        }

        builder.CloseComponent();
    }

    /// <summary>
    /// Same sequence span as AjouterEntete; DataLabel and style are optional.
    /// </summary>
    private static void AjouterCellule(RenderTreeBuilder builder, int sequence, string dataLabel, string style, RenderFragment contenu)
    {
        builder.OpenComponent<MudTd>(sequence);

        if (dataLabel != null)
        {
            builder.AddComponentParameter(sequence + 1, "DataLabel", dataLabel);
        }

        if (style != null)
        {
            builder.AddComponentParameter(sequence + 2, "Style", style);
        }

        builder.AddAttribute(sequence + 3, "ChildContent", contenu);
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses the sequences from sequence to sequence+2.
    /// </summary>
    private static void AjouterInfobulle(RenderTreeBuilder builder, int sequence, string texte, RenderFragment contenu)
    {
        builder.OpenComponent<MudTooltip>(sequence);
        builder.AddComponentParameter(sequence + 1, "Text", texte);
        builder.AddAttribute(sequence + 2, "ChildContent", contenu);
        builder.CloseComponent();
    }

    /// <summary>
    /// Info icon whose tooltip is limited to 300px in width. It uses the sequences from sequence to
    /// sequence+3, with optional root and icon styles.
    /// </summary>
    private static void AjouterAideInfo(RenderTreeBuilder builder, int sequence, string texte, string rootStyle, string styleIcone)
    {
        builder.OpenComponent<MudTooltip>(sequence);

        if (rootStyle != null)
        {
            builder.AddComponentParameter(sequence + 1, "RootStyle", rootStyle);
        }

        builder.AddAttribute(sequence + 2, "TooltipContent", (RenderFragment)(contenu =>
        {
            contenu.OpenElement(0, "div");
            contenu.AddAttribute(1, "style", "max-width: 300px;");
            contenu.AddContent(2, texte);
            contenu.CloseElement();
        }));
        builder.AddAttribute(sequence + 3, "ChildContent", (RenderFragment)(icone =>
        {
            icone.OpenComponent<MudIcon>(0);

            if (styleIcone != null)
            {
                icone.AddComponentParameter(1, "Style", styleIcone);
            }

            icone.AddComponentParameter(2, "Icon", IconeInfo);
            icone.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses the sequences from sequence to sequence+6, hence the steps of 10 between switches.
    /// </summary>
    private void AjouterInterrupteur(RenderTreeBuilder builder, int sequence, string libelle, bool desactive, bool valeur, Action<bool> changement)
    {
        builder.OpenComponent<MudSwitch<bool>>(sequence);
        builder.AddComponentParameter(sequence + 1, "Color", Color.Primary);
        builder.AddComponentParameter(sequence + 2, "Label", libelle);
        builder.AddComponentParameter(sequence + 3, "aria-label", libelle);
        builder.AddComponentParameter(sequence + 4, "Disabled", desactive);
        builder.AddComponentParameter(sequence + 5, "Value", valeur);
        builder.AddComponentParameter(sequence + 6, "ValueChanged", EventCallback.Factory.Create<bool>(this, changement));
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses the fixed sequences 0 to 5, so it must be the only content of the builder it receives,
    /// as in the row lambdas.
    /// </summary>
    private static void AjouterCaseACocher(RenderTreeBuilder builder, bool desactivee, bool cochee, EventCallback<bool> changement, string ariaLabel)
    {
        builder.OpenComponent<MudCheckBox<bool>>(0);
        builder.AddComponentParameter(1, "Disabled", desactivee);
        builder.AddComponentParameter(2, "Value", cochee);
        builder.AddComponentParameter(3, "Color", Color.Primary);
        builder.AddComponentParameter(4, "ValueChanged", changement);

        if (ariaLabel != null)
        {
            builder.AddComponentParameter(5, "aria-label", ariaLabel);
        }

        builder.CloseComponent();
    }
}
