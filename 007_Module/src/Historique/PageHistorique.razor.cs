/*
 * History page: on initialization it sets EtatEnum to EtatDossier.Historique, then runs the base
 * initialization, so the state is already set during that call.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Module.Facture.Modeles;
using Partage.Composants.Helpers;

namespace Module.Facture.Historique;

[Authorize(Roles = "125")]
[Route("/facture/historique")]
public partial class PageHistorique
{
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }

    protected override void OnInitialized()
    {
        EtatEnum = EtatDossier.Historique;
        base.OnInitialized();
    }
}
