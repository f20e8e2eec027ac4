using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Module.Core;
using Module.Core.Modeles;
using Module.Parapheur.Modeles;
using MudBlazor;
using Newtonsoft.Json;
using Partage.Helpers.Extensions;
using AnnotationDossierRequest = Module.Parapheur.Modeles.AnnotationDossierRequest;
using IdDossierRequest = Module.Parapheur.Modeles.IdDossierRequest;
using Utilisateur = Authentification.Modeles.Utilisateur;
using System.Text;
using Humanizer;

namespace Module.Parapheur.ClientApi;

/// <summary>
/// Client for folder endpoints. Some methods report their outcome to the user through the snackbar,
/// while others only return a value or write to the console.
/// </summary>
public class Dossier : ClientApiBase
{
    public Dossier(HttpClient httpClient, ISnackbar snackbar) : base(httpClient)
    {
        this.snackbar = snackbar;
    }

    private ISnackbar snackbar;

    /// <summary>
    /// Permet d'annuler la création d'un dossier
    /// </summary>
    /// <param name="identifiant"></param>
    /// <returns></returns>
    public async Task<bool> AnnulerCreationDossier(int identifiant)
    {
        var donneesRequete = new IdDossierRequest(identifiant);
        var jsonData = JsonConvert.SerializeObject(donneesRequete);
        var httpContent = new StringContent(jsonData, System.Text.Encoding.UTF8, "application/json");
        var reponse = await HttpClient.PostAsync("ParapheurDossier/AnnulerCreationDossier", httpContent);
        // Only an exact 200 counts as success here, so any other 2xx status also returns false.
        if (reponse.StatusCode != HttpStatusCode.OK)
        {
            return false;
        }

        var retour = JsonConvert.DeserializeObject<RetourApi<bool>>(await reponse.Content.ReadAsStringAsync());
        // True only when the payload is true. The Error flag is not consulted, so a reply with
        // Error set and Payload true still returns true.
        return retour is
        {
            Payload: true
        };
    }

    /// <summary>
    /// Permet d'annuler le visa intermédiaire actif d'un dossier
    /// </summary>
    /// <param name="idDossier"></param>
    /// <returns></returns>
    public async Task<bool> AnnulerVisaIntermediaire(int idDossier)
    {
        var donneesRequete = new IdDossierRequest(idDossier);
        var jsonData = JsonConvert.SerializeObject(donneesRequete);
        var httpContent = new StringContent(jsonData, System.Text.Encoding.UTF8, "application/json");
        var reponse = await HttpClient.PostAsync("ParapheurDossier/AnnulerVisaIntermediaire", httpContent);
        if (reponse.StatusCode != HttpStatusCode.OK)
        {
            return false;
        }

        var retour = JsonConvert.DeserializeObject<RetourApi<bool>>(await reponse.Content.ReadAsStringAsync());
        // Error is checked before Payload, so an error reply returns false whatever its payload.
        if (retour.Error)
        {
            return false;
        }

        return retour is
        {
            Payload: true
        };
    }

    public async Task<Modeles.Dossier> ChargerDossier(int identifiant)
    {
        var reponse =
            await (await HttpClient.GetAsync($"ParapheurRecherche/RechercherDossier?idDossier={identifiant}"))
                .Content
                .ReadAsByteArrayAsync();

        // SpanJson reads the UTF-8 bytes directly instead of going through a string as the
        // Newtonsoft calls do.
        var resultat = SpanJson.JsonSerializer.Generic.Utf8
            .Deserialize<RetourApi<Modeles.Dossier>>(reponse);

        return resultat?.Payload;
    }

    public async Task<Modeles.Parapheur> ChargerParapheur(int identifiant, bool pageVisualiser = true)
    {
        // GetStringAsync throws on a non-success status instead of returning null. The flag is
        // lowercased because bool.ToString gives "True" or "False".
        var reponse = await HttpClient
            .GetStringAsync($"ParapheurDossiers/ChargerParapheur?idMsg={identifiant}&pageVisualiser={pageVisualiser.ToString().ToLower()}");
        var microsoftDateFormatSettings = new JsonSerializerSettings
        {
            DateFormatHandling = DateFormatHandling.MicrosoftDateFormat
        };

        var parapheur = JsonConvert.DeserializeObject<DossierParapheur>(reponse, microsoftDateFormatSettings);

        // FormulaireCompletes is overwritten only when both the parapheur and
        // FormulaireUtilisateurs are present; otherwise the deserialized value stays.
        if (parapheur?.Parapheur != null)
        {
            if (parapheur?.FormulaireUtilisateurs != null)
            {
                parapheur.Parapheur.FormulaireCompletes = parapheur.FormulaireUtilisateurs;
            }
        }

        return parapheur?.Parapheur;
    }

