namespace Module.Parapheur.Modeles;

// Corps des requêtes que le client Dossier envoie à l'API (sérialisés en JSON tels quels).

public record IdDossierRequest(int IdDossier);

/// <summary>
/// Parameter names become the JSON field names, so renaming one changes what the API receives.
/// </summary>
public record AnnotationDossierRequest(long IdOrganisation, long IdUtilisateur, int IdDossier, Annotation Annotation, TypeSignature TypeSignature);

public record DossierCapacitiveRequest<TValeur, TCapacite>(TValeur Valeur, TCapacite Capacite);

public record DossierResendSignatureRequest(int IdDossier, long CodeEtape, int Position);

public record SendIdTypeSignatureRequest(int IdDossier, TypeSignature TypeSignature);

public record NouveauMessage(int Etat, long IdOrganisationEmetteur, long IdUtilisateurEmetteur, long IdOrganisationDestinataire, long IdUtilisateurDestinataire, int IdPlugin, int TypeMessage, string Objet);
