/*
 * Tests the parapheur lists, search and dossier viewer in bUnit against stub data, after logging
 * in from the constructor. OuvrirListe waits until the grid has rows, and OuvrirDossier takes an
 * identifier from the visa list to open the viewer through the inherited route helper. The
 * constructor's window-size setup decides whether the viewer renders its side column, which the
 * information and circuit tests rely on.
 */
using Authentification.Service;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Module.Parapheur.Composants.Dossier;
using Module.Parapheur.Suivi;
using Module.Parapheur.Viser;

namespace Intranet.Tests;

/// <summary>
/// iXParapheur : listes par état, recherche, visualisation d'un dossier (documents, informations, messages,
/// circuit), contre stubs/Api.
/// </summary>
public class ParapheurTests : Environnement
{
    public ParapheurTests()
    {
        // A constructor cannot await, so the login task is blocked on until it completes. This
        // authenticates the session before any page is rendered.
        Services.GetRequiredService<IAuthService>().Login("admin", "admin").GetAwaiter().GetResult();
        // Écran de bureau : MudHidden affiche la colonne de droite de la visualisation.
        JSInterop.Setup<MudBlazor.Services.BrowserWindowSize>("mudResizeListener.getBrowserWindowSize")
            .SetResult(new MudBlazor.Services.BrowserWindowSize { Width = 1920, Height = 1080 });
    }

    private IRenderedComponent<T> OuvrirListe<T>() where T : Module.Parapheur.Composants.Pages.PageBase
    {
        // The grid loads asynchronously, so the method waits for at least one row before tests
        // read it.
        var page = Ouvrir<T>();
        page.WaitForAssertion(() => Assert.NotEmpty(page.FindAll("tr.e-row")));
        return page;
    }

    private IRenderedComponent<Visualisation> OuvrirDossier(string libelle)
    {
        var liste = OuvrirListe<PageViser>();
        // Takes the lowest identifier among dossiers sharing the label, so duplicates resolve the
        // same way every time. Min throws if no dossier has that label.
        int identifiant = liste.Instance.Dossiers.Where(d => d.Libelle == libelle).Min(d => d.Identifiant);
        // Passes 13 as the state, which is the state every dossier in the visa list is asserted to
        // have.
        return OuvrirVisualisationParapheur(identifiant, 13);
    }

    [Fact]
    public void Listes_DossiersDeLEtatEtActionsDeLaBarre()
    {
        var viser = OuvrirListe<PageViser>();
        Assert.All(viser.Instance.Dossiers, d => Assert.Equal(13, d.Etat));
        var boutons = viser.FindAll(".barre-outils button").Select(b => b.TextContent.Trim()).ToList();
        Assert.Contains("Viser", boutons);
        Assert.Contains("Refuser", boutons);

        var suivi = OuvrirListe<PageSuivi>();
        // The follow-up list must contain no dossier in state 15 or 100.
        Assert.DoesNotContain(suivi.Instance.Dossiers, d => d.Etat is 15 or 100);
        Assert.Contains(suivi.FindAll(".barre-outils button"), b => b.TextContent.Contains("Clôturer"));
    }

    [Fact]
    public void RechercheRapide_FiltreLesLignes()
    {
        var viser = OuvrirListe<PageViser>();
        int avant = viser.FindAll("tr.e-row").Count;

        viser.Find("input[placeholder=Recherche]").Input("Convocation");

        viser.WaitForAssertion(() => Assert.Single(viser.FindAll("tr.e-row")));
        // The count before filtering must have been above one, which shows that the single
        // remaining row comes from the search.
        Assert.True(avant > 1);
    }

    [Fact]
    public void RechercheParRoute_LaListeSOuvreFiltree()
    {
        var suivi = Ouvrir<PageSuivi>(p => p.Add(s => s.Recherche, "Contrat"));

        suivi.WaitForAssertion(() => Assert.NotEmpty(suivi.Instance.Dossiers));
        suivi.WaitForAssertion(() => Assert.All(suivi.FindAll("tr.e-row"), r => Assert.Contains("contrat", r.TextContent, StringComparison.OrdinalIgnoreCase)));
        // Dossiers still holds the unfiltered set, so this range requires at least one visible row
        // and at least one dossier hidden by the route search.
        Assert.InRange(suivi.FindAll("tr.e-row").Count, 1, suivi.Instance.Dossiers.Count - 1);
    }

