/*
 * Signs a batch of folders one after another inside a modal dialog and shows each folder's
 * progress as it goes. OnInitializedAsync wraps every Dossier in a ProgressionDossier and starts
 * Executer. Executer checks each selected folder, asks the server for its signature type and then
 * signs it by hand-drawn, scanned or electronic signature. Electronic signing either lets the
 * server do the work or signs each file locally, through a websocket or through JavaScript
 * interop. The loop and the rendered view share the cancel flag, the progress records and the
 * Progression counter, and StateHasChanged redraws after each step. The dialog closes with the
 * identifiers of the folders that were signed.
 */
using System.Data;
using System.Dynamic;
using Authentification.Store;
using Blazored.SessionStorage;
using Fluxor;
using Humanizer;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using Module.Core.Modeles;
using Module.Parapheur.ClientApi;
using Module.Parapheur.Extensions;
using Module.Parapheur.Modeles;
using MudBlazor;
using Newtonsoft.Json;
using Partage.Composants;
using Partage.Composants.Certificats;
using Partage.Composants.Helpers;
using Partage.Composants.Modeles;
using Partage.Helpers;
using Partage.Helpers.Extensions;
using Partage.Helpers.Services;
using Dossier = Module.Parapheur.Modeles.Dossier;
using Certificat = Partage.Composants.Modeles.Certificat;

namespace Module.Parapheur.Signer.Composants;

/// <summary>
/// Has no markup: BuildRenderTree builds the dialog by hand from the fields below, so any state the
/// view shows must be changed before a StateHasChanged call.
/// </summary>
public class DialogSigner : ComponentBase
{
    [Inject] private WebsocketFactory WebsocketFactory { get; set; }
    [Inject] private IConfiguration Configuration { get; set; } = null!;
    [Inject] private IState<AuthentificationState> AuthentificationState { get; set; }
    [Inject] private IJSRuntime JsRuntime { get; set; } = null!;
    [Inject] private ISessionStorageService SessionStorage { get; set; } = null!;
    [Inject] private ClientApi.Circuit ClientCircuit { get; set; } = null!;
    [Inject] private Signature SignatureClient { get; set; } = null!;
    [Inject] private AnnotationPdf ClientAnnotationPdf { get; set; } = null!;
    [Inject] private Annexe ClientAnnexe { get; set; } = null!;
    [Inject] private ClientApi.Dossier ClientDossier { get; set; } = null!;
    [Inject] private ClientApi.Emplacement ClientEmplacement { get; set; } = null!;
    [Inject] private BrowserService BrowserService { get; set; }
    [Inject] private ISnackbar Snackbar { get; set; } = null!;
    [Inject] private IDialogService DialogService { get; set; } = null!;
    [Inject] private HttpClient HttpClient { get; set; } = null!;
    [Inject] private ResourcesHelper ResourcesHelper { get; set; }

    /// <summary>
    /// The enclosing dialog instance. Executer closes it with the result set, and the title bar
    /// component also receives it.
    /// </summary>
    [CascadingParameter] MudDialogInstance MudDialog { get; set; } = null!;

    [Parameter] public List<Dossier> Dossiers { get; set; } = [];

    /// <summary>
    /// Holds one entry per Dossier, in the same order, filled once in OnInitializedAsync. Executer
    /// updates each entry's state and texts, and the view reads them. The user can clear ASigner on
    /// an entry before the loop reaches it.
    /// </summary>
    List<ProgressionDossier> ProgressionDossiers { get; } = [];
    /// <summary>
    /// Counts every entry the loop has reached, including unselected ones, and is drawn against
    /// Dossiers.Count. For example, with three folders where the second is unselected, the bar
    /// reads 3 of 3 once the third is reached.
    /// </summary>
    public int Progression { get; set; }
    /// <summary>
    /// Set by Cancel or by a dismissed certificate dialog. Executer checks it only when a selected
    /// folder starts, so a folder already being signed runs to its end.
    /// </summary>
    bool annulerSignatures = false;

