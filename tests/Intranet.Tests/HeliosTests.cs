/*
 * Drives the Helios pages in bUnit against the seeded stub data, with each test following one user
 * path through the baskets. List tests start with OuvrirCorbeille, which waits for grid rows.
 * Cocher then ticks a row by part of its label, a toolbar button is clicked by its caption, and
 * Confirmer answers the dialog that follows. Passer chains these steps and then renders the
 * destination basket afresh, so a move counts only once a new page reads it back.
 * TelechargerSortie gets a downloaded file's text back from the recorded JavaScript interop call.
 */
using System.Text;
using Api.Points;
using Bunit;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using Module.Helios.Composants.Pages;
using Module.Helios.Envoi;
using Module.Helios.Preparer;
using Module.Helios.Reception;
using Module.Helios.Signer;
using Module.Helios.Viser;
using Module.Helios.TableauDeBord;

namespace Intranet.Tests;

/// <summary>
/// Module.Helios : tableau de bord, corbeilles, visualisation, import, transmission, copie, suppression, visa, refus,
/// signature et téléchargements, contre stubs/Api.
/// </summary>
public class HeliosTests : Environnement
{
    /// <summary>
    /// Passes the optional route parameters straight to Ouvrir, so null opens the page with its
    /// defaults. The grid fills asynchronously, so the method waits until at least one row exists.
    /// Callers can then run First over the rows without getting an empty list.
    /// </summary>
    private IRenderedComponent<T> OuvrirCorbeille<T>(Action<ComponentParameterCollectionBuilder<T>> parametres = null) where T : PageBase
    {
        var page = Ouvrir(parametres);
        page.WaitForAssertion(() => Assert.NotEmpty(page.FindAll("tr.e-row")));
        return page;
    }

    /// <summary>
    /// The first row whose text contains the label is ticked, and First throws if none matches.
    /// Because the match is on a substring, a label shared by several rows, as after a copy, always
    /// selects the topmost of them.
    /// </summary>
    private static void Cocher<T>(IRenderedComponent<T> page, string libelle) where T : PageBase =>
        page.FindAll("tr.e-row").First(r => r.TextContent.Contains(libelle)).QuerySelector("input[type=checkbox]").Change(true);

    /// <summary>
    /// The lookup and the click run together inside WaitForAssertion, and First keeps throwing
    /// until a dialog shows a button captioned Oui, Valider or Confirmer. This retries until the
    /// dialog has rendered and clicks exactly once when it appears.
    /// </summary>
    private void Confirmer() =>
        Dialogues.WaitForAssertion(() => Dialogues.FindAll(".mud-dialog button").First(b => b.TextContent.Trim() is "Oui" or "Valider" or "Confirmer").Click());

    /// <summary>
    /// Takes a snapshot of every row's full text. The substring assertions run on this snapshot, so
    /// it has to be taken again after each re-render.
    /// </summary>
    private static string[] Libelles<T>(IRenderedComponent<T> page) where T : PageBase =>
        page.FindAll("tr.e-row").Select(r => r.TextContent).ToArray();

    /// <summary>
    /// Coche le flux dans la corbeille de départ, lance l'action de la barre et la confirme : le flux passe dans la corbeille d'arrivée.
    /// </summary>
    private void Passer<TDepart, TArrivee>(string libelle, string action) where TDepart : PageBase where TArrivee : PageBase
    {
        // Opens the departure basket and ticks the flow by its label before any toolbar action can
        // apply to it.
        var page = OuvrirCorbeille<TDepart>();
        Cocher(page, libelle);

        // The toolbar button is chosen by a substring of its caption, so the action argument only
        // needs to be part of the label.
        page.FindAll(".barre-outils button").First(b => b.TextContent.Contains(action)).Click();
        Confirmer();

        // Waits until the flow has left the departure list, which shows the action has finished
        // before the destination is checked.
        page.WaitForAssertion(() => Assert.DoesNotContain(Libelles(page), l => l.Contains(libelle)));
        // A new render of the destination basket loads its rows again, so the flow appears there
        // only if the stubbed API recorded the move.
        Assert.Contains(Libelles(OuvrirCorbeille<TArrivee>()), l => l.Contains(libelle));
    }

