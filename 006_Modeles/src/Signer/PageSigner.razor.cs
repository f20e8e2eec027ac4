/*
 * Page listing the folders in the Signer state, open only to its role and reachable with optional
 * nature and date-range segments. EtatEnum and the table key are set before base.OnInitialized so
 * the base page sees them.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Module.Helios.Composants.Pages;
using Module.Helios.Modeles;
using Partage.Composants.Helpers;

namespace Module.Helios.Signer;

[Authorize(Roles = "11-Général-Signer")]
[Route("/helios/signer")]
[Route("/helios/signer/dateDebut/{DateDebut}/dateFin/{DateFin}")]
[Route("/helios/signer/nature/{Nature}/dateDebut/{DateDebut}/dateFin/{DateFin}")]
public class PageSigner : PageBase
{
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = null!;
    protected override void OnInitialized()
    {
        EtatEnum = EtatDossier.Signer;
        cleModeTableau = "heliosSignerTableau";
        base.OnInitialized();
    }
}