    /// <summary>
    /// Processes the entries in order and stops at the first folder that is refused, cancelled or
    /// fails. Only folders that reach the success branch are added to the result, so the caller
    /// learns exactly which ones were signed.
    /// </summary>
    public async Task Executer()
    {
        // Identifiers of successfully signed folders, returned as the dialog result.
        var idDossiersSignes = new HashSet<int>();

        // Obtention du certificat déjà sélectionné
        Certificat? certificat = null;
        // A certificate stored in session storage under this key is reused for every electronic
        // signature, so the certificate dialog is then never shown.
        var certificatSelectionne = await SessionStorage.GetItemAsync<Certificat>("CertificatSelectionne");
        if (certificatSelectionne is not null)
        {
            certificat = certificatSelectionne;
        }

        foreach (var progressionDossier in ProgressionDossiers)
        {
            var dossier = progressionDossier.Dossier;

            // Signature électronique
            progressionDossier.Etat = Severity.Info;
            // The counter and the Info state are set before the selection check, so unselected
            // folders still move the bar. The list hides those folders anyway.
            Progression += 1;
            StateHasChanged();
            if (!progressionDossier.ASigner)
            {
                continue;
            }

            // A cancellation closes the dialog at once with the folders signed so far, and the
            // loop ends.
            if (annulerSignatures)
            {
                MudDialog.Close(DialogResult.Ok(idDossiersSignes));
                break;
            }

            // Only a folder waiting for signature may be signed. Any other state stops the whole
            // batch rather than skipping to the next folder.
            if (!AutoriseAction(dossier))
            {
                Snackbar.Add(Resources.ActionImpossible, Severity.Warning);
                progressionDossier.Etat = Severity.Warning;
                break;
            }

            try
            {
                // Vérification que des annotations sont nécessaires
                
                if (await SignatureClient.DossierManqueAnnotationPubliqueSignature(dossier.Identifiant))
                {
                    // OperationCanceledException sends this folder to the warning branch below,
                    // which stops the batch without a second error message.
                    Snackbar.Add(string.Format(Resources.ErreurSignatureMessageManquant, dossier.Libelle), Severity.Error);
                    throw new OperationCanceledException();
                }
                
                // Vérification du type de signature
                var typeSignature = await SignatureClient.ObtenirTypeSignature(dossier.Identifiant);
                // Manuscrite opens the drawing dialog, Scannee goes through the server path with
                // an empty certificate, and any other value uses certificate-based electronic
                // signing.
                switch (typeSignature)
                {
                    case TypeSignature.Manuscrite:
                    {
                        await SignatureManuscrite(dossier);
                        break;
                    }
                    case TypeSignature.Scannee:
                    {
                        await SignatureScannee(dossier, progressionDossier);
                        break;
                    }
                    default:
                    {
                        // Demande du code PIN seulement s'il n'a pas déjà été rentré
                        certificat ??= await ChoisirCertificat();

                        // The certificate is asked for at most once per run and kept for the
                        // following folders. ChoisirCertificat throws if the user dismisses it.
                        await SignatureElectronique(dossier, certificat, progressionDossier);
                        break;
                    }
                }
                
                // The action line is cleared so the finished entry shows only its title and the
                // success colour.
                MettreAJourAction(progressionDossier, string.Empty);
                progressionDossier.Etat = Severity.Success;
                idDossiersSignes.Add(dossier.Identifiant);
                Snackbar.Add(string.Format(Resources.SignatureRealiseSuccess, dossier.Libelle), Severity.Success);
            }
            catch (OperationCanceledException oc)
            {
                // Covers user cancellation, missing annotations, a location error reported by the
                // server and an invalid file list. Each of these has already shown its own message
                // where it applies, so this branch only marks the entry and stops.
                progressionDossier.Etat = Severity.Warning;
                break;
            }
            catch (Exception e)
            {
                // Any other failure marks the entry as an error, writes it to the console, shows
                // its message and stops the batch.
                progressionDossier.Etat = Severity.Error;
                Console.WriteLine(e);
                Snackbar.Add(string.Format(Resources.SignatureErreur, dossier.Libelle, e.Message), Severity.Error);
                break;
            }
        }

        // Reached after a normal end and after every break, so the caller always gets the set of
        // signed identifiers.
        MudDialog.Close(DialogResult.Ok(idDossiersSignes));
    }

    protected string Auteur()
    {
        // Builds a text form of the current user from the Fluxor authentication state.
        return AuthentificationState.Value.Authentification.Utilisateur.ToString();
    }

    /// <summary>
    /// Returns the whole signing run as the initialization task, so signing starts as soon as the
    /// dialog opens. Blazor can render the list in between, at the run's first await.
    /// </summary>
    protected override Task OnInitializedAsync()
    {
        // Initialisation de tous les dossiers à signer
        foreach (var dossier in Dossiers)
        {
            ProgressionDossiers.Add(new ProgressionDossier
            {
                Dossier = dossier,
            });
        }

        StateHasChanged();

        return Executer();
    }

