namespace Module.Helios.Modeles
{

    /// <summary>
    /// Classe décrivant l'en-tête d'un document Helios
    /// </summary>
    public class Entete
    {

        /// <summary>
        /// Obtient ou défini le code budget de la collectivité émettrice
        /// </summary>
        public string CodeBudget { get; set; }

        /// <summary>
        /// Obtient ou défini le code de la collectivité émettrice
        /// </summary>
        public string CodeCollectivite { get; set; }

        /// <summary>
        /// Obtient ou défini la date de création
        /// </summary>
        public string DateCreation { get; set; }

        /// <summary>
        /// Obtient ou défini la date d'émission
        /// </summary>
        public string DateEmission { get; set; }

        /// <summary>
        /// Obtient ou défini la date du document
        /// </summary>
        public string DateString { get; set; }

        /// <summary>
        /// Obtient ou défini l'identifiant du poste émetteur
        /// </summary>
        public string IdentifiantPoste { get; set; }

        /// <summary>
        /// Obtient ou défini le libellé du budget de la collectivité émetteur
        /// </summary>
        public string LibelleCodeBudget { get; set; }

        /// <summary>
        /// Obtient ou défini la nature du document
        /// </summary>
        public string Nature { get; set; }

        /// <summary>
        /// Obtient ou défini le numéro du document
        /// </summary>
        public string Numero { get; set; }

        /// <summary>
        /// Obtient ou défini l'identifiant permettant de localiser les pièces jointes liées au document
        /// </summary>
        public string Reception { get; set; }

        /// <summary>
        /// Obtient ou défini la raison sociale du rédacteur
        /// </summary>
        public string Redacteur { get; set; }
    }
}
