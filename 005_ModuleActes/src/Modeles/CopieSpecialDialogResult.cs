namespace Module.Actes.Modeles
{
    /// <summary>
    /// Représente le résultat d'une saisie de copie spéciale de message.
    /// </summary>
    public class CopieSpecialDialogResult
    {
        /// <summary>
        /// Recopier les annexes.
        /// </summary>
        public bool Annexes { get; set; }

        /// <summary>
        /// Recopier la date de décision.
        /// </summary>
        public bool DateDecision { get; set; }

        /// <summary>
        /// Recopier le document.
        /// </summary>
        public bool Document { get; set; }

        /// <summary>
        /// Recopier la matière.
        /// </summary>
        public bool Matiere { get; set; }

        /// <summary>
        /// Recopier la nature.
        /// </summary>
        public bool Nature { get; set; }

        /// <summary>
        /// Recopier le numéro.
        /// </summary>
        public bool Numero { get; set; }

        /// <summary>
        /// Recopier l'objet.
        /// </summary>
        public bool Objet { get; set; }

        /// <summary>
        /// Récupérer la liste des données à recopier.
        /// </summary>
        /// <returns>Renvoi la liste des données à recopier.</returns>
        public List<string> RecupererListDonnees()
        {
            // Keys are added in a fixed order (numero, dateDecision, nature, matiere, objet,
            // document, annexes) whatever the property order. With no flag set the list is empty,
            // never null.
            List<string> listDonnees = new();

            // Each key string is matched exactly by whatever consumes the list, so renaming one
            // changes what gets copied.
            if (Numero)
                listDonnees.Add("numero");

            if (DateDecision)
                listDonnees.Add("dateDecision");

            if (Nature)
                listDonnees.Add("nature");

            if (Matiere)
                listDonnees.Add("matiere");

            if (Objet)
                listDonnees.Add("objet");

            if (Document)
                listDonnees.Add("document");

            if (Annexes)
                listDonnees.Add("annexes");

            return listDonnees;
        }
    }
}
