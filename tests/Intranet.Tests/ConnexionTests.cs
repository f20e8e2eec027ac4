/*
 * Drives the login page and the navigation menu side by side in one bUnit context. Credentials are
 * typed into the Connexion form and submitted. The NavMenu, rendered before the login, must then
 * rebuild itself from the shared Fluxor authentication state. An account with every role must see
 * the seven listed module names and their deep links, a single-role account only links under its
 * own module, and a wrong password must leave an alert and an invalid authentication.
 */
using Authentification.Store;
using Bunit;
using Fluxor;
using Intranet.Layout;
using Intranet.Pages;
using Microsoft.Extensions.DependencyInjection;

namespace Intranet.Tests;

/// <summary>
/// Connexion par la page de connexion, puis menu construit par les modules pour les rôles de l'utilisateur.
/// </summary>
public class ConnexionTests : Environnement
{
    private void SeConnecter(string nomUtilisateur, string motDePasse, IRenderedComponent<Connexion> page)
    {
        page.Find("#nomUtilisateur").Input(nomUtilisateur);
        page.Find("#motDePasse").Input(motDePasse);
        page.Find("form").Submit();
    }

    private List<string> Liens(IRenderedComponent<NavMenu> menu) =>
        menu.FindAll("a[href]").Select(a => a.GetAttribute("href")).ToList();

    [Fact]
    public void UtilisateurTousRoles_VoitLesSeptModules()
    {
        var page = Render<Connexion>();
        var menu = Render<NavMenu>();
        SeConnecter("admin", "admin", page);

        // The menu changes asynchronously after the submit, so the test first waits for one deep
        // link and only then reads the markup and the links synchronously.
        menu.WaitForAssertion(() => Assert.Contains("actes/tableauDeBord", Liens(menu)));
        foreach (string module in new[] { "iXFormulaire", "Template", "iXParapheur", "iXSae", "iXActes", "iXHelios", "iXFacture" })
            Assert.Contains(module, menu.Markup);
        var liens = Liens(menu);
        foreach (string url in new[] { "formulaire/preparer", "formulaire/gestionModeles", "template/administration/exemple", "parapheur/signer",
                     "parapheur/administration/natures", "sae/suivi", "actes/nomenclature", "helios/reception", "facture/recues" })
            Assert.Contains(url, liens);
    }

    [Fact]
    public void UtilisateurUnSeulModule_NeVoitQueCeModule()
    {
        var page = Render<Connexion>();
        var menu = Render<NavMenu>();
        SeConnecter("helios", "helios", page);

        menu.WaitForAssertion(() => Assert.Contains("helios/preparer", Liens(menu)));
        Assert.Contains("iXHelios", menu.Markup);
        Assert.DoesNotContain("iXParapheur", menu.Markup);
        // Entries whose href is empty are left out before checking that every other link starts
        // with helios/.
        Assert.All(Liens(menu).Where(l => l != ""), l => Assert.StartsWith("helios/", l));
    }

    [Fact]
    public void MauvaisMotDePasse_EstRefuse()
    {
        var page = Render<Connexion>();
        SeConnecter("admin", "faux", page);

        page.WaitForAssertion(() => Assert.Contains("incorrect", page.Find(".mud-alert").TextContent));
        // The Fluxor store is read directly, so the failed login must not have left a valid
        // authentication behind.
        Assert.False(Services.GetRequiredService<IState<AuthentificationState>>().Value.Authentification.EstValide());
    }
}
