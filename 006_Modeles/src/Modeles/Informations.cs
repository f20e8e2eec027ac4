namespace Module.Helios.Modeles
{
    
    /// <summary>
    /// Classe décrivant un informations Helios
    /// </summary>
    [System.Serializable]
    public class Informations
    {

        /// <summary>
        /// Obtient ou défini la collectivité émettrice
        /// </summary>
        public Emetteur Emetteur { get; set; }

        /// <summary>
        /// Obtient ou défini l'entête des informations
        /// </summary>
        public Entete Entete { get; set; }

        /// <summary>
        /// Obtient ou défini les pièces jointes des informations
        /// </summary>
        public System.Collections.Generic.List<PieceJointe> PiecesJointes { get; set; }

        /// <summary>
        /// Obtient ou défini la collectivité receptrice
        /// </summary>
        public Recepteur Recepteur { get; set; }
    }
}