    [Fact]
    public void RechercheAvancee_LaCopieDeLaRechercheGardeLesDatesChoisies()
    {
        // La recherche avancée s'ouvre sur une copie de la recherche de la page (IRecherche.Clone)
        var recherche = new Module.Parapheur.Modeles.Recherche { ActiverDateLimite = true, ActiverFiltreDate = true };
        // The chained assignment gives both ranges the same end date, so each one can be checked
        // on the copy.
        recherche.DateLimite.DateFin = recherche.DateReference.DateFin = new DateTime(2026, 3, 31);

        var copie = (Module.Parapheur.Modeles.Recherche)((Partage.Helpers.Modeles.IRecherche)recherche).Clone();

        Assert.Equal(new DateTime(2026, 3, 31), copie.DateLimite.DateFin);
        Assert.Equal(new DateTime(2026, 3, 31), copie.DateReference.DateFin);
    }

    [Fact]
    public void Visualisation_ParRoute_DocumentsCircuitEtMenuDesActions()
    {
        var page = OuvrirDossier("Convocation du conseil municipal");

        Assert.Contains("Ordre du jour.pdf", page.Markup);
        Assert.Contains("Préparé le", page.Markup);
        Assert.Contains("Messages (1)", page.Markup);
        Assert.Contains("Annoter", page.Markup);
    }

    [Fact]
    public void DialogueDeVisualisation_PrecedentEtSuivantSActiventApresLeChargement()
    {
        var suivi = OuvrirListe<PageSuivi>();
        // Opens the viewer on the second dossier, so the previous arrow has somewhere to go. The
        // task is discarded because the dialog stays open.
        _ = suivi.InvokeAsync(() => suivi.Instance.AfficherMessage(suivi.Instance.Dossiers[1]));

        Dialogues.WaitForAssertion(() => Assert.False(Dialogues.Find("#fleche-precedent").HasAttribute("disabled")));
        Dialogues.Find("#fleche-suivant").Click();
        // Moving forward from the second dossier shows the third.
        Dialogues.WaitForAssertion(() => Assert.Contains("Dossier 3 sur", Dialogues.Markup));
        Dialogues.WaitForAssertion(() => Assert.False(Dialogues.Find("#fleche-suivant").HasAttribute("disabled")));
    }

    [Fact]
    public void Visualisation_DocumentPrincipalXml_SonContenuSAffiche()
    {
        var dossier = OuvrirListe<PageSuivi>().Instance.Dossiers.First(d => d.Libelle == "Mandats de décembre");

        // Passes the follow-up state as an int, which is the type the route helper expects.
        var page = OuvrirVisualisationParapheur(dossier.Identifiant, (int)Module.Parapheur.Modeles.EtatDossier.Suivi);

        page.WaitForAssertion(() => Assert.Contains("PES_Aller", page.Find("pre.apercu-xml").TextContent));
    }

    [Fact]
    public void Annoter_OuvreLesEtiquettesEtNonLePlacementDesSignatures()
    {
        var page = OuvrirDossier("Convocation du conseil municipal");

        // The click is retried inside the assertion until the Annoter menu item has rendered.
        page.WaitForAssertion(() => page.FindAll(".mud-list-item").First(e => e.TextContent.Trim() == "Annoter").Click());

        Dialogues.WaitForAssertion(() => Assert.NotNull(Dialogues.Find("#ajouter-etiquette")));
        // Annotating shows the label tools only, and no signatory placement buttons appear.
        Assert.Empty(Dialogues.FindAll(".signataire-pdf button"));
    }

    [Fact]
    public void Informations_AutresDocumentsEtConsultations()
    {
        var page = OuvrirDossier("Convocation du conseil municipal");

        page.FindAll(".mud-menu-item, .mud-list-item").First(e => e.TextContent.Trim() == "Informations").Click();

        page.WaitForAssertion(() => Assert.Contains("Dossier complet", page.Markup));
    }
}