    [Fact]
    public void TableauDeBord_QuatreBlocs_EtLiensVersLesCorbeillesFiltrees()
    {
        // Each dashboard link ends with a computed date, so the tests match only its fixed prefix
        // up to dateDebut.
        var page = Ouvrir<PageTableauDeBord>();

        page.WaitForAssertion(() => Assert.Contains("Flux reçus", page.Markup));
        Assert.Contains("PESV2 émis", page.Markup);
        var liens = page.FindAll(".ligne-bloc").Select(l => l.GetAttribute("href")).ToList();
        Assert.Contains(liens, h => h.StartsWith("/helios/preparer/nature/PESV2/dateDebut/"));
        Assert.Contains(liens, h => h.StartsWith("/helios/envoi/etats/Acquittement positif/dateDebut/"));
        Assert.Contains(liens, h => h.StartsWith("/helios/envoi/etats/Transmis/nature/Ordotip/dateDebut/"));
    }

    [Fact]
    public void Preparer_VisualiseLeFluxAvecSonApercu()
    {
        var page = OuvrirCorbeille<PagePreparer>();

        // Clicking the first openable cell opens the viewer dialog, and the table-pes markup
        // inside it is the preview of the flow.
        page.FindAll("tr.e-row .row-openable").First().Click();
        Dialogues.WaitForAssertion(() => Assert.Contains("table-pes", Dialogues.Markup));
    }

    [Fact]
    public void Importer_UnPesEtUnFichierRefuse_LaListeSeRecharge()
    {
        var page = OuvrirCorbeille<PagePreparer>();

        page.FindAll(".barre-outils button").First(b => b.TextContent.Contains("Importer")).Click();
        Dialogues.WaitForAssertion(() => Dialogues.FindComponent<InputFile>());
        // Uploads two files in a single call: a minimal PES_Aller document and a plain text file.
        // The text file produces the "not a PES_Aller" message, while the XML file is imported
        // once Valider is pressed.
        Dialogues.FindComponent<InputFile>().UploadFiles(
            InputFileContent.CreateFromText("<PES_Aller><EnTetePES><CodCol V=\"9\"/></EnTetePES></PES_Aller>", "PES_Test_Import.xml"),
            InputFileContent.CreateFromText("rien", "PasUnPes.txt"));

        Dialogues.WaitForAssertion(() => Assert.Contains("n'est pas un flux PES_Aller", Dialogues.Markup));
        Dialogues.FindAll(".mud-dialog button").First(b => b.TextContent.Contains("Valider")).Click();
        page.WaitForAssertion(() => Assert.Contains(Libelles(page), l => l.Contains("PES_Test_Import")));
    }

    [Fact]
    public void Transmettre_UnFluxPrepare_LeFaitPasserALaSignature()
    {
        var page = OuvrirCorbeille<PagePreparer>();
        Cocher(page, "Mandats_001");

        page.FindAll(".barre-outils button").First(b => b.TextContent.Contains("Transmettre")).Click();
        Confirmer();

        page.WaitForAssertion(() => Assert.DoesNotContain(Libelles(page), l => l.Contains("Mandats_001")));
        var signer = OuvrirCorbeille<PageSigner>();
        Assert.Contains(Libelles(signer), l => l.Contains("Mandats_001"));
    }

    [Fact]
    public void Refuser_SansMotifImpossible_AvecMotifLeFluxQuitteLaCorbeille()
    {
        var page = OuvrirCorbeille<PageViser>();
        Cocher(page, "Titres_007");

        page.FindAll(".barre-outils button").First(b => b.TextContent.Contains("Refuser")).Click();
        // With no reason entered, the dialog's Valider button stays disabled, so a refusal cannot
        // be submitted empty.
        Dialogues.WaitForAssertion(() => Assert.True(Dialogues.FindAll(".mud-dialog button").First(b => b.TextContent.Contains("Valider")).HasAttribute("disabled")));
        Dialogues.Find(".mud-dialog textarea").Input("Montant erroné");
        Dialogues.FindAll(".mud-dialog button").First(b => b.TextContent.Contains("Valider")).Click();

        page.WaitForAssertion(() => Assert.DoesNotContain(Libelles(page), l => l.Contains("Titres_007")));
    }

    [Fact]
    public void Viser_UnFlux_LEnvoie() => Passer<PageViser, PageEnvoi>("Mandats_006", "Viser");

    [Fact]
    public void Reception_FiltreeSurTraiteDepuisLeTableauDeBord_NeMontreQueLesFluxTraites()
    {
        // Uses the same route values a dashboard link would supply. The wide 2000 to 2100 range
        // keeps dates from excluding anything, and Assert.Collection with a single inspector
        // requires exactly one row.
        var page = OuvrirCorbeille<PageReception>(p => p.Add(x => x.Etats, "Traité").Add(x => x.DateDebut, "2000-01-01").Add(x => x.DateFin, "2100-01-01"));

        page.WaitForAssertion(() => Assert.Collection(Libelles(page), l => Assert.Contains("PES_Retour_Recette_2026_014", l)));
    }

