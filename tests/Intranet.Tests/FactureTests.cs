/*
 * Exercises the invoice module's pages through bUnit against the in-memory stub API. A typical
 * test opens a list page together with the MudBlazor providers from Ouvrir, ticks a row by its
 * reference, presses a toolbar button, confirms in a dialog and waits for the grid to show the new
 * state. Downloads are read back from the recorded telechargerFichier JavaScript calls. The store
 * is shared and tests run one after another, so each state-changing test works on its own invoice
 * reference. A few tests also call the client APIs directly to check effects in iXParapheur or the
 * platform's refusal of a change.
 */
using Bunit;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using Module.Facture.Composants.Pages.Preparer;
using Module.Facture.Envoi;
using Module.Facture.Historique;
using Module.Facture.Reception;
using Module.Facture.TableauDeBord;
using PageBase = Module.Facture.Composants.Pages.PageBase;

namespace Intranet.Tests;

/// <summary>
/// Module.Facture : tableau de bord, pages par état, recherche avancée, visualisation, téléchargements, export Excel,
/// import, transmission, suppression, clôture, validation, refus et export vers iXParapheur d'une facture reçue, contre stubs/Api.
/// Chaque test travaille sur sa propre facture : le magasin en mémoire est partagé.
/// </summary>
public class FactureTests : Environnement
{
    /// <summary>
    /// Waits until at least one grid row has rendered, so callers can tick or read rows straight
    /// away. A page whose list is empty would time out here.
    /// </summary>
    private IRenderedComponent<T> OuvrirPage<T>(Action<ComponentParameterCollectionBuilder<T>> parametres = null) where T : PageBase
    {
        var page = Ouvrir(parametres);
        page.WaitForAssertion(() => Assert.NotEmpty(page.FindAll("tr.e-row")));
        return page;
    }

    /// <summary>
    /// The first row whose text contains the reference is taken, and changing its checkbox selects
    /// it for the toolbar actions.
    /// </summary>
    private static void Cocher<T>(IRenderedComponent<T> page, string reference) where T : PageBase =>
        page.FindAll("tr.e-row").First(r => r.TextContent.Contains(reference)).QuerySelector("input[type=checkbox]").Change(true);

    /// <summary>
    /// Only buttons inside .barre-outils are searched, matched by contained text, so Valider here
    /// means the toolbar button and not the one in a dialog.
    /// </summary>
    private static void Cliquer<T>(IRenderedComponent<T> page, string bouton) where T : PageBase =>
        page.FindAll(".barre-outils button").First(b => b.TextContent.Contains(bouton)).Click();

    /// <summary>
    /// The lookup is retried because the dialog renders asynchronously after the toolbar click. The
    /// exact trimmed text avoids another button that merely contains the word.
    /// </summary>
    private void Confirmer() =>
        Dialogues.WaitForAssertion(() => Dialogues.FindAll(".mud-dialog button").First(b => b.TextContent.Trim() == "Valider").Click());

    /// <summary>
    /// Each row's whole text is returned, so a reference and its state label can be checked
    /// together in one string.
    /// </summary>
    private static string[] Lignes<T>(IRenderedComponent<T> page) where T : PageBase =>
        page.FindAll("tr.e-row").Select(r => r.TextContent).ToArray();

    /// <summary>
    /// Returns the name only if some telechargerFichier call had it as first argument, otherwise
    /// null. JSInterop runs loose, so these calls are recorded without any setup.
    /// </summary>
    private string Telecharge(string nomFichier) =>
        JSInterop.Invocations["telechargerFichier"].Select(i => (string)i.Arguments[0]).FirstOrDefault(n => n == nomFichier);

    [Fact]
    public void TableauDeBord_BlocsEnvoiEtReception_LiensVersLesListesFiltrees()
    {
        // Dispatches the login action straight into Fluxor with only the general role and the two
        // consult roles, skipping the login page.
        Services.GetRequiredService<Fluxor.IDispatcher>().Dispatch(new Authentification.Store.ConnexionAction(new Authentification.Modeles.Authentification
        {
            Roles = ["125", "125-Général-Consulter envoyées", "125-Général-Consulter reçues"]
        }));
        var page = Ouvrir<PageTableauDeBord>();

        page.WaitForAssertion(() => Assert.Contains("Réception", page.Markup));
        // The reception block must link to the received list filtered on state 115 and a start
        // date. The sending block below must link to state 9.
        page.WaitForAssertion(() => Assert.Contains(page.FindAll("a"), a => a.GetAttribute("href")?.StartsWith("/facture/recues/etat/115/dateDebut/") == true));
        Assert.Contains("Envoi", page.Markup);
        page.WaitForAssertion(() => Assert.Contains(page.FindAll("a"), a => a.GetAttribute("href")?.StartsWith("/facture/envoyees/etat/9/dateDebut/") == true));
    }

