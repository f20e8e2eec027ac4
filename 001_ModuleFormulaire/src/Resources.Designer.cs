namespace Module.Formulaire {
    using System;
    /// <summary>
    ///   Une classe de ressource fortement typée pour la recherche de chaînes localisées, etc.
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
                if (object.Equals(null, resourceMan)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Module.Formulaire.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressource à l'aide de cette classe de ressource fortement typée.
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
        ///   Recherche une chaîne localisée semblable à Agréger .
        /// </summary>
        internal static string Agreger {
            get {
                return ResourceManager.GetString("Agreger", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Aucun modèle.
        /// </summary>
        internal static string AucunModeleLibelle {
            get {
                return ResourceManager.GetString("AucunModeleLibelle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Voulez-vous dupliquer ce modèle ?.
        /// </summary>
        internal static string CopierModeleQuestion {
            get {
                return ResourceManager.GetString("CopierModeleQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Voulez-vous dupliquer les modèles sélectionnés ?.
        /// </summary>
        internal static string CopierModelesQuestion {
            get {
                return ResourceManager.GetString("CopierModelesQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Creé par.
        /// </summary>
        internal static string CreePar {
            get {
                return ResourceManager.GetString("CreePar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Date de modification.
        /// </summary>
        internal static string DateModification {
            get {
                return ResourceManager.GetString("DateModification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Une erreur est survenue lors de la génération de l&apos;apercu, veuillez vérifier votre formulaire..
        /// </summary>
        internal static string ErreurGenerationApercu {
            get {
                return ResourceManager.GetString("ErreurGenerationApercu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Est exporté.
        /// </summary>
        internal static string EstExporte {
            get {
                return ResourceManager.GetString("EstExporte", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Voulez-vous exporter ce modèle ?.
        /// </summary>
        internal static string ExportModeleQuestion {
            get {
                return ResourceManager.GetString("ExportModeleQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Voulez-vous exporter les modèles sélectionnés ?.
        /// </summary>
        internal static string ExportModelesQuestion {
            get {
                return ResourceManager.GetString("ExportModelesQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Formulaire.
        /// </summary>
        internal static string Formulaire {
            get {
                return ResourceManager.GetString("Formulaire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Gestion des modèles.
        /// </summary>
        internal static string GestionModeles {
            get {
                return ResourceManager.GetString("GestionModeles", resourceCulture);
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
        ///   Recherche une chaîne localisée semblable à Date.
        /// </summary>
        internal static string HistoriqueDate {
            get {
                return ResourceManager.GetString("HistoriqueDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Type.
        /// </summary>
        internal static string HistoriqueType {
            get {
                return ResourceManager.GetString("HistoriqueType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Utilisateur.
        /// </summary>
        internal static string HistoriqueUtilisateur {
            get {
                return ResourceManager.GetString("HistoriqueUtilisateur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à [&lt;!DOCTYPE svg  PUBLIC &apos;-//W3C//DTD SVG 1.1//EN&apos;  &apos;http://www.w3.org/Graphics/SVG/1.1/DTD/svg11.dtd&apos; [&lt;!ENTITY ns_extend &quot;http://ns.adobe.com/Extensibility/1.0/&quot;&gt;&lt;!ENTITY ns_ai &quot;http://ns.adobe.com/AdobeIllustrator/10.0/&quot;&gt;&lt;!ENTITY ns_graphs &quot;http://ns.adobe.com/Graphs/1.0/&quot;&gt;&lt;!ENTITY ns_vars &quot;http://ns.adobe.com/Variables/1.0/&quot;&gt;&lt;!ENTITY ns_imrep &quot;http://ns.adobe.com/ImageReplacement/1.0/&quot;&gt;&lt;!ENTITY ns_sfw &quot;http://ns.adobe.com/SaveForWeb/1.0/&quot;&gt;&lt;!ENTITY ns_custom &quot;http://ns.adobe.com/GenericCustomNamespace/1.0/&quot;&gt;&lt;!ENTITY ns_adobe_xpath  [le message tronqué]&quot;; .
        /// </summary>
        internal static string ico_iXFormulaire_couleur {
            get {
                return ResourceManager.GetString("ico_iXFormulaire_couleur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Image du rédacteur.
        /// </summary>
        internal static string ImageRedacteur {
            get {
                return ResourceManager.GetString("ImageRedacteur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Image du référent.
        /// </summary>
        internal static string ImageReferent {
            get {
                return ResourceManager.GetString("ImageReferent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Est-ce que vous voulez passer le dossier en mode lecture seule ?.
        /// </summary>
        internal static string LectureSeule {
            get {
                return ResourceManager.GetString("LectureSeule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Modèle.
        /// </summary>
        internal static string Modele {
            get {
                return ResourceManager.GetString("Modele", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Modèle formulaire.
        /// </summary>
        internal static string ModeleFormulaire {
            get {
                return ResourceManager.GetString("ModeleFormulaire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Modifié le.
        /// </summary>
        internal static string ModifieLe {
            get {
                return ResourceManager.GetString("ModifieLe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Modifié par.
        /// </summary>
        internal static string ModifiePar {
            get {
                return ResourceManager.GetString("ModifiePar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nom du rédacteur.
        /// </summary>
        internal static string NomRedacteur {
            get {
                return ResourceManager.GetString("NomRedacteur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nom du référent.
        /// </summary>
        internal static string NomReferent {
            get {
                return ResourceManager.GetString("NomReferent", resourceCulture);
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
        ///   Recherche une chaîne localisée semblable à Suivi.
        /// </summary>
        internal static string Suivi {
            get {
                return ResourceManager.GetString("Suivi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Voulez-vous supprimer ce modèle ?.
        /// </summary>
        internal static string SupprimerModeleQuestion {
            get {
                return ResourceManager.GetString("SupprimerModeleQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Voulez-vous supprimer les modèles sélectionnés ?.
        /// </summary>
        internal static string SupprimerModelesQuestion {
            get {
                return ResourceManager.GetString("SupprimerModelesQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Créer.
        /// </summary>
        internal static string TitreDialogCreer {
            get {
                return ResourceManager.GetString("TitreDialogCreer", resourceCulture);
            }
        }
    }
}
