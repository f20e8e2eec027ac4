using Module.Parapheur.Modeles;
using MudBlazor;

namespace Module.Parapheur.Signer.Composants
{
    /// <summary>
    /// Progress of one folder. ElementsTraites counts up toward NombreElements, and both start at
    /// 0; for example 3 and 5 mean three of five elements are done. ASigner defaults to true, so a
    /// countersignature has to set it to false explicitly.
    /// </summary>
    public class ProgressionDossier
    {
        /// <summary>
        /// Permet de récupérer l'action qui est en cours d'effectuée
        /// </summary>
        public string? Action { get; set; }

        /// <summary>
        /// Permet de récupérer le libellé de l'action qui est en cours d'effectué
        /// </summary>
        public string? Detail { get; set; }

        /// <summary>
        /// Permet de récupérer le dossier en cours d'action
        /// </summary>
        public Dossier Dossier { get; set; }

        /// <summary>
        /// Permet de récupérer le nombre d'éléments traités dans le dossier actif.
        /// </summary>
        public int ElementsTraites { get; set; } = 0;

        /// <summary>
        /// Permet de récupérer l'état de l'action effectuée (Error Success Warning Info)
        /// </summary>
        public Severity Etat { get; set; }

        /// <summary>
        /// Permet de connaître le nombre total d'éléments à traiter dans le dossier
        /// </summary>
        public int NombreElements { get; set; } = 0;

        /// <summary>
        /// Permet de récupérer la taille des éléments
        /// </summary>
        public int Taille { get; set; }

        /// <summary>
        /// Défini si le document est une demande d'action de signature ou une action de contre signature
        /// </summary>
        public bool ASigner { get; set; } = true;
    }
}
