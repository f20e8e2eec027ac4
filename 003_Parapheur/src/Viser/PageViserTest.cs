/*
 * Blazor page for dossiers awaiting a visa, reachable by five routes and only for users in the
 * "86-Viser" role. On initialization it fixes its state filter before handing over to the base
 * page. It also tells whether navigation came from a dashboard by looking for certain route
 * segments in the current URL.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Module.Parapheur.Composants.Pages;
using Module.Parapheur.Modeles;
using Partage.Composants.Helpers;
using System.Diagnostics.CodeAnalysis;

namespace Module.Parapheur.Viser;

[Route("/parapheur/viser")]
[Route("/parapheur/viser/dossier/{IdentifiantDossier:int}")]
[Route("/parapheur/viser/nature/{IdentifiantNature:int}/delegations/{Delegations:int}")]
[Route("/parapheur/viser/service/{IdentifiantService:int}/delegations/{Delegations:int}")]
[Route("/parapheur/viser/delegations/{Delegations:int}")]
[Authorize(Roles = "86-Viser")]
[SuppressMessage("ReSharper", "AsyncVoidLambda")]
[SuppressMessage("Roslynator", "RCS1163:Unused parameter.")]
[SuppressMessage("Roslynator", "RCS1046:Asynchronous method name should end with 'Async'.")]
public class PageViser : PageBase
{
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }

    protected override void OnInitialized()
    {
        // Assigned before base.OnInitialized runs, so the base initialization already sees this
        // state.
        this.EtatEnum = EtatDossier.EnAttenteVisa;
        base.OnInitialized();
    }

    protected override bool NavigationDepuisTableauDeBord()
    {
        var etapesPossibles = new List<string>
        {
            "service",
            "nature",
            "delegations"
        };

        var url = this.MyNavigationManager.Uri;
        // This is a plain substring test. For example, "/parapheur/viser/nature/3/delegations/1"
        // gives true, while "/parapheur/viser/dossier/5" and "/parapheur/viser" give false. A
        // matching word anywhere in the URL, including the query string, also counts.
        return etapesPossibles.Any(c => url.Contains(c));
    }

    public override string ToString() => $"Parapheur.PageViser";
}
