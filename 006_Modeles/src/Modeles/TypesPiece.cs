namespace Module.Helios.Modeles
{
    
    /// <summary>
    /// Classe décrivant un type de pièce Helios
    /// </summary>
    public class TypesPiece
    {

        /// <summary>
        /// Obtient ou défini l'identifiant du type de pièce
        /// </summary>
        public string Identifiant { get; set; }

        /// <summary>
        /// Obtient ou défini le libellé du type de pièce
        /// </summary>
        public string Libelle { get; set; }
    }
}