    [Fact]
    public void Envoyees_DepuisLeTableauDeBord_FiltreeSurLEtat()
    {
        var debut = DateTime.Today.AddDays(-30).ToString("yyyy-MM-dd");
        // The route is set in NavigationManager and also passed as parameters. Both cover the last
        // 30 days, from today minus 30 to today, in yyyy-MM-dd.
        Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo($"/facture/envoyees/etat/9/dateDebut/{debut}/dateFin/{DateTime.Today:yyyy-MM-dd}");
        var page = OuvrirPage<PageEnvoi>(p => p.Add(x => x.EtatEnfant, 9).Add(x => x.DateDebut, debut).Add(x => x.DateFin, DateTime.Today.ToString("yyyy-MM-dd")));

        // Exactly one sent invoice in state 9 falls within that window, and it must be
        // FAC-2026-0105.
        page.WaitForAssertion(() => Assert.Single(Lignes(page)));
        Assert.Contains("FAC-2026-0105", Lignes(page)[0]);
    }

    [Fact]
    public void RechercheAvancee_SurLeFournisseur_RestreintLaListe()
    {
        var page = OuvrirPage<PageReception>();

        Cliquer(page, "Rechercher");
        Dialogues.WaitForAssertion(() => Assert.Contains("Nom fournisseur", Dialogues.Markup));
        Dialogues.FindAll(".mud-dialog .mud-input-control").First(c => c.TextContent.Contains("Nom fournisseur")).QuerySelector("input").Change("Transports");
        // Les critères passent par le sessionStorage du navigateur : la lecture rend ce que Valider y a écrit.
        var lecture = JSInterop.Setup<string>("sessionStorage.getItem", "recherche-facture-1");
        // Valider writes the criteria with setItem. The getItem setup made just above stays
        // pending until SetResult, so the page has not yet read them back.
        Dialogues.FindAll(".mud-dialog button").First(b => b.TextContent.Contains("Valider")).Click();
        page.WaitForAssertion(() => Assert.NotEmpty(JSInterop.Invocations["sessionStorage.setItem"]));
        // The last written value (argument 1 of setItem) is handed back as the result for the key
        // recherche-facture-1.
        lecture.SetResult((string)JSInterop.Invocations["sessionStorage.setItem"].Last().Arguments[1]);

        // Every remaining row must name the supplier whose name contains the typed text
        // Transports.
        page.WaitForAssertion(() => Assert.All(Lignes(page), l => Assert.Contains("Transports Saône Vallée", l)));
    }

    [Fact]
    public void Visualiser_ApercuPiecesHistorique_EtTelechargementDUneAnnexe()
    {
        var page = OuvrirPage<PageReception>();

        // Clicking .row-openable in a row opens that invoice's viewer dialog instead of ticking
        // the row.
        page.FindAll("tr.e-row").First(r => r.TextContent.Contains("F2026-7783")).QuerySelector(".row-openable").Click();
        Dialogues.WaitForAssertion(() => Assert.Contains("Tarifs_2026.xlsx", Dialogues.Markup));
        // The preview's object element must point at an annex URL of the API.
        Dialogues.WaitForAssertion(() => Assert.Contains("api/annexe/", Dialogues.Find("object").GetAttribute("data")));
        Assert.Contains("Historique", Dialogues.Markup);

        // Clicking a document in the viewer's list downloads it under its own file name.
        Dialogues.FindAll(".doc-list .mud-list-item").First(i => i.TextContent.Contains("Tarifs_2026.xlsx")).Click();
        Dialogues.WaitForAssertion(() => Assert.Equal("Tarifs_2026.xlsx", Telecharge("Tarifs_2026.xlsx")));
    }

    /// <summary>
    /// Same row lookup as Cocher, but it clicks .row-openable and so opens the viewer dialog for
    /// that invoice.
    /// </summary>
    private void Visualiser<T>(IRenderedComponent<T> page, string reference) where T : PageBase =>
        page.FindAll("tr.e-row").First(r => r.TextContent.Contains(reference)).QuerySelector(".row-openable").Click();

    [Fact]
    public void Visualiser_Telecharger_LaFactureAffichee()
    {
        Visualiser(OuvrirPage<PageReception>(), "F2026-7783");

        // Downloading from the viewer's action menu gives an archive named Dossiers.zip even for
        // one invoice.
        Dialogues.WaitForAssertion(() => Dialogues.FindAll(".taille-menu-action .mud-list-item").First(i => i.TextContent.Contains("Télécharger")).Click());
        Dialogues.WaitForAssertion(() => Assert.Equal("Dossiers.zip", Telecharge("Dossiers.zip")));
    }

