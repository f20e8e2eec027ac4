/*
 * Routable page for acts in progress, reachable bare or with a nature and date range bound to
 * NatureSuivi, DateDebut and DateFin. Any one of the six Visualiser roles grants access. It only
 * configures PageBase.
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
    /// Page affichant les actes en cours
    /// </summary>
    [Authorize(Roles = "1-Délibérations-Visualiser," +
        "1-Arrêtés réglementaires-Visualiser," +
        "1-Arrêtés individuels-Visualiser," +
        "1-Contrats et conventions-Visualiser," +
        "1-Documents budgetaires et financiers-Visualiser," +
        "1-Autres-Visualiser")]
    [Route("/actes/suivi")]
    [Route($"/actes/suivi/natureSuivi/{{{nameof(NatureSuivi)}}}/dateDebut/{{{nameof(DateDebut)}}}/dateFin/{{{nameof(DateFin)}}}")]
    public partial class PageSuivi : PageBase
    {
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// Au chargement de la page
        /// </summary>
        protected override void OnInitialized()
        {
            // Both values are set before the base call, so PageBase.OnInitialized sees the Suivi
            // state and the received-items menu flag.
            EtatEnum = EtatDossier.Suivi;
            EstMenuElementsRecus = true;
            base.OnInitialized();
        }
    }
}
