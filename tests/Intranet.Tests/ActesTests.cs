using Authentification.Service;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Components;
using Module.Actes.Composants.Dialogs;
using Module.Actes.Historique;
using Module.Actes.Nomenclature;
using Module.Actes.TableauDeBord;

namespace Intranet.Tests;

/// <summary>
/// iXActes : tableau de bord, listes par état, recherche avancée, visualisation d'un acte et nomenclature,
/// contre les données semées de stubs/Api.
/// Seuls (hors parallélisme) : la recherche rapide attend un minuteur, que des tests parallèles peuvent affamer.
/// </summary>
[CollectionDefinition(nameof(ActesTests), DisableParallelization = true)]
[Collection(nameof(ActesTests))]
public class ActesTests : Environnement
{
    private static IReadOnlyList<string> Lignes<T>(IRenderedComponent<T> page) where T : IComponent =>
        page.FindAll("tr.e-row").Select(l => l.TextContent).ToList();

    private IRenderedComponent<PageHistorique> OuvrirHistorique(Action<ComponentParameterCollectionBuilder<PageHistorique>> parametres = null)
    {
        var page = Ouvrir(parametres);
        page.WaitForAssertion(() => Assert.NotEmpty(page.FindAll("tr.e-row")));
        return page;
    }

    [Fact]
    public void TableauDeBord_ChaqueLigneMeneAuxActesQuElleCompte()
    {
        var tableau = Ouvrir<PageTableauDeBord>();
        tableau.WaitForAssertion(() => Assert.Contains("Lettres d'observations", tableau.Markup));

        var liens = tableau.FindAll("a[href^='/actes/historique/etats/'], a[href^='/actes/suivi/natureSuivi/']")
            .Select(l => (Href: l.GetAttribute("href"), Nombre: int.Parse(l.TextContent.Trim().Split('\n').Last().Trim().Split(' ').Last()))).ToList();
        Assert.Contains(liens, l => l.Href.Contains("/etats/Envoyé/") && l.Nombre == 1);

        var (href, nombre) = liens.Single(l => l.Href.Contains("Lettre d'observations"));
        string[] segments = href.Split('/');
        var suivi = Render<PageSuivi>(p => p.Add(x => x.NatureSuivi, segments[4]).Add(x => x.DateDebut, segments[6]).Add(x => x.DateFin, segments[8]));
        suivi.WaitForAssertion(() => Assert.Equal(nombre, suivi.FindAll("tr.e-row").Count));
        Assert.All(Lignes(suivi), l => Assert.Contains("Lettre d'observations", l));
    }

    [Fact]
    public void Historique_FiltreParEtat_TrieEtSurligneLaRecherche()
    {
        var envoyes = OuvrirHistorique(p => p.Add(x => x.Etats, "Envoyé").Add(x => x.DateDebut, "2000-01-01").Add(x => x.DateFin, "2100-01-01"));
        envoyes.WaitForAssertion(() => Assert.Single(envoyes.FindAll("tr.e-row")));
        Assert.Contains("CC2025_007", Lignes(envoyes)[0]);

        var page = OuvrirHistorique();
        page.FindAll("th").First(t => t.TextContent.Contains("Numéro de l'acte")).Click();
        page.WaitForAssertion(() => Assert.StartsWith("ARR2025_009", Lignes(page)[0].Trim()));

        page.Find(".barre-outils-recherche input").Input("taxes");
        page.WaitForAssertion(() => Assert.Single(page.FindAll("tr.e-row")));
        Assert.Equal("taxes", page.Find("tr.e-row mark").TextContent, ignoreCase: true);
    }