    public async Task<(bool success, int identifiant, int etat)> CreerDossier(Authentification.Modeles.Authentification auth, bool temporaire)
    {
        var nouveauMessage = new NouveauMessage(
            temporaire ? 97 : 98,
            auth.Organisation.Identifiant,
            auth.Utilisateur.Identifiant,
            auth.Organisation.Identifiant,
            auth.Utilisateur.Identifiant,
            86,
            auth.Navigation.TypeMessage,
            "");
        var jsonData = JsonConvert.SerializeObject(nouveauMessage);
        var httpContent =
            new StringContent(jsonData, System.Text.Encoding.UTF8, "application/json");

        var requeteCreationDossier = await HttpClient.PostAsync("api/message", httpContent);
        if (requeteCreationDossier.IsSuccessStatusCode)
        {
            var contenuReponse = await requeteCreationDossier.Content.ReadAsStringAsync();
            // The body is expected to be the new id as plain text. Convert.ToInt32 throws
            // FormatException if it is not an integer.
            return (true, Convert.ToInt32(contenuReponse), nouveauMessage.Etat);
        }

        Console.WriteLine(Resources.DossierSauvegardeErreur, nouveauMessage.Etat);

        // On failure all three values are zero.
        return (false, 0, 0);
    }

    public async Task<bool> EnregistrerParapheur(Modeles.Parapheur parapheur)
    {
        // PostAsJsonAsync serializes with System.Text.Json, not Newtonsoft, so Newtonsoft
        // attributes and settings on the model do not apply to this request.
        return (await HttpClient.PostAsJsonAsync("ParapheurDossiers/EnregistrerParapheur", parapheur)).IsSuccessStatusCode;
    }

    /// <summary>
    /// Permet d'envoyer une annotation privee aux assistants
    /// </summary>
    /// <param name="organisation"></param>
    /// <param name="idDossier"></param>
    /// <param name="utilisateur"></param>
    /// <returns></returns>
    public async Task<List<Modeles.Annotation>> EnvoyerAnnotationPriveeAssistants(Authentification.Modeles.Organisation organisation,
        int idDossier, Utilisateur utilisateur)
    {
        var organisationIdentifiant = organisation.Identifiant;
        var utilisateurIdentifiant = utilisateur.Identifiant;
        var identifiantMessage = idDossier;
        var annotation = new Modeles.Annotation
        {
            AlerteMail = true,
            Code = -1,
            Date = DateTime.Now.ToLocalTime().ToString(),
            Destinataire = Modeles.Annotation.DestinataireAnnotation.Utilisateur,
            EnvoyerEmail = true,
            RedacteurIdentifiant = (int)utilisateur.Identifiant,
            RedacteurLibelle = utilisateur.ToString(),
            Texte = global::Module.Parapheur.Parapheur.Configuration.TexteAnnotationsPriveesAssistants,
            Type = Modeles.Annotation.TypeAnnotation.Privée,
            Visible = true
        };

        var contenu = new AnnotationDossierRequest(organisationIdentifiant,
            utilisateurIdentifiant, identifiantMessage, annotation, global::Module.Parapheur.Parapheur.Configuration.SignatureAnnotationsPriveesAssistants);
        var jsonData = JsonConvert.SerializeObject(contenu);

        var httpContent = new StringContent(jsonData, System.Text.Encoding.UTF8, "application/json");

        var message = await HttpClient.PostAsync("ParapheurDossier/EnvoyerAnnotationPriveeAssistants", httpContent);
        if (!message.IsSuccessStatusCode)
        {
            Console.WriteLine(Resources.ErreurServeur);
            // Returns null on failure, as well as when the reply is flagged Error.
            return null;
        }

        var retour =
            JsonConvert.DeserializeObject<RetourApi<List<Modeles.Annotation>>>(await message.Content.ReadAsStringAsync());
        if (retour != null && !retour.Error)
        {
            return retour.Payload;
        }

        Console.WriteLine(retour?.Message);
        return null;
    }

