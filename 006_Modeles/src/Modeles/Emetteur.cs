namespace Module.Helios.Modeles
{

    /// <summary>
    /// Classe décrivant la collectivité émettrice du document Helios
    /// </summary>
    [System.Serializable]
    public class Emetteur
    {

        /// <summary>
        /// Obtient ou défini l'ardesse de la revue
        /// </summary>
        public string Adresse { get; set; }

        /// <summary>
        /// Obtient ou défini le sigle de la collectivité
        /// </summary>
        public string Sigle { get; set; }
    }
}