    [Fact]
    public void Visualiser_Suivant_LeTitreResteLeNomDonneParLeModule()
    {
        Visualiser(OuvrirPage<PageReception>(), "F2026-7783");
        Dialogues.WaitForAssertion(() => Assert.Equal("Facture F2026-7783", Dialogues.Find(".mud-dialog h6").TextContent.Trim()));

        Dialogues.Find("button[aria-label='Dossier suivant']").Click();

        // The negative lookahead rejects 7783 just after the prefix. So "Facture F2026-7784"
        // passes, while "Facture F2026-7783" fails, which would mean the title did not follow the
        // next invoice.
        Dialogues.WaitForAssertion(() => Assert.Matches(@"^Facture F2026-(?!7783)\d+$", Dialogues.Find(".mud-dialog h6").TextContent.Trim()));
    }

    [Fact]
    public void Telecharger_EtExporterEnExcel_LesFacturesCochees()
    {
        var page = OuvrirPage<PageHistorique>();
        Cocher(page, "FAC-2026-0090");
        // Waiting for the export button to become enabled proves the selection has reached the
        // page before the toolbar buttons are clicked.
        page.WaitForAssertion(() => Assert.False(page.FindAll(".barre-outils button").First(b => b.TextContent.Contains("Exporter en excel")).HasAttribute("disabled")));

        Cliquer(page, "Télécharger");
        page.WaitForAssertion(() => Assert.Equal("Dossiers.zip", Telecharge("Dossiers.zip")));
        Cliquer(page, "Exporter en excel");
        page.WaitForAssertion(() => Assert.Equal("Export.xlsx", Telecharge("Export.xlsx")));
    }

    [Fact]
    public void Importer_DeuxFichiers_LaListeSeRecharge()
    {
        var page = OuvrirPage<PagePreparer>();

        Cliquer(page, "Importer");
        Dialogues.WaitForAssertion(() => Dialogues.FindComponent<InputFile>());
        // Two small files with a PDF header are uploaded. The reloaded list must show exactly two
        // rows with the test prefix, neither dropped nor duplicated.
        Dialogues.FindComponent<InputFile>().UploadFiles(
            InputFileContent.CreateFromText("%PDF-1.4", "FAC-TEST-IMPORT-1.pdf"),
            InputFileContent.CreateFromText("%PDF-1.4", "FAC-TEST-IMPORT-2.pdf"));

        page.WaitForAssertion(() => Assert.Equal(2, Lignes(page).Count(l => l.Contains("FAC-TEST-IMPORT"))));
    }

    [Fact]
    public void Transmettre_UneFacturePreparee_LaPasseAuxEnvoyees()
    {
        var page = OuvrirPage<PagePreparer>();
        Cocher(page, "FAC-2026-0101");

        Cliquer(page, "Transmettre");
        Confirmer();

        page.WaitForAssertion(() => Assert.DoesNotContain(Lignes(page), l => l.Contains("FAC-2026-0101")));
        // Ouvrir renders new providers and reassigns Bulles, Dialogues and Messages, so from here
        // those properties point at the second page's providers.
        var envoyees = OuvrirPage<PageEnvoi>();
        // The transmitted invoice must appear among the sent ones with the label Déposée.
        envoyees.WaitForAssertion(() => Assert.Contains(Lignes(envoyees), l => l.Contains("FAC-2026-0101") && l.Contains("Déposée")));
    }

    [Fact]
    public void Supprimer_UneFacturePreparee_LaRetire()
    {
        var page = OuvrirPage<PagePreparer>();
        Cocher(page, "FAC-2026-0102");

        Cliquer(page, "Supprimer");
        Confirmer();

        page.WaitForAssertion(() => Assert.DoesNotContain(Lignes(page), l => l.Contains("FAC-2026-0102")));
    }

    [Fact]
    public void Cloturer_UneFactureEnvoyee_LaPasseALHistorique()
    {
        var page = OuvrirPage<PageEnvoi>();
        Cocher(page, "FAC-2026-0104");

        // The unaccented label Cloturer has to match the toolbar text as written.
        Cliquer(page, "Cloturer");
        Confirmer();

        page.WaitForAssertion(() => Assert.DoesNotContain(Lignes(page), l => l.Contains("FAC-2026-0104")));
        var historique = OuvrirPage<PageHistorique>();
        historique.WaitForAssertion(() => Assert.Contains(Lignes(historique), l => l.Contains("FAC-2026-0104")));
    }