    /// <summary>
    /// A null folder is refused. Otherwise the folder's integer state must equal
    /// EnAttenteDeSignature.
    /// </summary>
    private static bool AutoriseAction(Dossier dossier)
    {
        if (dossier is null)
        {
            return false;
        }

        return dossier.Etat == (int)EtatDossier.EnAttenteDeSignature;
    }

    /// <summary>
    /// Replaces every occurrence of the two listed escaped sequences, backslash included, with a
    /// space, so that a server message can be shown in a snackbar.
    /// </summary>
    private static string NettoyerChaine(string chaine)
    {
        var listeSymboles = new List<string> {"\\u003cbr/", "\\u003e"};
        listeSymboles.ForEach(t => { chaine = chaine.Replace(t, " "); });

        return chaine;
    }

    /// <summary>
    /// Uses the "Pades/Signer" websocket in two exchanges. It first sends the raw file; a null
    /// reply or the text "false" aborts. It then sends the options as JSON, and the reply is the
    /// signed document. If that reply parses as a JSON object with a non-empty Details field, it is
    /// treated as a parameter error. The socket is disposed in every case.
    /// </summary>
    private async Task<byte[]?> SignatureElectroniqueLocalePadesWindows(byte[] fichier, dynamic options)
    {
        // Envoi du fichier et des options
        var ws = WebsocketFactory.CreerWebsocket("Pades/Signer");
        try
        {
            // A 24-hour receive timeout lets each exchange wait that long for a reply.
            ws.TimeoutReception = TimeSpan.FromHours(24);

            var resultatInitialisation = await ws.SendBytes(fichier);
            if (resultatInitialisation is null)
            {
                throw new DataException(Resources.SignatureWebSocketPadesErreurTransmission);
            }

            var resultatInitialisationString = System.Text.Encoding.UTF8.GetString(resultatInitialisation);
            if (resultatInitialisationString == "false")
            {
                throw new DataException(Resources.SignatureWebSocketPadesErreurTransmission);
            }

            byte[]? resultat = await ws.GetJson(donnees: JsonConvert.SerializeObject(options));
            if (resultat is null)
            {
                throw new DataException(Resources.SignatureWebSocketPadesErreurTransmission);
            }

            var resultatString = System.Text.Encoding.UTF8.GetString(resultat);
            // A signed PDF does not parse as JSON, so only an error object reaches the Details
            // check.
            if (resultatString.EstJson<ExpandoObject>())
            {
                dynamic? resultatObjet = JsonConvert.DeserializeObject<ExpandoObject>(resultatString);
                if (!string.IsNullOrEmpty(resultatObjet?.Details))
                {
                    throw new DataException(Resources.SignatureWebSocketPadesErreurParametres);
                }
            }

            return resultat;
        }
        finally
        {
            ws.Dispose();
        }
    }

    /// <summary>
    /// Only raises the flag. The dialog closes when Executer next reaches a selected folder, or
    /// when the loop ends.
    /// </summary>
    void Cancel()
    {
        annulerSignatures = true;
    }

    /// <summary>
    /// Shows the certificate picker and returns the chosen certificate. Dismissing it, or any
    /// result that is not a Certificat, sets the cancel flag and throws, so Executer marks the
    /// folder as a warning and stops.
    /// </summary>
    private async Task<Certificat?> ChoisirCertificat()
    {
        // Current backdrop click functionality doesn't work as expected.
        // It closes all open modal instances - https://github.com/MudBlazor/MudBlazor/issues/5827
        DialogOptions l_options = new DialogOptions {Position = DialogPosition.Center, BackdropClick = false, MaxWidth = MaxWidth.Medium};

        // Utilisation d'un dialogue plein écran pour mobile
        if (Partage.Helpers.Ui.EstMobile())
        {
            // These options replace the desktop ones entirely, so on mobile only the position and
            // full-screen settings are given.
            l_options = new DialogOptions {Position = DialogPosition.Center, FullScreen = true};
        }

        var reference = DialogService.Show<DialogCertificats>(Resources.CertificatSelectionTitre, l_options);

        var resultat = await reference.Result;
        if (resultat.Data is Certificat certificat && !resultat.Canceled)
        {
            return certificat;
        }

        annulerSignatures = true;
        throw new OperationCanceledException(Resources.CertificatSelectionAnnule);
    }