    [Fact]
    public void RechercheAvancee_SurLObjet_RechargeLaListe()
    {
        // Les services proposés sont ceux de l'organisation de l'utilisateur connecté
        Services.GetRequiredService<IAuthService>().Login("admin", "admin").GetAwaiter().GetResult();
        var page = OuvrirHistorique();
        Assert.Equal(5, page.FindAll("tr.e-row").Count);

        page.Find("button[aria-label='Recherche avancée']").Click();
        Dialogues.WaitForAssertion(() => Assert.Contains("Rédacteurs", Dialogues.Markup));
        var dialogue = Dialogues.FindComponent<RechercheAvancee>();
        dialogue.InvokeAsync(() => dialogue.Instance.ModuleRecherche.Objet = "convention");
        Dialogues.FindAll(".mud-dialog button").Single(b => b.TextContent == "Recherche").Click();

        page.WaitForAssertion(() => Assert.Single(page.FindAll("tr.e-row")));
        Assert.Contains("CC2025_007", Lignes(page)[0]);
    }

    [Fact]
    public void Visualisation_DocumentsHistoriqueAccuseDeReceptionEtResume()
    {
        var page = OuvrirHistorique();
        page.FindAll("tr.e-row").First(l => l.TextContent.Contains("DEL2025_003")).QuerySelector(".row-openable").Click();

        Dialogues.WaitForAssertion(() => Assert.Contains("DEL2025_003_annexe.pdf", Dialogues.Markup));
        Dialogues.WaitForAssertion(() => Assert.Contains("Accusé de réception reçu", Dialogues.Markup));
        Dialogues.FindAll(".mud-dialog button").First(b => b.TextContent.Contains("Rapport Pdf")).Click();
        Dialogues.WaitForAssertion(() => Assert.Contains(JSInterop.Invocations, i => i.Identifier == "telechargerFichier"
            && (string)i.Arguments[0] == "Résumé de l'acte - DEL2025_003.pdf"));

        Dialogues.FindAll(".mud-dialog button").First(b => b.TextContent.Contains("Informations")).Click();
        Dialogues.WaitForAssertion(() => Assert.Contains("AR_DEL2025_003.xml", Dialogues.Markup));

        Dialogues.Find("button[aria-label='Dossier suivant']").Click();
        Dialogues.WaitForAssertion(() => Assert.Contains("CC2025_007", Dialogues.Find(".mud-dialog-title").TextContent));
    }

    [Fact]
    public void Visualisation_AnnexeXml_ApercuEnHtml()
    {
        var page = OuvrirHistorique();
        page.FindAll("tr.e-row").First(l => l.TextContent.Contains("BF2025_002")).QuerySelector(".row-openable").Click();
        Dialogues.WaitForAssertion(() => Assert.Contains("BF2025_002_annexe.xml", Dialogues.Markup));

        Dialogues.FindAll(".mud-list-item").First(e => e.TextContent.Contains("BF2025_002_annexe.xml")).Click();

        Dialogues.WaitForAssertion(() => Assert.Contains("DocumentBudgetaire", Dialogues.Find(".apercu-xml").TextContent));
    }

    [Fact]
    public void ElementsRecus_VisualisationMontreLeCourrierDeLaPrefectureSurLActeDOrigine()
    {
        var page = Ouvrir<PageSuivi>();
        page.WaitForAssertion(() => Assert.NotEmpty(page.FindAll("tr.e-row")));
        page.Find("tr.e-row .row-openable").Click();

        Dialogues.WaitForAssertion(() => Assert.Contains("LO-2025-12.pdf", Dialogues.Markup));
        Dialogues.WaitForAssertion(() => Assert.Contains("Accusé de réception reçu", Dialogues.Markup));
        Dialogues.FindAll(".mud-dialog button").First(b => b.TextContent.Contains("Suivi")).Click();
        Dialogues.WaitForAssertion(() => Assert.Contains("Pièce manquante", Dialogues.Markup));
    }

    [Fact]
    public void Nomenclature_NaturesEtMatieres()
    {
        var page = Ouvrir<PageNomenclature>();
        page.WaitForAssertion(() => Assert.Equal(6, page.FindAll("tbody tr").Count));
        Assert.Contains("2024-01-15", page.Markup);
        Assert.Contains("7 - Finances locales", page.Markup);
    }
}
