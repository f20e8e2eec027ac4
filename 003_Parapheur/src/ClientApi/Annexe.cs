/*
 * Wraps the server's document endpoints for a dossier: uploading annexes, attaching or detaching
 * them from the dossier's list, replacing the main document, fetching, renaming, verifying and
 * generating previews. Uploads go to api/Annexes and return server ids, which are written back
 * onto each Fichier. AjouterAnnexes, ModifierAnnexes and RemplacerDocumentPrincipal then send
 * those ids as a JSON change set through the private ModifierListAnnexe, and they update the
 * in-memory Parapheur only after that call succeeds. Failures come back as false, null or an empty
 * list, often with a console message; in this class only AjouterAnnexe catches exceptions.
 */
#nullable enable
using System.Net.Http.Json;
using Module.Core.Modeles;
using Module.Parapheur.Modeles;
using Newtonsoft.Json;
using Partage.Helpers.Extensions;

namespace Module.Parapheur.ClientApi;

public class Annexe(HttpClient httpClient) : Core.ClientApiBase(httpClient)
{
  /// <summary>
  /// Uploads one file to the dossier and, on success, copies the server's Identifiant and
  /// HashFichier onto fichier so that later list changes can refer to it. It returns false on a
  /// non-success status, on a null or empty result list, or on any exception.
  /// </summary>
  public async Task<bool> AjouterAnnexe(Modeles.Parapheur parapheur, Modeles.Fichier fichier)
  {
    try
    {
      var reponseUpload = await HttpClient.UploadFile(fichier.Contenu!, $"api/Annexes/{parapheur.Identifiant}/i", fichier.Libelle, "file");

      if (!reponseUpload.IsSuccessStatusCode)
      {
        Console.WriteLine(Resources.ErreurServeur);
        return false;
      }

      var data = JsonConvert.DeserializeObject<List<IdLibelle>>(await reponseUpload.Content.ReadAsStringAsync());
      // An empty list is treated like a failed parse, because without at least one entry there is
      // no id to record.
      if (data is null || data.Any() is false)
      {
        Console.WriteLine(Resources.AnnexeDeserialisationErreur, fichier.Libelle);
        return false;
      }

      fichier.Identifiant = data.First().Identifiant; // données renvoyé par le serveur on prends la première données car un fichier seulement est envoyé
      fichier.HashFichier = data.First().HashFichier;
      return true;
    }
    catch (Exception ex)
    {
      Console.WriteLine(ex.Message);
      return false;
    }
  }

  /// <summary>
  /// Uploads the files in order and stops at the first failure; uploads that succeeded before it
  /// are not undone here. For example, with three files where the second fails, only the first gets
  /// an Identifiant, and the method returns false without touching parapheur.Annexes.
  /// </summary>
  public async Task<bool> AjouterAnnexes(Modeles.Parapheur parapheur, List<Modeles.Fichier> fichiers)
  {
    foreach (var fichier in fichiers)
      if (!await AjouterAnnexe(parapheur, fichier))
        return false;

    // The ids are read only now, after every upload has filled in fichier.Identifiant.
    var parametres = JsonConvert.SerializeObject(new { IdDossier = parapheur.Identifiant, IdAnnexesAAjouter = fichiers.Select(f => f.Identifiant).ToList() });

    if (!await ModifierListAnnexe(parametres))
      return false;

    // The local list is updated last, so it changes only once the server has accepted the list
    // change.
    parapheur.Annexes.AddRange(fichiers);
    return true;
  }

  /// <summary>
  /// Asks the server to build previews for the dossier's annexes. A failed status or a reported
  /// Error gives an empty list.
  /// </summary>
  public async Task<List<Modeles.Fichier>> GenererApercusAnnexes(int idDossier)
  {
    var reponse = await HttpClient.PostAsync($"ParapheurAnnexes/GenererApercusAnnexes?idDossier={idDossier}", new StringContent(""));
    
    if (!reponse.IsSuccessStatusCode)
    {
      Console.WriteLine(Resources.ErreurServeur);
      return [];
    }
    
    var reponseApi = JsonConvert.DeserializeObject<RetourApi<List<Modeles.Fichier>>>(await reponse.Content.ReadAsStringAsync());
    if (reponseApi is not null && reponseApi.Error)
    {
      Console.WriteLine(reponseApi.Message);
      return [];
    }

    return reponseApi?.Payload;
  }