    [Fact]
    public void Preparer_ModeListe_MontreLesFluxEnFiches()
    {
        var page = OuvrirCorbeille<PagePreparer>();

        // Switching to list mode renders flows as cards showing "Nom :" and removes every grid
        // row.
        page.Find("button.changer-mode").Click();

        page.WaitForAssertion(() => Assert.Contains("Nom : PESV2_2026_Titres_002", page.Markup));
        Assert.Empty(page.FindAll("tr.e-row"));
    }

    [Fact]
    public void RechercheAvancee_SurLeNom_FiltreLesFluxEnvoyes()
    {
        var page = OuvrirCorbeille<PageEnvoi>();

        // This toolbar button has no text, so it is found by a fragment of its inner icon markup.
        page.FindAll(".barre-outils button").First(b => b.InnerHtml.Contains("M10 18h4v-2h-4v2z")).Click();
        Dialogues.WaitForAssertion(() => Assert.Contains("Numero Bordereau", Dialogues.Markup));
        Dialogues.FindAll(".mud-dialog .mud-input-control").First(c => c.TextContent.Contains("Nom")).QuerySelector("input").Change("Titres");
        Dialogues.FindAll(".mud-dialog button").First(b => b.TextContent.Contains("Recherche")).Click();

        // Every remaining row must contain Titres, and Titres_010 must be one of them, so the
        // filter cannot pass by emptying the list.
        page.WaitForAssertion(() => Assert.All(Libelles(page), l => Assert.Contains("Titres", l)));
        Assert.Contains(Libelles(page), l => l.Contains("Titres_010"));
    }

    [Fact]
    public void Signer_ParLeCertificatDuServeur_PuisViser_LaSortieEstLePesSigne()
    {
        // Signing with the server certificate sends the flow to the visa basket, and the visa then
        // sends it to the sent basket, where its output can be downloaded.
        Passer<PageSigner, PageViser>("Mandats_004", "Signer");
        Passer<PageViser, PageEnvoi>("Mandats_004", "Viser");

        // Requires the output to begin with an XML declaration and to end with a ds:Signature that
        // mentions CERT-SERVEUR placed as the last child of PES_Aller.
        Assert.Matches("^<\\?xml.*<PES_Aller>.*<ds:Signature .*CERT-SERVEUR.*</ds:Signature></PES_Aller>$", TelechargerSortie("Mandats_004"));
    }

    [Fact]
    public async Task Signer_ParLeCertificatLocalDeLaSession_LAgentSigneEtLeFluxPasseAuVisa()
    {
        // Starts the XAdES agent for this test only, and await using disposes of it when the test
        // ends.
        await using var agent = await DemarrerAgent(a => a.MapAgentXades());
        // The session storage lookup returns a certificate flagged local, so the signature goes
        // through the agent instead of the server.
        JSInterop.Setup<string>("sessionStorage.getItem", "CertificatSelectionne").SetResult("{\"identifiant\":\"CERT-LOCAL-POSTE\",\"local\":true}");

        Passer<PageSigner, PageViser>("Titres_005", "Signer");
    }

    [Fact]
    public void Copier_PuisSupprimer_LaCopie()
    {
        var page = OuvrirCorbeille<PagePreparer>();
        Cocher(page, "Titres_002");

        page.FindAll(".barre-outils button").First(b => b.TextContent.Contains("Copier")).Click();
        Confirmer();
        // A copy adds a second row whose label contains Titres_002, so the count goes from 1 to 2.
        page.WaitForAssertion(() => Assert.Equal(2, Libelles(page).Count(l => l.Contains("Titres_002"))));

        // With two matching rows, Cocher ticks the first of them. The later count of 1 shows that
        // one of the two was removed.
        Cocher(page, "Titres_002");
        page.FindAll(".barre-outils button").First(b => b.TextContent.Contains("Supprimer")).Click();
        Dialogues.WaitForAssertion(() => Assert.Contains("supprimer le dossier PESV2_2026_Titres_002", Dialogues.Markup));
        Confirmer();
        page.WaitForAssertion(() => Assert.Equal(1, Libelles(page).Count(l => l.Contains("Titres_002"))));
    }