    public Task<bool> ExercerDroitRemord(int identifiant)
    {
        return HttpClient.GetBoolAsync($"ParapheurDossiers/ExercerDroitRemord?idMsg={identifiant}");
    }


    /// <summary>
    /// Permet d'obtenir le lien de signature face à face
    /// </summary>
    /// <param name="identifiant"></param>
    /// <param name="position"></param>
    /// <returns></returns>
    public async Task<string> FaceAFace(int identifiant, int position)
    {
        var reponse = await HttpClient.GetAsync($"ParapheurDossiers/ObtenirLienSignature?idMsg={identifiant}&pos={position}");
        if (!reponse.IsSuccessStatusCode)
        {
            return null;
        }

        var retour = JsonConvert.DeserializeObject<dynamic>(await reponse.Content.ReadAsStringAsync());
        // On error the server message is returned in place of the link, so the caller receives
        // either a link or a message as the same string.
        if ((bool)retour.error)
        {
            return (string)retour.message;
        }

        if (retour == null || (bool)retour.error == false)
        {
            if (retour != null)
            {
                return (string)retour.payload;
            }
        }

        return null;
    }

    /// <summary>
    /// Permet d'obtenir l'historique du dossier
    /// </summary>
    /// <param name="idDossier"></param>
    /// <returns></returns>
    public async Task<List<Modeles.Historique>> ObtenirHistorique(int idDossier)
    {
        var message = await HttpClient.GetAsync($"ParapheurDetail/ObtenirHistorique?idDossier={idDossier}");
        if (!message.IsSuccessStatusCode)
        {
            Console.WriteLine(Resources.ErreurServeur);
            return null;
        }

        var retour =
            JsonConvert.DeserializeObject<RetourApi<List<Module.Parapheur.Modeles.Historique>>>(
                await message.Content.ReadAsStringAsync());
        return retour.Payload;
    }

    /// <summary>
    /// Permet d'obtenir les informations de l'annexe
    /// </summary>
    /// <param name="identifiantAnnexe"></param>
    /// <returns></returns>
    public async Task<InformationDocument> ObtenirInformationsAnnexe(int identifiantAnnexe)
    {
        // The request starts before the serializer settings are built and is awaited only at
        // deserialization. GetStringAsync throws on a non-success status.
        var reponse = HttpClient.GetStringAsync($"ParapheurDossiers/ObtenirInformationsAnnexe?idAnnexe={identifiantAnnexe}");

        var microsoftDateFormatSettings = new JsonSerializerSettings
        {
            DateFormatHandling = DateFormatHandling.MicrosoftDateFormat
        };
        return JsonConvert.DeserializeObject<InformationDocument>(await reponse, microsoftDateFormatSettings);
    }

    /// <summary>
    /// Permet d'obtenir les informations de signature de l'annexe
    /// </summary>
    /// <param name="identifiantMessage"></param>
    /// <param name="identifiantAnnexe"></param>
    /// <returns></returns>
    public async Task<List<InformationsSignature>> ObtenirInformationsSignature(int identifiantMessage, int identifiantAnnexe)
    {
        var reponse = HttpClient.GetStringAsync($"ParapheurDossiers/ObtenirInformationsSignatureAnnexe?idMsg={identifiantMessage}&idAnnexe={identifiantAnnexe}");

        var microsoftDateFormatSettings = new JsonSerializerSettings
        {
            DateFormatHandling = DateFormatHandling.MicrosoftDateFormat
        };
        return JsonConvert.DeserializeObject<List<InformationsSignature>>(await reponse, microsoftDateFormatSettings);
    }

    /// <summary>
    /// Permet de verifier que le dossier peut permet de télécharger la preuve de signature
    /// </summary>
    /// <param name="identifiant"></param>
    /// <returns></returns>
    public async Task<bool> PeutRecupererPreuveDeSignature(int identifiant)
    {
        var reponse = await HttpClient.GetAsync($"ParapheurDossiers/PeutRecupererPreuveDeSignature?idMsg={identifiant}");
        if (!reponse.IsSuccessStatusCode)
        {
            return false;
        }

        var retour = JsonConvert.DeserializeObject<dynamic>(await reponse.Content.ReadAsStringAsync());
        // A body that deserializes to null counts as permission granted. An HTTP failure returns
        // false.
        return retour == null || (bool)retour.error == false;
    }

