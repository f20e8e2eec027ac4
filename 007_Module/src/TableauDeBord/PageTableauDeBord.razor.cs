/*
 * Dashboard page whose ChargerStatistiques records the date range, fetches statistics for it from
 * the injected client into Stats, and refreshes the child reception component when one is bound.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Fluxor.Blazor.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Module.Facture.TableauDeBord.Modeles;
using Partage.Composants.Helpers;

namespace Module.Facture.TableauDeBord;

[Authorize(Roles = "125")]
[Route("/facture/tableauDeBord")]
[Route("/facture")]
public partial class PageTableauDeBord : FluxorComponent
{
    [Inject]
    private ClientApi.TableauDeBord ClientTableauDeBord { get; set; }

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }

    private Composants.TableauDeBordReception tableauDeBordReception;

    public DateTime DateDebut { get; set; }
    public DateTime DateFin { get; set; }
    public List<Stats> Stats;

    public async Task ChargerStatistiques(DateTime dateDebut, DateTime dateFin)
    {
        DateDebut = dateDebut;
        DateFin = dateFin;
        // The child reference can be null before rendering, so loading is signalled only when it
        // exists.
        tableauDeBordReception?.ActiverChargement();
        Stats = await ClientTableauDeBord.ChargerStatistiques(dateDebut, dateFin);
        // Reset happens only after the fetch completes, so the child is reinitialized once Stats
        // holds the new result.
        if (tableauDeBordReception != null)
        {
            await tableauDeBordReception.Reinitialiser();
        }
    }
}
