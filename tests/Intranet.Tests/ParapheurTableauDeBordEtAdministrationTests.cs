/*
 * Drives the iXParapheur dashboard, delegation, administration, export and reminder screens
 * through bUnit while logged in as admin, against the in-memory stub shared by every test. Each
 * test opens a page with Ouvrir, which also renders the MudBlazor providers behind Bulles,
 * Dialogues and Messages. The helpers then act on those providers, so Ouvrir must run before
 * ChoisirExport or Valider. Since loading is asynchronous, every lookup sits inside
 * WaitForAssertion: a First or Last that finds nothing throws, and the lambda is retried until the
 * element appears. Some tests change the stub's store, such as exporting to iXActes, which creates
 * an act.
 */
using System.Net.Http.Json;
using Authentification.Service;
using Authentification.Store;
using Bunit;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Module.Core;
using Module.Parapheur.Suivi;
using Module.Parapheur.Profil;
using Module.Parapheur.TableauDeBord;
using MudBlazor.Services;

namespace Intranet.Tests;

/// <summary>
/// iXParapheur : tableau de bord, délégations, administration, exports et relance, contre stubs/Api.
/// </summary>
public class ParapheurTableauDeBordEtAdministrationTests : Environnement
{
    public ParapheurTableauDeBordEtAdministrationTests()
    {
        // The login runs before any page renders, so that pages find the authentication state
        // filled in; GetResult blocks because a constructor cannot await.
        Services.GetRequiredService<IAuthService>().Login("admin", "admin").GetAwaiter().GetResult();
        // Fenêtre d'un poste de bureau, que MudBlazor lit en JavaScript
        JSInterop.Setup<BrowserWindowSize>("mudResizeListener.getBrowserWindowSize").SetResult(new BrowserWindowSize { Width = 1400, Height = 900 });
    }

    /// <summary>
    /// The tests read this after a click to check where the page navigated, including download
    /// links that go through navigation.
    /// </summary>
    private string Adresse => Services.GetRequiredService<NavigationManager>().Uri;

    /// <summary>
    /// Page des dossiers suivis, le dossier coché comme le fait l'utilisateur.
    /// </summary>
    private IRenderedComponent<PageSuivi> OuvrirSuivi(string libelle)
    {
        var page = Ouvrir<PageSuivi>();
        // The row is looked up by its text, so the label must be unique enough that the first
        // matching row is the intended folder.
        Cocher(page, libelle);
        return page;
    }

    private static void Cocher(IRenderedComponent<PageSuivi> page, string libelle) =>
        page.WaitForAssertion(() => page.FindAll("tr.e-row").First(r => r.TextContent.Contains(libelle)).QuerySelector("input[type=checkbox]")!.Change(true));

    /// <summary>
    /// Disabled buttons are skipped, so the click is retried until the toolbar enables the action
    /// after the row is checked.
    /// </summary>
    private static void Action(IRenderedComponent<PageSuivi> page, string libelle) =>
        page.WaitForAssertion(() => page.FindAll(".barre-outils button").First(b => b.TextContent.Contains(libelle) && !b.HasAttribute("disabled")).Click());

    /// <summary>
    /// Only open popovers are searched, because the export choices render in the popover provider
    /// rather than inside the page.
    /// </summary>
    private void ChoisirExport(string libelle) =>
        Bulles.WaitForAssertion(() => Bulles.FindAll(".mud-popover-open button, .mud-popover-open .mud-list-item").First(b => b.TextContent.Contains(libelle)).Click());

    /// <summary>
    /// Last picks the Valider button of the dialog listed last, which matters when one dialog opens
    /// another, as in the delegation steps.
    /// </summary>
    private void Valider() =>
        Dialogues.WaitForAssertion(() => Dialogues.FindAll(".mud-dialog button").Last(b => b.TextContent.Trim() == "Valider").Click());

    [Fact]
    public void TableauDeBord_Blocs_LiensFiltres_OptionsEtChangementDOrganisation()
    {
        var page = Ouvrir<PageTableauDeBord>();

        List<string> Liens() => page.FindAll("a").Select(a => a.GetAttribute("href")).ToList();
        // By default the dashboard links end in /delegations/0.
        page.WaitForAssertion(() => Assert.Contains(Liens(), h => h?.StartsWith("/parapheur/viser/nature/") == true && h.EndsWith("/delegations/0")));
        page.WaitForAssertion(() => Assert.Contains("/parapheur/suivi/etats/Traité", Liens()));

        // Distinguer les délégations du bloc par nature : chaque nature a ses nombres par délégation
        var blocNature = page.FindAll(".mud-grid-item").Single(b => b.TextContent.Contains("par nature"));
        blocNature.QuerySelector(".mud-menu button")!.Click();
        // Turning on the second switch of the block's options menu changes the nature links to end
        // in /delegations/2.
        Bulles.WaitForAssertion(() => Bulles.FindAll(".mud-popover-open .mud-switch input")[1].Change(true));
        page.WaitForAssertion(() => Assert.Contains(Liens(), h => h?.StartsWith("/parapheur/signer/nature/") == true && h.EndsWith("/delegations/2")));

        // Une autre organisation : on y passe, puis vers ses dossiers à signer
        page.FindAll(".ligne-bloc").First(l => l.TextContent.Contains("Val")).QuerySelector(".nombre-dossiers-signer")!.Click();
        // Clicking another organisation's count both switches the organisation in the
        // authentication state and navigates to its folders to sign.
        page.WaitForAssertion(() => Assert.EndsWith("/parapheur/signer/delegations/0", Adresse));
        Assert.Contains("Val", Services.GetRequiredService<IState<AuthentificationState>>().Value.Authentification.Organisation.Libelle);
    }

