namespace Module.Helios.Modeles
{
    
    /// <summary>
    /// Classe décrivant un domaine Helios
    /// </summary>
    public class Domaine
    {
        /// <summary>
        /// Obtient ou défini l'identifiant du domaine
        /// </summary>
        public string Identifiant { get; set; }

        /// <summary>
        /// Obtient ou défini le libellé du domaine
        /// </summary>
        public string Libelle { get; set; }

        /// <summary>
        /// Obtient ou défini les pièces de type du domaine
        /// </summary>
        public System.Collections.Generic.List<TypesPiece> TypesDePiece { get; set; }

        /// <summary>
        /// Obtient le libellé du domaine si l'identifiant correspond
        /// </summary>
        /// <param name="id">Identifiant du domaine</param>
        public string ObtenirLibelle(string id)
        {
            // Never returns null: an empty label, an empty or null id, or an id that differs from
            // Identifiant all give an empty string.
            if (string.IsNullOrEmpty(Libelle) || string.IsNullOrEmpty(id))
            {
                return string.Empty;
            }
            else if (id != Identifiant)
            {
                // The comparison is ordinal and case-sensitive, so ids differing only in case do
                // not match.
                return string.Empty;
            }

            return Libelle;
        }
    }
}
