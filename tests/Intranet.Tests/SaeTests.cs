/*
 * Tests the SAE transfer follow-up, dashboard, nature mapping and provider settings in bUnit
 * against seeded stub data. OuvrirSuivi waits for the Suivi grid. Cocher and Relancer then select
 * a row and confirm the toolbar's only relaunch action, whose outcome appears in the Messages
 * fragment. The dashboard tests take each line's link apart into route segments and render Suivi
 * with them, so the counts and the filtered lists are compared through the same parameters.
 * Choisir blocks on the renderer dispatcher so each plan choice is handled before the next
 * assertion runs.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Module.Sae.Administration;
using Module.Sae.Composants.Dialogs;
using Module.Sae.Modeles;
using Module.Sae.Pages;
using Module.Sae.TableauDeBord;
using Partage.Composants.RechercheAvancee;

namespace Intranet.Tests;

/// <summary>
/// iXSae : suivi des transferts, recherche avancée, relance, tableau de bord, natures et prestataire Spark Archives,
/// contre les données semées de stubs/Api.
/// </summary>
public class SaeTests : Environnement
{
    /// <summary>
    /// Route parameters are optional, and the method waits until the asynchronous load has produced
    /// grid rows.
    /// </summary>
    private IRenderedComponent<Suivi> OuvrirSuivi(Action<ComponentParameterCollectionBuilder<Suivi>> parametres = null)
    {
        var page = Ouvrir(parametres);
        page.WaitForAssertion(() => Assert.NotEmpty(page.FindAll("tr.e-row")));
        return page;
    }

    /// <summary>
    /// Ticks the first row whose text contains the dossier name, and First throws if none does.
    /// </summary>
    private void Cocher(IRenderedComponent<Suivi> page, string nomDossier) =>
        page.FindAll("tr.e-row").First(l => l.TextContent.Contains(nomDossier)).QuerySelector("input[type=checkbox]").Change(true);

    private void Relancer(IRenderedComponent<Suivi> page)
    {
        // The relaunch button stays disabled until the selection reaches the page, so the method
        // waits for it to become enabled before clicking.
        page.WaitForAssertion(() => Assert.False(page.Find(".barre-outils button").HasAttribute("disabled")));
        page.Find(".barre-outils button").Click();
        // Single makes sure the dialog offers exactly one Valider button, and the click is retried
        // until the dialog has rendered.
        Dialogues.WaitForAssertion(() => Dialogues.FindAll(".mud-dialog button").Single(b => b.TextContent.Contains("Valider")).Click());
    }

    [Fact]
    public void Suivi_ListeLesTransfertsEnAttente_EtSurligneLaRecherche()
    {
        var page = OuvrirSuivi();
        // With no parameters, the list shows only transfers waiting to be archived.
        Assert.All(page.FindAll("tr.e-row"), l => Assert.Contains("En attente d'archivage", l.TextContent));

        page.Find(".barre-outils-recherche input").Input("voirie");

        page.WaitForAssertion(() => Assert.Single(page.FindAll("tr.e-row")));
        // The matched text is wrapped in a mark element, and its case is ignored because the row
        // keeps its own capitalisation.
        Assert.Equal("voirie", page.Find("tr.e-row mark").TextContent, ignoreCase: true);
    }

    [Fact]
    public void RechercheAvancee_TousLesEtats_RechargeLaListe()
    {
        var page = OuvrirSuivi();
        int enAttente = page.FindAll("tr.e-row").Count;

        page.Find("button[aria-label='Recherche avancée']").Click();
        Dialogues.WaitForAssertion(() => Assert.Contains("Etat d'archivage", Dialogues.Markup));
        var dialogue = Dialogues.FindComponent<RechercheAvancee>();
        Assert.Equal(new[] { "Aujourd'hui", "7 derniers jours", "30 derniers jours" }, dialogue.Instance.Profils.Select(p => p.Libelle));
        // The search state is changed on the dialog's model on the renderer thread, as the state
        // dropdown would do.
        dialogue.InvokeAsync(() => dialogue.Instance.ModuleRecherche.Etat = EtatDossier.Tous);
        Dialogues.FindAll(".mud-dialog button").Single(b => b.TextContent == "Recherche").Click();

        // Widening to every state has to add rows to the count from the waiting-only list.
        page.WaitForAssertion(() => Assert.True(page.FindAll("tr.e-row").Count > enAttente));
        Assert.Contains(page.FindAll("tr.e-row"), l => l.TextContent.Contains("Dossier archivé"));
    }

    [Fact]
    public void Relancer_MontreLeRefusOuLeSuccesDeLApi()
    {
        // The wide date range leaves only the Erreur state as the filter.
        var page = OuvrirSuivi(p => p.Add(x => x.Etats, "Erreur").Add(x => x.DateDebut, "2000-01-01").Add(x => x.DateFin, "2100-01-01"));
        page.WaitForAssertion(() => Assert.All(page.FindAll("tr.e-row"), l => Assert.Contains("Erreur", l.TextContent)));

        Cocher(page, "Arrêté de nomination");
        Relancer(page);

        Messages.WaitForAssertion(() => Assert.Contains("Archivage relancé", Messages.Markup));
        // Once relaunched, the dossier leaves the error list.
        page.WaitForAssertion(() => Assert.DoesNotContain(page.FindAll("tr.e-row"), l => l.TextContent.Contains("Arrêté de nomination")));

        var enAttente = OuvrirSuivi();
        Cocher(enAttente, "Courrier préfecture");
        Relancer(enAttente);
        // A waiting transfer is refused by the API, and its message is shown instead of a success.
        Messages.WaitForAssertion(() => Assert.Contains("Seuls les transferts en erreur peuvent être relancés", Messages.Markup));
    }

    [Fact]
    public void OuvrirUnTransfert_MontreSesInformations()
    {
        var page = OuvrirSuivi();

        page.Find("tr.e-row .row-openable").Click();

        // The first transfer's information panel shows the provider reference SPK-0002.
        Dialogues.WaitForAssertion(() => Assert.Contains("SPK-0002", Dialogues.Find(".informations-dossier").TextContent));
    }

    [Fact]
    public void TableauDeBord_ChaqueLigneMeneAuxTransfertsQuElleCompte()
    {
        var tableau = Ouvrir<PageTableauDeBord>();
        tableau.WaitForAssertion(() => Assert.Equal(3, tableau.FindAll(".ligne-bloc").Count));

        foreach (var ligne in tableau.FindAll(".ligne-bloc").Select(l => (Href: l.GetAttribute("href"), Texte: l.TextContent.Trim())).ToList())
        {
            Assert.StartsWith("/sae/suivi/etats/", ligne.Href);
            // The href splits with an empty first element from the leading slash, so indexes 4, 6
            // and 8 are the state, start date and end date values.
            string[] segments = ligne.Href.Split('/');
            var page = Render<Suivi>(p => p.Add(x => x.Etats, segments[4]).Add(x => x.DateDebut, segments[6]).Add(x => x.DateFin, segments[8]));
            // Both sides get a leading space so only the whole number matches. For example, with 2
            // rows, " 2" does not match a line ending " 12".
            page.WaitForAssertion(() => Assert.EndsWith(" " + page.FindAll("tr.e-row").Count, " " + ligne.Texte.Split('\n').Last().Trim()));
        }
    }

    [Fact]
    public void TableauDeBord_ToutesLesDates_CompteLesHuitTransferts()
    {
        var tableau = Ouvrir<PageTableauDeBord>();
        tableau.WaitForAssertion(() => Assert.Equal(3, tableau.FindAll(".ligne-bloc").Count));

        // Opens the period dropdown, whose options render in the Bulles popover.
        tableau.Find(".mud-select .mud-input-control").Click();
        Bulles.WaitForAssertion(() => Bulles.FindAll(".mud-list-item").First(l => l.TextContent.Contains("Toutes les dates")).Click());

        // The last line of each block is its count, and the three counts add up to the 8 seeded
        // transfers.
        tableau.WaitForAssertion(() => Assert.Equal(8, tableau.FindAll(".ligne-bloc").Sum(l => int.Parse(l.TextContent.Split('\n').Last().Trim()))));

        // Le lien d'une ligne ouvre le suivi sur toute la période : la liste avance la date de fin d'un jour.
        string[] segments = tableau.FindAll(".ligne-bloc").First().GetAttribute("href").Split('/');
        var suivi = Render<Suivi>(p => p.Add(x => x.Etats, segments[4]).Add(x => x.DateDebut, segments[6]).Add(x => x.DateFin, segments[8]));
        suivi.WaitForAssertion(() => Assert.NotEmpty(suivi.FindAll("tr.e-row")));
    }

    /// <summary>
    /// The click runs on the renderer dispatcher, and Wait blocks until it has been handled, so the
    /// plan choice is applied before the caller continues.
    /// </summary>
    private void Choisir(string plan) =>
        Dialogues.InvokeAsync(() => Dialogues.FindAll(".plan-class-liste-ligne").Single(l => l.TextContent.Contains(plan)).Click()).Wait();

    [Fact]
    public void Natures_PlanRefuseOuChoisi_PuisEnregistrement()
    {
        var page = Ouvrir<PageNatures>();
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll(".selection-plan-classement").Count));

        // The third plan selector opens the plan list dialog.
        page.InvokeAsync(() => page.FindAll(".selection-plan-classement")[2].Click());
        Dialogues.WaitForAssertion(() => Assert.NotEmpty(Dialogues.FindAll(".plan-class-liste-ligne")));
        Choisir("PC-FACTURE");
        // PC-FACTURE is refused as no longer valid, and the selection stays open for another
        // choice.
        Messages.WaitForAssertion(() => Assert.Contains("n'est plus valide", Messages.Markup));
        Choisir("PC-DELIB");
        // Choosing PC-DELIB puts its label on the third selector.
        page.WaitForAssertion(() => Assert.Equal("Délibérations", page.FindAll(".selection-plan-classement")[2].TextContent.Trim()));

        page.Find("button.bouton-action").Click();
        Dialogues.WaitForAssertion(() => Dialogues.FindAll(".mud-dialog button").Single(b => b.TextContent.Contains("Valider")).Click());
        // Saving is then rejected because the Note de service nature has no search date.
        Messages.WaitForAssertion(() => Assert.Contains("La date de recherche est obligatoire pour la nature Note de service", Messages.Markup));
    }

    [Fact]
    public void NaturesActes_DeuxiemeOnglet()
    {
        var page = Ouvrir<PageNatures>();
        // The first tab lists three natures.
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll("tr.e-row").Count));

        page.InvokeAsync(() => page.FindAll(".mud-tab").Single(o => o.TextContent.Contains("Actes")).Click());

        page.WaitForAssertion(() => Assert.Contains("Arrêtés réglementaires", page.Find("tbody").TextContent));
    }

    [Fact]
    public void Prestataire_ChampVideRefuse_PuisEnregistreEtRelu()
    {
        var page = Ouvrir<PagePrestataires>();
        page.WaitForAssertion(() => Assert.Equal("SAE01", page.FindAll("input")[1].GetAttribute("value")));
        // The button is looked up again on each call, so every check reads it from the latest
        // render.
        var enregistrer = () => page.FindAll("button").Single(b => b.TextContent.Contains("Enregistrer"));

        // Clearing the second field, which holds SAE01, disables saving.
        page.FindAll("input")[1].Change("");
        page.WaitForAssertion(() => Assert.True(enregistrer().HasAttribute("disabled")));

        page.FindAll("input")[1].Change("SAE02");
        page.WaitForAssertion(() => Assert.False(enregistrer().HasAttribute("disabled")));
        enregistrer().Click();
        Messages.WaitForAssertion(() => Assert.Contains("Modifications sauvegardés", Messages.Markup));
        // A fresh render reloads the provider, which proves SAE02 was stored and not just kept in
        // the first page.
        var relue = Render<PagePrestataires>();
        relue.WaitForAssertion(() => Assert.Equal("SAE02", relue.FindAll("input")[1].GetAttribute("value")));
    }
}