    /// <summary>
    /// Asks the server to check the folder's signature locations for the current step, creating
    /// them if needed. A failure with code Resultats.Erreur is shown as a warning and cancels the
    /// batch. Any other failure throws DataException and is reported as an error. A positive
    /// Payload is the number of locations created, for example 2, which is then announced.
    /// </summary>
    private async Task GestionEmplacements(Dossier dossier)
    {
        // Vérification de la présence des emplacements de signatures et création si nécessaire
        var resultatEmplacement = await ClientEmplacement.VerifierEtCreerEmplacementsSignature(dossier.Identifiant, dossier.EtapeEnCours.IdentifiantEtape);

        if (!resultatEmplacement.IsSucces)
        {
            if (resultatEmplacement.ErrorCode == Resultats.Erreur)
            {
                Snackbar.Add(resultatEmplacement.Message, Severity.Warning);
                throw new OperationCanceledException();
            }

            throw new DataException();
        }
        if (resultatEmplacement.Payload > 0)
        {
            Snackbar.Add(string.Format(Resources.SignatureEmplacementGeneres, resultatEmplacement.Payload), Severity.Success);
        }
    }

    /// <summary>
    /// Sets the step text shown under the folder title and redraws. An empty string hides the whole
    /// details block.
    /// </summary>
    private void MettreAJourAction(ProgressionDossier progressionDossier, string action)
    {
        progressionDossier.Action = action;
        StateHasChanged();
    }
    /// <summary>
    /// Sets the second-line detail, usually the current file's label, and redraws.
    /// </summary>
    private void MettreAJourDetail(ProgressionDossier progressionDossier, string detail)
    {
        progressionDossier.Detail = detail;
        StateHasChanged();
    }

    /// <summary>
    /// The certificate's Local flag decides whether signing happens on this machine or on the
    /// server.
    /// </summary>
    private async Task<ResultatSignature> SignatureElectronique(Dossier dossier, Certificat certificat, ProgressionDossier progressionDossier)
    {
        if (certificat.Local)
        {
            return await SignatureElectroniqueLocale(dossier, certificat, progressionDossier);
        }

        return await SignatureElectroniqueDistante(dossier, certificat, progressionDossier);
    }

    /// <summary>
    /// Asks the server first whether it can act on its own for this folder and certificate. If so,
    /// it only ensures the signature locations and returns with EstSignatureServeur set. Otherwise
    /// it posts the certificate identifier and password as multipart form data to
    /// ParapheurSignature/Signer for this folder. A non-success status throws, and so does a
    /// Resultat whose Valide is false, carrying its message.
    /// </summary>
    private async Task<ResultatSignature> SignatureElectroniqueDistante(Dossier dossier, Certificat certificat, ProgressionDossier progressionDossier)
    {
        var retour = new ResultatSignature
        {
            EstSignatureLocale = false,
        };
        MettreAJourAction(progressionDossier, "Obtention du type de signature...");
        if (await SignatureClient.ActionServeurPossible(dossier, certificat))
        {
            await GestionEmplacements(dossier);
            retour.EstSignatureServeur = true;
            MettreAJourAction(progressionDossier, string.Empty);
            return retour;
        }

        MettreAJourAction(progressionDossier, "Obtention des emplacements de signature...");
        await GestionEmplacements(dossier);
        
        // Ajout de multipart form data
        using var content = new MultipartFormDataContent
        {
            {new StringContent(certificat.Identifiant), "Certificat"},
            {new StringContent(certificat.MotdePasse), "MotDePasse"},
        };

        // Envoi au serveur du code PIN pour obtenir le certificat, l'utiliser sur le serveur
        // et ne pas le stocker en mémoire
        MettreAJourAction(progressionDossier, "Signature des fichiers sur le serveur...");
        var reponse = await HttpClient.PostAsync($"ParapheurSignature/Signer?idMsg={dossier.Identifiant}", content);
        if (!reponse.IsSuccessStatusCode)
        {
            // Erreur lors de la signature du fichier est non gérée
            throw new HttpRequestException(Resources.ErreurServeur);
        }

        // Signature côté serveur gérée par Xades ou Pades
        var resultat = SpanJson.JsonSerializer.Generic.Utf8.Deserialize<Resultat>(await reponse.Content.ReadAsByteArrayAsync());
        MettreAJourAction(progressionDossier, string.Empty);
        // The action text is cleared before validation, so a failed result does not leave a stale
        // step text on the entry.
        if (!resultat.Valide)
        {
            throw new DataException(resultat.Message);
        }

        return retour;
    }

