/*
 * Routable page for dossiers in the Viser state. Unlike the sending and receiving pages, its
 * routes take no Etats segment, only Nature and a DateDebut–DateFin range.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Module.Helios.Composants.Pages;
using Module.Helios.Modeles;
using Partage.Composants.Helpers;

namespace Module.Helios.Viser;

[Authorize(Roles = "11-Général-Viser")]
[Route("/helios/viser")]
[Route("/helios/viser/dateDebut/{DateDebut}/dateFin/{DateFin}")]
[Route("/helios/viser/nature/{Nature}/dateDebut/{DateDebut}/dateFin/{DateFin}")]
public class PageViser : PageBase
{
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = default!;

    protected override void OnInitialized()
    {
        // Set before base.OnInitialized, so the inherited page starts with the Viser state and its
        // own table key.
        EtatEnum = EtatDossier.Viser;
        cleModeTableau = "heliosViserTableau";
        base.OnInitialized();
    }
}
