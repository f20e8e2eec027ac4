/*
 * Client calls for PDF annotations on dossier documents: loading and saving stored annotations,
 * uploading an annotated PDF to get a preview, merging annotations into a document, promoting a
 * merged PDF to main document, and regenerating previews. Each method posts to a
 * ParapheurAnnotation or ParapheurDossier route and unwraps a RetourApi, printing the server
 * message when Error is set. SauvegarderAnnotationsXfdf first calls ChargerAnnotations to find the
 * document's existing annotation record; if that load fails, it is treated as having no record.
 */
using Module.Core.Modeles;
using Module.Parapheur.Modeles;
using Newtonsoft.Json;
using Partage.Helpers.Extensions;

namespace Module.Parapheur.ClientApi;

public class AnnotationPdf(HttpClient httpClient) : Core.ClientApiBase(httpClient)
{
  /// <summary>
  /// Returns the stored annotations for a document, or null on a failed status, a null body or a
  /// reported Error; callers cannot tell these cases apart.
  /// </summary>
  public async Task<List<WebAnnotation>?> ChargerAnnotations(int idDocument)
  {
    var response = await HttpClient.PostAsync($"ParapheurAnnotation/ChargerAnnotation?idDocument={idDocument}", new StringContent(""));
    if (!response.IsSuccessStatusCode)
    {
      Console.WriteLine(Resources.ErreurServeur);
      return null;
    }

    var reponseApi = JsonConvert.DeserializeObject<RetourApi<List<WebAnnotation>>>(await response.Content.ReadAsStringAsync());
    if (reponseApi is null)
      return null;

    if (reponseApi.Error is false)
      return reponseApi.Payload;

    return null;
  }

  /// <summary>
  /// Genere un aperçu avec des annotations
  /// </summary>
  public async Task<int?> GenererApercuAvecAnnotations(int idDocument, byte[] documentAvecAnnotations, string nomFichier)
  {
    // The upload goes through TraitementFusion, with the action name passed in as the route
    // segment.
    var response = await TraitementFusion(idDocument, documentAvecAnnotations, nomFichier, "GenererApercuAvecAnnotations");

    if (!response.IsSuccessStatusCode)
    {
      Console.WriteLine(Resources.ErreurServeur);
      return null;
    }

    // After printing the message, the payload is still returned even when Error is set, and it may
    // be null.
    var reponseApi = JsonConvert.DeserializeObject<RetourApi<int?>>(await response.Content.ReadAsStringAsync());
    if (reponseApi is not null && reponseApi.Error)
      Console.WriteLine(reponseApi.Message);

    return reponseApi?.Payload;
  }

  /// <summary>
  /// Regénère un aperçu d'un document après une modification i.e : fusion annotation pdf
  /// </summary>
  /// <param name="idDossier">Identifiant du dossier</param>
  /// <param name="idAnnexe">Identifiant du document à Fusionner</param>
  /// <param name="idApercu">Identifiant de l'aperçu du document à Fusionner</param>
  /// <param name="idFusion">Identifiant du document FusionAnnotationPdf</param>
  public async Task<int?> RegenereApercu(int idDossier, int idAnnexe, int? idApercu, int? idFusion)
  {
    // A null IdApercu or IdFusion is serialized as a JSON null.
    var json = JsonConvert.SerializeObject(new { IdDossier = idDossier, IdAnnexe = idAnnexe, IdApercu = idApercu, IdFusion = idFusion });
    var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
    var response = await HttpClient.PostAsync("ParapheurDossier/RegenereApercu", content);
    if (!response.IsSuccessStatusCode)
    {
      Console.WriteLine(Resources.ErreurServeur);
      return null;
    }
    var reponseApi = JsonConvert.DeserializeObject<RetourApi<int?>>(await response.Content.ReadAsStringAsync());
    if (reponseApi is not null && reponseApi.Error)
    {
      Console.WriteLine(reponseApi.Message);
    }
    return reponseApi?.Payload;
  }

