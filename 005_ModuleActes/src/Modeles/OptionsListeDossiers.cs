using Partage.Composants.Modeles;

namespace Module.Actes.Modeles
{
    /// <summary>
    /// Afficher ou non les colonnes du tableau
    /// </summary>
    public class OptionsListeDossiers : IOptions
    {
        /// <summary>
        /// Classification
        /// </summary>
        public bool Classification { get; set; } = true;

        /// <summary>
        /// DateCreation
        /// </summary>
        public bool DateCreation { get; set; } = true;

        /// <summary>
        /// DateDeDecision
        /// </summary>
        public bool DateDeDecision { get; set; } = true;

        /// <summary>
        /// DateDeReception
        /// </summary>
        public bool DateReception { get; set; } = true;

        /// <summary>
        /// Etat
        /// </summary>
        public bool Etat { get; set; } = true;

        /// <summary>
        /// Libellé
        /// </summary>
        public bool Libelle { get; set; } = true;

        /// <summary>
        /// EtatReponse
        /// </summary>
        public bool EtatReponse { get; set; }

        /// <summary>
        /// Nature
        /// </summary>
        public bool Nature { get; set; } = true;

        /// <summary>
        /// Objet
        /// </summary>
        public bool Objet { get; set; } = true;

        /// <summary>
        /// Redacteur
        /// </summary>
        public bool Redacteur { get; set; } = true;

        /// <summary>
        /// Selection
        /// </summary>
        public bool Selection { get; set; } = true;

        /// <summary>
        /// Icone d'informations
        /// </summary>
        public bool Informations { get; set; } = true;
    }
}
