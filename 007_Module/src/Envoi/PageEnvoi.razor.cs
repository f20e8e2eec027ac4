/*
 * Routable page for sent folders, reachable with an optional child state and date range; on
 * initialization it sets EtatEnum to EtatDossier.Envoye before the base initialization runs.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Module.Facture.Modeles;
using Partage.Composants.Helpers;

namespace Module.Facture.Envoi;

[Authorize(Roles = "125-Général-Consulter envoyées")]
[Route("/facture/envoyees")]
[Route("/facture/envoyees/etat/{EtatEnfant:int}")]
[Route("/facture/envoyees/etat/{EtatEnfant:int}/dateDebut/{DateDebut}/dateFin/{DateFin}")]
public partial class PageEnvoi
{
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }

    protected override void OnInitialized()
    {
        EtatEnum = EtatDossier.Envoye;
        base.OnInitialized();
    }
}
