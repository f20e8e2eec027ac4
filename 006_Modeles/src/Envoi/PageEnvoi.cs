/*
 * Routable page that lists dossiers in the Envoye state for users holding its role. Its five
 * routes let the URL pass Etats, Nature and a DateDebut–DateFin range to the inherited PageBase.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Module.Helios.Composants.Pages;
using Module.Helios.Modeles;
using Partage.Composants.Helpers;

namespace Module.Helios.Envoi;

[Authorize(Roles = "11-Général-Visualiser Envoi")]
[Route("/helios/envoi")]
[Route("/helios/envoi/etats/{Etats}")]
[Route("/helios/envoi/etats/{Etats}/dateDebut/{DateDebut}/dateFin/{DateFin}")]
[Route("/helios/envoi/etats/{Etats}/nature/{Nature}")]
[Route("/helios/envoi/etats/{Etats}/nature/{Nature}/dateDebut/{DateDebut}/dateFin/{DateFin}")]
public class PageEnvoi : PageBase
{
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = default!;

    protected override void OnInitialized()
    {
        // Both values are set before base.OnInitialized, so the inherited initialization already
        // sees this page's state and table-mode key.
        EtatEnum = EtatDossier.Envoye;
        cleModeTableau = "heliosEnvoiTableau";
        base.OnInitialized();
    }
}
