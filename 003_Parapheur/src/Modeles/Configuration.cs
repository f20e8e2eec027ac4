/*
 * Holds a parapheur's option flags and lets two configurations be combined. Most members are plain
 * flags. AnnexesPubliques is derived from its own field and AnnexesSignables, and the constructor
 * seeds AutoriserRefusAssistant from a global default.
 */
using System;

namespace Module.Parapheur.Modeles
{
    [Serializable]
    public class Configuration
    {
        private bool annexesPubliques;
        public bool ActiverModificationMotsClefs { get; set; }
        public bool AjouterAnnotationPubliqueEtapeSignature { get; set; }

        /// <summary>
        /// Reads true whenever AnnexesSignables is true, whatever was last assigned, because the
        /// setter only stores the private field. Example: setting false while AnnexesSignables is
        /// true still reads true.
        /// </summary>
        public bool AnnexesPubliques
        {
            get => AnnexesSignables || annexesPubliques;
            set => annexesPubliques = value;
        }

        public bool AnnexesSignables { get; set; }

        [Obsolete ("AutoriserDroitRemordApresSignature n'aurait jamais dû être dans le front")]
        public bool AutoriserDroitRemordApresSignature { get; set; }

        public bool AutoriserInterventionDossier { get; set; }
        public bool AutoriserModificationAnnexes { get; set; }
        public bool AutoriserRefusAssistant { get; set; }
        public bool CircuitModifiable { get; set; }
        [Obsolete("CompatibiliteFormulaireUneColonne n'aurait jamais dû être dans le front")]
        public bool CompatibiliteFormulaireUneColonne { get; set; }
        public bool Confidentiel { get; set; }
        public bool DateLimite { get; set; }
        public bool DocumentModifiable { get; set; }
        public bool FusionnerEtapesSuccessives { get; set; }
        [Obsolete("InformerPersonnesDebutTraitement est maintenant rempli individuellement pour chaque observateur")]
        public bool InformerPersonnesDebutTraitement { get; set; }
        [Obsolete("InformerPersonnesEvolutionTraitement est obsolète")]
        public bool InformerPersonnesEvolutionTraitement { get; set; }
        [Obsolete("InformerPersonnesFinTraitement est maintenant rempli individuellement pour chaque observateur")]
        public bool InformerPersonnesFinTraitement { get; set; }
        [Obsolete("NePasCalculerCircuitHierarchique n'aurait jamais dû être dans le front")]
        public bool NePasCalculerCircuitHierarchique { get; set; }
        [Obsolete("RemplacerCircuitHierarchiqueParResponsable n'aurait jamais dû être dans le front")]
        public bool RemplacerCircuitHierarchiqueParResponsable { get; set; }
        public TypeSignature Signature { get; set; }

        public Configuration()
        {
            // Falls back to false when the static Parapheur.Configuration is null, for instance
            // when it has not yet been loaded.
            AutoriserRefusAssistant = Module.Parapheur.Parapheur.Configuration?.ActiveDefautDroitRefusDelegue ?? false;
        }

        /// <summary>
        /// A merge can only switch flags on, never off, and the other configuration must not be
        /// null. Options not listed here, such as AutoriserInterventionDossier and
        /// AutoriserRefusAssistant, keep their current value.
        /// </summary>
        public void MergerAvecUneAutreConfiguration(Configuration uneAutreConfiguration)
        {
            // This reads the derived getter. If this instance already has AnnexesSignables, the
            // private field becomes true and stays true even if AnnexesSignables is cleared later.
            AnnexesPubliques = AnnexesPubliques || uneAutreConfiguration.AnnexesPubliques;
            AnnexesSignables = AnnexesSignables || uneAutreConfiguration.AnnexesSignables;
            AjouterAnnotationPubliqueEtapeSignature =
                AjouterAnnotationPubliqueEtapeSignature || uneAutreConfiguration.AjouterAnnotationPubliqueEtapeSignature;
            AutoriserModificationAnnexes = AutoriserModificationAnnexes || uneAutreConfiguration.AutoriserModificationAnnexes;
            CircuitModifiable = CircuitModifiable || uneAutreConfiguration.CircuitModifiable;
            Confidentiel = Confidentiel || uneAutreConfiguration.Confidentiel;
            DateLimite = DateLimite || uneAutreConfiguration.DateLimite;
            DocumentModifiable = DocumentModifiable || uneAutreConfiguration.DocumentModifiable;
            FusionnerEtapesSuccessives = FusionnerEtapesSuccessives || uneAutreConfiguration.FusionnerEtapesSuccessives;
            // Signature is not combined: the other configuration's value always replaces this one.
            Signature = uneAutreConfiguration.Signature;
        }
    }
}
