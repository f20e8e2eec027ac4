/*
 * Drives the acts module's Blazor pages through bUnit against the seeded data and checks what each
 * screen lists and what each action changes. Each test renders a page, waits for its data rows
 * (tr.e-row), then works the toolbar, dialogs, popover menus and snackbars through small helpers
 * that tick a row, press a toolbar button, press a dialog button or fill a labelled field.
 * Assertions on dialogs, menus and messages go through Dialogues, Bulles and Messages rather than
 * through the page itself. Downloads are read back from recorded telechargerFichier interop calls,
 * and sent mails from Api.Points.Actes.CourrielsActes.
 */
using Api.Points;
using Authentification.Service;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Components;
using Module.Actes.Composants.Dialogs;
using Module.Actes.Historique;
using Module.Actes.Nomenclature;
using Module.Actes.TableauDeBord;
using Module.Actes.Preparer;
using Module.Actes.Signer;
using Module.Actes.Viser;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;

namespace Intranet.Tests;

/// <summary>
/// iXActes : tableau de bord, listes par état, recherche avancée, visualisation d'un acte et nomenclature, puis les
/// actions (préparer, transmettre, copier, signer, viser, refuser, tamponner, relancer, annuler, exporter, transférer,
/// répondre à la préfecture), contre les données semées de stubs/Api, remises dans leur état de départ à chaque test.
/// Seuls (hors parallélisme) : la recherche rapide attend un minuteur, que des tests parallèles peuvent affamer.
/// </summary>
[CollectionDefinition(nameof(ActesTests), DisableParallelization = true)]
[Collection(nameof(ActesTests))]
public class ActesTests : Environnement
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this runs before each one and puts the data
    /// back in its seeded state; without the reset, one test's transmissions, copies or deletions
    /// would shift another test's row counts.
    /// </summary>
    public ActesTests()
    {
        Services.GetRequiredService<HttpClient>();
        Api.Points.Actes.Reinitialiser();
        // Ecran d'ordinateur : les parties cachées sur petit écran (MudHidden) s'affichent
        JSInterop.Setup<MudBlazor.Services.BrowserWindowSize>("mudResizeListener.getBrowserWindowSize").SetResult(new() { Width = 1500, Height = 950 });
    }

    /// <summary>
    /// Returns the text of every data row in display order; tests check membership or the first
    /// entry, so sorting and filtering show up as changes in this list.
    /// </summary>
    private static IReadOnlyList<string> Lignes<T>(IRenderedComponent<T> page) where T : IComponent =>
        page.FindAll("tr.e-row").Select(l => l.TextContent).ToList();

    /// <summary>
    /// Renders the history page, optionally with route parameters such as states and a date range,
    /// and returns only once at least one row is present; a filter that leaves the list empty would
    /// make this wait fail.
    /// </summary>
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

        // The last line of each counter link's text, trimmed, is split on spaces and its last word
        // is parsed, so text whose last line ends in " 3" gives 3; int.Parse throws if that word
        // is not a number.
        var liens = tableau.FindAll("a[href^='/actes/historique/etats/'], a[href^='/actes/suivi/natureSuivi/']")
            .Select(l => (Href: l.GetAttribute("href"), Nombre: int.Parse(l.TextContent.Trim().Split('\n').Last().Trim().Split(' ').Last()))).ToList();
        // The link for the sent state must count exactly one act.
        Assert.Contains(liens, l => l.Href.Contains("/etats/Envoyé/") && l.Nombre == 1);

        // Single throws unless exactly one counter link concerns letters of observations.
        var (href, nombre) = liens.Single(l => l.Href.Contains("Lettre d'observations"));
        // The href starts with '/', so index 0 is empty; indices 4, 6 and 8 are passed to the
        // follow-up page as its nature, start date and end date.
        string[] segments = href.Split('/');
        var suivi = Render<PageSuivi>(p => p.Add(x => x.NatureSuivi, segments[4]).Add(x => x.DateDebut, segments[6]).Add(x => x.DateFin, segments[8]));
        // The follow-up page must list as many rows as the dashboard counted, which ties each
        // counter to the list it links to.
        suivi.WaitForAssertion(() => Assert.Equal(nombre, suivi.FindAll("tr.e-row").Count));
        Assert.All(Lignes(suivi), l => Assert.Contains("Lettre d'observations", l));
    }

    [Fact]
    public void TableauDeBord_DiagrammeCirculaireDuBlocTraitement_SeMetPuisSeRetire()
    {
        var tableau = Ouvrir<PageTableauDeBord>();
        // Looked up again on each call so that no element from an earlier render is reused; Single
        // requires exactly one block whose text mentions Traitement.
        AngleSharp.Dom.IElement Bloc() => tableau.FindAll(".bloc-tableau-de-bord").Single(b => b.TextContent.Contains("Traitement"));
        AngleSharp.Dom.IElement Interrupteur()
        {
            // The menu is reopened on each call because its popover closes after use; the switch
            // is then awaited in the open popover.
            Bloc().QuerySelector(".mud-menu button")!.Click();
            return Bulles.WaitForElement(".mud-popover-open .mud-switch input");
        }
        // Waits for the default line view first, so the toggle starts from a known state.
        tableau.WaitForAssertion(() => Assert.NotNull(Bloc().QuerySelector(".ligne-bloc")));

        Interrupteur().Change(true);
        tableau.WaitForAssertion(() => Assert.NotNull(Bloc().QuerySelector(".mud-chart")));
        // Reopening the menu reads the switch back: it must still be checked after being turned
        // on.
        var interrupteur = Interrupteur();
        Assert.True(interrupteur.HasAttribute("checked"));
        interrupteur.Change(false);
        // Turning the switch off removes the chart, and the line view is shown again.
        tableau.WaitForAssertion(() => Assert.Null(Bloc().QuerySelector(".mud-chart")));
        Assert.NotNull(Bloc().QuerySelector(".ligne-bloc"));
    }

    [Fact]
    public void Historique_FiltreParEtat_TrieEtSurligneLaRecherche()
    {
        // The state filter over a very wide date range leaves a single sent act.
        var envoyes = OuvrirHistorique(p => p.Add(x => x.Etats, "Envoyé").Add(x => x.DateDebut, "2000-01-01").Add(x => x.DateFin, "2100-01-01"));
        envoyes.WaitForAssertion(() => Assert.Single(envoyes.FindAll("tr.e-row")));
        Assert.Contains("CC2025_007", Lignes(envoyes)[0]);

        var page = OuvrirHistorique();
        // Clicking the act-number header sorts the grid so that ARR2025_009 comes first; Trim
        // allows for whitespace at the start of the row text.
        page.FindAll("th").First(t => t.TextContent.Contains("Numéro de l'acte")).Click();
        page.WaitForAssertion(() => Assert.StartsWith("ARR2025_009", Lignes(page)[0].Trim()));

        // The wait lets the delayed quick search run before the row count is checked.
        page.Find(".barre-outils-recherche input").Input("taxes");
        page.WaitForAssertion(() => Assert.Single(page.FindAll("tr.e-row")));
        // The matched word is wrapped in a mark element; case is ignored because the act text may
        // capitalise it differently.
        Assert.Equal("taxes", page.Find("tr.e-row mark").TextContent, ignoreCase: true);
    }

    [Fact]
    public void RechercheAvancee_SurLObjet_RechargeLaListe()
    {
        // Les services proposés sont ceux de l'organisation de l'utilisateur connecté
        Services.GetRequiredService<IAuthService>().Login("admin", "admin").GetAwaiter().GetResult();
        var page = OuvrirHistorique();
        // Logged in as admin, the history shows five rows before any advanced criterion is
        // applied.
        Assert.Equal(5, page.FindAll("tr.e-row").Count);

        page.Find("button[aria-label='Recherche avancée']").Click();
        Dialogues.WaitForAssertion(() => Assert.Contains("Rédacteurs", Dialogues.Markup));
        var dialogue = Dialogues.FindComponent<RechercheAvancee>();
        // The criterion is written straight into the dialog's model through the renderer's
        // dispatcher rather than typed into a field, since component state has to change on that
        // thread.
        dialogue.InvokeAsync(() => dialogue.Instance.ModuleRecherche.Objet = "convention");
        Dialogues.FindAll(".mud-dialog button").Single(b => b.TextContent == "Recherche").Click();

        // Only the convention act matches the object criterion, so the list drops from five rows
        // to one.
        page.WaitForAssertion(() => Assert.Single(page.FindAll("tr.e-row")));
        Assert.Contains("CC2025_007", Lignes(page)[0]);
    }

    [Fact]
    public void Visualisation_DocumentsHistoriqueAccuseDeReceptionEtResume()
    {
        var page = OuvrirHistorique();
        // The row's openable cell opens the viewing dialog for that act.
        page.FindAll("tr.e-row").First(l => l.TextContent.Contains("DEL2025_003")).QuerySelector(".row-openable").Click();

        Dialogues.WaitForAssertion(() => Assert.Contains("DEL2025_003_annexe.pdf", Dialogues.Markup));
        // Each text is awaited separately, so either one may arrive in a later render.
        Dialogues.WaitForAssertion(() => Assert.Contains("Accusé de réception reçu", Dialogues.Markup));
        // The PDF summary is detected as a telechargerFichier interop call whose first argument is
        // the expected file name.
        Dialogues.FindAll(".mud-dialog button").First(b => b.TextContent.Contains("Rapport Pdf")).Click();
        Dialogues.WaitForAssertion(() => Assert.Contains(JSInterop.Invocations, i => i.Identifier == "telechargerFichier"
            && (string)i.Arguments[0] == "Résumé de l'acte - DEL2025_003.pdf"));

        Dialogues.FindAll(".mud-dialog button").First(b => b.TextContent.Contains("Informations")).Click();
        Dialogues.WaitForAssertion(() => Assert.Contains("AR_DEL2025_003.xml", Dialogues.Markup));

        // The next-dossier button follows the list order: after DEL2025_003 the title shows
        // CC2025_007.
        Dialogues.Find("button[aria-label='Dossier suivant']").Click();
        Dialogues.WaitForAssertion(() => Assert.Contains("CC2025_007", Dialogues.Find(".mud-dialog-title").TextContent));
    }

    [Fact]
    public void Visualisation_AnnexeXml_ApercuEnHtml()
    {
        var page = OuvrirHistorique();
        page.FindAll("tr.e-row").First(l => l.TextContent.Contains("BF2025_002")).QuerySelector(".row-openable").Click();
        Dialogues.WaitForAssertion(() => Assert.Contains("BF2025_002_annexe.xml", Dialogues.Markup));

        // Selecting the XML annex in the document list switches the viewer to an HTML preview, and
        // its text is then checked.
        Dialogues.FindAll(".mud-list-item").First(e => e.TextContent.Contains("BF2025_002_annexe.xml")).Click();

        Dialogues.WaitForAssertion(() => Assert.Contains("DocumentBudgetaire", Dialogues.Find(".apercu-xml").TextContent));
    }

    [Fact]
    public void ElementsRecus_VisualisationMontreLeCourrierDeLaPrefectureSurLActeDOrigine()
    {
        // Opened without parameters, the follow-up page lists received items; opening the first
        // row shows the act that item relates to.
        var page = Ouvrir<PageSuivi>();
        page.WaitForAssertion(() => Assert.NotEmpty(page.FindAll("tr.e-row")));
        page.Find("tr.e-row .row-openable").Click();

        Dialogues.WaitForAssertion(() => Assert.Contains("LO-2025-12.pdf", Dialogues.Markup));
        Dialogues.WaitForAssertion(() => Assert.Contains("Accusé de réception reçu", Dialogues.Markup));
        // The Suivi tab of that act shows what the prefecture asked for.
        Dialogues.FindAll(".mud-dialog button").First(b => b.TextContent.Contains("Suivi")).Click();
        Dialogues.WaitForAssertion(() => Assert.Contains("Pièce manquante", Dialogues.Markup));
    }

    [Fact]
    public void Nomenclature_NaturesEtMatieres()
    {
        var page = Ouvrir<PageNomenclature>();
        // The seeded nomenclature fills six table rows; the markup checks cover a date and a
        // subject label.
        page.WaitForAssertion(() => Assert.Equal(6, page.FindAll("tbody tr").Count));
        Assert.Contains("2024-01-15", page.Markup);
        Assert.Contains("7 - Finances locales", page.Markup);
    }

    /// <summary>
    /// Ticks the checkbox of the first row whose text contains the number. Because it runs inside
    /// WaitForAssertion, a row or checkbox that is not rendered yet is retried. When a copy shares
    /// the number, whichever row comes first is ticked.
    /// </summary>
    private static void Cocher<T>(IRenderedComponent<T> page, string numero) where T : IComponent =>
        page.WaitForAssertion(() => page.FindAll("tr.e-row").First(l => l.TextContent.Contains(numero)).QuerySelector("input[type=checkbox]").Change(true));

    /// <summary>
    /// Presses the first toolbar button whose text contains the label and retries until the toolbar
    /// has rendered; since matching is partial, a label must not also appear in an earlier button's
    /// text.
    /// </summary>
    private static void Action<T>(IRenderedComponent<T> page, string libelle) where T : IComponent =>
        page.WaitForAssertion(() => page.FindAll(".barre-outils button").First(b => b.TextContent.Contains(libelle)).Click());

    /// <summary>
    /// Presses the last dialog button whose trimmed text equals the label exactly. Taking the last
    /// one targets the most recently opened of stacked dialogs, for example the second Valider once
    /// a confirmation has opened a motive dialog.
    /// </summary>
    private void Dialogue(string bouton) =>
        Dialogues.WaitForAssertion(() => Dialogues.FindAll(".mud-dialog button").Last(b => b.TextContent.Trim() == bouton).Click());

    private void Saisir(string libelle, string valeur)
    {
        // Matches the field by its label with the trailing required marker '*' removed, and takes
        // the last match so that a field in a nested dialog wins over the one beneath it.
        AngleSharp.Dom.IElement Champ() => Dialogues.FindAll(".mud-input-control").Last(c => c.QuerySelector("label")?.TextContent.Trim().TrimEnd('*') == libelle)
            .QuerySelector("input, textarea");
        // champ immédiat (saisie) ou validé à la sortie (changement)
        Dialogues.WaitForAssertion(() => Champ().Input(valeur));
        Champ().Change(valeur);
    }

    /// <summary>
    /// Renders a list page and waits for exactly the given number of rows, so the expected count
    /// also serves as an assertion; a list that never reaches that count fails the wait.
    /// </summary>
    private IRenderedComponent<T> OuvrirListe<T>(int lignes) where T : IComponent
    {
        var page = Ouvrir<T>();
        page.WaitForAssertion(() => Assert.Equal(lignes, page.FindAll("tr.e-row").Count));
        return page;
    }

    /// <summary>
    /// Reads the most recent download with that name, whose bytes are the third interop argument.
    /// Latin-1 maps each byte to one character, so PDF operators can be matched as plain text. Last
    /// throws while nothing has been downloaded yet, and callers retry it inside WaitForAssertion.
    /// </summary>
    private string Telecharge(string nom) =>
        System.Text.Encoding.Latin1.GetString((byte[])JSInterop.Invocations.Last(i => i.Identifier == "telechargerFichier" && (string)i.Arguments[0] == nom).Arguments[2]);

    [Fact]
    public void Preparer_CreerUnActe_RefuseSansObjet_PuisLeModifier()
    {
        Services.GetRequiredService<IAuthService>().Login("admin", "admin").GetAwaiter().GetResult();
        // The seed holds two acts to prepare.
        var page = OuvrirListe<PagePreparer>(2);
        Action(page, "Préparer");
        // Waits until the creation dialog's dossier has a positive identifier before any field is
        // filled.
        Dialogues.WaitForAssertion(() => Assert.True(Dialogues.FindComponent<Creer>().Instance.DossierCourant.Identifiant > 0));
        Saisir("Numéro", "DEL2026_100");
        Dialogues.WaitForAssertion(() => Dialogues.FindComponent<InputFile>());
        Dialogues.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromText("%PDF-1.4 délibération", "deliberation.pdf"));
        // The uploaded file is renamed with the default piece-type code as a prefix, here 99_AU.
        Dialogues.WaitForAssertion(() => Assert.Contains("99_AU-deliberation.pdf", Dialogues.Markup));

        // Objet obligatoire : l'enregistrement reste impossible sans lui
        Assert.True(Dialogues.FindAll(".mud-dialog button").First(b => b.TextContent.Contains("Enregistrer")).HasAttribute("disabled"));
        Saisir("Objet", "Création d'une aire de jeux");
        Dialogue("Enregistrer");
        // The saved act appears in the prepare list with both its number and its object.
        page.WaitForAssertion(() => Assert.Contains(Lignes(page), l => l.Contains("DEL2026_100") && l.Contains("Création d'une aire de jeux")));

        page.FindAll("tr.e-row").First(l => l.TextContent.Contains("DEL2026_100")).QuerySelector(".row-openable").Click();
        Dialogues.WaitForAssertion(() => Assert.Contains("99_AU-deliberation.pdf", Dialogues.Markup));
        // Un autre type de pièce : son code remplace l'ancien en tête du nom
        var typage = Dialogues.FindComponents<MudBlazor.MudSelect<string>>().First(s => s.Instance.Value == "99_AU").Instance.SelectedValuesChanged;
        Dialogues.InvokeAsync(() => typage.InvokeAsync(["99_DE"]));
        Dialogues.WaitForAssertion(() => Assert.Contains("99_DE-deliberation.pdf", Dialogues.Markup));
        Saisir("Objet", "Aire de jeux du parc");
        Dialogue("Enregistrer");
        // A fresh render reloads the list, which shows the edit was stored and not only displayed.
        var rechargee = Render<PagePreparer>();
        rechargee.WaitForAssertion(() => Assert.Contains(Lignes(rechargee), l => l.Contains("DEL2026_100") && l.Contains("Aire de jeux du parc")));
    }

    [Fact]
    public void Preparer_Transmettre_VaALaSignature_SaufSansLeCertificatExige()
    {
        var page = OuvrirListe<PagePreparer>(2);
        Cocher(page, "ARR2025_014");
        Action(page, "Transmettre");
        Dialogue("Valider");
        // ARR2025_014 requires certificate authentication, and with no certificate chosen its
        // transmission is refused with a message.
        Messages.WaitForAssertion(() => Assert.Contains("authentification par certificat", Messages.Markup));

        // Unticking it leaves only DEL2025_001 in the next transmission.
        page.FindAll("tr.e-row").First(l => l.TextContent.Contains("ARR2025_014")).QuerySelector("input[type=checkbox]").Change(false);
        Cocher(page, "DEL2025_001");
        Action(page, "Transmettre");
        Dialogue("Valider");
        // A transmitted act leaves the prepare list and appears on the signing page.
        page.WaitForAssertion(() => Assert.DoesNotContain(Lignes(page), l => l.Contains("DEL2025_001")));
        var signer = Render<PageSigner>();
        signer.WaitForAssertion(() => Assert.Contains(Lignes(signer), l => l.Contains("DEL2025_001")));

        // Avec le certificat exigé, choisi dans la boîte de choix, l'acte part ; son mot de passe ne paraît dans aucune adresse.
        Services.GetRequiredService<Partage.Composants.Certificats.CertificatService>().CertificatSelectionne =
            new Partage.Composants.Modeles.Certificat { Identifiant = "CERT-SERVEUR-ACTES", NumeroSerie = "CERT-SERVEUR-ACTES", MotdePasse = "actes" };
        Cocher(page, "ARR2025_014");
        Action(page, "Transmettre");
        Dialogue("Valider");
        // With a certificate selected in the shared service, the same act now leaves the list.
        page.WaitForAssertion(() => Assert.DoesNotContain(Lignes(page), l => l.Contains("ARR2025_014")));
        // No request recorded in Requetes may carry the password parameter in its query string,
        // whatever the case of its name.
        Assert.DoesNotContain(Requetes, r => r.Query.Contains("motDePasse", StringComparison.OrdinalIgnoreCase));
    }

    [Fact]
    public void Preparer_CopieSimple_CopieSpeciale_Suppression()
    {
        var page = OuvrirListe<PagePreparer>(2);
        Cocher(page, "DEL2025_001");
        Action(page, "Copier");
        Bulles.WaitForAssertion(() => Bulles.FindAll(".mud-menu-item, .mud-list-item").First(e => e.TextContent.Contains("Copie simple")).Click());
        Messages.WaitForAssertion(() => Assert.Contains("La copie de l'acte", Messages.Markup));

        page = OuvrirListe<PagePreparer>(3);
        Cocher(page, "ARR2025_014");
        Action(page, "Copier");
        Bulles.WaitForAssertion(() => Bulles.FindAll(".mud-menu-item, .mud-list-item").First(e => e.TextContent.Contains("Copie spéciale")).Click());
        Dialogues.WaitForAssertion(() => Dialogues.FindAll("label").First(l => l.TextContent.Trim() == "Objet").QuerySelector("input").Change(true));
        Dialogue("Valider");
        page = OuvrirListe<PagePreparer>(4);
        // la copie spéciale ne reprend que le numéro (toujours coché) et l'objet
        Assert.Contains(Lignes(page), l => l.Contains("ARR2025_014") && l.Contains("Règlement de voirie") && !l.Contains("Arrêtés réglementaires"));

        Cocher(page, "DEL2025_001");
        Action(page, "Supprimer");
        Dialogue("Valider");
        page.WaitForAssertion(() => Assert.Single(Lignes(page), l => l.Contains("DEL2025_001")));
    }

    [Fact]
    public void Circuits_DuSigneur()
    {
        var page = OuvrirListe<PageSigner>(1);
        Action(page, "Circuits");
        Dialogues.WaitForAssertion(() => Assert.Contains("Maire : Visa", Dialogues.Markup));
        Assert.Contains("Préfecture : Télétransmission", Dialogues.Markup);
    }

    [Fact]
    public void Signer_AvecLeCertificatDuServeur()
    {
        // Each attempt reopens the signing page, because a failed signature leaves the act in
        // place. The first Valider confirms the selection, and the second submits the certificate
        // and password.
        void Signer(string motDePasse)
        {
            var page = OuvrirListe<PageSigner>(1);
            Cocher(page, "DEL2025_002");
            Action(page, "Signer");
            Dialogue("Valider");
            Saisir("Certificat", "CERT-SERVEUR-ACTES");
            Saisir("Mot de passe", motDePasse);
            Dialogue("Valider");
        }
        // A wrong password makes the signature of DEL2025_002 fail.
        Signer("faux");
        Messages.WaitForAssertion(() => Assert.Contains("Signature du dossier DEL2025_002 impossible", Messages.Markup));

        Signer("actes");
        Messages.WaitForAssertion(() => Assert.Contains("Signature du dossier DEL2025_002 réalisé avec succès", Messages.Markup));
        // Case is ignored so that any spelling of the parameter name is caught.
        Assert.DoesNotContain(Requetes, r => r.Query.Contains("MotDePasse", StringComparison.OrdinalIgnoreCase));
        var viser = Render<PageViser>();
        // Once signed, the act moves on to the visa page.
        viser.WaitForAssertion(() => Assert.Contains(Lignes(viser), l => l.Contains("DEL2025_002")));
    }

    [Fact]
    public async Task Signer_ParLeCertificatLocalDeLAgent_LActePasseAuVisa()
    {
        // The local agent runs for this test only and is disposed by await using when the test
        // ends.
        await using var agent = await DemarrerAgent(a => a.MapAgentActes());
        // Le certificat de l'agent, tel que la boîte de choix le garde en session.
        JSInterop.Setup<string>("sessionStorage.getItem", "CertificatSelectionne").SetResult("{\"identifiant\":\"CERT-LOCAL-POSTE\",\"local\":true}");
        // With a local certificate no certificate or password dialog follows, so a single Valider
        // starts the signature.
        var page = OuvrirListe<PageSigner>(1);
        Cocher(page, "DEL2025_002");
        Action(page, "Signer");
        Dialogue("Valider");

        Messages.WaitForAssertion(() => Assert.Contains("Signature du dossier DEL2025_002 réalisé avec succès", Messages.Markup));
        var viser = Render<PageViser>();
        viser.WaitForAssertion(() => Assert.Contains(Lignes(viser), l => l.Contains("DEL2025_002")));
    }

    [Fact]
    public void Refuser_AvecMotif_PuisViser()
    {
        var signer = OuvrirListe<PageSigner>(1);
        Cocher(signer, "DEL2025_002");
        Action(signer, "Refuser");
        // Valider stays disabled until a refusal motive is typed.
        Dialogues.WaitForAssertion(() => Assert.True(Dialogues.FindAll(".mud-dialog button").Last(b => b.TextContent.Trim() == "Valider").HasAttribute("disabled")));
        Dialogues.Find(".mud-dialog textarea").Input("Montant erroné");
        Dialogue("Valider");
        // The refused act leaves the signing list, which then has no rows.
        signer.WaitForAssertion(() => Assert.Empty(signer.FindAll("tr.e-row")));

        var viser = OuvrirListe<PageViser>(1);
        Cocher(viser, "AI2025_031");
        Action(viser, "Viser");
        Dialogue("Valider");
        Messages.WaitForAssertion(() => Assert.Contains("Visa AI2025_031 effectué avec succès", Messages.Markup));
        var historique = OuvrirHistorique();
        // The history then shows the refused act as Refusé and the visaed act as Envoyé.
        historique.WaitForAssertion(() => Assert.Contains(Lignes(historique), l => l.Contains("DEL2025_002") && l.Contains("Refusé")));
        Assert.Contains(Lignes(historique), l => l.Contains("AI2025_031") && l.Contains("Envoyé"));
    }

    /// <summary>
    /// Ouvre le tamponnage de DEL2025_003 depuis l'historique (les options du tampon sont gardées pour l'utilisateur connecté).
    /// </summary>
    private void TamponnerDEL2025_003()
    {
        // The login comes before the history is rendered, so the stamp options are those of this
        // user.
        Services.GetRequiredService<IAuthService>().Login("admin", "admin").GetAwaiter().GetResult();
        var page = OuvrirHistorique();
        Cocher(page, "DEL2025_003");
        Action(page, "Tamponner");
    }

    [Fact]
    public void Tamponner_TelechargerEtEnvoyerLeDocumentTamponne()
    {
        TamponnerDEL2025_003();
        // Publication is ticked before stamping; the stamped document is then listed with a
        // download button and a zip option.
        Dialogues.WaitForAssertion(() => Dialogues.FindAll("label").First(l => l.TextContent.Trim() == "Publication").QuerySelector("input").Change(true));
        Dialogue("Tamponner");
        Dialogues.WaitForAssertion(() => Assert.Contains("Tout télécharger (.zip)", Dialogues.Markup));

        // With the default placement in the top-left corner of a 595 × 842 point page, the first
        // text line starts at x 0 + 9 = 9 and y 842 − 15 = 827, since PDF counts y from the
        // bottom.
        Dialogues.Find(".mud-dialog tbody button").Click();
        // Aucun placement encore choisi : le tampon est posé dans le coin haut gauche de la page
        Dialogues.WaitForAssertion(() => Assert.Contains("BT /F1 8 Tf 9 827 Td 13.5 TL\n(Acte DEL2025_003) Tj", Telecharge("DEL2025_003.pdf")));

        Dialogue("Envoyer les documents par mail");
        Dialogue("Ajouter un destinataire");
        // The recipient's address is typed into the last input of the recipient table, the row
        // just added.
        Dialogues.WaitForAssertion(() => Dialogues.FindAll(".mud-dialog tbody input").Last().Change("redaction@journal.example"));
        Dialogue("Valider");
        // Api.Points.Actes.CourrielsActes must hold a mail to that recipient with the stamped PDF
        // attached under the Tamponné prefix.
        Messages.WaitForAssertion(() => Assert.Contains(Api.Points.Actes.CourrielsActes, c => c.Destinataires.Contains("redaction@journal.example")
            && c.PiecesJointes.Contains("Tamponné - DEL2025_003.pdf")));
    }

    [Fact]
    public void Tamponner_PositionnerLeTamponALaMain_LePdfTamponneLePoseLa()
    {
        TamponnerDEL2025_003();
        Dialogue("Positionner le tampon");

        // Glissé de la moitié de la page A4 (793 × 1122 px) en largeur et en hauteur, depuis son coin haut gauche
        Dialogues.WaitForElement("img.sf-annotation-tampon").MouseDown(new MouseEventArgs { ClientX = 0, ClientY = 0 });
        // A move of 396.5 × 561 px, half of the 793 × 1122 px preview, carries the stamp's
        // top-left corner to the centre of the page.
        Dialogues.WaitForElement("div[style*='cursor: move; z-index: 2']").MouseMove(new MouseEventArgs { ClientX = 396.5, ClientY = 561 });
        Dialogues.Find("div[style*='cursor: move; z-index: 2']").MouseUp();
        // Accepter keeps this placement for the stamping that follows.
        Dialogue("Accepter");
        // Half of 595 is 297.5, and adding 9 gives 306.5. Half of 842 puts the corner 421 points
        // from the top, which is also 421 from the bottom, and subtracting 15 gives 406. These are
        // the Td operands asserted below.
        Dialogues.WaitForAssertion(() => Dialogues.Find(".mud-dialog tbody button").Click());

        // Coin haut gauche du tampon au milieu de la page de 595 × 842 points : ses lignes commencent 9 et 15 points plus loin
        Dialogues.WaitForAssertion(() => Assert.Contains("BT /F1 8 Tf 306.5 406 Td 13.5 TL\n(Acte DEL2025_003) Tj", Telecharge("DEL2025_003.pdf")));
    }

    [Fact]
    public void Historique_RelancerPuisAnnulerAvecMotif()
    {
        // L'annulation demande le droit d'envoyer les actes de la nature (rôles de l'utilisateur connecté)
        Services.GetRequiredService<IAuthService>().Login("admin", "admin").GetAwaiter().GetResult();
        var page = OuvrirHistorique();
        Cocher(page, "DEL2025_004");
        Action(page, "Relancer");
        Dialogue("Valider");
        var preparer = Render<PagePreparer>();
        // Relancer sends the act back to the prepare list.
        preparer.WaitForAssertion(() => Assert.Contains(Lignes(preparer), l => l.Contains("DEL2025_004")));

        page = OuvrirHistorique();
        Cocher(page, "DEL2025_004");
        Action(page, "Annuler");
        // Annuler first asks for confirmation and then opens a motive dialog, whose own Valider is
        // the last one on screen.
        Dialogue("Valider");
        Dialogues.WaitForAssertion(() => Dialogues.Find(".mud-dialog textarea").Input("Erreur matérielle"));
        Dialogue("Valider");
        // The snackbar markup HTML-encodes the angle brackets around the number, hence the
        // entities.
        Messages.WaitForAssertion(() => Assert.Contains("annulation du acte &lt;DEL2025_004&gt; à reussie", Messages.Markup));
        page = OuvrirHistorique();
        // Re-rendering the history shows the act as Annulé.
        Assert.Contains(Lignes(page), l => l.Contains("DEL2025_004") && l.Contains("Annulé"));
    }

    [Fact]
    public void Historique_ExporterEnTexte_EtTransfererParMail()
    {
        var page = OuvrirHistorique();
        Cocher(page, "DEL2025_003");
        Action(page, "Exporter");
        Bulles.WaitForAssertion(() => Bulles.FindAll(".mud-menu-item, .mud-list-item").First(e => e.TextContent.Contains("Exporter par texte")).Click());
        // Unticking Tous and ticking only Objet limits the export to a single labelled line.
        Dialogues.WaitForAssertion(() => Dialogues.FindAll("label").First(l => l.TextContent.Trim() == "Tous").QuerySelector("input").Change(false));
        Dialogues.FindAll("label").First(l => l.TextContent.Trim() == "Objet").QuerySelector("input").Change(true);
        Dialogue("Valider");
        // Trimmed, the exported text is just the object line.
        Dialogues.WaitForAssertion(() => Assert.Equal("Objet : Taux des taxes locales", Telecharge("Export.txt").Trim()));

        page = OuvrirHistorique();
        Cocher(page, "DEL2025_003");
        Action(page, "Exporter");
        // This menu entry opens a mail dialog for the selected act.
        Bulles.WaitForAssertion(() => Bulles.FindAll(".mud-menu-item, .mud-list-item").First(e => e.TextContent.Contains("Transférer un mail")).Click());
        Dialogue("Ajouter un destinataire");
        Dialogues.WaitForAssertion(() => Dialogues.FindAll(".mud-dialog tbody input").Last().Change("prefecture@example.org"));
        // Des utilisateurs choisis en deux fois : le second choix garde le premier
        foreach (string utilisateur in new[] { "Hugo Bernard", "Jeanne Dupont" })
        {
            // Each pass opens the user picker, picks one user and confirms.
            Dialogue("Sélectionner un utilisateur");
            Dialogues.WaitForAssertion(() => Dialogues.FindAll(".mud-list-item").First(i => i.TextContent.Contains(utilisateur)).Click());
            Dialogue("Valider");
        }
        // The second user's address is shown in the dialog, and the assertion below checks that
        // the first one was kept.
        Dialogues.WaitForAssertion(() => Assert.Contains("jeanne.dupont@demo.local", Dialogues.Markup));
        Dialogue("Valider");
        // The sent mail holds the typed recipient and both chosen users, with a subject built from
        // the act number.
        Messages.WaitForAssertion(() => Assert.Contains(Api.Points.Actes.CourrielsActes, c => c.Destinataires.Contains("prefecture@example.org")
            && c.Destinataires.Contains("hugo.bernard@demo.local") && c.Destinataires.Contains("jeanne.dupont@demo.local") && c.Objet == "Actes DEL2025_003"));
    }

    [Fact]
    public void Suivi_DocumentsDeReponse_PuisAccepterLaReponse()
    {
        var page = OuvrirHistorique();
        page.FindAll("tr.e-row").First(l => l.TextContent.Contains("DEL2025_004")).QuerySelector(".row-openable").Click();
        // The Suivi tab of DEL2025_004 offers an upload for response documents.
        Dialogues.WaitForAssertion(() => Dialogues.FindAll(".mud-dialog button").First(b => b.TextContent.Contains("Suivi")).Click());
        Dialogues.WaitForAssertion(() => Dialogues.FindComponent<InputFile>());
        Dialogues.FindComponent<InputFile>().UploadFiles(
            InputFileContent.CreateFromText("réponse", "reponse.pdf"), InputFileContent.CreateFromText("brouillon", "brouillon.txt"));
        // Both uploaded files must be listed before either one is acted on.
        Dialogues.WaitForAssertion(() => Assert.Equal(2, Dialogues.FindAll(".mud-dialog tbody tr").Count(l => l.TextContent.Contains("reponse.pdf") || l.TextContent.Contains("brouillon.txt"))));

        // In a file's row the second button removes the file; the first button, used below,
        // downloads it.
        Dialogues.FindAll(".mud-dialog tbody tr").First(l => l.TextContent.Contains("brouillon.txt")).QuerySelectorAll("button")[1].Click();
        Dialogues.WaitForAssertion(() => Assert.DoesNotContain("brouillon.txt", Dialogues.Markup));
        Dialogues.FindAll(".mud-dialog tbody tr").First(l => l.TextContent.Contains("reponse.pdf")).QuerySelector("button").Click();
        // The download was decoded as Latin-1, so re-encoding it as Latin-1 gives back the raw
        // bytes; decoding those as UTF-8 restores "réponse", whose é takes two bytes.
        Dialogues.WaitForAssertion(() => Assert.Equal("réponse", System.Text.Encoding.UTF8.GetString(System.Text.Encoding.Latin1.GetBytes(Telecharge("reponse.pdf")))));

        Dialogue("Répondre");
        Dialogue("Valider");
        // Répondre followed by Valider sends the response, after which the dialog shows the status
        // Acceptée.
        Dialogues.WaitForAssertion(() => Assert.Contains("Acceptée", Dialogues.Markup));
    }
}
