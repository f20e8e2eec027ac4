namespace Module.Actes {
    /// <summary>
    ///   Classe de ressource fortement typée permettant de rechercher des chaînes
    ///   localisées, etc.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez le fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        /// <summary>
        ///   Retourne l'instance de ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Module.Actes.Resources", typeof(Resources).Assembly);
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
        ///   Recherche une chaîne localisée semblable à AccordezdroitdefairelarêponseActe.
        /// </summary>
        internal static string AccepterReponseActe {
            get {
                return ResourceManager.GetString("AccepterReponseActe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Accusé de réception.
        /// </summary>
        internal static string AccuseReception {
            get {
                return ResourceManager.GetString("AccuseReception", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Actes tamponnés.
        /// </summary>
        internal static string ActesTamponne {
            get {
                return ResourceManager.GetString("ActesTamponne", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Actions.
        /// </summary>
        internal static string Actions {
            get {
                return ResourceManager.GetString("Actions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Affichage.
        /// </summary>
        internal static string Affichage {
            get {
                return ResourceManager.GetString("Affichage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Informations.
        /// </summary>
        internal static string AfficherInformations {
            get {
                return ResourceManager.GetString("AfficherInformations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Annulation pour le motif suivant : &lt;({0})&gt;.
        /// </summary>
        internal static string AnnulationMotif {
            get {
                return ResourceManager.GetString("AnnulationMotif", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Annule.
        /// </summary>
        internal static string Annule {
            get {
                return ResourceManager.GetString("Annule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à L&apos;annulation du acte &lt;{0}&gt; à échouée. Veuillez vérifier les informations du acte..
        /// </summary>
        internal static string AnnulerErreur {
            get {
                return ResourceManager.GetString("AnnulerErreur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à L&apos;annulation du acte &lt;{0}&gt; à échouée. Veuillez vérifier vos droits.
        /// </summary>
        internal static string AnnulerErreurDroit {
            get {
                return ResourceManager.GetString("AnnulerErreurDroit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à L&apos;annulation du acte &lt;{0}&gt; à reussie..
        /// </summary>
        internal static string AnnulerSucces {
            get {
                return ResourceManager.GetString("AnnulerSucces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Anomalie reçue.
        /// </summary>
        internal static string AnomalieRecue {
            get {
                return ResourceManager.GetString("AnomalieRecue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Anomalie retirée.
        /// </summary>
        internal static string AnomalieRetire {
            get {
                return ResourceManager.GetString("AnomalieRetire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Apposer le tampon.
        /// </summary>
        internal static string ApposerTampon {
            get {
                return ResourceManager.GetString("ApposerTampon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Arrêtés individuels.
        /// </summary>
        internal static string ArretesIndividuels {
            get {
                return ResourceManager.GetString("ArretesIndividuels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Arrêtés réglementaires.
        /// </summary>
        internal static string ArretesReglementaires {
            get {
                return ResourceManager.GetString("ArretesReglementaires", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à au.
        /// </summary>
        internal static string Au {
            get {
                return ResourceManager.GetString("Au", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Autres.
        /// </summary>
        internal static string Autres {
            get {
                return ResourceManager.GetString("Autres", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Période.
        /// </summary>
        internal static string ChoixPeriode {
            get {
                return ResourceManager.GetString("ChoixPeriode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Classification.
        /// </summary>
        internal static string Classification {
            get {
                return ResourceManager.GetString("Classification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Êtes-vous sûr de vouloir autoriser la réponse en préfecture de l&apos;acte &lt;{0}&gt; ?.
        /// </summary>
        internal static string ConfirmationAccepterReponseActe {
            get {
                return ResourceManager.GetString("ConfirmationAccepterReponseActe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Etes-vous sûr de vouloir envoyer ce acte?.
        /// </summary>
        internal static string ConfirmationEnvoiDossier {
            get {
                return ResourceManager.GetString("ConfirmationEnvoiDossier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Êtes-vous sûr de vouloir refuser la réponse en préfecture de l&apos;acte &lt;{0}&gt; ?.
        /// </summary>
        internal static string ConfirmationRefusReponseActe {
            get {
                return ResourceManager.GetString("ConfirmationRefusReponseActe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Etes-vous sûr de vouloir supprimer ce acte?.
        /// </summary>
        internal static string ConfirmationSuppressionDossier {
            get {
                return ResourceManager.GetString("ConfirmationSuppressionDossier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Contrats et conventions.
        /// </summary>
        internal static string ContratsConventions {
            get {
                return ResourceManager.GetString("ContratsConventions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Copier l&apos;acte.
        /// </summary>
        internal static string CopieActeTitreDialog {
            get {
                return ResourceManager.GetString("CopieActeTitreDialog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Une erreur est survenue lors de la tentative de copie de l&apos;acte &lt;{0}&gt;. Veuillez vérifier les informations du acte et verifier les droits concernant cet aciton..
        /// </summary>
        internal static string CopieErreur {
            get {
                return ResourceManager.GetString("CopieErreur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Copie spéciale de l&apos;acte.
        /// </summary>
        internal static string CopieSpecialeActeTitreDialog {
            get {
                return ResourceManager.GetString("CopieSpecialeActeTitreDialog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à La copie de l&apos;acte &lt;{0}&gt; à réussie..
        /// </summary>
        internal static string CopieSucces {
            get {
                return ResourceManager.GetString("CopieSucces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Create dossier acte.
        /// </summary>
        internal static string CreationDossierActes {
            get {
                return ResourceManager.GetString("CreationDossierActes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Date du acte.
        /// </summary>
        internal static string Date {
            get {
                return ResourceManager.GetString("Date", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Date de classification.
        /// </summary>
        internal static string DateClassification {
            get {
                return ResourceManager.GetString("DateClassification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Date de création du acte.
        /// </summary>
        internal static string DateCreation {
            get {
                return ResourceManager.GetString("DateCreation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Date de la décision.
        /// </summary>
        internal static string DateDecision {
            get {
                return ResourceManager.GetString("DateDecision", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Date de la décision du acte.
        /// </summary>
        internal static string DateDecisionDossier {
            get {
                return ResourceManager.GetString("DateDecisionDossier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Date du AR.
        /// </summary>
        internal static string DateReceptionAR {
            get {
                return ResourceManager.GetString("DateReceptionAR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Délibérations.
        /// </summary>
        internal static string Deliberations {
            get {
                return ResourceManager.GetString("Deliberations", resourceCulture);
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
        ///   Recherche une chaîne localisée semblable à Documents budgétaires et financiers.
        /// </summary>
        internal static string DocumentsFinanciers {
            get {
                return ResourceManager.GetString("DocumentsFinanciers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Du.
        /// </summary>
        internal static string Du {
            get {
                return ResourceManager.GetString("Du", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à En attente de transmission.
        /// </summary>
        internal static string EnAttenteDeTransmission {
            get {
                return ResourceManager.GetString("EnAttenteDeTransmission", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à En Transmission.
        /// </summary>
        internal static string EnTransmission {
            get {
                return ResourceManager.GetString("EnTransmission", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Envoie du acte a échoué. Veuillez vérifier les informations du acte..
        /// </summary>
        internal static string EnvoiDossierErreurLibelle {
            get {
                return ResourceManager.GetString("EnvoiDossierErreurLibelle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le acte a bien été envoyé..
        /// </summary>
        internal static string EnvoiDossierSuccesLibelle {
            get {
                return ResourceManager.GetString("EnvoiDossierSuccesLibelle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Envoyé.
        /// </summary>
        internal static string Envoye {
            get {
                return ResourceManager.GetString("Envoye", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Envoyer le dossier.
        /// </summary>
        internal static string EnvoyerDossier {
            get {
                return ResourceManager.GetString("EnvoyerDossier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur.
        /// </summary>
        internal static string Erreur {
            get {
                return ResourceManager.GetString("Erreur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur lors de la copie de &lt;{0}&gt;.
        /// </summary>
        internal static string ErreurCopie {
            get {
                return ResourceManager.GetString("ErreurCopie", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur de lecture du document &lt;{0}&gt;.
        /// </summary>
        internal static string ErreurLectureAnnexe {
            get {
                return ResourceManager.GetString("ErreurLectureAnnexe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le nom du document {0} est associé à une nature non autorisée pour ce dossier..
        /// </summary>
        internal static string ErreurNaturesNonAutorisees {
            get {
                return ResourceManager.GetString("ErreurNaturesNonAutorisees", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à État du acte.
        /// </summary>
        internal static string Etat {
            get {
                return ResourceManager.GetString("Etat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Accusé de réception reçu.
        /// </summary>
        internal static string EtatAccuseReceptionRecu {
            get {
                return ResourceManager.GetString("EtatAccuseReceptionRecu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Accusé de réception retiré.
        /// </summary>
        internal static string EtatAccuseReceptionRetire {
            get {
                return ResourceManager.GetString("EtatAccuseReceptionRetire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Annulé.
        /// </summary>
        internal static string EtatAnnule {
            get {
                return ResourceManager.GetString("EtatAnnule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Anomalie bien reçue.
        /// </summary>
        internal static string EtatAnomalieRecu {
            get {
                return ResourceManager.GetString("EtatAnomalieRecu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Anomalie retirée.
        /// </summary>
        internal static string EtatAnomalieRetire {
            get {
                return ResourceManager.GetString("EtatAnomalieRetire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Clôturé.
        /// </summary>
        internal static string EtatCloturer {
            get {
                return ResourceManager.GetString("EtatCloturer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Etat acte.
        /// </summary>
        internal static string EtatDossier {
            get {
                return ResourceManager.GetString("EtatDossier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à En attente de signature.
        /// </summary>
        internal static string EtatEnAttenteDeSignature {
            get {
                return ResourceManager.GetString("EtatEnAttenteDeSignature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à En attente de signature ou validation du serveur liberatoire.
        /// </summary>
        internal static string EtatEnAttenteDeSignatureOuVisaServeurLiberatoire {
            get {
                return ResourceManager.GetString("EtatEnAttenteDeSignatureOuVisaServeurLiberatoire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à En attente de transmission.
        /// </summary>
        internal static string EtatEnAttenteDeTransmission {
            get {
                return ResourceManager.GetString("EtatEnAttenteDeTransmission", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à En attente d&apos;envoi.
        /// </summary>
        internal static string EtatEnAttenteEnvoi {
            get {
                return ResourceManager.GetString("EtatEnAttenteEnvoi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à En cours de création.
        /// </summary>
        internal static string EtatEnCoursDeCreation {
            get {
                return ResourceManager.GetString("EtatEnCoursDeCreation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à En cours de signature.
        /// </summary>
        internal static string EtatEnCoursDeSignature {
            get {
                return ResourceManager.GetString("EtatEnCoursDeSignature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à En cours de synchronisation.
        /// </summary>
        internal static string EtatEnCoursDeSynchro {
            get {
                return ResourceManager.GetString("EtatEnCoursDeSynchro", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à En cours d&apos;enregistrement.
        /// </summary>
        internal static string EtatEnCoursEnregistrement {
            get {
                return ResourceManager.GetString("EtatEnCoursEnregistrement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à En préparation.
        /// </summary>
        internal static string EtatEnPreparation {
            get {
                return ResourceManager.GetString("EtatEnPreparation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Envoi en cours.
        /// </summary>
        internal static string EtatEnvoiEnCours {
            get {
                return ResourceManager.GetString("EtatEnvoiEnCours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Envoyé.
        /// </summary>
        internal static string EtatEnvoye {
            get {
                return ResourceManager.GetString("EtatEnvoye", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur.
        /// </summary>
        internal static string EtatErreur {
            get {
                return ResourceManager.GetString("EtatErreur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur retirée.
        /// </summary>
        internal static string EtatErreurRetire {
            get {
                return ResourceManager.GetString("EtatErreurRetire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Reçu.
        /// </summary>
        internal static string EtatRecu {
            get {
                return ResourceManager.GetString("EtatRecu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Refusé.
        /// </summary>
        internal static string EtatRefuse {
            get {
                return ResourceManager.GetString("EtatRefuse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Réponse.
        /// </summary>
        internal static string EtatReponse {
            get {
                return ResourceManager.GetString("EtatReponse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Etats.
        /// </summary>
        internal static string Etats {
            get {
                return ResourceManager.GetString("Etats", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Supprimé.
        /// </summary>
        internal static string EtatSupprime {
            get {
                return ResourceManager.GetString("EtatSupprime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Traité.
        /// </summary>
        internal static string EtatTraite {
            get {
                return ResourceManager.GetString("EtatTraite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Exporter.
        /// </summary>
        internal static string Exporter {
            get {
                return ResourceManager.GetString("Exporter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Tous.
        /// </summary>
        internal static string ExportTous {
            get {
                return ResourceManager.GetString("ExportTous", resourceCulture);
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
        ///   Recherche une chaîne localisée semblable à Historique.
        /// </summary>
        internal static string Historique {
            get {
                return ResourceManager.GetString("Historique", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Historique du acte d&apos;origine.
        /// </summary>
        internal static string HistoriqueActeOrigine {
            get {
                return ResourceManager.GetString("HistoriqueActeOrigine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Historique des actions.
        /// </summary>
        internal static string HistoriqueActions {
            get {
                return ResourceManager.GetString("HistoriqueActions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à ico-iXActes-couleur.svg.
        /// </summary>
        internal static string ico_iXActes_couleur {
            get {
                return ResourceManager.GetString("ico_iXActes_couleur", resourceCulture);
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
        ///   Recherche une chaîne localisée semblable à Informations.
        /// </summary>
        internal static string Informations {
            get {
                return ResourceManager.GetString("Informations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Informations manquantes.
        /// </summary>
        internal static string InformationsMaquantes {
            get {
                return ResourceManager.GetString("InformationsMaquantes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Informations.
        /// </summary>
        internal static string InformationsSuivi {
            get {
                return ResourceManager.GetString("InformationsSuivi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à NomInterne Bouton Ajout D&apos;annexe.
        /// </summary>
        internal static string LibelleBoutonAjoutAnnexe {
            get {
                return ResourceManager.GetString("LibelleBoutonAjoutAnnexe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nom.
        /// </summary>
        internal static string MatiereListe {
            get {
                return ResourceManager.GetString("MatiereListe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Matières.
        /// </summary>
        internal static string Matieres {
            get {
                return ResourceManager.GetString("Matieres", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le acte {0} sera annulé. Êtes-vous sûr de vouloir continuer ?.
        /// </summary>
        internal static string MessageConfirmationAnnulation {
            get {
                return ResourceManager.GetString("MessageConfirmationAnnulation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Voulez-vous vraiment copier le acte nommé {0} ?.
        /// </summary>
        internal static string MessageConfirmationCopie {
            get {
                return ResourceManager.GetString("MessageConfirmationCopie", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Modifier le document.
        /// </summary>
        internal static string ModifierDocument {
            get {
                return ResourceManager.GetString("ModifierDocument", resourceCulture);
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
        ///   Recherche une chaîne localisée semblable à Nature actes.
        /// </summary>
        internal static string NatureActes {
            get {
                return ResourceManager.GetString("NatureActes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Document.
        /// </summary>
        internal static string NatureDossier {
            get {
                return ResourceManager.GetString("NatureDossier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nature actes.
        /// </summary>
        internal static string NaturesActes {
            get {
                return ResourceManager.GetString("NaturesActes", resourceCulture);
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
        ///   Recherche une chaîne localisée semblable à Nomenclature.
        /// </summary>
        internal static string Nomenclature {
            get {
                return ResourceManager.GetString("Nomenclature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nom PJ.
        /// </summary>
        internal static string NomPJ {
            get {
                return ResourceManager.GetString("NomPJ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Notification.
        /// </summary>
        internal static string Notification {
            get {
                return ResourceManager.GetString("Notification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Numéro d&apos;acte.
        /// </summary>
        internal static string NumeroActeListe {
            get {
                return ResourceManager.GetString("NumeroActeListe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Numéros de acte.
        /// </summary>
        internal static string NumeroActes {
            get {
                return ResourceManager.GetString("NumeroActes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Numéro d&apos;accusé de réception.
        /// </summary>
        internal static string NumeroAR {
            get {
                return ResourceManager.GetString("NumeroAR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Numéro interne dossier.
        /// </summary>
        internal static string NumeroInterne {
            get {
                return ResourceManager.GetString("NumeroInterne", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Objet.
        /// </summary>
        internal static string Objet {
            get {
                return ResourceManager.GetString("Objet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Objet du acte.
        /// </summary>
        internal static string ObjetDossier {
            get {
                return ResourceManager.GetString("ObjetDossier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur lors de l&apos;obtention du numéro de acte depuis le serveur iXbus..
        /// </summary>
        internal static string ObtenirNumeroActeErreur {
            get {
                return ResourceManager.GetString("ObtenirNumeroActeErreur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le acte a bien été enregistré..
        /// </summary>
        internal static string ObtenirNumeroActeSucces {
            get {
                return ResourceManager.GetString("ObtenirNumeroActeSucces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à L&apos;acte à bien été marqué comme Traité dans iXbus.
        /// Il sera automatiquement mis à jour après le marquage du fichier sur le serveur iXbus..
        /// </summary>
        internal static string ObtenirNumeroActeWarning {
            get {
                return ResourceManager.GetString("ObtenirNumeroActeWarning", resourceCulture);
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
        ///   Recherche une chaîne localisée semblable à Ajouter un document principal.
        /// </summary>
        internal static string PreparerLibelleBoutonNonPrincipal {
            get {
                return ResourceManager.GetString("PreparerLibelleBoutonNonPrincipal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ajouter en tant que document principal.
        /// </summary>
        internal static string PreparerLibelleBoutonPrincipal {
            get {
                return ResourceManager.GetString("PreparerLibelleBoutonPrincipal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nom.
        /// </summary>
        internal static string PreparerLibelleTableauNom {
            get {
                return ResourceManager.GetString("PreparerLibelleTableauNom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Principal.
        /// </summary>
        internal static string PreparerLibelleTableauPrincipal {
            get {
                return ResourceManager.GetString("PreparerLibelleTableauPrincipal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à A Signer.
        /// </summary>
        internal static string PreparerLibelleTableauSigner {
            get {
                return ResourceManager.GetString("PreparerLibelleTableauSigner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Taille.
        /// </summary>
        internal static string PreparerLibelleTableauTaille {
            get {
                return ResourceManager.GetString("PreparerLibelleTableauTaille", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Documents.
        /// </summary>
        internal static string PreparerTitreDocument {
            get {
                return ResourceManager.GetString("PreparerTitreDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Documents annexes.
        /// </summary>
        internal static string PreparerTitreDocumentAnnexes {
            get {
                return ResourceManager.GetString("PreparerTitreDocumentAnnexes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Document principal.
        /// </summary>
        internal static string PreparerTitreDocumentPrincipal {
            get {
                return ResourceManager.GetString("PreparerTitreDocumentPrincipal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Publication.
        /// </summary>
        internal static string Publication {
            get {
                return ResourceManager.GetString("Publication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Rechercher.
        /// </summary>
        internal static string Rechercher {
            get {
                return ResourceManager.GetString("Rechercher", resourceCulture);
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
        ///   Recherche une chaîne localisée semblable à Rédacteur.
        /// </summary>
        internal static string RedacteurDossier {
            get {
                return ResourceManager.GetString("RedacteurDossier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Refusé.
        /// </summary>
        internal static string Refuse {
            get {
                return ResourceManager.GetString("Refuse", resourceCulture);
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
        ///   Recherche une chaîne localisée semblable à Refus pour le motif suivant : &lt;({0})&gt;.
        /// </summary>
        internal static string RefuserMotif {
            get {
                return ResourceManager.GetString("RefuserMotif", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ne pas accorder droit de faire la réponse Acte.
        /// </summary>
        internal static string RefuserReponseActe {
            get {
                return ResourceManager.GetString("RefuserReponseActe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le refus du acte &lt;{0}&gt; à échouée. Veuillez vérifier les informations du acte ou bien vos droits..
        /// </summary>
        internal static string RefusErreur {
            get {
                return ResourceManager.GetString("RefusErreur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le refus du acte &lt;{0}&gt; à reussie..
        /// </summary>
        internal static string RefusSucces {
            get {
                return ResourceManager.GetString("RefusSucces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Répondre.
        /// </summary>
        internal static string Repondre {
            get {
                return ResourceManager.GetString("Repondre", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Réponse en attente.
        /// </summary>
        internal static string ReponseEnAttente {
            get {
                return ResourceManager.GetString("ReponseEnAttente", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Réponse envoyée.
        /// </summary>
        internal static string ReponseEnvoyee {
            get {
                return ResourceManager.GetString("ReponseEnvoyee", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Réponse refusée pour le motif suivant :&lt;({0})&gt;.
        /// </summary>
        internal static string ReponseRefusee {
            get {
                return ResourceManager.GetString("ReponseRefusee", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Retours Préfecture.
        /// </summary>
        internal static string RetourPrefecture {
            get {
                return ResourceManager.GetString("RetourPrefecture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Service.
        /// </summary>
        internal static string Service {
            get {
                return ResourceManager.GetString("Service", resourceCulture);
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
        ///   Recherche une chaîne localisée semblable à La copie spéciale du acte &lt;{0}&gt; à réussie..
        /// </summary>
        internal static string SuccesCopie {
            get {
                return ResourceManager.GetString("SuccesCopie", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Suivi.
        /// </summary>
        internal static string Suivi {
            get {
                return ResourceManager.GetString("Suivi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Suppression du acte.
        /// </summary>
        internal static string SuppressionDossier {
            get {
                return ResourceManager.GetString("SuppressionDossier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à La suppression du acte a échoué. Veuillez réessayer..
        /// </summary>
        internal static string SuppressionDossierErreurLibelle {
            get {
                return ResourceManager.GetString("SuppressionDossierErreurLibelle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le acte a bien été supprimé..
        /// </summary>
        internal static string SuppressionDossierSuccesLibelle {
            get {
                return ResourceManager.GetString("SuppressionDossierSuccesLibelle", resourceCulture);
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
        ///   Recherche une chaîne localisée semblable à Tamponner.
        /// </summary>
        internal static string Tamponner {
            get {
                return ResourceManager.GetString("Tamponner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Annule.
        /// </summary>
        internal static string TitrePopUpAnnuler {
            get {
                return ResourceManager.GetString("TitrePopUpAnnuler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Copie.
        /// </summary>
        internal static string TitrePopUpCopie {
            get {
                return ResourceManager.GetString("TitrePopUpCopie", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vous ne pouvez pas repondre, le acte n&apos;est pas à l&apos;état &quot;En attente d&apos;envoi&quot;, &quot;Refusé&quot; ou &quot;Traité par le serveur&quot;.
        /// </summary>
        internal static string ToolTipRepondreDesactive {
            get {
                return ResourceManager.GetString("ToolTipRepondreDesactive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vous pouvez répondre.
        /// </summary>
        internal static string ToolTipRepondreDesactiveOk {
            get {
                return ResourceManager.GetString("ToolTipRepondreDesactiveOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Traitement.
        /// </summary>
        internal static string Traitement {
            get {
                return ResourceManager.GetString("Traitement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Transférer un mail.
        /// </summary>
        internal static string TransfererMail {
            get {
                return ResourceManager.GetString("TransfererMail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Transmis.
        /// </summary>
        internal static string Transmis {
            get {
                return ResourceManager.GetString("Transmis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Seulement les actes.
        /// </summary>
        internal static string UniquementActes {
            get {
                return ResourceManager.GetString("UniquementActes", resourceCulture);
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
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Contactez votre administrateur pour obtenir un certificat approprié..
        /// </summary>
        internal static string ViserErreurCertif {
            get {
                return ResourceManager.GetString("ViserErreurCertif", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le certificat autorisé pour viser la leveé de courrier n&apos;a pas été trouvé sur le poste..
        /// </summary>
        internal static string ViserErreurCertificatAutorise {
            get {
                return ResourceManager.GetString("ViserErreurCertificatAutorise", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Visa {0} impossible, l&apos;état du acte n&apos;est pas dans le bon état pour passer à Visé..
        /// </summary>
        internal static string ViserErreurEtat {
            get {
                return ResourceManager.GetString("ViserErreurEtat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Aucun des certificats autorisés pour viser la levée de courrier n&apos;a été trouvé sur le poste..
        /// </summary>
        internal static string ViserErreursCertificatAutorise {
            get {
                return ResourceManager.GetString("ViserErreursCertificatAutorise", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Visa {0} effectué avec succès.
        /// </summary>
        internal static string ViserSucces {
            get {
                return ResourceManager.GetString("ViserSucces", resourceCulture);
            }
        }
    }
}