    /// <summary>
    /// Ensures the locations, then fetches the list of files to sign as a dynamic result. An
    /// invalid list shows its cleaned message and cancels the batch. Each file is signed according
    /// to its Type, compared case-insensitively; a type other than "xades" or "pades" is counted
    /// but not signed. The server must then confirm finalisation, or DataException is thrown.
    /// </summary>
    private async Task<ResultatSignature> SignatureElectroniqueLocale(Dossier dossier, Certificat certificat, ProgressionDossier progressionDossier)
    {
        // Obtention du format du fichier pour connaître quelle méthode utiliser
        // Vérification de la présence des emplacements de signatures et création si nécessaire
        var retour = new ResultatSignature
        {
            EstSignatureLocale = true,
        };

        MettreAJourAction(progressionDossier, "Obtention des emplacements de signature...");
        await GestionEmplacements(dossier);

        MettreAJourAction(progressionDossier, "Obtention de la liste des fichiers à signer...");
        dynamic listeFichiersASigner = await SignatureClient.ObtenirFichiersASigner(dossier);
        if (!listeFichiersASigner.Valide)
        {
            string message = NettoyerChaine(listeFichiersASigner.Message.ToString());
            Snackbar.Add(message, Severity.Error);
            throw new OperationCanceledException();
        }

        // The counter is incremented before each file is processed, so with 5 files it shows "2 /
        // 5" while the second file is being signed.
        progressionDossier.NombreElements = listeFichiersASigner.Retour.Length;
        foreach (var fichier in listeFichiersASigner.Retour)
        {
            // Mise à jour de la progression du dossier
            progressionDossier.ElementsTraites += 1;
            // The size is reset for each file. Only the Pades path sets a new size, so Xades files
            // show none.
            progressionDossier.Taille = 0;
            MettreAJourDetail(progressionDossier, (string)fichier.Libelle);
            if (fichier.Type.ToString().ToLower() == "xades")
            {
                await SignatureElectroniqueLocaleXades(certificat, (int)fichier.Identifiant, progressionDossier);
            }
            else if (fichier.Type.ToString().ToLower() == "pades")
            {
                await SignatureElectroniqueLocalePades(dossier, certificat, (int)fichier.Identifiant, progressionDossier);
            }
        }

        MettreAJourDetail(progressionDossier, string.Empty);
        MettreAJourAction(progressionDossier, "Finalisation de la signature...");
        if (!await SignatureClient.FinaliserSignature(dossier.Identifiant))
        {
            throw new DataException(Resources.SignatureFinalisationErreur);
        }

        return retour;
    }

    /// <summary>
    /// Checks through JavaScript whether the machine is macOS with the signing tool installed. It
    /// then fetches the options, downloads the file and records its size, and adds the certificate
    /// identifier and the signature image to the options. The file is signed by the macOS script or
    /// the Windows websocket, and the resulting bytes are uploaded to replace the attachment.
    /// </summary>
    private async Task SignatureElectroniqueLocalePades(Dossier dossier, Certificat certificat, int identifiantAnnexe, ProgressionDossier progressionDossier)
    {
        var estMacOs = await JsRuntime.InvokeAsync<bool>("EstMacOsEtOutilSignatureMacOsInstalle");

        MettreAJourAction(progressionDossier, "Obtention des options de signature...");
        dynamic options = await SignatureClient.ObtenirOptions(dossier.Identifiant, identifiantAnnexe);
        // With no options there is nothing to pass to the signing tool, so this is reported as a
        // parameter error.
        if (options == null)
        {
            throw new DataException(Resources.SignatureWebSocketPadesErreurParametres);
        }

        MettreAJourAction(progressionDossier, "Téléchargement des documents à signer...");
        var fichier = await SignatureClient.ObtenirFichier(identifiantAnnexe);
        progressionDossier.Taille = fichier.Length;
        options.IdentifiantCertificat = certificat.Identifiant;
        MettreAJourAction(progressionDossier, "Obtention de l'image de signature...");
        options.ImageBase64 = await SignatureClient.ObtenirImageSignatureBase64(dossier);
        
        MettreAJourAction(progressionDossier, "Signature du document...");
        byte[]? document;
        if (estMacOs)
        {
            document = await SignatureElectroniqueLocalePadesMacOs(certificat, options, fichier);
        }
        else
        {
            document = await SignatureElectroniqueLocalePadesWindows(fichier, options);
        }

        MettreAJourAction(progressionDossier, "Transmission du document signé au serveur...");
        await SignatureClient.DefinirFichier(document, identifiantAnnexe);
    }
    
