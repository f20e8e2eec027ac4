namespace Module.Helios.Modeles
{

    /// <summary>
    /// Classe décrivant la collectivité receptrice du document Helios
    /// </summary>
    public class Recepteur
    {

        /// <summary>
        /// Obtient ou défini l'adreesse de la revue
        /// </summary>
        public string Adresse { get; set; }

        /// <summary>
        /// Obtient ou défini le sigle de la collectivité'
        /// </summary>
        public string Sigle { get; set; }
    }
}
