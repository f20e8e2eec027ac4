namespace Module.Formulaire.Modeles
{
    /// <summary>
    /// Members have no explicit values, so their integers follow declaration order, and reordering
    /// changes any stored numeric value.
    /// </summary>
    public enum DroitEnum
    {
        create_saisie,

        /// <summary>
        /// Droit de consultation des formulaires en cours de saisie par l'utilisateur
        /// </summary>
        view_anonymous_content,

        /// <summary>
        /// Droit de visualiser les formulaires depuis le menu de recherche / visualisations / signataires / vérificateurs d'office
        /// </summary>
        visualisation,

        /// <summary>
        /// Droit de gestion des modèles de formulaire (création, modification, suppression) depuis le menu de gestion des modèles
        /// </summary>
        gestion_modeles
    }

}