  /// <summary>
  /// Replaces the content of an existing annex with new bytes. Success needs both an HTTP success
  /// status and a true resultat property in the JSON body.
  /// </summary>
  public async Task<bool> ModifierAnnexe(int identifiant, byte[] contenu, bool estUneAnnexe = false)
  {
    var response = await HttpClient.UploadFile(contenu, $"ParapheurDossiers/ModifierAnnexe?idAnnexe={identifiant}&estUneAnnexe={estUneAnnexe}", "modification", "Fichier");
    if (!response.IsSuccessStatusCode)
      return false;
    var jsonResult = JsonConvert.DeserializeObject<dynamic>(await response.Content.ReadAsStringAsync());
    return jsonResult != null && (bool)jsonResult.resultat;
  }

  public async Task<bool> ModifierAnnexes(Modeles.Parapheur parapheur, List<int> idsAnnexesASupprimer, int? idDocPrincipal = null,
    List<int>? idsAnnexesAAjouter = null)
  {
    // When a main document id is given, it is appended to the add list. With idDocPrincipal 7 and
    // no add list, the server receives IdsAnnexesAAjouter [7] alongside IdDocPrincipal 7. A list
    // passed in by the caller is extended in place.
    idsAnnexesAAjouter ??= [];
    if (idDocPrincipal is not null)
      idsAnnexesAAjouter.Add(idDocPrincipal.Value);
    var parametres = JsonConvert.SerializeObject(new
    {
      IdDossier = parapheur.Identifiant,
      IdDocPrincipal = idDocPrincipal,
      IdsAnnexesASupprimer = idsAnnexesASupprimer,
      IdsAnnexesAAjouter = idsAnnexesAAjouter
    });

    if (!await ModifierListAnnexe(parametres))
      return false;

    // Only ids that match an annex already held locally are removed, and unknown ids are skipped.
    // Added ids are not copied into parapheur.Annexes.
    var anxeToDelete = idsAnnexesASupprimer.Select(id => parapheur.Annexes.FirstOrDefault(a => a.Identifiant == id)).Where(annexe => annexe is not null).ToList();
    foreach (var annexe in anxeToDelete)
      parapheur.Annexes.Remove(annexe);
    
    return true;
  }

  /// <summary>
  /// Returns the response body as raw bytes; the status code is not checked.
  /// </summary>
  public async Task<byte[]> ObtenirAnnexe(int identifiant)
  {
    var response = await HttpClient.GetAsync($"ParapheurDossiers/ObtenirAnnexe?idAnnexe={identifiant}");
    return await response.Content.ReadAsByteArrayAsync();
  }

  /// <summary>
  /// Only 200 OK is accepted here, not any success status, and every other status returns null.
  /// </summary>
  public async Task<List<Modeles.Fichier>?> ObtenirFichiers(int idDossier)
  {
    var response = await HttpClient.GetAsync($"ParapheurDetail/ObtenirFichiers?idDossier={idDossier}");
    if (response.StatusCode != System.Net.HttpStatusCode.OK)
      return null;

    var jsonResult = JsonConvert.DeserializeObject<RetourApi<List<Modeles.Fichier>>>(await response.Content.ReadAsStringAsync());
    var payload = jsonResult?.Payload;

    return payload;
  }