    /// <summary>
    /// Adds the certificate label and the base64 file to the options and calls the JavaScript
    /// signing function. The result is either a list of positions, each fetched and decoded
    /// separately, or a single base64 document. The pieces are joined in order: chunks of 3 and 2
    /// bytes give a 5-byte array. If neither field is set, an empty array is returned.
    /// </summary>
    private async Task<byte[]?> SignatureElectroniqueLocalePadesMacOs(Certificat certificat, dynamic options, byte[]? fichier)
    {
        options.LabelCertificat = certificat.ElementLabel;
        options.FichierBase64 = Convert.ToBase64String(fichier);
        var parametres = new List<object>();
        parametres.Add(options);
        // The options are wrapped in an array so that they reach the script as its single
        // argument.
        var documentSigne = await JsRuntime.InvokeAsync<DocumentSigneWrapper>("faireSignatureBlazor", parametres.ToArray());

        var listeDeChunksBinaires = new List<byte[]>();

        //Soit on a une liste de chunk, soit juste un document signé sur un chunk
        if (documentSigne.DocumentsSignes != null)
        {
            foreach (var chunk in documentSigne.DocumentsSignes)
            {
                // Recupération du fichier sur la position en ram JS
                var documentRecupere = await JsRuntime.InvokeAsync<DocumentWrapper>("recupererFichierBlazor", new List<object> {new {position = chunk}}.ToArray());

                listeDeChunksBinaires.Add(Convert.FromBase64String(documentRecupere.Document));
            }
        }
        else if (documentSigne.DocumentSigne != null)
        {
            listeDeChunksBinaires.Add(Convert.FromBase64String(documentSigne.DocumentSigne));
        }

        var document = listeDeChunksBinaires.SelectMany(x => x).ToArray();
        
        return document;
    }

    /// <summary>
    /// Fetches the document hash and strips its double quotes, then fetches the signature options
    /// and replaces apostrophes in Role with spaces. Hash, certificate identifier and options are
    /// sent together over the "Xades/Signer" websocket. A reply of false, compared
    /// case-insensitively and without quotes, is an error. Any other reply text is sent to the
    /// server as the signature.
    /// </summary>
    private async Task SignatureElectroniqueLocaleXades(Certificat certificat, int identifiantAnnexe, ProgressionDossier progressionDossier)
    {
        MettreAJourAction(progressionDossier, "Obtention de l'empreinte du document à signer...");
        var hash = await SignatureClient.ObtenirHash(identifiantAnnexe);
        hash = hash.Replace("\"", "");

        MettreAJourAction(progressionDossier, "Obtention des options de signature...");
        dynamic optionsSignature = await SignatureClient.ObtenirOptionsSignature(identifiantAnnexe);
        // The null test comes first so that Role is read only on a non-null result. The null case
        // itself is rejected just below.
        if (optionsSignature != null && !string.IsNullOrEmpty(optionsSignature.Role))
        {
            optionsSignature.Role = (string)optionsSignature.Role.Replace("'", " ");
        }

        if (optionsSignature == null)
        {
            throw new DataException(Resources.SignatureWebSocketXadesErreurOptions);
        }

        // Envoi de la demande de signature avec le Hash, l'identifiant du certificat et les options de signature
        dynamic options = new ExpandoObject();
        options.Hash = hash;
        options.IdentifiantCertificat = certificat.Identifiant;
        options.OptionsSignature = optionsSignature;

        // Ouverture réseau de la websocket et envoi des données
        MettreAJourAction(progressionDossier, "Signature du document...");
        var ws = WebsocketFactory.CreerWebsocket("Xades/Signer");
        try
        {
            ws.TimeoutReception = TimeSpan.FromHours(24);

            // The predicate given to Get accepts a reply only if it is XML or a boolean.
            byte[] resultat = await ws.Get((Func<string, bool>)(s =>
            {
                return s.EstXml() || s.EstBool();
            }), JsonConvert.SerializeObject(options));

            var signature = System.Text.Encoding.UTF8.GetString(resultat);
            if (signature.ToLower().Replace("\"", "") == "false")
            {
                throw new DataException(Resources.SignatureWebSocketXadesErreurSignature);
            }

            // Envoi de la signature au serveur
            MettreAJourAction(progressionDossier, "Transmission du document signé au serveur...");
            await SignatureClient.AjouterSignature(signature, identifiantAnnexe);
        }
        finally
        {
            ws.Dispose();
        }
    }

    /// <summary>
    /// Opens the drawing dialog for this folder, with no close button and no backdrop closing. A
    /// cancelled result throws OperationCanceledException, which marks the folder as a warning and
    /// stops the batch. Otherwise an empty ResultatSignature is returned.
    /// </summary>
    private async Task<ResultatSignature> SignatureManuscrite(Dossier dossier)
    {
        DialogOptions dialogOptions = new()
        {
            Position = DialogPosition.Center,
            BackdropClick = false,
            MaxWidth = MaxWidth.ExtraLarge,
            CloseButton = false
        };

        DialogParameters dialogParameters = new DialogParameters
        {
            {"Dossier", dossier}
        };

        var reference = DialogService.Show<DialogSignatureManuscrite>("Signature manuscrite", dialogParameters, dialogOptions);

        await reference.Result;
        // The result task has already completed, so awaiting it again yields the same dialog
        // result.
        if ((await reference.Result).Canceled)
        {
            throw new OperationCanceledException(Resources.SignatureManuscriteAnnulee);
        }

        return new ResultatSignature();
    }

