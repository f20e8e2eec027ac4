/*
 * Tests the Template module pages in bUnit against its static example dossiers, which also supply
 * the expected counts through NombreDansEtat. OuvrirEtatA opens the state A list and waits for its
 * rows. Tests then change the display mode, search, select, open the viewer or run Action A, and
 * check the grid, the dialogs and the messages. The dashboard test relies on blocks appearing in
 * state order, so block 1 holds state 1 and so on.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Module.Template.Administration;
using Module.Template.Composants.Listes;
using Module.Template.Composants.Pages;
using Module.Template.Composants.Visualisation;
using Module.Template.Modeles;
using Module.Template.TableauDeBord;
using Partage.Composants.Modeles;
using Partage.Composants.RechercheAvancee;
using Partage.Helpers.Modeles;

namespace Intranet.Tests;

/// <summary>
/// Module.Template : listes de dossiers par état, recherche, sélection, recherche avancée, visualisation, action A et tableau de bord.
/// </summary>
public class TemplateTests : Environnement
{
    /// <summary>
    /// Optional route parameters are passed on, and the method waits until the grid has rows.
    /// </summary>
    private IRenderedComponent<ExempleEtatA> OuvrirEtatA(Action<ComponentParameterCollectionBuilder<ExempleEtatA>> parametres = null)
    {
        var page = Ouvrir(parametres);
        page.WaitForAssertion(() => Assert.NotEmpty(page.FindAll("tr.e-row")));
        return page;
    }

    /// <summary>
    /// Counts the seeded example dossiers in a given state, which keeps expected values tied to the
    /// data and not to fixed numbers.
    /// </summary>
    private static int NombreDansEtat(int etat) => DossierComplet.DossiersExemple.Count(d => d.Etat == etat);

    [Fact]
    public void PageAdministration_AfficheExemple()
    {
        var page = Render<PageExemple>();
        Assert.Equal("Exemple", page.Find("h1").TextContent);
    }

    [Fact]
    public void ListeParEtat_PasseDuTableauALaListe_EtRetientLeMode()
    {
        var page = OuvrirEtatA();
        // The state A list opens with 50 grid rows.
        Assert.Equal(50, page.FindAll("tr.e-row").Count);

        page.Find(".changer-mode").Click();

        page.WaitForAssertion(() => Assert.Equal(50, page.FindAll(".ligne-dossier").Count));
        Assert.Empty(page.FindAll("tr.e-row"));
        // Switching to list mode stores the string "false" under templateRecuTableau, so the
        // chosen mode is remembered.
        Assert.Equal(new object[] { "templateRecuTableau", "false" }, JSInterop.VerifyInvoke("localStorage.setItem").Arguments);
    }

    [Fact]
    public void BarreEtColonnes_SuiventLEtat()
    {
        var etatA = OuvrirEtatA();
        Assert.Contains("Action A", etatA.Find(".barre-outils").TextContent);

        var etatC = Render<ExempleEtatC>();
        etatC.WaitForAssertion(() => Assert.NotEmpty(etatC.FindAll("tr.e-row")));
        Assert.DoesNotContain("Action A", etatC.Find(".barre-outils").TextContent);
        // The state C list has neither Action A in its toolbar nor a State column.
        Assert.DoesNotContain(etatC.FindAll("th"), th => th.TextContent.Contains("État"));
    }

    [Fact]
    public void Recherche_FiltreEtSurligne()
    {
        var page = OuvrirEtatA();

        page.Find(".barre-outils-recherche input").Input("Libelle 4");

        // Gets three seconds to settle instead of the default wait. Because labels match by
        // substring, longer labels that begin with "Libelle 4" are counted too.
        page.WaitForAssertion(() => Assert.Equal(11, page.FindAll("tr.e-row").Count), TimeSpan.FromSeconds(3));
        Assert.All(page.FindAll("tr.e-row mark"), m => Assert.Equal("Libelle 4", m.TextContent));
    }

    [Fact]
    public void TriParEtat_RangeLesDossiersParLibelleDEtat()
    {
        var page = OuvrirEtatA();
        page.Find(".changer-mode").Click();
        var liste = page.WaitForComponent<ListeDossiers>();

        // Calls Trier directly with the ascending etat sort and compares the result with the state
        // labels put in their default order.
        var tries = liste.Instance.Trier(page.Instance.Dossiers, liste.Instance.ElementsTris.Single(t => t.Nom == "etat" && t.EstCroissant));

        Assert.Equal(page.Instance.Dossiers.Select(d => d.EtatLibelle).Order(), tries.Select(d => d.EtatLibelle));
    }

    [Fact]
    public void ArriveeDepuisLeTableauDeBord_FiltreSurLEtatDeLAdresse()
    {
        // The state arrives URL-encoded, and the chips show it decoded as "Etat C".
        var page = OuvrirEtatA(p => p.Add(x => x.Etats, "Etat%20C").Add(x => x.DateDebut, "2026-01-01").Add(x => x.DateFin, "2026-12-31"));

        page.WaitForAssertion(() => Assert.Equal(NombreDansEtat(3), page.FindAll("tr.e-row").Count));
        Assert.All(page.FindAll("tr.e-row .chip-etat"), c => Assert.Equal("Etat C", c.TextContent.Trim()));
        Assert.True(page.Instance.RechercheEffectuee);
    }

    [Fact]
    public void Selection_ActiveLActionDeLaBarre()
    {
        var page = OuvrirEtatA();
        // With nothing selected, the toolbar action is disabled.
        Assert.True(page.Find(".barre-outils button").HasAttribute("disabled"));

        page.Find("tr.e-row input[type=checkbox]").Change(true);

        page.WaitForAssertion(() => Assert.False(page.Find(".barre-outils button").HasAttribute("disabled")));
    }

    [Fact]
    public void RechercheAvancee_ProposeLesProfilsPredefinis_EtAppliqueLeChoix()
    {
        var page = OuvrirEtatA();

        page.Find("button[aria-label='Recherche avancée']").Click();
        Dialogues.WaitForAssertion(() => Assert.Contains("Recherche avancée", Dialogues.Markup));
        var dialogue = Dialogues.FindComponent<RechercheAvanceeBase<IRecherche>>();
        Assert.Equal(new[] { "Aujourd'hui", "7 derniers jours", "30 derniers jours" }, dialogue.Instance.Profils.Select(p => p.Libelle));
        // Picks the second profile, "7 derniers jours", whose date code the page's search then
        // holds as SeptDerniersJours.
        dialogue.InvokeAsync(() => dialogue.Instance.OnChangeProfil(dialogue.Instance.Profils[1]));
        Dialogues.FindAll(".mud-dialog button").Single(b => b.TextContent == "Recherche").Click();

        page.WaitForAssertion(() => Assert.True(page.Instance.RechercheEffectuee));
        // Running the search closes the dialog.
        Assert.Empty(Dialogues.FindAll(".mud-dialog"));
        Assert.Equal(CodeDate.SeptDerniersJours, ((Recherche)page.Instance.ConvertDynamicRecherche()).DateCreation.Code);
    }

    [Fact]
    public void Visualisation_AfficheLePdf_EtPasseAuSuivant()
    {
        var page = OuvrirEtatA();

        page.Find("tr.e-row .row-openable").Click();

        // The first four bytes of the preview content are the PDF signature, which shows the file
        // was loaded.
        Dialogues.WaitForAssertion(() => Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(Dialogues.FindComponent<Apercu>().Instance.Fichier.Contenu, 0, 4)));
        Assert.Contains("Libelle 1", Dialogues.Find(".mud-dialog-title").TextContent);
        Dialogues.Find("button[aria-label='Dossier suivant']").Click();
        Dialogues.WaitForAssertion(() => Assert.Contains("Libelle 2", Dialogues.Find(".mud-dialog-title").TextContent));
    }

    [Fact]
    public void ActionA_DepuisLaBarreEtDepuisLeVisualiseur()
    {
        var page = OuvrirEtatA();
        page.Find("tr.e-row input[type=checkbox]").Change(true);
        page.WaitForAssertion(() => Assert.False(page.Find(".barre-outils button").HasAttribute("disabled")));

        page.Find(".barre-outils button").Click();
        Messages.WaitForAssertion(() => Assert.Contains("Action A effectuée", Messages.Markup));

        page.Find("tr.e-row .row-openable").Click();
        Dialogues.WaitForAssertion(() => Assert.NotNull(Dialogues.FindComponent<Apercu>().Instance.Fichier));
        Dialogues.FindAll(".visualisation button").First(b => b.TextContent.Contains("Action A")).Click();
        // Running Action A from the viewer moves it on to the next dossier, Libelle 2.
        Dialogues.WaitForAssertion(() => Assert.Contains("Libelle 2", Dialogues.Find(".mud-dialog-title").TextContent));
    }

    [Fact]
    public void TableauDeBord_CompteLesDossiersParEtat_EtMeneALaListeFiltree()
    {
        var page = Ouvrir<PageTableauDeBord>();

        page.WaitForAssertion(() => Assert.Equal(4, page.FindAll(".ligne-bloc").Count));
        var lignes = page.FindAll(".ligne-bloc");
        // Blocks come in state order, and each one's text ends with the number of dossiers in that
        // state.
        for (int etat = 1; etat <= 4; etat++)
            Assert.EndsWith(NombreDansEtat(etat).ToString(), lignes[etat - 1].TextContent.Trim());
        // The second block links to the Etat B list.
        Assert.StartsWith("/template/exemple/etats/Etat B/dateDebut/", lignes[1].GetAttribute("href"));

        page.FindAll(".bloc-tableau-de-bord button")[0].Click();
        // Ticking the checkbox in the first block's popover leaves three lines and renders a
        // chart.
        Bulles.WaitForAssertion(() => Bulles.Find(".mud-popover-open input[type=checkbox]").Change(true));
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll(".ligne-bloc").Count));
        Assert.NotEmpty(page.FindAll(".mud-chart"));
    }
}