  /// <summary>
  /// Uploads the replacement, then sends one list change that removes the current main document and
  /// adds the new id as both main document and annex. The local Parapheur is updated only after
  /// that change succeeds.
  /// </summary>
  public async Task<bool> RemplacerDocumentPrincipal(Modeles.Parapheur parapheur, Modeles.Fichier fichier)
  {
    var reponseUpload = await HttpClient.UploadFile(fichier.Contenu!, $"api/Annexes/{parapheur.Identifiant}/i", fichier.Libelle,
      "files");

    if (!reponseUpload.IsSuccessStatusCode)
      return false;

    var data = JsonConvert.DeserializeObject<List<IdLibelle>>(await reponseUpload.Content.ReadAsStringAsync());
    if (data is null)
      return false;

    if (!data.Any())
      return false;

    var idsAnnexesASupprimer = new List<int> { parapheur.DocumentPrincipal.Identifiant };

    var nouveauDocPrincipal = data.First().Identifiant;
    var modifParam = JsonConvert.SerializeObject(new
    {
      IdDossier = parapheur.Identifiant,
      IdDocPrincipal = nouveauDocPrincipal,
      idsAnnexesAAjouter = new List<int> { nouveauDocPrincipal },
      IdsAnnexesASupprimer = idsAnnexesASupprimer
    });

    if (!await ModifierListAnnexe(modifParam))
      return false;

    fichier.Identifiant = nouveauDocPrincipal;

    // DocumentsPrincipaux is reset to hold only the new file, so it matches DocumentPrincipal.
    parapheur.DocumentPrincipal = fichier;
    parapheur.DocumentsPrincipaux.Clear();
    parapheur.DocumentsPrincipaux.Add(fichier);
    return true;
  }

  public async Task<bool> SupprimerAnnexe(int idAnnexe)
  {
    var response = await HttpClient.DeleteAsync($"ParapheurDossiers/SupprimerAnnexe?idAnx={idAnnexe}");
    return response.StatusCode == System.Net.HttpStatusCode.OK;
  }

  /// <summary>
  /// A file with no Contenu is rejected locally without a request. Otherwise the server's RetourApi
  /// is returned as parsed.
  /// </summary>
  public async Task<RetourApi<string>> VerifierAnnexe(Modeles.Fichier fichier)
  {
    if (fichier.Contenu is null)
      return new RetourApi<string>(false, Partage.Composants.PartageResources.ErreurFichierNull);

    var response = await HttpClient.UploadFile(fichier.Contenu, $"ParapheurAnnexes/VerifierFichier", (string?)fichier.Libelle, "file");

    if (!response.IsSuccessStatusCode)
      return new RetourApi<string>(false, Resources.ErreurServeur);

    return JsonConvert.DeserializeObject<RetourApi<string>>(await response.Content.ReadAsStringAsync());
  }

  /// <summary>
  /// Shared by the add, modify and replace paths; only the HTTP status is checked, not the body.
  /// </summary>
  private async Task<bool> ModifierListAnnexe(string jsonParametres)
  {
    var content = new StringContent(jsonParametres, System.Text.Encoding.UTF8, "application/json");
    var response = await HttpClient.PostAsync("ParapheurDossiers/ModifierListAnnexe", content);
    return response.IsSuccessStatusCode;
  }

  public async Task<bool> ModifierLibelleDocument(int idAnnexe, string nouveauLibelle)
  {
    // A null label is sent as an empty string, and the label is escaped so that characters such as
    // spaces or & cannot break the query string.
    var response = await HttpClient.PostAsync($"ParapheurAnnexes/ModifierLibelleDocument?idAnnexe={idAnnexe}&nouveauLibelle={Uri.EscapeDataString(nouveauLibelle ?? "")}", new StringContent(""));
    if (!response.IsSuccessStatusCode)
      return false;

    var reponseApi = JsonConvert.DeserializeObject<RetourApi<bool>>(await response.Content.ReadAsStringAsync());
    // True only when the body parses, reports no Error and carries a true Payload.
    return reponseApi is not null && reponseApi.Error is false && reponseApi.Payload;
  }

  /// <summary>
  /// Asks the server to record a modification history entry for the dossier, using the same success
  /// rule as ModifierLibelleDocument.
  /// </summary>
  public async Task<bool> AjouterHistoriqueModification(int idDossier)
  {
    var response = await HttpClient.PostAsync($"ParapheurAnnexes/AjouterHistorique?idDossier={idDossier}", new StringContent(""));
    if (!response.IsSuccessStatusCode)
      return false;
    var reponseApi = JsonConvert.DeserializeObject<RetourApi<bool>>(await response.Content.ReadAsStringAsync());
    return reponseApi is not null && reponseApi.Error is false && reponseApi.Payload;
  }
}