    [Fact]
    public void Valider_UneFactureRecue_ParSesCinqEtats_GardeSonNom()
    {
        var page = OuvrirPage<PageReception>();
        Cocher(page, "F2026-7781");

        // Each pair is a menu choice and the state label it must produce, for example choosing
        // Mandater must make the row show Mandatée. The row is ticked once, before the loop, and
        // stays selected across the five steps, taken in this order.
        foreach (var (choix, etat) in new[] { ("Service Fait", "Service fait"), ("Mandater", "Mandatée"),
                     ("Mettre à disposition comptable", "Mise à disponibilité Comptable"), ("Comptabiliser", "Comptabilisée"), ("Mettre en paiement", "Mise en paiement") })
        {
            Cliquer(page, "Valider");
            // The choice menu opens as a popover, so it is searched in the Bulles provider and not
            // in the page.
            Bulles.WaitForAssertion(() => Bulles.FindAll(".mud-menu-item, .mud-list-item").First(i => i.TextContent.Contains(choix)).Click());
            Confirmer();
            // The text Facture F2026-7781 is checked along with the state, so the displayed name
            // must survive each transition.
            page.WaitForAssertion(() => Assert.Contains(Lignes(page), l => l.Contains("Facture F2026-7781") && l.Contains(etat)));
        }
    }

    [Fact]
    public void Rejeter_SansMotifImpossible_AvecMotifLaFactureEstRejetee()
    {
        var page = OuvrirPage<PageReception>();
        Cocher(page, "F2026-7784");

        Cliquer(page, "Refuser");
        Bulles.WaitForAssertion(() => Bulles.FindAll(".mud-menu-item, .mud-list-item").First(i => i.TextContent.Contains("Rejeter")).Click());
        // With an empty reason the dialog's Valider button is disabled. After typing a reason, it
        // is clicked directly rather than through Confirmer.
        Dialogues.WaitForAssertion(() => Assert.True(Dialogues.FindAll(".mud-dialog button").First(b => b.TextContent.Contains("Valider")).HasAttribute("disabled")));
        Dialogues.Find(".mud-dialog textarea").Input("Montant erroné");
        Dialogues.FindAll(".mud-dialog button").First(b => b.TextContent.Contains("Valider")).Click();

        page.WaitForAssertion(() => Assert.Contains(Lignes(page), l => l.Contains("F2026-7784") && l.Contains("Rejetée")));
    }

    [Fact]
    public async Task ExporterParapheur_UneFacture_DossierEnPreparation_AnnulerLeDefaitEtRemetLaFactureEnAttente()
    {
        // Logs in as admin before any page renders, because this test also queries iXParapheur
        // through its client.
        Services.GetRequiredService<Authentification.Service.IAuthService>().Login("admin", "admin").GetAwaiter().GetResult();
        var parapheur = Services.GetRequiredService<Module.Parapheur.ClientApi.Recherche>();
        var page = OuvrirPage<PageReception>();
        Cocher(page, "F2026-7783");

        Cliquer(page, "Exporter Parapheur");
        Dialogues.WaitForAssertion(() => Assert.Contains("F2026-7783.pdf", Dialogues.Markup));
        // While the export dialog is open, exactly one parapheur dossier must carry the invoice's
        // name.
        Assert.Single(await parapheur.RechercherDossiers(15), d => d.Libelle == "Facture F2026-7783");

        Dialogues.FindAll(".mud-dialog button").First(b => b.TextContent.Trim() == "Annuler").Click();
        // Création défaite, puis la facture est remise en attente de validation (112).
        var factures = Services.GetRequiredService<Module.Facture.ClientApi.Recherche>();
        // Polls the received list up to 100 times, 100 ms apart (about 10 seconds), until
        // F2026-7783 reaches state 112. The loop then ends without failing, and the assertions
        // below check the outcome. Single throws if the reference is missing or repeated.
        for (int i = 0; i < 100 && (await factures.ObtenirListeFacture([], (int)Module.Facture.Modeles.EtatDossier.Recu)).Single(f => f.Reference == "F2026-7783").Etat != 112; i++)
            await Task.Delay(100);
        Assert.DoesNotContain(await parapheur.RechercherDossiers(15), d => d.Libelle == "Facture F2026-7783");
        var recues = OuvrirPage<PageReception>();
        recues.WaitForAssertion(() => Assert.Contains(Lignes(recues), l => l.Contains("F2026-7783") && l.Contains("En attente de validation")));
    }

    [Fact]
    public async Task ChangerEtat_SuspensionSansMotif_RefuseeParLaPlateforme()
    {
        var client = Services.GetRequiredService<Module.Facture.ClientApi.Preparer>();

        // Suspension needs a reason: none is refused and 201 characters is already refused, while
        // a short reason is accepted.
        Assert.False(await client.ChangerEtat(8, 117));
        Assert.False(await client.ChangerEtat(8, 117, new string('x', 201)));
        Assert.True(await client.ChangerEtat(8, 117, "Pièce manquante"));
    }
}