    [Fact]
    public void Visualisation_PieceJointe_ApercuEtTelechargement()
    {
        var page = OuvrirCorbeille<PageEnvoi>();

        // Opens the viewer for Mandats_009, which has a PDF attachment.
        page.FindAll("tr.e-row").First(r => r.TextContent.Contains("Mandats_009")).QuerySelector(".row-openable").Click();
        Dialogues.WaitForAssertion(() => Assert.Contains("Facture_2026_0102.pdf", Dialogues.Markup));
        Dialogues.FindAll(".doc-list .mud-list-item").First(i => i.TextContent.Contains("Facture_2026_0102.pdf")).Click();
        // Clicking the attachment in the list makes the Apercu component show that file. The
        // null-conditional keeps the retry going while nothing is selected yet.
        Dialogues.WaitForAssertion(() => Assert.Equal("Facture_2026_0102.pdf", Dialogues.FindComponent<Module.Helios.Composants.Visualisation.Apercu>().Instance.PieceJointe?.Fichier.Libelle));

        // The attachment's own menu button opens a popover that renders under Bulles, where the
        // Télécharger entry is clicked.
        Dialogues.FindAll(".doc-list .mud-list-item").First(i => i.TextContent.Contains("Facture_2026_0102.pdf")).QuerySelector(".mud-menu button").Click();
        Bulles.WaitForAssertion(() => Bulles.FindAll(".mud-popover-open .mud-menu-item, .mud-popover-open .mud-list-item").First(i => i.TextContent.Contains("Télécharger")).Click());
        // The first interop argument is the name of the downloaded file.
        Bulles.WaitForAssertion(() => Assert.Equal("Facture_2026_0102.pdf", JSInterop.VerifyInvoke("telechargerFichier").Arguments[0]));
    }

    [Fact]
    public void Acquittement_TelechargerLeFichierDAcquittement()
    {
        var page = OuvrirCorbeille<PageEnvoi>();

        page.FindAll("tr.e-row").First(r => r.TextContent.Contains("Mandats_009")).QuerySelector(".row-openable").Click();
        // The Acquittement button expands a detail panel, and the test waits for it before
        // clicking the file label inside.
        Dialogues.WaitForAssertion(() => Dialogues.FindAll(".mud-dialog button").First(b => b.TextContent.Contains("Acquittement")).Click());
        Dialogues.WaitForAssertion(() => Assert.NotNull(Dialogues.Find(".panel-detail.mud-panel-expanded")));
        Dialogues.Find(".libelle-fichier-acquittement p").Click();

        Dialogues.WaitForAssertion(() => Assert.Equal("ACK_PESV2_2026_Mandats_009.xml", JSInterop.VerifyInvoke("telechargerFichier").Arguments[0]));
    }

    [Fact]
    public void Acquittement_NegatifMontreSesAnomalies()
    {
        var page = OuvrirCorbeille<PageEnvoi>();

        page.FindAll("tr.e-row").First(r => r.TextContent.Contains("Titres_010")).QuerySelector(".row-openable").Click();

        // A negative acknowledgement lists its anomalies in the viewer next to the error heading.
        Dialogues.WaitForAssertion(() => Assert.Contains("Imputation budgétaire inconnue", Dialogues.Markup));
        Assert.Contains("Erreur acquittement", Dialogues.Markup);
    }

    [Fact]
    public void TelechargerSortie_DUnFluxEnvoyeNonSigne_EstSonPes()
    {
        // Mandats_009 was sent unsigned, so its output is the plain PES, saved under the flow name
        // with .xml and ending with the closing PES_Aller tag.
        var sortie = TelechargerSortie("Mandats_009");

        Assert.Equal("PESV2_2026_Mandats_009.xml", JSInterop.VerifyInvoke("telechargerFichier").Arguments[0]);
        Assert.EndsWith("</PES_DepenseAller></PES_Aller>", sortie);
    }

    /// <summary>
    /// Coche le flux dans les éléments envoyés et télécharge sa sortie : le texte du fichier reçu.
    /// </summary>
    private string TelechargerSortie(string libelle)
    {
        // Opens the sent basket and ticks the flow whose output is wanted.
        var page = OuvrirCorbeille<PageEnvoi>();
        Cocher(page, libelle);

        page.FindAll(".barre-outils button").First(b => b.TextContent.Contains("sortie")).Click();

        // The download happens after the click, and VerifyInvoke throws until the interop call has
        // been recorded, so the method waits for it here.
        page.WaitForAssertion(() => JSInterop.VerifyInvoke("telechargerFichier"));
        // The third interop argument holds the file bytes, and they are decoded as UTF-8 for the
        // text assertions.
        return Encoding.UTF8.GetString((byte[])JSInterop.VerifyInvoke("telechargerFichier").Arguments[2]);
    }
}
