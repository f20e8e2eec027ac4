/*
 * Routable page that lists dossiers in the Recu state under its own role. It has the same five
 * route shapes as the sending page, passing Etats, Nature and dates to PageBase.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Module.Helios.Composants.Pages;
using Module.Helios.Modeles;
using Partage.Composants.Helpers;

namespace Module.Helios.Reception;

[Authorize(Roles = "11-Général-Visualiser Réception")]
[Route("/helios/reception")]
[Route("/helios/reception/etats/{Etats}")]
[Route("/helios/reception/etats/{Etats}/dateDebut/{DateDebut}/dateFin/{DateFin}")]
[Route("/helios/reception/etats/{Etats}/nature/{Nature}")]
[Route("/helios/reception/etats/{Etats}/nature/{Nature}/dateDebut/{DateDebut}/dateFin/{DateFin}")]
public class PageReception : PageBase
{
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = default!;

    protected override void OnInitialized()
    {
        // Assigned before base.OnInitialized, so the base setup runs with the Recu state and this
        // page's own table-mode key.
        EtatEnum = EtatDossier.Recu;
        cleModeTableau = "heliosReceptionTableau";
        base.OnInitialized();
    }
}