  public async Task<bool> FusionnerAnnotation(int idAnnexe, int idPdf, int idWebAnnotation, string idAnnotation)
  {
    // Sends the original annex id as IdFichierOriginal, together with the PDF id and both
    // annotation ids.
    var json = JsonConvert.SerializeObject(new {IdFichierOriginal = idAnnexe, IdPdf = idPdf, IdWebAnnotation = idWebAnnotation, IdAnnotation = idAnnotation});
    var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
    var response = await HttpClient.PostAsync("ParapheurDossier/FusionAnnotation", content);
    if (!response.IsSuccessStatusCode)
    {
      Console.WriteLine(Resources.ErreurServeur);
      return false;
    }

    var reponseApi = JsonConvert.DeserializeObject<RetourApi<bool>>(await response.Content.ReadAsStringAsync());
    
    // The result is true unless the body parses and reports Error, so an empty body counts as
    // success.
    if (reponseApi is null || !reponseApi.Error) 
      return true;
    
    Console.WriteLine(reponseApi.Message);
    return false;
  }
  
  /// <summary>
  /// Returns the payload id when the server reports no Error, and null on a failed status or a
  /// reported Error.
  /// </summary>
  public async Task<int?> MiseAJourDocumentPrincipal(int identifiantFichier, int identifiantPdf)
  {
    var json = JsonConvert.SerializeObject(new { IdentifiantFichier = identifiantFichier, IdentifiantPdf = identifiantPdf});
    var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
    var response = await HttpClient.PostAsync("ParapheurDossier/MiseAJourDocumentPrincipal", content);
    if (!response.IsSuccessStatusCode)
    {
      Console.WriteLine(Resources.ErreurServeur);
      return null;
    }

    var reponseApi = JsonConvert.DeserializeObject<RetourApi<int?>>(await response.Content.ReadAsStringAsync());
    if (reponseApi is null || !reponseApi.Error) 
      return reponseApi?.Payload;
    
    Console.WriteLine(reponseApi.Message);
    return null;
  }

  public async Task<int?> SauvegarderAnnotationsXfdf(Stream? stream, int idDocument, int idApercu, int numeroPage)
  {
    byte[]? data = null;
    // The stream is copied from its current position into a byte array. A null stream saves an
    // annotation with null Contenu.
    if (stream is not null)
    {
      using var ms = new MemoryStream();
      stream.CopyTo(ms);
      data = ms.ToArray();
    }

    // A failed load counts as having no existing record.
    var webAnnotations = await ChargerAnnotations(idDocument) ?? new List<WebAnnotation>();
    var identifiant = -1;
    // Identifiant stays -1 when the document has no annotation yet; otherwise the first matching
    // record's id is reused. For example, an existing annotation 42 on document 10 makes this save
    // carry Identifiant 42.
    if (webAnnotations.Any(a => a.IdentifiantAnnexe == idDocument))
      identifiant = webAnnotations.First(a => a.IdentifiantAnnexe == idDocument).Identifiant;

    var annotation = new WebAnnotation { Identifiant = identifiant, NumeroPage = numeroPage, IdentifiantAnnexe = idDocument, Contenu = data };

    var json = JsonConvert.SerializeObject(new { Annotation = annotation, IdApercu = idApercu});
    var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
    var response = await HttpClient.PostAsync("ParapheurAnnotation/SauvegarderAnnotation", content);

    if (!response.IsSuccessStatusCode)
    {
      Console.WriteLine(Resources.ErreurServeur);
      return null;
    }

    // The payload is a plain int, so a parsed response without Error always yields a value.
    var reponseApi = JsonConvert.DeserializeObject<RetourApi<int>>(await response.Content.ReadAsStringAsync());
    if (reponseApi is null || !reponseApi.Error) 
      return reponseApi?.Payload;
    
    Console.WriteLine(reponseApi.Message);
    return null;
  }

  /// <summary>
  /// The controller argument is used as the action name under ParapheurAnnotation, so several
  /// upload actions can share this helper.
  /// </summary>
  private async Task<HttpResponseMessage> TraitementFusion(int idDocument, byte[] documentAvecAnnotations, string nomFichier, string controller)
  {
    return await HttpClient.UploadFile(documentAvecAnnotations, $"ParapheurAnnotation/{controller}?idDocument={idDocument}", nomFichier, "fileUpload");
  }
}