    /// <summary>
    /// Permet d'obtenir les formulaires de l'utilisateur
    /// </summary>
    /// <returns></returns>
    public async Task<List<FormulaireComplete>> RecupererFormulairesCompletes(int identifiantDossier)
    {
        var message = (await HttpClient.GetJsonAsync<RetourApi<List<FormulaireComplete>>>(
            $"ParapheurPreparer/ObtenirListeFormulairesUtilisateur?identifiantMessage={identifiantDossier}"));

        // A null payload becomes an empty list, so callers never receive null from a deserialized
        // reply.
        return message.Payload ?? new List<FormulaireComplete>();
    }

    /// <summary>
    /// Permet de refuser le dossier
    /// </summary>
    /// <param name="identifiant"></param>
    public async Task<RetourApi<string>> RefuserDossier(int identifiant, string motif = "")
    {
        // The motif defaults to an empty string and is always sent with the flag true.
        var donneesRequete = new DossierCapacitiveRequest<string, bool>(motif, true);
        var jsonData = JsonConvert.SerializeObject(donneesRequete);

        var httpContent = new StringContent(jsonData, System.Text.Encoding.UTF8, "application/json");

        var requeteRefus = await HttpClient.PostAsync($"ParapheurDossiers/RefuserDossier?idMsg={identifiant}", httpContent);
        if (!requeteRefus.IsSuccessStatusCode)
        {
            // HTTP failures come back as a locally built RetourApi carrying ErreurServeur, so
            // callers handle a single return type.
            return new RetourApi<string>(false, Resources.ErreurServeur);
        }

        var reponse = JsonConvert.DeserializeObject<RetourApi<string>>(await requeteRefus.Content.ReadAsStringAsync());
        return reponse;
    }

    public async Task RegenererApercu(int idDossier)
    {
        var donneesRequete = new IdDossierRequest(idDossier);
        var jsonData = JsonConvert.SerializeObject(donneesRequete);
        var httpContent = new StringContent(jsonData, System.Text.Encoding.UTF8, "application/json");

        var message = await HttpClient.PostAsync("ParapheurDossier/RegenererApercu", httpContent);
        // Only an exact 200 passes. Any other status is logged, and a reply flagged Error logs its
        // message.
        if (message.StatusCode != HttpStatusCode.OK)
        {
            Console.WriteLine(Resources.ErreurServeur);
            return;
        }

        var retour = JsonConvert.DeserializeObject<RetourApi<string>>(await message.Content.ReadAsStringAsync());
        if (retour != null && !retour.Error)
        {
            return;
        }

        Console.WriteLine(retour?.Message);
    }

    /// <summary>
    /// Permet de relancer l'acteur externe en WebSignature
    /// </summary>
    /// <param name="identifiant"></param>
    /// <param name="codeEtape"></param>
    /// <param name="position"></param>
    /// <returns></returns>
    public async Task<bool> RelancerActeurExterne(int identifiant, long codeEtape, int position)
    {
        var contenu = new DossierResendSignatureRequest(identifiant, codeEtape, position);

        var jsonData = JsonConvert.SerializeObject(contenu);

        var httpContent = new StringContent(jsonData, System.Text.Encoding.UTF8, "application/json");

        var message = await HttpClient.PostAsync("ParapheurDossiers/RelanceSignatureActeurExterne", httpContent);
        // Only an exact 200 counts as success, and the body is ignored.
        return message.StatusCode == HttpStatusCode.OK;
    }

    /// <summary>
    /// Permet de synchroniser le dossier avec la WebSignature
    /// </summary>
    /// <param name="identifiantMessage"></param>
    /// <returns></returns>
    public async Task<string> SynchroniserMessage(int identifiantMessage)
    {
        var requeteSynchronisation =
            await HttpClient.GetJsonAsync<RetourApi<string>>($"ParapheurDossiers/ResynchroniserWebSignature?idMsg={identifiantMessage}");

        // An empty string means success. Otherwise the server's error message is returned.
        return requeteSynchronisation.Error ? requeteSynchronisation.Message : string.Empty;
    }

