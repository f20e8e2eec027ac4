namespace Module.Helios.Modeles
{
    
    /// <summary>
    /// Classe décrivant un fichier Helios
    /// </summary>
    [System.Serializable]
    public class Fichier
    {

        /// <summary>
        /// Obtient ou défini le contenu du fichier
        /// </summary>
        public string Contenu { get; set; }

        /// <summary>
        /// Obtient ou défini l'identifiant du fichier
        /// </summary>
        public int Identifiant { get; set; }

        /// <summary>
        /// Obtient ou défini le libellé du fichier
        /// </summary>
        public string Libelle { get; set; }

        /// <summary>
        /// Obtient ou défini la taille du fichier en octets
        /// </summary>
        public long Taille { get; set; }
    }
}
