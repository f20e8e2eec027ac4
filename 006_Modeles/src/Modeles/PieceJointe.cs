namespace Module.Helios.Modeles
{

    /// <summary>
    /// Classe décrivant une pièce jointe Helios
    /// </summary>
    [System.Serializable]
    public class PieceJointe
    {

        /// <summary>
        /// Obtient ou défini la description de la pièce jointe
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Obtient ou défini le domaine de la pièce jointe
        /// </summary>
        public string Domaine { get; set; }

        /// <summary>
        /// Obtient ou défini l'exercice budgétaire auquel se rapporte la pièce jointe
        /// </summary>
        public string Exercice { get; set; }

        /// <summary>
        /// Obtient ou défini les données du fichier de la pièce jointe
        /// </summary>
        public Fichier Fichier { get; set; }

        /// <summary>
        /// Obtient ou défini l'identifiant de la pièce jointe
        /// </summary>
        public string Identifiant { get; set; }

        /// <summary>
        /// Obtient ou défini la référence de la pièce jointe
        /// </summary>
        public string Reference { get; set; }

        /// <summary>
        /// Obtient ou défini le type de la pièce jointe
        /// </summary>
        public string TypeDePiece { get; set; }

        /// <summary>
        /// Constructeur de <see cref="PieceJointe"/>
        /// </summary>
        public PieceJointe()
        {
            // Fichier is always non-null after construction, so an attachment can be filled in
            // directly. Until set, its identifier and size are 0 and its text fields are null.
            Fichier = new Fichier();
        }
    }
}
