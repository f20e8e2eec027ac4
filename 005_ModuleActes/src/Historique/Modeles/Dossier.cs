namespace Module.Actes.Historique.Modeles
{
    /// <summary>
    /// Représente un dossier avec ses détails spécifiques pour la recherche.
    /// </summary>
    public class Dossier
    {
        public DateTime DateDecision { get; set; }
        /// <summary>
        /// Etats is a single string, not a collection. DateDecision cannot be null: when unset it
        /// holds DateTime.MinValue.
        /// </summary>
        public string Etats { get; set; }
        public string Identifiant { get; set; }
        public string Nature { get; set; }
        public string Objet { get; set; }
        public string Redacteur { get; set; }
        public string Service { get; set; }
    }
}
