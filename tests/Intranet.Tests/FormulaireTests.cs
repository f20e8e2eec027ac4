/*
 * Tests the form module's lists, entries, exports, aggregations and model management through bUnit
 * against the seeded stub API. The constructor logs in as admin before each test. Helpers wait for
 * grid rows, tick rows by label, pick items from popover menus in Bulles and click enabled buttons
 * matched by exact text. Most steps are wrapped in WaitForAssertion because pages and dialogs
 * update asynchronously. Outcomes are read from grid rows, dialog markup, snackbar messages,
 * recorded telechargerFichier calls, or straight from the form and Parapheur client APIs. Tests
 * that make copies delete them again, since all tests share the in-memory store.
 */
using System.Net.Http.Json;
using Bunit;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using Module.Formulaire.Composants.GestionModeleFormulaire;
using Module.Formulaire.GestionModeles;
using Module.Formulaire.Preparer;
using Module.Formulaire.Suivi;

namespace Intranet.Tests;

/// <summary>
/// iXFormulaire : listes à préparer et de suivi, saisies (visualisation, historique, copie, suppression), exports et
/// agrégations, export vers iXParapheur, gestion des modèles, contre les données semées de stubs/Api.
/// </summary>
public class FormulaireTests : Environnement
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this login runs before every test. It is
    /// awaited synchronously so the authentication state is set before any page renders.
    /// </summary>
    public FormulaireTests() =>
        Services.GetRequiredService<Authentification.Service.IAuthService>().Login("admin", "admin").GetAwaiter().GetResult();

    /// <summary>
    /// Waits until at least one tr.e-row row exists before handing the page back.
    /// </summary>
    private IRenderedComponent<T> OuvrirListe<T>() where T : Microsoft.AspNetCore.Components.IComponent
    {
        var page = Ouvrir<T>();
        page.WaitForAssertion(() => Assert.NotEmpty(page.FindAll("tr.e-row")));
        return page;
    }

    /// <summary>
    /// The whole lookup and tick is retried until a matching row exists, so it can follow an action
    /// that reloads the list.
    /// </summary>
    private static void Cocher<T>(IRenderedComponent<T> page, string libelle) where T : Microsoft.AspNetCore.Components.IComponent =>
        page.WaitForAssertion(() => page.FindAll("tr.e-row").First(r => r.TextContent.Contains(libelle)).QuerySelector("input[type=checkbox]").Change(true));

    /// <summary>
    /// Menu entries open as popovers in Bulles and are matched by contained text.
    /// </summary>
    private void Choisir(string texte) =>
        Bulles.WaitForAssertion(() => Bulles.FindAll(".mud-menu-item, .mud-list-item").First(i => i.TextContent.Contains(texte)).Click());

    /// <summary>
    /// Searches every button on the page, needs the exact trimmed label and skips disabled ones. It
    /// therefore waits until a button such as Copier becomes enabled by a selection.
    /// </summary>
    private static void Cliquer<T>(IRenderedComponent<T> page, string texte) where T : Microsoft.AspNetCore.Components.IComponent =>
        page.WaitForAssertion(() => page.FindAll("button").First(b => b.TextContent.Trim() == texte && !b.HasAttribute("disabled")).Click());

    [Fact]
    public void Listes_PreparerMontreLesSaisiesEnCours_SuiviAjouteUneColonneParChamp()
    {
        var preparer = OuvrirListe<PagePreparer>();
        Assert.Contains(preparer.FindAll("tr.e-row"), r => r.TextContent.Contains("Commande papeterie"));
        // The prepare list must not hold Durand's leave request, which appears later in the
        // follow-up list.
        Assert.DoesNotContain(preparer.FindAll("tr.e-row"), r => r.TextContent.Contains("Congés de Durand"));

        var suivi = OuvrirListe<PageSuivi>();
        // The follow-up list adds a column per form field, here Fournisseur.
        suivi.WaitForAssertion(() => Assert.Contains(suivi.FindAll("th"), t => t.TextContent.Trim() == "Fournisseur"));
        var durand = suivi.FindAll("tr.e-row").Single(r => r.TextContent.Contains("Congés de Durand"));
        // Field values appear in the row: the date 2027-01-04 and a yes value shown as Oui.
        Assert.Contains("2027-01-04", durand.TextContent);
        Assert.Contains("Oui", durand.TextContent);
    }

    [Fact]
    public void Saisie_OuverteAvecSonHistorique_PuisCopieeEtLaCopieSupprimee()
    {
        var page = OuvrirListe<PagePreparer>();
        page.WaitForAssertion(() => page.FindAll("tr.e-row").First(r => r.TextContent.Contains("Commande papeterie")).QuerySelector(".row-openable").Click());
        Dialogues.WaitForAssertion(() => Assert.Contains("Historique", Dialogues.Markup));
        // Clicking the viewer's Historique button must bring up the creation entry.
        Dialogues.WaitForAssertion(() => Dialogues.FindAll("button").First(b => b.TextContent.Contains("Historique")).Click());
        Dialogues.WaitForAssertion(() => Assert.Contains("Création", Dialogues.Markup));

        // A second Ouvrir reassigns Dialogues and the other providers to new ones for this list.
        var liste = OuvrirListe<PagePreparer>();
        Cocher(liste, "Commande papeterie");
        Cliquer(liste, "Copier");
        // The copy gets the original label followed by " (copie)".
        liste.WaitForAssertion(() => Assert.Contains(liste.FindAll("tr.e-row"), r => r.TextContent.Contains("Commande papeterie (copie)")));

        Cocher(liste, "Commande papeterie (copie)");
        Cliquer(liste, "Supprimer");
        Dialogues.WaitForAssertion(() => Dialogues.FindAll(".mud-dialog button").First(b => b.TextContent.Trim() == "Valider").Click());
        // No row containing (copie) may remain, so the copy is gone from the list.
        liste.WaitForAssertion(() => Assert.DoesNotContain(liste.FindAll("tr.e-row"), r => r.TextContent.Contains("(copie)")));
    }

    [Fact]
    public void Exports_JsonEtPdfParModele_RefusDeModelesMelanges()
    {
        var page = OuvrirListe<PageSuivi>();
        Cocher(page, "Congés de Durand");
        Cliquer(page, "Exporter");
        Choisir("Export Json");
        Messages.WaitForAssertion(() => Assert.Contains("Export Json effectué avec succès", Messages.Markup));
        // Only the prefix export_json_ of the downloaded name is checked.
        Assert.Contains(JSInterop.Invocations, i => i.Identifier == "telechargerFichier" && ((string)i.Arguments[0]).StartsWith("export_json_"));

        Cliquer(page, "Agréger");
        Choisir("Par modèle");
        Messages.WaitForAssertion(() => Assert.Contains("Le formulaire a été téléchargé avec succès.", Messages.Markup));
        // The aggregated PDF is named after the model, a hyphen and today's date as dd-MM-yyyy.
        Assert.Contains(JSInterop.Invocations, i => i.Identifier == "telechargerFichier" && (string)i.Arguments[0] == $"Demande de congés-{DateTime.Today:dd-MM-yyyy}.pdf");

        // An entry of another model is now ticked too, so aggregation by model must refuse with a
        // message.
        Cocher(page, "Commande mobilier");
        Cliquer(page, "Agréger");
        Choisir("Par modèle");
        Messages.WaitForAssertion(() => Assert.Contains("doivent toute appartenir au même modèle", Messages.Markup));
    }

    [Fact]
    public async Task ExporterVersParapheur_UneSaisieDuSuivi_DossierTransmisDansIXParapheur()
    {
        var page = OuvrirListe<PageSuivi>();
        Cocher(page, "Congés de Durand");
        Cliquer(page, "Exporter");
        Choisir("Export vers Parapheur");
        Dialogues.WaitForAssertion(() => Assert.Contains("Visa RH puis signature DGS", Dialogues.Markup));
        // Valider becomes enabled only after the dialog has loaded the circuit, so the click waits
        // for that.
        Dialogues.WaitForAssertion(() => Dialogues.FindAll(".mud-dialog button").First(b => b.TextContent.Trim() == "Valider" && !b.HasAttribute("disabled")).Click());

        Messages.WaitForAssertion(() => Assert.Contains("Export du formulaire réalisé avec succès.", Messages.Markup));
        // The column index is found from the header text, so the check does not depend on column
        // order. It relies on the row's cells lining up with the th elements.
        int exporte = page.FindAll("th").ToList().FindIndex(t => t.TextContent.Trim() == "Est exporté");
        page.WaitForAssertion(() => Assert.Equal("Oui", page.FindAll("tr.e-row").Single(r => r.TextContent.Contains("Congés de Durand")).Children[exporte].TextContent.Trim()));
        // The exported entry must appear exactly once as a parapheur dossier with its label, in
        // state 13.
        var dossier = Assert.Single(await Services.GetRequiredService<Module.Parapheur.ClientApi.Recherche>().RechercherDossiers(200), d => d.Libelle == "Congés de Durand");
        Assert.Equal(13, dossier.Etat);
    }

    [Fact]
    public void GestionModeles_ImporterUnModeleJson_LaListeLeMontre()
    {
        var page = OuvrirListe<PageListeModeles>();
        Cliquer(page, "Importer");
        Dialogues.WaitForAssertion(() => Dialogues.FindComponent<InputFile>());
        // JSON holding only formulaire.libelle is enough for the import to succeed and list the
        // model.
        Dialogues.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromText("{\"formulaire\":{\"libelle\":\"Modèle importé\"}}", "modele.json"));
        Messages.WaitForAssertion(() => Assert.Contains("Import du modele de formulaire réalisé avec succès.", Messages.Markup));
        page.WaitForAssertion(() => Assert.Contains(page.FindAll("tr.e-row"), r => r.TextContent.Contains("Modèle importé")));
    }

    [Fact]
    public void Suivi_RechercheDansLesColonnesParChamp()
    {
        var page = OuvrirListe<PageSuivi>();

        page.Find(".barre-outils-recherche input").Input("Bureaux");

        // Typing in the toolbar search must leave a single row, and that row must be Commande
        // mobilier.
        page.WaitForAssertion(() => Assert.Contains("Commande mobilier", Assert.Single(page.FindAll("tr.e-row")).TextContent));
    }

    [Fact]
    public void GestionModeles_CopieSeuleCochee_SeuleSupprimee()
    {
        var page = OuvrirListe<PageListeModeles>();
        // This local Cocher clicks the whole row instead of a checkbox, which is how rows are
        // selected in the models grid.
        void Cocher(string modele) => page.WaitForAssertion(() => page.FindAll("tr.e-row").First(r => r.TextContent.Contains(modele)).Click());
        Cocher("Bon de commande");
        Cliquer(page, "Copier");
        Dialogues.WaitForAssertion(() => Dialogues.FindAll(".mud-dialog button").First(b => b.TextContent.Trim() == "Valider").Click());
        page.WaitForAssertion(() => Assert.Contains(page.FindAll("tr.e-row"), r => r.TextContent.Contains("Bon de commande (copie)")));

        Cocher("Bon de commande (copie)");
        Cliquer(page, "Supprimer");
        Dialogues.WaitForAssertion(() => Dialogues.FindAll(".mud-dialog button").First(b => b.TextContent.Trim() == "Valider").Click());

        page.WaitForAssertion(() => Assert.DoesNotContain(page.FindAll("tr.e-row"), r => r.TextContent.Contains("(copie)")));
        // The snackbar must not show the message about a model having entries, so deleting the
        // copy raised no such complaint.
        Assert.DoesNotContain("a des saisies", Messages.Markup);
    }

    [Fact]
    public async Task GestionModeles_CopieDeDeuxModeles_ChaqueCopieGardeLaNatureDeSonModele()
    {
        var page = OuvrirListe<PageListeModeles>();
        void Cocher(string modele) => page.WaitForAssertion(() => page.FindAll("tr.e-row").First(r => r.TextContent.Contains(modele)).Click());
        Cocher("Bon de commande");
        // A second row click adds to the selection, so two models are copied in one action.
        Cocher("Demande de congés");
        Cliquer(page, "Copier");
        Dialogues.WaitForAssertion(() => Dialogues.FindAll(".mud-dialog button").First(b => b.TextContent.Trim() == "Valider").Click());
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll("tr.e-row").Count(r => r.TextContent.Contains("(copie)"))));

        var modeles = Services.GetRequiredService<Module.Formulaire.ClientApi.ModeleFormulaire>();
        // The copies are deleted through the API before the assertions, so the shared store is
        // cleaned even if an assertion below fails.
        var copies = (await modeles.ChargerModelesGestion()).Where(m => m.Libelle.EndsWith("(copie)")).ToList();
        foreach (var copie in copies)
            await modeles.SupprimerModele(copie.Identifiant);
        // Each copy keeps the nature of its own source, [2] for Bon de commande and [1] for
        // Demande de congés, rather than sharing one across the batch.
        Assert.Equal([2], copies.Single(m => m.Libelle == "Bon de commande (copie)").IdsNature);
        Assert.Equal([1], copies.Single(m => m.Libelle == "Demande de congés (copie)").IdsNature);
    }

    [Fact]
    public void GestionModeles_Publication_LeCodeDIntegrationFermeSonScriptAvantLIframe()
    {
        var page = OuvrirListe<PageListeModeles>();
        page.WaitForAssertion(() => page.FindAll("tr.e-row").First(r => r.TextContent.Contains("Demande de congés")).QuerySelector(".row-openable").Click());
        Dialogues.WaitForAssertion(() => Dialogues.FindAll(".mud-tab").First(o => o.TextContent.Contains("Publication")).Click());
        // The snippet must close its script after the rixform() call, then a newline, then open
        // the iframe with id iframeIxFormulaire.
        Dialogues.WaitForAssertion(() => Assert.Contains("rixform();</script>\n<iframe id=\"iframeIxFormulaire\"", Dialogues.Find("code.code-iframe-formulaire").TextContent));
    }

    [Fact]
    public async Task GestionModeles_ExportVersIXParapheur_ReglagesEnregistres_LaSaisieEnregistreeEstExportee()
    {
        // Le concepteur form.io (JavaScript) rend les composants du modèle à l'enregistrement.
        var modeles = Services.GetRequiredService<Module.Formulaire.ClientApi.ModeleFormulaire>();
        // Model 2 is loaded first and its stored components become the builder's answer, so saving
        // sends the components it already had.
        JSInterop.Setup<string>("getBuilderComponents").SetResult((await modeles.ChargerModeleGestion(2)).Components);
        var page = OuvrirListe<PageListeModeles>();
        page.WaitForAssertion(() => page.FindAll("tr.e-row").First(r => r.TextContent.Contains("Bon de commande")).QuerySelector(".row-openable").Click());
        Dialogues.WaitForAssertion(() => Dialogues.FindAll(".mud-tab").First(o => o.TextContent.Contains("Export")).Click());
        // Opens the export-type select, whose options render as a popover picked through Choisir.
        Dialogues.WaitForAssertion(() => Dialogues.Find(".mud-select .mud-input-control").Click());
        Choisir("Export vers iXParapheur");
        Dialogues.WaitForAssertion(() => Assert.Contains("Visa RH puis signature DGS", Dialogues.Markup));
        Dialogues.WaitForAssertion(() => Dialogues.FindAll(".mud-dialog button").First(b => b.TextContent.Trim() == "Enregistrer" && !b.HasAttribute("disabled")).Click());
        Messages.WaitForAssertion(() => Assert.Contains("Modèle de formulaire enregistré", Messages.Markup));

        // La page V4 du formulaire (JavaScript) enregistre une saisie de ce modèle, comme depuis Préparer.
        await Services.GetRequiredService<HttpClient>().PostAsJsonAsync("api/formulaire/v4/saisie",
            new { identifiant = -1, identifiantSpecifique = "Commande chaises", identifiantFormulaire = 2, valeurs = """{"fournisseur":"Mobilier Lyonnais","montant":2400}""" });
        // Posting an entry of model 2 must on its own create a parapheur dossier named after its
        // identifiantSpecifique, with the circuit chosen in the export settings.
        var dossier = Assert.Single(await Services.GetRequiredService<Module.Parapheur.ClientApi.Recherche>().RechercherDossiers(200), d => d.Libelle == "Commande chaises");
        Assert.Equal("Visa RH puis signature DGS", dossier.LibelleModele);
    }

    [Fact]
    public void GestionModeles_RefuseUnModeleSansNatureOuSansNom_PuisEnregistre()
    {
        var page = OuvrirListe<PageListeModeles>();
        int avant = page.FindAll("tr.e-row").Count;
        Cliquer(page, "Créer");
        Dialogues.WaitForAssertion(() => Assert.Contains("Configuration du formulaire", Dialogues.Markup));
        // A function rather than a stored element, so each call finds the button again after a
        // rerender.
        var enregistrer = () => Dialogues.FindAll(".mud-dialog button").First(b => b.TextContent.Trim() == "Enregistrer");
        var gestion = Dialogues.FindComponent<GestionModeleFormulaire>();

        // Changes the component's model on the renderer's dispatcher, then calls Actualiser so the
        // Save button's state is worked out again.
        void Modifier(Action<Module.Formulaire.Modeles.ModeleFormulaire> modification) =>
            gestion.InvokeAsync(() => { modification(gestion.Instance.ModeleFormulaire); gestion.Instance.Actualiser(); });

        Dialogues.Find("#libelle-formulaire").Input("Inscription cantine");
        // An empty change only refreshes: with a name typed but no nature set, Save stays
        // disabled.
        Modifier(_ => { });
        Dialogues.WaitForAssertion(() => Assert.True(enregistrer().HasAttribute("disabled")));

        // With nature 3 but an empty name, Save is still disabled.
        Modifier(m => { m.IdsNature = [3]; m.Libelle = ""; });
        Dialogues.WaitForAssertion(() => Assert.True(enregistrer().HasAttribute("disabled")));

        Modifier(m => m.Libelle = "Inscription cantine");
        // With both a nature and a name, Save becomes enabled.
        Dialogues.WaitForAssertion(() => Assert.False(enregistrer().HasAttribute("disabled")));
        enregistrer().Click();
        Messages.WaitForAssertion(() => Assert.Contains("Modèle de formulaire enregistré", Messages.Markup));
        // The models list must grow by exactly one row from the count taken before creation.
        page.WaitForAssertion(() => Assert.Equal(avant + 1, page.FindAll("tr.e-row").Count));
    }
}