    /// <summary>
    /// Uses the server path with a new, empty certificate. ActionServeurPossible decides whether
    /// the server signs by itself, and otherwise the empty certificate's fields are what gets
    /// posted.
    /// </summary>
    private Task<ResultatSignature> SignatureScannee(Dossier dossier, ProgressionDossier progressionDossier)
    {
        return SignatureElectroniqueDistante(dossier, new Certificat(), progressionDossier);
    }

    /// <summary>
    /// Builds a MudDialog whose title close button and Cancel button both call Cancel. Its content
    /// is a heading, a scrollable list with one alert per selected folder, and a linear progress
    /// bar. A style block after the dialog makes alert messages span the full width.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudDialog>(0);
        builder.AddAttribute(1, "TitleContent", (RenderFragment)(titre =>
        {
            titre.OpenComponent<CustomDialogTitle>(2);
            titre.AddAttribute(3, "MudDialog", MudDialog);
            titre.AddAttribute(4, "OnClickCloseButton", EventCallback.Factory.Create(this, Cancel));
            titre.CloseComponent();
        }));
        builder.AddAttribute(5, "DialogContent", (RenderFragment)(contenu =>
        {
            contenu.OpenComponent<MudGrid>(6);
            contenu.AddAttribute(7, "ChildContent", (RenderFragment)(grille =>
            {
                grille.OpenComponent<MudItem>(8);
                grille.AddAttribute(9, "xs", 12);
                grille.AddAttribute(10, "ChildContent", (RenderFragment)(entete =>
                {
                    entete.OpenComponent<MudText>(11);
                    entete.AddAttribute(12, "ChildContent", (RenderFragment)(texte =>
                    {
                        texte.AddContent(13, "Signature des dossiers en cours...");
                    }));
                    entete.CloseComponent();
                }));
                grille.CloseComponent();

                grille.OpenComponent<MudItem>(15);
                grille.AddAttribute(16, "xs", 12);
                grille.AddAttribute(17, "Style", "height:40vh;width:30vw; overflow-y:auto; overflow-x:hidden ");
                grille.AddAttribute(18, "ChildContent", (RenderFragment)(liste =>
                {
                    foreach (var progressionDossier in ProgressionDossiers)
                    {
                        if (!progressionDossier.ASigner)
                        {
                            continue;
                        }

                        liste.OpenComponent<MudAlert>(19);
                        liste.AddAttribute(20, "Severity", progressionDossier.Etat);
                        // The close icon appears only while Etat is Normal, that is before the
                        // loop sets Info on arrival. Clicking it clears ASigner, so the loop skips
                        // the folder and the list hides it.
                        liste.AddAttribute(21, "ShowCloseIcon", progressionDossier.Etat == Severity.Normal);
                        liste.AddAttribute(22, "CloseIconClicked", EventCallback.Factory.Create<MudAlert>(this, () => { progressionDossier.ASigner = false; }));
                        liste.AddAttribute(23, "ChildContent", (RenderFragment)(alerte =>
                        {
                            alerte.OpenComponent<MudItem>(24);
                            alerte.AddAttribute(25, "xs", 12);
                            alerte.AddAttribute(26, "ChildContent", (RenderFragment)(item =>
                            {
                                item.OpenComponent<MudGrid>(27);
                                item.AddAttribute(28, "ChildContent", (RenderFragment)(ligne =>
                                {
                                    ligne.OpenComponent<MudItem>(29);
                                    ligne.AddAttribute(30, "xs", 10);
                                    ligne.AddAttribute(31, "ChildContent", (RenderFragment)(libelle =>
                                    {
                                        libelle.OpenElement(32, "span");
                                        libelle.AddContent(33, progressionDossier.Dossier.Libelle);
                                        libelle.CloseElement();
                                    }));
                                    ligne.CloseComponent();

                                    // A spinner is shown only for the folder currently being
                                    // worked on.
                                    if (progressionDossier.Etat == Severity.Info)
                                    {
                                        ligne.OpenComponent<MudItem>(34);
                                        ligne.AddAttribute(35, "xs", 2);
                                        ligne.AddAttribute(36, "ChildContent", (RenderFragment)(attente =>
                                        {
                                            attente.OpenComponent<MudProgressCircular>(37);
                                            attente.AddAttribute(38, "Color", Color.Default);
                                            attente.AddAttribute(39, "Size", Size.Small);
                                            attente.AddAttribute(40, "Indeterminate", true);
                                            attente.CloseComponent();
                                        }));
                                        ligne.CloseComponent();
                                    }
                                }));
                                item.CloseComponent();
                            }));
                            alerte.CloseComponent();

                            // Step, counter, detail and size are shown only while a step text is
                            // set. The counter appears once a file count is known, and the size
                            // only under a detail line.
                            if (!string.IsNullOrEmpty(progressionDossier.Action))
                            {
                                alerte.OpenComponent<MudGrid>(41);
                                alerte.AddAttribute(42, "ChildContent", (RenderFragment)(details =>
                                {
                                    details.OpenComponent<MudItem>(43);
                                    details.AddAttribute(44, "xs", 10);
                                    details.AddAttribute(45, "ChildContent", (RenderFragment)(action =>
                                    {
                                        action.OpenElement(46, "span");
                                        action.AddContent(47, progressionDossier.Action);
                                        action.CloseElement();
                                    }));
                                    details.CloseComponent();

                                    if (progressionDossier.NombreElements > 0)
                                    {
                                        details.OpenComponent<MudItem>(48);
                                        details.AddAttribute(49, "xs", 2);
                                        details.AddAttribute(50, "ChildContent", (RenderFragment)(compteur =>
                                        {
                                            compteur.OpenElement(51, "span");
                                            compteur.AddContent(52, progressionDossier.ElementsTraites);
                                            compteur.AddContent(53, " / ");
                                            compteur.AddContent(54, progressionDossier.NombreElements);
                                            compteur.CloseElement();
                                        }));
                                        details.CloseComponent();
                                    }

                                    if (!string.IsNullOrEmpty(progressionDossier.Detail))
                                    {
                                        details.OpenComponent<MudItem>(55);
                                        details.AddAttribute(56, "xs", 10);
                                        details.AddAttribute(57, "ChildContent", (RenderFragment)(detail =>
                                        {
                                            detail.OpenElement(58, "span");
                                            detail.AddContent(59, progressionDossier.Detail);
                                            detail.CloseElement();
                                        }));
                                        details.CloseComponent();

                                        if (progressionDossier.Taille > 0)
                                        {
                                            details.OpenComponent<MudItem>(60);
                                            details.AddAttribute(61, "xs", 2);
                                            details.AddAttribute(62, "ChildContent", (RenderFragment)(taille =>
                                            {
                                                taille.OpenElement(63, "span");
                                                // Humanizer formats the byte count as a readable
                                                // size; for example, 2048 becomes "2 KB".
                                                taille.AddContent(64, progressionDossier.Taille.Bytes());
                                                taille.CloseElement();
                                            }));
                                            details.CloseComponent();
                                        }
                                    }
                                }));
                                alerte.CloseComponent();
                            }
                        }));
                        liste.CloseComponent();
                    }
                }));
                grille.CloseComponent();

                grille.OpenComponent<MudItem>(66);
                grille.AddAttribute(67, "xs", 12);
                grille.AddAttribute(68, "ChildContent", (RenderFragment)(progression =>
                {
                    progression.OpenComponent<MudProgressLinear>(69);
                    progression.AddAttribute(70, "Color", Color.Primary);
                    progression.AddAttribute(71, "Value", (double)Progression);
                    progression.AddAttribute(72, "Min", 0d);
                    // The maximum counts every folder, including unselected ones, matching how
                    // Progression is incremented.
                    progression.AddAttribute(73, "Max", (double)Dossiers.Count);
                    progression.AddAttribute(74, "Class", "my-5");
                    progression.CloseComponent();
                }));
                grille.CloseComponent();
            }));
            contenu.CloseComponent();
        }));
        builder.AddAttribute(75, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<IconBouton>(76);
            actions.AddAttribute(77, "Libelle", PartageResources.Annuler);
            actions.AddAttribute(78, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>");
            actions.AddAttribute(79, "Type", IconBouton.TypeBouton.Annuler);
            actions.AddAttribute(80, "OnClick", EventCallback.Factory.Create(this, Cancel));
            actions.CloseComponent();
        }));
        builder.CloseComponent();
        // Appended after the dialog component so that the style applies to the alerts in the list.
        builder.AddMarkupContent(82, "<style>\r\n    .mud-alert-message {\r\n        width: 100% !important;\r\n    }\r\n</style>");
    }
}
