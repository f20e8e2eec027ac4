namespace Module.Helios.Modeles
{

    /// <summary>
    /// Header of a PES flow. Dates, codes and the SIRET are held as unchecked strings, so callers
    /// compare or parse the text themselves.
    /// </summary>
    public class EntetePes
    {

        /// <summary>
        /// Obtient ou défini le code budget de la collectivité
        /// </summary>
        public string CodeBudget { get; set; }

        /// <summary>
        /// Obtient ou défini le code de la collectivité
        /// </summary>
        public string CodeCollectivite { get; set; }

        /// <summary>
        /// Obtient ou défini la date d'émission du fichier
        /// </summary>
        public string DateEmission { get; set; }

        /// <summary>
        /// Obtient ou défini l'identifiant du poste de gestion de la collectivité
        /// </summary>
        public string IdentifiantPoste { get; set; }

        /// <summary>
        /// Obtient ou défini le libellé du budget
        /// </summary>
        public string LibelleCodeBudget { get; set; }

        /// <summary>
        /// Obtient ou défini le numéro du SIRET de la collectivité
        /// </summary>
        public string Siret { get; set; }

        /// <summary>
        /// Obtient ou défini la version du schéma de l'acquittement
        /// </summary>
        public string VersionAcquittement { get; set; }
    }
}
