namespace Module.Actes.Modeles
{
    /// <summary>
    /// Classe métier Suivi
    /// </summary>
    public class Suivi
    {
        /// <summary>
        /// Only DocumentsReponse is created here, so callers can add to it without a null check.
        /// DocumentRetour stays null, and DemandeAcceptee keeps null as a third state besides true
        /// and false.
        /// </summary>
        public Suivi()
        {
            DocumentsReponse = new List<Fichier>();
        }

        /// <summary>
        /// DocumentsReponse
        /// </summary>
        public List<Fichier> DocumentsReponse { get; set; }

        /// <summary>
        /// LibelleActeReponse
        /// </summary>
        public string LibelleActeReponse { get; set; }

        /// <summary>
        /// DemandeAcceptee
        /// </summary>
        public bool? DemandeAcceptee { get; set; }

        /// <summary>
        /// EstCS
        /// </summary>
        public bool EstCS { get; set; }

        /// <summary>
        /// EstDPC
        /// </summary>
        public bool EstDPC { get; set; }

        /// <summary>
        /// EstDTA
        /// </summary>
        public bool EstDTA { get; set; }

        /// <summary>
        /// EstLO
        /// </summary>
        public bool EstLO { get; set; }

        /// <summary>
        /// DocumentRetour
        /// </summary>
        public Fichier DocumentRetour { get; set; }

        /// <summary>
        /// Motif
        /// </summary>
        public string Motif { get; set; }

        /// <summary>
        /// Nature
        /// </summary>
        public string Nature { get; set; }
    }
}