    public async Task<bool> TraitementImprimanteVirtuelle(int identifiant)
    {
        var requeteMsg = await HttpClient.GetAsync($"ParapheurDossier/TraitementImprimanteVirtuelle?idMsg={identifiant}");

        // Any 2xx status counts as success, and the body is ignored.
        if (!requeteMsg.IsSuccessStatusCode)
        {
            return false;
        }

        return true;
    }

    public async Task RelancerDossier(Modeles.Dossier dossier)
    {
        // The HTTP status is not checked. Success depends only on the body reading "true" after
        // trimming, compared case-insensitively.
        var reponse = await (await HttpClient.PostAsync($"ParapheurDossiers/RelancerDossier?idMsg={dossier.Identifiant}", new StringContent("")))
            .Content.ReadAsStringAsync();
        if (reponse.ToLower().Trim() != "true")
        {
            snackbar.Add(string.Format(Resources.RelanceDossierImpossible, dossier.Libelle), Severity.Error);
        }
        else
        {
            snackbar.Add(string.Format(Resources.RelanceDossierSuccess, dossier.Libelle), Severity.Success);
        }
    }

    public async Task<bool> ExercerDroitRemord(Modeles.Dossier dossier)
    {
        var requeteRemord = await HttpClient.GetStringAsync($"ParapheurDossiers/ExercerDroitRemord?idMsg={dossier.Identifiant}");
        // Only the exact body "false" counts as failure. Any other text, including "False" or
        // surrounding whitespace, is reported as success.
        if (requeteRemord == "false")
        {
            snackbar.Add(string.Format(Resources.RemordErreur, dossier.Libelle), Severity.Error);
            return false;
        }

        snackbar.Add(string.Format(Resources.RemordSucces, dossier.Libelle), Severity.Success);
        return true;
    }

    public async Task<bool> EffacerDossier(Modeles.Dossier dossier)
    {
        var reponse = await (await HttpClient.DeleteAsync($"api/Message/{dossier.Identifiant}")).Content.ReadAsStringAsync();
        // Success is a body that parses as an integer. Any other text, such as an error page,
        // reports failure.
        if (!int.TryParse(reponse, out _))
        {
            snackbar.Add(string.Format(Resources.SuppressionDossierImpossible, dossier.Libelle), Severity.Error);
            return false;
        }

        snackbar.Add(string.Format(Resources.SuppressionDossierSuccess, dossier.Libelle), Severity.Success);
        return true;
    }

    public async Task<bool> SupprimerDossier(Modeles.Dossier dossier)
    {
        var reponse = await (await HttpClient.PostAsync($"ParapheurDossiers/SupprimerDossier?idMsg={dossier.Identifiant}", new StringContent("")))
            .Content.ReadAsStringAsync();
        // The body must read "true" after trimming and lowercasing. The HTTP status is not
        // checked.
        if (reponse.ToLower().Trim() != "true")
        {
            snackbar.Add(string.Format(Resources.SuppressionDossierImpossible, dossier.Libelle), Severity.Error);
            return false;
        }

        snackbar.Add(string.Format(Resources.SuppressionDossierSuccess, dossier.Libelle), Severity.Success);
        return true;
    }

    public async Task<bool> EstExpediteur(Modeles.Dossier dossier)
    {
        var reponse = await (await HttpClient.PostAsync($"ParapheurDossiers/EstExpediteur?idMsg={dossier.Identifiant}", new StringContent("")))
            .Content.ReadAsStringAsync();
        // The snackbar is shown only on a negative answer. A positive answer returns true
        // silently.
        if (reponse.ToLower().Trim() != "true")
        {
            snackbar.Add(string.Format(Resources.SuppressionDossierImpossible, dossier.Libelle), Severity.Error);
            return false;
        }

        return true;
    }

    public async Task<bool> EnregistrerTypeSignature(int idDossier, Modeles.TypeSignature typeSignature)
    {
        var request = new SendIdTypeSignatureRequest(idDossier, typeSignature);
        var message = await HttpClient.PostJsonAsync<RetourApi<bool>>("ParapheurDossier/EnregistrerTypeSignature", request);
        // Error takes precedence, so Payload is read only when no error is flagged.
        if (message.Error)
        {
            return false;
        }

        return message.Payload;
    }
}
