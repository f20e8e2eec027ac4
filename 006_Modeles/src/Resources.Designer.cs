namespace Module.Helios {
    using System;
    
    
    /// <summary>
    ///   Une classe de ressource fortement typée, destinée entre autres à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, comme ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Performance", "CA1811:Évitez d\'appeler des propriétés non utilisées.", Justification="Supprimer si la propriété est utilisée par un membre déclaré")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Module.Helios.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressources à l'aide de cette classe de ressource fortement typée.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Reçu.
        /// </summary>
        internal static string AccuseReceptionRecu {
            get {
                return ResourceManager.GetString("AccuseReceptionRecu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Reçu le &lt;br/&gt;{0}.
        /// </summary>
        internal static string AccuseReceptionRecuLe {
            get {
                return ResourceManager.GetString("AccuseReceptionRecuLe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Retiré.
        /// </summary>
        internal static string AccuseReceptionRetire {
            get {
                return ResourceManager.GetString("AccuseReceptionRetire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ack.
        /// </summary>
        internal static string Ack {
            get {
                return ResourceManager.GetString("Ack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Date Acquittement.
        /// </summary>
        internal static string AcquitDate {
            get {
                return ResourceManager.GetString("AcquitDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Acquittement.
        /// </summary>
        internal static string Acquittement {
            get {
                return ResourceManager.GetString("Acquittement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le dossier ne peut être réduit: {0}.
        /// </summary>
        internal static string ActionImpossible {
            get {
                return ResourceManager.GetString("ActionImpossible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Adresse.
        /// </summary>
        internal static string Adresse {
            get {
                return ResourceManager.GetString("Adresse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Aucun aperçu chargé.
        /// </summary>
        internal static string AucunApercu {
            get {
                return ResourceManager.GetString("AucunApercu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Aucun dossier.
        /// </summary>
        internal static string AucunDossier {
            get {
                return ResourceManager.GetString("AucunDossier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Aucun dossier sélectionné.
        /// </summary>
        internal static string AucunDossierSelectionne {
            get {
                return ResourceManager.GetString("AucunDossierSelectionne", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Autres documents.
        /// </summary>
        internal static string Autres {
            get {
                return ResourceManager.GetString("Autres", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Autres Flux.
        /// </summary>
        internal static string AutresFluxTitre {
            get {
                return ResourceManager.GetString("AutresFluxTitre", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Avis prélèvement.
        /// </summary>
        internal static string AvisPrelevement {
            get {
                return ResourceManager.GetString("AvisPrelevement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Certificat non sélectionné.
        /// </summary>
        internal static string CertificatSelectionAnnule {
            get {
                return ResourceManager.GetString("CertificatSelectionAnnule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Certificat :.
        /// </summary>
        internal static string CertificatSelectionTitre {
            get {
                return ResourceManager.GetString("CertificatSelectionTitre", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Chèque Trésor Public.
        /// </summary>
        internal static string ChequeTresor {
            get {
                return ResourceManager.GetString("ChequeTresor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Circuits.
        /// </summary>
        internal static string Circuits {
            get {
                return ResourceManager.GetString("Circuits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Code Budget.
        /// </summary>
        internal static string CodeBudget {
            get {
                return ResourceManager.GetString("CodeBudget", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Code Collectivité.
        /// </summary>
        internal static string CodeCollectivite {
            get {
                return ResourceManager.GetString("CodeCollectivite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Code de la collectivité.
        /// </summary>
        internal static string CodeDeLaCollectivite {
            get {
                return ResourceManager.GetString("CodeDeLaCollectivite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Commentaire.
        /// </summary>
        internal static string Commentaire {
            get {
                return ResourceManager.GetString("Commentaire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Etes vous sûr de vouloir signer le dossier {0}.
        /// </summary>
        internal static string ConfirmationDossierASigner {
            get {
                return ResourceManager.GetString("ConfirmationDossierASigner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Etes vous sûr de vouloir signer les {0} dossiers.
        /// </summary>
        internal static string ConfirmationDossiersASigner {
            get {
                return ResourceManager.GetString("ConfirmationDossiersASigner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Etes vous sûr de vouloir refuser les {0} dossiers.
        /// </summary>
        internal static string ConfirmationDossiersRefuses {
            get {
                return ResourceManager.GetString("ConfirmationDossiersRefuses", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Etes vous sûr de vouloir envoyer ces dossiers.
        /// </summary>
        internal static string ConfirmationEnvoiDossier {
            get {
                return ResourceManager.GetString("ConfirmationEnvoiDossier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Etes vous sûr de vouloir envoyer le dossier {0}.
        /// </summary>
        internal static string ConfirmationEnvoiUnDossier {
            get {
                return ResourceManager.GetString("ConfirmationEnvoiUnDossier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Etes vous sûr de vouloir supprimer le dossier {0}.
        /// </summary>
        internal static string ConfirmationSuppressionDossier {
            get {
                return ResourceManager.GetString("ConfirmationSuppressionDossier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Copie flux.
        /// </summary>
        internal static string CopieFlux {
            get {
                return ResourceManager.GetString("CopieFlux", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Copier.
        /// </summary>
        internal static string Copier {
            get {
                return ResourceManager.GetString("Copier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Date de Création.
        /// </summary>
        internal static string DateCreation {
            get {
                return ResourceManager.GetString("DateCreation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Date d&apos;émission.
        /// </summary>
        internal static string DateEmission {
            get {
                return ResourceManager.GetString("DateEmission", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Date Réception AR.
        /// </summary>
        internal static string DateReceptionAR {
            get {
                return ResourceManager.GetString("DateReceptionAR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Détails.
        /// </summary>
        internal static string Details {
            get {
                return ResourceManager.GetString("Details", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur lors de la vérification du certificat pour la signature. Veuillez sélectionner un certificat conforme..
        /// </summary>
        internal static string DialogSignerVerificationCertificatErreur {
            get {
                return ResourceManager.GetString("DialogSignerVerificationCertificatErreur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Documents.
        /// </summary>
        internal static string Documents {
            get {
                return ResourceManager.GetString("Documents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le(s) dossier(s) a/ont été refusé(s) avec succès..
        /// </summary>
        internal static string DossierRefuseSucces {
            get {
                return ResourceManager.GetString("DossierRefuseSucces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Eléments Envoyés.
        /// </summary>
        internal static string ElementsEnvoyes {
            get {
                return ResourceManager.GetString("ElementsEnvoyes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à éléments Reçus.
        /// </summary>
        internal static string ElementsRecus {
            get {
                return ResourceManager.GetString("ElementsRecus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Emetteur.
        /// </summary>
        internal static string Emetteur {
            get {
                return ResourceManager.GetString("Emetteur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à En-tête PES.
        /// </summary>
        internal static string EnTetePES {
            get {
                return ResourceManager.GetString("EnTetePES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur envoi dossier(s).
        /// </summary>
        internal static string EnvoiDossierErreurLibelle {
            get {
                return ResourceManager.GetString("EnvoiDossierErreurLibelle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Envoi réalisé avec succès. Vous pouvez par exemple vérifié son état dans la page Envoi..
        /// </summary>
        internal static string EnvoiDossierSuccesLibelle {
            get {
                return ResourceManager.GetString("EnvoiDossierSuccesLibelle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Envoyé le.
        /// </summary>
        internal static string EnvoyeLe {
            get {
                return ResourceManager.GetString("EnvoyeLe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Envoyer.
        /// </summary>
        internal static string EnvoyerDossier {
            get {
                return ResourceManager.GetString("EnvoyerDossier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Impossible d&apos;afficher l&apos;aperçu: {0}.
        /// </summary>
        internal static string ErreurApercu {
            get {
                return ResourceManager.GetString("ErreurApercu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Une erreur est survenue pendant la copie: {0}.
        /// </summary>
        internal static string ErreurCopie {
            get {
                return ResourceManager.GetString("ErreurCopie", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Une erreur est survenue lors de l&apos;enregistrement: {0}.
        /// </summary>
        internal static string ErreurEnregistrement {
            get {
                return ResourceManager.GetString("ErreurEnregistrement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Une erreur est survenue pendant l&apos;envoi du fichier: {0}.
        /// </summary>
        internal static string ErreurEnvoiFichier {
            get {
                return ResourceManager.GetString("ErreurEnvoiFichier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à une erreur inattendue est survenue lors de l&apos;enregistrement, Veuillez contacter votre administrateur..
        /// </summary>
        internal static string ErreurServeur {
            get {
                return ResourceManager.GetString("ErreurServeur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur lors du signature manuscrite: {0}.
        /// </summary>
        internal static string ErreurSignatureManuscriteErrorPost {
            get {
                return ResourceManager.GetString("ErreurSignatureManuscriteErrorPost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur lors du signature manuscrite: le fichier téléversé est incorrect. Veuillez téléverser un fichier PDF..
        /// </summary>
        internal static string ErreurSignatureManuscriteFichierIncorrect {
            get {
                return ResourceManager.GetString("ErreurSignatureManuscriteFichierIncorrect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Etat du dossier.
        /// </summary>
        internal static string EtatDossier {
            get {
                return ResourceManager.GetString("EtatDossier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Exercice.
        /// </summary>
        internal static string ExerciceBordereau {
            get {
                return ResourceManager.GetString("ExerciceBordereau", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Fichier.
        /// </summary>
        internal static string Fichier {
            get {
                return ResourceManager.GetString("Fichier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Filtrer.
        /// </summary>
        internal static string Filtrer {
            get {
                return ResourceManager.GetString("Filtrer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Flux reçus.
        /// </summary>
        internal static string FluxRecusTitre {
            get {
                return ResourceManager.GetString("FluxRecusTitre", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Hopayra.
        /// </summary>
        internal static string Hopayra {
            get {
                return ResourceManager.GetString("Hopayra", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Icone Helios.
        /// </summary>
        internal static string IconeHelios {
            get {
                return ResourceManager.GetString("IconeHelios", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Identifiant.
        /// </summary>
        internal static string Identifiant {
            get {
                return ResourceManager.GetString("Identifiant", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Identifiant de Poste.
        /// </summary>
        internal static string IdentifiantPoste {
            get {
                return ResourceManager.GetString("IdentifiantPoste", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Identifiant Unique.
        /// </summary>
        internal static string IdentifiantUnique {
            get {
                return ResourceManager.GetString("IdentifiantUnique", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Importer.
        /// </summary>
        internal static string Importer {
            get {
                return ResourceManager.GetString("Importer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Importer Pes.
        /// </summary>
        internal static string ImporterPes {
            get {
                return ResourceManager.GetString("ImporterPes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Indigo.
        /// </summary>
        internal static string Indigo {
            get {
                return ResourceManager.GetString("Indigo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Information.
        /// </summary>
        internal static string Information {
            get {
                return ResourceManager.GetString("Information", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Informations.
        /// </summary>
        internal static string Informations {
            get {
                return ResourceManager.GetString("Informations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Flux Ano Ack.
        /// </summary>
        internal static string LibelleAnoAck {
            get {
                return ResourceManager.GetString("LibelleAnoAck", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Code Budget {0}.
        /// </summary>
        internal static string LibelleCodeBudget {
            get {
                return ResourceManager.GetString("LibelleCodeBudget", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Bordereaux trouvés avec des numéros similaires:.
        /// </summary>
        internal static string LibelleDoublons {
            get {
                return ResourceManager.GetString("LibelleDoublons", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à SIMPLIFIE.ico.
        /// </summary>
        internal static string ListeImgExpediteur {
            get {
                return ResourceManager.GetString("ListeImgExpediteur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à SIMPLIFIE.
        /// </summary>
        internal static string ListeNomExpediteur {
            get {
                return ResourceManager.GetString("ListeNomExpediteur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Etes-vous sur de vouloir copier ce flux.
        /// </summary>
        internal static string MessageConfirmationCopie {
            get {
                return ResourceManager.GetString("MessageConfirmationCopie", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Montant Total.
        /// </summary>
        internal static string MontantTotal {
            get {
                return ResourceManager.GetString("MontantTotal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Motif du refus.
        /// </summary>
        internal static string MotifRefus {
            get {
                return ResourceManager.GetString("MotifRefus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nack.
        /// </summary>
        internal static string Nack {
            get {
                return ResourceManager.GetString("Nack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nature.
        /// </summary>
        internal static string Nature {
            get {
                return ResourceManager.GetString("Nature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nature Metier.
        /// </summary>
        internal static string NatureMetier {
            get {
                return ResourceManager.GetString("NatureMetier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nombre bordereau.
        /// </summary>
        internal static string NombreBordereau {
            get {
                return ResourceManager.GetString("NombreBordereau", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nom.
        /// </summary>
        internal static string NomDossier {
            get {
                return ResourceManager.GetString("NomDossier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nom du fichier.
        /// </summary>
        internal static string NomFichier {
            get {
                return ResourceManager.GetString("NomFichier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Non.
        /// </summary>
        internal static string NonRefusDossier {
            get {
                return ResourceManager.GetString("NonRefusDossier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Numéro.
        /// </summary>
        internal static string Numero {
            get {
                return ResourceManager.GetString("Numero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Id flux Ano Ack.
        /// </summary>
        internal static string NumeroAnoAck {
            get {
                return ResourceManager.GetString("NumeroAnoAck", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Numero Bordereau.
        /// </summary>
        internal static string NumeroBordereau {
            get {
                return ResourceManager.GetString("NumeroBordereau", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Numero ligne.
        /// </summary>
        internal static string NumeroLigne {
            get {
                return ResourceManager.GetString("NumeroLigne", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Numero Piece.
        /// </summary>
        internal static string NumeroPiece {
            get {
                return ResourceManager.GetString("NumeroPiece", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ocre.
        /// </summary>
        internal static string Ocre {
            get {
                return ResourceManager.GetString("Ocre", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Parametres.
        /// </summary>
        internal static string Parametres {
            get {
                return ResourceManager.GetString("Parametres", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Pesv2.
        /// </summary>
        internal static string PESV2 {
            get {
                return ResourceManager.GetString("PESV2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à PESV2 à émettre.
        /// </summary>
        internal static string PESV2AEmettreTitre {
            get {
                return ResourceManager.GetString("PESV2AEmettreTitre", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à PESV2 émis.
        /// </summary>
        internal static string PESV2EmisTitre {
            get {
                return ResourceManager.GetString("PESV2EmisTitre", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Préparer.
        /// </summary>
        internal static string Preparer {
            get {
                return ResourceManager.GetString("Preparer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Recepteur.
        /// </summary>
        internal static string Recepteur {
            get {
                return ResourceManager.GetString("Recepteur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Reçu.
        /// </summary>
        internal static string Recu {
            get {
                return ResourceManager.GetString("Recu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Rédacteur.
        /// </summary>
        internal static string Redacteur {
            get {
                return ResourceManager.GetString("Redacteur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Refus du dossier en cours..
        /// </summary>
        internal static string RefusEnCours {
            get {
                return ResourceManager.GetString("RefusEnCours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Refuser.
        /// </summary>
        internal static string Refuser {
            get {
                return ResourceManager.GetString("Refuser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à ROLmre.
        /// </summary>
        internal static string ROLMRE {
            get {
                return ResourceManager.GetString("ROLMRE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sigle.
        /// </summary>
        internal static string Sigle {
            get {
                return ResourceManager.GetString("Sigle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Signature.
        /// </summary>
        internal static string Signature {
            get {
                return ResourceManager.GetString("Signature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Génération des emplacements de signature..
        /// </summary>
        internal static string SignatureEmplacementGeneres {
            get {
                return ResourceManager.GetString("SignatureEmplacementGeneres", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Signature errone(s) : {0}.
        /// </summary>
        internal static string SignatureErreur {
            get {
                return ResourceManager.GetString("SignatureErreur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à La signature manuscrite a été annulée. Veuillez réessayer..
        /// </summary>
        internal static string SignatureManuscriteAnnulee {
            get {
                return ResourceManager.GetString("SignatureManuscriteAnnulee", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Réussite : {0}.
        /// </summary>
        internal static string SignatureRealiseSuccess {
            get {
                return ResourceManager.GetString("SignatureRealiseSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Impossible d&apos;envoyer l&apos;emprunte du XML, arrêt de la signature..
        /// </summary>
        internal static string SignatureWebSocketXadesErreurHash {
            get {
                return ResourceManager.GetString("SignatureWebSocketXadesErreurHash", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Impossible d&apos;envoyer les options pour la signature XADES..
        /// </summary>
        internal static string SignatureWebSocketXadesErreurOptions {
            get {
                return ResourceManager.GetString("SignatureWebSocketXadesErreurOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Impossible d&apos;envoyer le XML pour la signature XADES..
        /// </summary>
        internal static string SignatureWebSocketXadesErreurSignature {
            get {
                return ResourceManager.GetString("SignatureWebSocketXadesErreurSignature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Signer.
        /// </summary>
        internal static string Signer {
            get {
                return ResourceManager.GetString("Signer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à SIRET.
        /// </summary>
        internal static string SIRET {
            get {
                return ResourceManager.GetString("SIRET", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Flux copié avec succès.
        /// </summary>
        internal static string SuccesCopie {
            get {
                return ResourceManager.GetString("SuccesCopie", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Fichier envoyé à la collectivité avec succès.
        /// </summary>
        internal static string SuccesEnvoiFichier {
            get {
                return ResourceManager.GetString("SuccesEnvoiFichier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Suppression Dossier.
        /// </summary>
        internal static string SuppressionDossier {
            get {
                return ResourceManager.GetString("SuppressionDossier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur suppression dossier(s).
        /// </summary>
        internal static string SuppressionDossierErreurLibelle {
            get {
                return ResourceManager.GetString("SuppressionDossierErreurLibelle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à dossier(s) supprimé(s) avec succès..
        /// </summary>
        internal static string SuppressionDossierSuccesLibelle {
            get {
                return ResourceManager.GetString("SuppressionDossierSuccesLibelle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Supprimer.
        /// </summary>
        internal static string Supprimer {
            get {
                return ResourceManager.GetString("Supprimer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Tableau de bord.
        /// </summary>
        internal static string TableaudeBord {
            get {
                return ResourceManager.GetString("TableaudeBord", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Télécharger.
        /// </summary>
        internal static string Telecharger {
            get {
                return ResourceManager.GetString("Telecharger", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Télécharger les pièces jointes.
        /// </summary>
        internal static string TelechargerDocument {
            get {
                return ResourceManager.GetString("TelechargerDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ajouter ou enlever des colonnes.
        /// </summary>
        internal static string TitreBoutonSelectionColonne {
            get {
                return ResourceManager.GetString("TitreBoutonSelectionColonne", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Refuser un dossier.
        /// </summary>
        internal static string TitreRefuserUnDossier {
            get {
                return ResourceManager.GetString("TitreRefuserUnDossier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Signature du dossier.
        /// </summary>
        internal static string TitreSignatureUnDossier {
            get {
                return ResourceManager.GetString("TitreSignatureUnDossier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Tous.
        /// </summary>
        internal static string Tous {
            get {
                return ResourceManager.GetString("Tous", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Transfert.
        /// </summary>
        internal static string Transfert {
            get {
                return ResourceManager.GetString("Transfert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Type.
        /// </summary>
        internal static string Type {
            get {
                return ResourceManager.GetString("Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Type fichier.
        /// </summary>
        internal static string TypeFichier {
            get {
                return ResourceManager.GetString("TypeFichier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Version.
        /// </summary>
        internal static string Version {
            get {
                return ResourceManager.GetString("Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Version Acquittement.
        /// </summary>
        internal static string VersionAcquittement {
            get {
                return ResourceManager.GetString("VersionAcquittement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Viser.
        /// </summary>
        internal static string Viser {
            get {
                return ResourceManager.GetString("Viser", resourceCulture);
            }
        }
    }
}
