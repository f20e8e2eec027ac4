/*
 * Routable history page, reachable bare, with a state filter, with a date range, or with both in
 * the URL. The route segments bind to the Etats, DateDebut and DateFin members. Any one of the six
 * listed Visualiser roles grants access. The page itself only picks the Historique state for
 * PageBase.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Module.Actes.Composants.Pages;
using Module.Actes.Modeles;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Composants.Modeles;

namespace Module.Actes.Historique
{
    /// <summary>
    /// Page de l'historique
    /// </summary>
    [Authorize(Roles = "1-Délibérations-Visualiser," +
        "1-Arrêtés réglementaires-Visualiser," +
        "1-Arrêtés individuels-Visualiser," +
        "1-Contrats et conventions-Visualiser," +
        "1-Documents budgetaires et financiers-Visualiser," +
        "1-Autres-Visualiser"
        )]
    [Route("/actes/historique")]
    [Route($"/actes/historique/etats/{{{nameof(Etats)}}}")]
    [Route($"/actes/historique/dateDebut/{{{nameof(DateDebut)}}}/dateFin/{{{nameof(DateFin)}}}")]
    [Route($"/actes/historique/etats/{{{nameof(Etats)}}}/dateDebut/{{{nameof(DateDebut)}}}/dateFin/{{{nameof(DateFin)}}}")]
    public partial class PageHistorique : PageBase
    {
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// Au chargement de la page
        /// </summary>
        protected override void OnInitialized()
        {
            // Assigned before the base call, so any use of EtatEnum inside PageBase.OnInitialized
            // sees Historique.
            EtatEnum = EtatDossier.Historique;
            base.OnInitialized();
        }
    }
}
