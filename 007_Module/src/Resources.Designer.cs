namespace Module.Facture {
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Module.Facture.Resources", typeof(Resources).Assembly);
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
        ///   Recherche une chaîne localisée semblable à Associer un MOA.
        /// </summary>
        internal static string AAssocieMOA {
            get {
                return ResourceManager.GetString("AAssocieMOA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Associer un MOE.
        /// </summary>
        internal static string AAssocieMOE {
            get {
                return ResourceManager.GetString("AAssocieMOE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Associer un fournisseur.
        /// </summary>
        internal static string AAssocierFournisseur {
            get {
                return ResourceManager.GetString("AAssocierFournisseur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Absence de l&apos;action de validation {0} : Délai dépassé.
        /// </summary>
        internal static string AbsenceValidation1HorsDelai {
            get {
                return ResourceManager.GetString("AbsenceValidation1HorsDelai", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Absence de l&apos;action de validation {0} : Délai dépassé.
        /// </summary>
        internal static string AbsenceValidation2HorsDelai {
            get {
                return ResourceManager.GetString("AbsenceValidation2HorsDelai", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Acheminement.
        /// </summary>
        internal static string Acheminement {
            get {
                return ResourceManager.GetString("Acheminement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à A compléter.
        /// </summary>
        internal static string ACompleter {
            get {
                return ResourceManager.GetString("ACompleter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Archivée.
        /// </summary>
        internal static string Archivee {
            get {
                return ResourceManager.GetString("Archivee", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à A recycler.
        /// </summary>
        internal static string ARecycler {
            get {
                return ResourceManager.GetString("ARecycler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Aucun aperçu n&apos;est disponible pour ce document..
        /// </summary>
        internal static string AucunApercu {
            get {
                return ResourceManager.GetString("AucunApercu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Veuillez sélectionner un dossier..
        /// </summary>
        internal static string AucunDossierSelectionne {
            get {
                return ResourceManager.GetString("AucunDossierSelectionne", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à A valider 1.
        /// </summary>
        internal static string AValider1 {
            get {
                return ResourceManager.GetString("AValider1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à A valider 2.
        /// </summary>
        internal static string AValider2 {
            get {
                return ResourceManager.GetString("AValider2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Brouillon.
        /// </summary>
        internal static string Brouillon {
            get {
                return ResourceManager.GetString("Brouillon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Changer de dossier.
        /// </summary>
        internal static string ChangementEtat {
            get {
                return ResourceManager.GetString("ChangementEtat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Une erreur a été détectée lors du changement de dossier.
        /// </summary>
        internal static string ChangementEtatErreur {
            get {
                return ResourceManager.GetString("ChangementEtatErreur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Confirmez-vous le déplacement des dossiers sélectionnés ?.
        /// </summary>
        internal static string ChangementEtatQuestion {
            get {
                return ResourceManager.GetString("ChangementEtatQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le changement de dossier a été effectué avec succès.
        /// </summary>
        internal static string ChangementEtatSucces {
            get {
                return ResourceManager.GetString("ChangementEtatSucces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Clotûrer le dossier.
        /// </summary>
        internal static string ClotureDossier {
            get {
                return ResourceManager.GetString("ClotureDossier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Confirmez-vous la clotûre de ce dossier ?.
        /// </summary>
        internal static string ClotureDossierConfirmation {
            get {
                return ResourceManager.GetString("ClotureDossierConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à une erreur a été détectée lors de la clôture du dossier.
        /// </summary>
        internal static string ClotureDossierErreur {
            get {
                return ResourceManager.GetString("ClotureDossierErreur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le dossier a été clôturé avec succès.
        /// </summary>
        internal static string ClotureDossierSucces {
            get {
                return ResourceManager.GetString("ClotureDossierSucces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Cloturer.
        /// </summary>
        internal static string Cloturer {
            get {
                return ResourceManager.GetString("Cloturer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Complétée.
        /// </summary>
        internal static string Completee {
            get {
                return ResourceManager.GetString("Completee", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Comptabilisée.
        /// </summary>
        internal static string Comptabilisee {
            get {
                return ResourceManager.GetString("Comptabilisee", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Confirmez-vous l&apos;envoi des dossiers sélectionnés ?.
        /// </summary>
        internal static string ConfirmationEnvoiDossier {
            get {
                return ResourceManager.GetString("ConfirmationEnvoiDossier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Confirmez-vous l&apos;exportation de ce dossier ?.
        /// </summary>
        internal static string ConfirmationExportationDossier {
            get {
                return ResourceManager.GetString("ConfirmationExportationDossier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Confirmez-vous la supression des dossiers sélectionnés ?.
        /// </summary>
        internal static string ConfirmationSuppressionDossier {
            get {
                return ResourceManager.GetString("ConfirmationSuppressionDossier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Voulez-vous télécharger ce dossier ?.
        /// </summary>
        internal static string ConfirmationTelechargerDossier {
            get {
                return ResourceManager.GetString("ConfirmationTelechargerDossier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Date emission.
        /// </summary>
        internal static string DateEmission {
            get {
                return ResourceManager.GetString("DateEmission", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Date réception.
        /// </summary>
        internal static string DateReception {
            get {
                return ResourceManager.GetString("DateReception", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Déposée.
        /// </summary>
        internal static string Deposee {
            get {
                return ResourceManager.GetString("Deposee", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à En attente d&apos;acheminement.
        /// </summary>
        internal static string EnAttenteAcheminement {
            get {
                return ResourceManager.GetString("EnAttenteAcheminement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à En attente de complétion.
        /// </summary>
        internal static string EnAttenteCompletion {
            get {
                return ResourceManager.GetString("EnAttenteCompletion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à En attente de comptabilisation.
        /// </summary>
        internal static string EnAttenteDeCompta {
            get {
                return ResourceManager.GetString("EnAttenteDeCompta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à En attente de mandatement.
        /// </summary>
        internal static string EnAttenteDeMandat {
            get {
                return ResourceManager.GetString("EnAttenteDeMandat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à En attente de mise à disponibilité comptable.
        /// </summary>
        internal static string EnAttenteDeMiseADispoComptable {
            get {
                return ResourceManager.GetString("EnAttenteDeMiseADispoComptable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à En attente de mise à recycler.
        /// </summary>
        internal static string EnAttenteDeMiseARecycler {
            get {
                return ResourceManager.GetString("EnAttenteDeMiseARecycler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à En attente de mise en paiement.
        /// </summary>
        internal static string EnAttenteDeMiseEnPaiement {
            get {
                return ResourceManager.GetString("EnAttenteDeMiseEnPaiement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à En attente de mise en service fait.
        /// </summary>
        internal static string EnAttenteDeMiseEnServiceFait {
            get {
                return ResourceManager.GetString("EnAttenteDeMiseEnServiceFait", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à En attente de dépôt.
        /// </summary>
        internal static string EnAttenteDepot {
            get {
                return ResourceManager.GetString("EnAttenteDepot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à En attente de rejet.
        /// </summary>
        internal static string EnAttenteDeRejet {
            get {
                return ResourceManager.GetString("EnAttenteDeRejet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à En attente de suspension.
        /// </summary>
        internal static string EnAttenteDeSuspension {
            get {
                return ResourceManager.GetString("EnAttenteDeSuspension", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à En attente mise à dispo.
        /// </summary>
        internal static string EnAttenteMiseADispo {
            get {
                return ResourceManager.GetString("EnAttenteMiseADispo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à En attente OCR.
        /// </summary>
        internal static string EnAttenteOCR {
            get {
                return ResourceManager.GetString("EnAttenteOCR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à En attente de validation.
        /// </summary>
        internal static string EnAttenteValidation {
            get {
                return ResourceManager.GetString("EnAttenteValidation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à En cours de création.
        /// </summary>
        internal static string EnCoursCreation {
            get {
                return ResourceManager.GetString("EnCoursCreation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Une erreur a été détectée lors de l&apos;envoi du dossier.
        /// </summary>
        internal static string EnvoiDossierErreurLibelle {
            get {
                return ResourceManager.GetString("EnvoiDossierErreurLibelle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à L&apos;envoi du dossier a été effectué avec succès.
        /// </summary>
        internal static string EnvoiDossierSuccesLibelle {
            get {
                return ResourceManager.GetString("EnvoiDossierSuccesLibelle", resourceCulture);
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
        ///   Recherche une chaîne localisée semblable à Aucun cotraitant valideur n&apos;a été trouvé ayant le matricule {0} dans la liste des cotraitants du marché.
        /// </summary>
        internal static string ErreurCotraitantValideur {
            get {
                return ResourceManager.GetString("ErreurCotraitantValideur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Une erreur est survenue lors de l&apos;envoi du fichier..
        /// </summary>
        internal static string ErreurEnvoiFichier {
            get {
                return ResourceManager.GetString("ErreurEnvoiFichier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Aucun fournisseur valideur n&apos;a été trouvé ayant le numéro {0} dans la liste des fournisseurs du marché.
        /// </summary>
        internal static string ErreurFournisseurValideur {
            get {
                return ResourceManager.GetString("ErreurFournisseurValideur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Un maître d&apos;ouvrage ne peut pas se valider pour la facture.
        /// </summary>
        internal static string ErreurMOA {
            get {
                return ResourceManager.GetString("ErreurMOA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Un maître d&apos;œuvre ne peut pas se valider pour la facture.
        /// </summary>
        internal static string ErreurMOE {
            get {
                return ResourceManager.GetString("ErreurMOE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Envoyée.
        /// </summary>
        internal static string Etat_Envoye {
            get {
                return ResourceManager.GetString("Etat_Envoye", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur.
        /// </summary>
        internal static string Etat_Erreur {
            get {
                return ResourceManager.GetString("Etat_Erreur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Reçue.
        /// </summary>
        internal static string Etat_Recu {
            get {
                return ResourceManager.GetString("Etat_Recu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Refusée.
        /// </summary>
        internal static string Etat_Refuse {
            get {
                return ResourceManager.GetString("Etat_Refuse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Traitée.
        /// </summary>
        internal static string Etat_Traite {
            get {
                return ResourceManager.GetString("Etat_Traite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Etat.
        /// </summary>
        internal static string EtatDossier {
            get {
                return ResourceManager.GetString("EtatDossier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Exportation du dossier.
        /// </summary>
        internal static string ExportationDossier {
            get {
                return ResourceManager.GetString("ExportationDossier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Une erreur a été détectée lors de l&apos;exportation du dossier.
        /// </summary>
        internal static string ExportationDossierErreurLibelle {
            get {
                return ResourceManager.GetString("ExportationDossierErreurLibelle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à L&apos;exportation du dossier a été effectuée avec succès.
        /// </summary>
        internal static string ExportationDossierSuccesLibelle {
            get {
                return ResourceManager.GetString("ExportationDossierSuccesLibelle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Exporter en excel.
        /// </summary>
        internal static string ExporterExcel {
            get {
                return ResourceManager.GetString("ExporterExcel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Exporter Parapheur.
        /// </summary>
        internal static string ExporterParapheur {
            get {
                return ResourceManager.GetString("ExporterParapheur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Une erreur est survenue lors de l&apos;exportation du facture. Veuillez contacter un administrateur.
        /// </summary>
        internal static string ExporterParapheurErreur {
            get {
                return ResourceManager.GetString("ExporterParapheurErreur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à L&apos;exportation du facture a été effectuée avec succès.
        /// </summary>
        internal static string ExporterParapheurSucces {
            get {
                return ResourceManager.GetString("ExporterParapheurSucces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Exportation.
        /// </summary>
        internal static string ExporterParapheurTitre {
            get {
                return ResourceManager.GetString("ExporterParapheurTitre", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Exporter vers Excel impossible, veuillez uniquement saisir des chiffres dans recherche avancée.
        /// </summary>
        internal static string ExporterVersExcelImpossible {
            get {
                return ResourceManager.GetString("ExporterVersExcelImpossible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Acceptées.
        /// </summary>
        internal static string FactureAcceptees {
            get {
                return ResourceManager.GetString("FactureAcceptees", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Récentes.
        /// </summary>
        internal static string FactureRecente {
            get {
                return ResourceManager.GetString("FactureRecente", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Retournées.
        /// </summary>
        internal static string FactureRetournee {
            get {
                return ResourceManager.GetString("FactureRetournee", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à receipt_long.
        /// </summary>
        internal static string IconeFacture {
            get {
                return ResourceManager.GetString("IconeFacture", resourceCulture);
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
        ///   Recherche une chaîne localisée semblable à Importer la facture.
        /// </summary>
        internal static string ImporterFacture {
            get {
                return ResourceManager.GetString("ImporterFacture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Interprétée OCR.
        /// </summary>
        internal static string InterpreteeOCR {
            get {
                return ResourceManager.GetString("InterpreteeOCR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nom destinataire.
        /// </summary>
        internal static string LibelleDestinataire {
            get {
                return ResourceManager.GetString("LibelleDestinataire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nom fournisseur.
        /// </summary>
        internal static string LibelleFournisseur {
            get {
                return ResourceManager.GetString("LibelleFournisseur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mandatée.
        /// </summary>
        internal static string Mandatee {
            get {
                return ResourceManager.GetString("Mandatee", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mise à disponibilité Comptable.
        /// </summary>
        internal static string MiseADispoComptable {
            get {
                return ResourceManager.GetString("MiseADispoComptable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mise à disponibilité MOE.
        /// </summary>
        internal static string MiseADispoMOE {
            get {
                return ResourceManager.GetString("MiseADispoMOE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mise à disposition.
        /// </summary>
        internal static string MiseADisposition {
            get {
                return ResourceManager.GetString("MiseADisposition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mise en paiement.
        /// </summary>
        internal static string MiseEnPaiement {
            get {
                return ResourceManager.GetString("MiseEnPaiement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Montant HT.
        /// </summary>
        internal static string MontantHT {
            get {
                return ResourceManager.GetString("MontantHT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Montant net.
        /// </summary>
        internal static string MontantNet {
            get {
                return ResourceManager.GetString("MontantNet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Montant TTC.
        /// </summary>
        internal static string MontantTTC {
            get {
                return ResourceManager.GetString("MontantTTC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Montant TVA.
        /// </summary>
        internal static string MontantTVA {
            get {
                return ResourceManager.GetString("MontantTVA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nom du dossier.
        /// </summary>
        internal static string NomDossier {
            get {
                return ResourceManager.GetString("NomDossier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Numéro destinataire.
        /// </summary>
        internal static string NumeroDestinataire {
            get {
                return ResourceManager.GetString("NumeroDestinataire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Numéro engagement.
        /// </summary>
        internal static string NumeroEngagement {
            get {
                return ResourceManager.GetString("NumeroEngagement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Numéro fournisseur.
        /// </summary>
        internal static string NumeroFournisseur {
            get {
                return ResourceManager.GetString("NumeroFournisseur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Numéro marché.
        /// </summary>
        internal static string NumeroMarche {
            get {
                return ResourceManager.GetString("NumeroMarche", resourceCulture);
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
        ///   Recherche une chaîne localisée semblable à Préparer facture.
        /// </summary>
        internal static string PreparerFactureAnnuler {
            get {
                return ResourceManager.GetString("PreparerFactureAnnuler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Préparer facture.
        /// </summary>
        internal static string PreparerTitreDocument {
            get {
                return ResourceManager.GetString("PreparerTitreDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mise en compte par le maître d&apos;œuvre.
        /// </summary>
        internal static string PriseEnCompteMOE {
            get {
                return ResourceManager.GetString("PriseEnCompteMOE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Recherche avancée.
        /// </summary>
        internal static string RechercheAvancee {
            get {
                return ResourceManager.GetString("RechercheAvancee", resourceCulture);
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
        ///   Recherche une chaîne localisée semblable à Référence.
        /// </summary>
        internal static string Reference {
            get {
                return ResourceManager.GetString("Reference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Référence du dossier.
        /// </summary>
        internal static string ReferenceDossier {
            get {
                return ResourceManager.GetString("ReferenceDossier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Refus de l&apos;action de validation {0}.
        /// </summary>
        internal static string Refuse1 {
            get {
                return ResourceManager.GetString("Refuse1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Refus de l&apos;action de validation {0}.
        /// </summary>
        internal static string Refuse2 {
            get {
                return ResourceManager.GetString("Refuse2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le maître d&apos;ouvrage a refusé la facture..
        /// </summary>
        internal static string RefuseMOA {
            get {
                return ResourceManager.GetString("RefuseMOA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le maître d&apos;oeuvre a refusé la facture.
        /// </summary>
        internal static string RefuseMOE {
            get {
                return ResourceManager.GetString("RefuseMOE", resourceCulture);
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
        ///   Recherche une chaîne localisée semblable à Rejetée.
        /// </summary>
        internal static string Rejetee {
            get {
                return ResourceManager.GetString("Rejetee", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Service fait.
        /// </summary>
        internal static string ServiceFait {
            get {
                return ResourceManager.GetString("ServiceFait", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Suppression du dossier.
        /// </summary>
        internal static string SuppressionDossier {
            get {
                return ResourceManager.GetString("SuppressionDossier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Une erreur a été détectée lors de la suppression du dossier.
        /// </summary>
        internal static string SuppressionDossierErreurLibelle {
            get {
                return ResourceManager.GetString("SuppressionDossierErreurLibelle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à La suppression du dossier a été effectué avec succès.
        /// </summary>
        internal static string SuppressionDossierSuccesLibelle {
            get {
                return ResourceManager.GetString("SuppressionDossierSuccesLibelle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Suppimer.
        /// </summary>
        internal static string Supprimer {
            get {
                return ResourceManager.GetString("Supprimer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Suspendue.
        /// </summary>
        internal static string Suspendue {
            get {
                return ResourceManager.GetString("Suspendue", resourceCulture);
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
        ///   Recherche une chaîne localisée semblable à Téléchargement du dossier.
        /// </summary>
        internal static string TelechargerDossier {
            get {
                return ResourceManager.GetString("TelechargerDossier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Une erreur a été détectée lors du téléchargement du fichier.
        /// </summary>
        internal static string TelechargerDossierErreurLibelle {
            get {
                return ResourceManager.GetString("TelechargerDossierErreurLibelle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le téléchargement du fichier a été effectué avec succès.
        /// </summary>
        internal static string TelechargerDossierSuccesLibelle {
            get {
                return ResourceManager.GetString("TelechargerDossierSuccesLibelle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ouvrir le menu des colonnes.
        /// </summary>
        internal static string TitreBoutonSelectionColonne {
            get {
                return ResourceManager.GetString("TitreBoutonSelectionColonne", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mode paiement.
        /// </summary>
        internal static string TypePaiement {
            get {
                return ResourceManager.GetString("TypePaiement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Valide 1.
        /// </summary>
        internal static string Valide1 {
            get {
                return ResourceManager.GetString("Valide1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Valide 2.
        /// </summary>
        internal static string Valide2 {
            get {
                return ResourceManager.GetString("Valide2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Validée.
        /// </summary>
        internal static string Validee {
            get {
                return ResourceManager.GetString("Validee", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Valider.
        /// </summary>
        internal static string Valider {
            get {
                return ResourceManager.GetString("Valider", resourceCulture);
            }
        }
    }
}