    [Fact]
    public void MesDelegations_AjouterPourUneNature_PuisSupprimer()
    {
        var page = Ouvrir<MesDelegations>();
        page.WaitForAssertion(() => page.FindAll("button").First(b => b.TextContent.Contains("Ajouter")).Click());
        Dialogues.WaitForAssertion(() => Dialogues.FindAll(".mud-dialog button").First(b => b.TextContent.Contains("Ajouter")).Click());
        Dialogues.WaitForAssertion(() => Dialogues.FindAll(".mud-list-item").First(i => i.TextContent.Contains("Hugo Bernard")).Click());
        Valider();
        Dialogues.WaitForAssertion(() => Dialogues.FindAll(".mud-dialog tr.e-row").First(l => l.TextContent.Contains("Arrêté")).Click());
        Valider();

        page.WaitForAssertion(() =>
        {
            // Waiting for the spinner to disappear as well ensures the grid has finished reloading
            // before a row is selected for deletion.
            Assert.Contains(page.FindAll("tr.e-row"), l => l.TextContent.Contains("Hugo Bernard") && l.TextContent.Contains("Arrêté"));
            Assert.Empty(page.FindAll(".e-spinner-pane"));
        });
        page.FindAll("tr.e-row").First(l => l.TextContent.Contains("Hugo Bernard")).Click();
        page.FindAll("button").First(b => b.TextContent.Contains("Supprimer")).Click();
        Valider();
        page.WaitForAssertion(() => Assert.DoesNotContain(page.FindAll("tr.e-row"), l => l.TextContent.Contains("Hugo Bernard")));
    }

    [Fact]
    public async Task Administration_MenuDesAdministrateurs_EtSesPages()
    {
        var authentification = Services.GetRequiredService<IState<AuthentificationState>>().Value.Authentification;
        // The navigation is fetched directly with the shared HttpClient, so only the menu entries
        // are checked, not a rendered menu.
        var menu = await new Module.Parapheur.Parapheur().ObtenirNavigation(Services.GetRequiredService<HttpClient>(), authentification);

        var pages = menu.Where(e => e.Menu == Menu.Administration).ToList();
        // The order is checked because Zip below pairs each entry with a page type by position.
        Assert.Equal(["parapheur/administration/circuits", "parapheur/administration/delegations", "parapheur/administration/natures", "parapheur/administration/options"], pages.Select(e => e.Url));
        foreach (var (entree, page) in pages.Zip(new[] { typeof(Module.Parapheur.Administration.PageCircuits), typeof(Module.Parapheur.Administration.PageDelegations),
                     typeof(Module.Parapheur.Administration.PageNatures), typeof(Module.Parapheur.Administration.PageOptions) }))
            Assert.Contains($"<h1>{entree.Libelle}</h1>", Render(b => { b.OpenComponent(0, page); b.CloseComponent(); }).Markup);
    }

    [Fact]
    public async Task Exporter_ArchiveDuDossierAvecSesOptions_PuisVersIXActesQuiCreeLActe()
    {
        var page = OuvrirSuivi("Courrier de remerciement");
        Action(page, "Exporter");
        ChoisirExport("Dossier");
        // This checks the second option of the export dialog before validating.
        Dialogues.WaitForAssertion(() => Dialogues.FindAll(".mud-dialog input[type=checkbox]")[1].Change(true));
        Valider();
        // The archive download appears as a navigation to a URL carrying a token, so it is
        // asserted on Adresse.
        Dialogues.WaitForAssertion(() => Assert.Contains("ExportParapheurDossier/Telecharger?jeton=", Adresse));

        // Le même dossier vers iXActes, où il devient un acte à préparer
        Action(page, "Exporter");
        ChoisirExport("iXActes");
        Valider();
        Messages.WaitForAssertion(() => Assert.Contains("Le dossier Courrier de remerciement a été exporté", Messages.Markup));
        // This asks the stub directly whether the exported folder now appears in the acts search.
        var actes = await Services.GetRequiredService<HttpClient>().PostAsJsonAsync("ControleLegalite/Rechercher", new { etatDossier = 15 });
        Assert.Contains("Courrier de remerciement", await actes.Content.ReadAsStringAsync());
    }

    [Fact]
    public void Exporter_VersIXHelios_OuvreLeFluxCreeDansIXHelios()
    {
        Action(OuvrirSuivi("Mandats de décembre"), "Exporter");
        ChoisirExport("iXHelios");
        Valider();

        Dialogues.WaitForAssertion(() => Assert.Contains("table-pes", Dialogues.Markup));
        // No wait is needed here because the message is already shown once the dialog has opened.
        Assert.Contains("Le dossier Mandats de décembre a été exporté", Messages.Markup);
    }

    [Fact]
    public void Relancer_UnDossierEnAttenteDeSignature()
    {
        Action(OuvrirSuivi("Courrier à l'association sportive"), "Relancer");
        Valider();

        Messages.WaitForAssertion(() => Assert.Contains("Les acteurs du dossier Courrier à l'association sportive ont été relancés", Messages.Markup));
    }
}
