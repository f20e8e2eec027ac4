/*
 * Four routable pages, each setting EtatEnum to one dossier state and then handing over to
 * PageBase's initialization. Only ExempleEtatA also answers the route that carries Etats,
 * DateDebut and DateFin segments. All four require role "200", the identifier that Template builds
 * its own role check from.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Module.Template.Modeles;

namespace Module.Template.Composants.Pages;

/// <summary>
/// Listes des dossiers, une par état ; la première reçoit aussi les états et la période venus du tableau de bord.
/// </summary>
[Authorize(Roles = "200")]
[Route("/template/exemple/etatA")]
[Route("/template/exemple/etats/{Etats}/dateDebut/{DateDebut}/dateFin/{DateFin}")]
public class ExempleEtatA : PageBase
{
    protected override void OnInitialized()
    {
        // EtatEnum must be set before base.OnInitialized so that the base page already has the
        // state when its own initialization runs.
        EtatEnum = EtatDossier.EtatA;
        base.OnInitialized();
    }
}

[Authorize(Roles = "200")]
[Route("/template/exemple/etatB")]
public class ExempleEtatB : PageBase
{
    protected override void OnInitialized()
    {
        EtatEnum = EtatDossier.EtatB;
        base.OnInitialized();
    }
}

[Authorize(Roles = "200")]
[Route("/template/exemple/etatC")]
public class ExempleEtatC : PageBase
{
    protected override void OnInitialized()
    {
        EtatEnum = EtatDossier.EtatC;
        base.OnInitialized();
    }
}

[Authorize(Roles = "200")]
[Route("/template/exemple/etatD")]
public class ExempleEtatD : PageBase
{
    protected override void OnInitialized()
    {
        EtatEnum = EtatDossier.EtatD;
        base.OnInitialized();
    }
}
