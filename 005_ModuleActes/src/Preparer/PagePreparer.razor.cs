/*
 * Routed page for acts to prepare, with or without start and end date segments in the URL, open to
 * users in any one listed role.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Partage.Composants.Helpers;
using Module.Actes.Composants.Pages;
using Module.Actes.Modeles;

namespace Module.Actes.Preparer;

/// <summary>
/// Préparer / Mes actes à préparer /
/// </summary>
[Authorize(Roles = "1-Délibérations-Preparer,1-Arrêtés réglementaires-Preparer,1-Arrêtés individuels-Preparer,1-Contrats et conventions-Preparer,1-Documents budgetaires et financiers-Preparer,1-Autres-Preparer")]
[Route("/actes/preparer")]
[Route("/actes/preparer/dateDebut/{DateDebut}/dateFin/{DateFin}")]
public class PagePreparer : PageBase
{
    [Inject] private ResourcesHelper ResourcesHelper { get; set; }

    protected override void OnInitialized()
    {
        // Set before the base initialization runs.
        EtatEnum = EtatDossier.Preparer;
        base.OnInitialized();
    }
}
