using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace Module.Sae
{
    /// <summary>Classe de ressources fortement typée pour les libellés du module SAE.</summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [DebuggerNonUserCode]
    internal class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        /// <summary>Instance du ResourceManager utilisée par cette classe.</summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if(resourceMan == null)
                {
                    resourceMan = new ResourceManager("Module.Sae.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>Culture utilisée pour les recherches de ressources.</summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string Annexes => ResourceManager.GetString("Annexes", resourceCulture);

        internal static string DateModification => ResourceManager.GetString("DateModification", resourceCulture);

        internal static string DateRecherche => ResourceManager.GetString("DateRecherche", resourceCulture);

        internal static string DateRechercheObligatoire => ResourceManager.GetString("DateRechercheObligatoire", resourceCulture);

        internal static string DialogDateNatureAdminModifieContenu => ResourceManager.GetString("DialogDateNatureAdminModifieContenu", resourceCulture);

        internal static string DialogDateNatureAdminModifieTitre => ResourceManager.GetString("DialogDateNatureAdminModifieTitre", resourceCulture);

        internal static string DocumentPrincipal => ResourceManager.GetString("DocumentPrincipal", resourceCulture);

        internal static string DossierArchive => ResourceManager.GetString("DossierArchive", resourceCulture);

        internal static string DossiersArchives => ResourceManager.GetString("DossiersArchives", resourceCulture);

        internal static string EnAttenteArchivage => ResourceManager.GetString("EnAttenteArchivage", resourceCulture);

        internal static string EnCours => ResourceManager.GetString("EnCours", resourceCulture);

        internal static string Erreur => ResourceManager.GetString("Erreur", resourceCulture);

        internal static string FicheDeCirculation => ResourceManager.GetString("FicheDeCirculation", resourceCulture);

        internal static string IdentifiantParapheur => ResourceManager.GetString("IdentifiantParapheur", resourceCulture);

        internal static string IdentifiantSparkArchives => ResourceManager.GetString("IdentifiantSparkArchives", resourceCulture);

        internal static string PlanClassementAvecReglesUniquement => ResourceManager.GetString("PlanClassementAvecReglesUniquement", resourceCulture);

        internal static string PlanClassementObligatoire => ResourceManager.GetString("PlanClassementObligatoire", resourceCulture);

        internal static string PlanDeClassement => ResourceManager.GetString("PlanDeClassement", resourceCulture);

        internal static string RapportDepreuves => ResourceManager.GetString("RapportDepreuves", resourceCulture);

        internal static string RapportDeSignatures => ResourceManager.GetString("RapportDeSignatures", resourceCulture);

        internal static string RelancerArchivageConfirmationContent => ResourceManager.GetString("RelancerArchivageConfirmationContent", resourceCulture);

        internal static string RelancerArchivageConfirmationTitre => ResourceManager.GetString("RelancerArchivageConfirmationTitre", resourceCulture);

        internal static string sae_icone => ResourceManager.GetString("sae_icone", resourceCulture);

        internal static string SparkStatutAEnlever => ResourceManager.GetString("SparkStatutAEnlever", resourceCulture);

        internal static string SparkStatutARanger => ResourceManager.GetString("SparkStatutARanger", resourceCulture);

        internal static string SparkStatutCloture => ResourceManager.GetString("SparkStatutCloture", resourceCulture);

        internal static string SparkStatutCree => ResourceManager.GetString("SparkStatutCree", resourceCulture);

        internal static string SparkStatutDemande => ResourceManager.GetString("SparkStatutDemande", resourceCulture);

        internal static string SparkStatutEnAttenteDeCloture => ResourceManager.GetString("SparkStatutEnAttenteDeCloture", resourceCulture);

        internal static string SparkStatutEnAttenteValidation => ResourceManager.GetString("SparkStatutEnAttenteValidation", resourceCulture);

        internal static string SparkStatutEnleve => ResourceManager.GetString("SparkStatutEnleve", resourceCulture);

        internal static string SparkStatutValide => ResourceManager.GetString("SparkStatutValide", resourceCulture);

        internal static string StatutArchiveDateTooltip => ResourceManager.GetString("StatutArchiveDateTooltip", resourceCulture);

        internal static string StatutErreurTooltip => ResourceManager.GetString("StatutErreurTooltip", resourceCulture);

        internal static string StatutExterne => ResourceManager.GetString("StatutExterne", resourceCulture);

        internal static string StatutInconnu => ResourceManager.GetString("StatutInconnu", resourceCulture);
    }
}
