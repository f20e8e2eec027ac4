namespace Module.Facture.Modeles
{
    /// <summary>
    /// One entry of a Visualisation's state history.
    /// </summary>
    public class Historique
    {
        /// <summary>
        /// Obtient ou définit l'état
        /// </summary>
        public int Etat { get; set; }

        /// <summary>
        /// Obtient ou définit le libellé de l'état
        /// </summary>
        public string Libelle { get; set; }

        /// <summary>
        /// Obtient ou définit la date de l'état
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Obtient ou définit le commentaire
        /// </summary>
        public string Commentaire { get; set; }

        /// <summary>
        /// Derived from Etat on every read, separately from the settable Libelle above.
        /// </summary>
        public string EtatLibelle => Helpers.Etat.ObtenirLibelle(Etat);

        /// <summary>
        /// Icon also derived from Etat on each read.
        /// </summary>
        public string EtatIcon => Helpers.Etat.ObtenirIcone(Etat);
    }
}
