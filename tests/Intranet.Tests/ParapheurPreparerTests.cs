using System.IO.Compression;
using System.Net.Http.Json;
using AngleSharp.Dom;
using Authentification.Service;
using Authentification.Store;
using Bunit;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using Module.Parapheur.Preparer;
using MudBlazor;
using ClientDossier = Module.Parapheur.ClientApi.Dossier;
using ClientPreparer = Module.Parapheur.ClientApi.Preparer;
using ClientRecherche = Module.Parapheur.ClientApi.Recherche;
using ClientEmplacement = Module.Parapheur.ClientApi.Emplacement;

namespace Intranet.Tests;

/// <summary>
/// iXParapheur : préparer un dossier (Creer, DialogCreer, documents, identité, circuit, annexes, barre d'outils),
/// à travers les composants du module et ses ClientApi, contre stubs/Api.
/// </summary>
public class ParapheurPreparerTests : Environnement
{
    private static readonly byte[] Pdf = "%PDF-1.4\n1 0 obj<</Type/Catalog>>endobj\ntrailer<</Root 1 0 R>>\n%%EOF\n"u8.ToArray();

    public ParapheurPreparerTests()
    {
        Services.GetRequiredService<IAuthService>().Login("admin", "admin").GetAwaiter().GetResult();
        // Le menu que l'Intranet construit à la connexion : le module y lit les options de l'organisation (dépôt par URL...).
        new Module.Parapheur.Parapheur().ObtenirNavigation(Services.GetRequiredService<HttpClient>(), Services.GetRequiredService<IState<AuthentificationState>>().Value.Authentification).GetAwaiter().GetResult();
    }

    private static IElement Bouton<T>(IRenderedComponent<T> rendu, string texte) where T : IComponent =>
        rendu.FindAll("button").First(b => b.TextContent.Trim().Equals(texte, StringComparison.OrdinalIgnoreCase));

    private static void Deposer<T>(IRenderedComponent<T> rendu, params (string nom, byte[] contenu)[] fichiers) where T : IComponent =>
        ((IRenderedComponent<IComponent>)rendu).FindComponent<InputFile>().UploadFiles(fichiers.Select(f => InputFileContent.CreateFromBinary(f.contenu, f.nom)).ToArray());

    private static void Etape(IRenderedComponent<Creer> page, string libelle) =>
        page.FindAll("nav.custom-breadcrumb a").First(a => a.TextContent.Contains(libelle)).Click();

    private void Confirmer()
    {
        Dialogues.WaitForAssertion(() => Assert.Contains(Dialogues.FindAll(".mud-dialog button"), b => b.TextContent.Trim() is "Oui" or "Valider" or "Confirmer"));
        Dialogues.FindAll(".mud-dialog button").First(b => b.TextContent.Trim() is "Oui" or "Valider" or "Confirmer").Click();
    }

    /// <summary>
    /// Coche la ligne puis lance l'action de la barre ; repris si la liste s'est rechargée entre-temps (sélection perdue).
    /// </summary>
    private void CocherPuis<T>(IRenderedComponent<T> page, Func<IElement, bool> ligne, string action) where T : IComponent =>
        page.WaitForAssertion(() =>
        {
            bool Confirmation() => Dialogues.FindAll(".mud-dialog button").Any(b => b.TextContent.Trim() is "Oui" or "Valider" or "Confirmer");
            if (Confirmation())
                return;
            var caseACocher = page.FindAll("tr.e-row").First(ligne).QuerySelector("input[type=checkbox]");
            if (!caseACocher.IsChecked())
                caseACocher.Change(true);
            Bouton(page, action).Click();
            Assert.True(Confirmation());
        });

    private void AttendreMessage(string texte) => Messages.WaitForAssertion(() => Assert.Contains(texte, Messages.Markup));

    /// <summary>Choisit la ligne d'un utilisateur dans DialogActeurCircuit ouvert par le bouton donné, et valide.</summary>
    private void AjouterActeur<T>(IRenderedComponent<T> rendu, string bouton, string nom) where T : IComponent
    {
        rendu.WaitForElement(bouton).Click();
        Dialogues.WaitForAssertion(() => Assert.Contains(nom, Dialogues.Find("#tableau-utilisateurs").TextContent));
        // clic repris si la grille vient de se redessiner
        Dialogues.WaitForAssertion(() => Dialogues.FindAll("#tableau-utilisateurs tr.e-row").First(r => r.TextContent.Contains(nom)).Click());
        // Valider ne s'active qu'une fois la sélection rendue
        Dialogues.WaitForAssertion(() =>
        {
            var valider = Bouton(Dialogues, "Valider");
            Assert.False(valider.HasAttribute("disabled"));
            valider.Click();
        });
    }

    /// <summary>Nouveau dossier complet (document, nature, un signataire) prêt à enregistrer.</summary>
    private IRenderedComponent<Creer> NouveauDossier()
    {
        var page = Ouvrir<Creer>();
        page.WaitForAssertion(() => page.Find("nav.custom-breadcrumb"));
        Deposer(page, ("contrat.pdf", Pdf));
        page.WaitForAssertion(() => Assert.Contains(page.Instance.Fichiers, f => f.EstPrincipal && !f.UploadEnCours && f.Identifiant > 0));
        Etape(page, "Mon dossier");
        page.WaitForAssertion(() => Assert.NotNull(page.Instance.NatureSelectionne));
        Etape(page, "Acteurs");
        AjouterActeur(page, "#ajouter-signataire", "Moreau");
        page.WaitForAssertion(() => Assert.Single(page.Instance.ActeursCircuit));
        return page;
    }

    private static byte[] Zip(params string[] noms)
    {
        using var flux = new MemoryStream();
        using (var zip = new ZipArchive(flux, ZipArchiveMode.Create, true))
            foreach (string nom in noms)
            {
                using var entree = zip.CreateEntry(nom).Open();
                entree.Write(Pdf);
            }
        return flux.ToArray();
    }

    private static IElement Champ<T>(IRenderedComponent<T> rendu, string libelle) where T : IComponent =>
        rendu.FindAll(".mud-input-control").First(c => c.QuerySelector("label")?.TextContent.Trim() == libelle).QuerySelector("input, textarea");

    /// <summary>Copie (par le point CopierParapheur) d'un dossier semé en préparation ; rend l'identifiant de la copie.</summary>
    private async Task<int> Copie(string libelle)
    {
        var source = (await Services.GetRequiredService<ClientRecherche>().RechercherDossiers(15)).First(d => d.Libelle == libelle);
        return int.Parse(await Services.GetRequiredService<HttpClient>().GetStringAsync($"ParapheurDossiers/CopierParapheur?idMsg={source.Identifiant}"));
    }

    private static IElement Ligne(IRenderedComponent<Creer> page, string nom) => page.FindAll("tr").Last(r => r.TextContent.Contains(nom));

    private Task<Module.Parapheur.Modeles.Parapheur> Charger(int identifiant) =>
        Services.GetRequiredService<ClientDossier>().ChargerParapheur(identifiant);

    [Fact]
    public async Task Creer_RefuseSansDocumentNiNature_PuisTransmetLeDossier()
    {
        var page = Ouvrir<Creer>();
        page.WaitForAssertion(() => Bouton(page, "Sauvegarder"));

        Bouton(page, "Sauvegarder").Click();
        AttendreMessage("Un document principal est obligatoire");
        Deposer(page, ("contrat.pdf", Pdf));
        page.WaitForAssertion(() => Assert.Contains("contrat.pdf", page.Markup));
        page.WaitForAssertion(() => Assert.DoesNotContain(page.Instance.Fichiers, f => f.UploadEnCours));
        Bouton(page, "Sauvegarder").Click();
        AttendreMessage("Aucune nature sélectionnée");

        Etape(page, "Mon dossier");
        page.WaitForAssertion(() => Assert.NotNull(page.Instance.NatureSelectionne));
        Etape(page, "Acteurs");
        AjouterActeur(page, "#ajouter-signataire", "Moreau");
        page.WaitForAssertion(() => Assert.Single(page.Instance.ActeursCircuit));
        Bouton(page, "Transmettre").Click();

        AttendreMessage("Dossier « contrat » transmis");
        page.WaitForAssertion(() => Assert.EndsWith("/parapheur/preparer", Services.GetRequiredService<NavigationManager>().Uri));
        var parapheur = await Charger(page.Instance.Parapheur.Identifiant);
        Assert.Equal(12, parapheur.Etat);
        Assert.Equal("contrat.pdf", parapheur.DocumentPrincipal.Libelle);
    }

    [Fact]
    public async Task Documents_ZipAvecPrincipalChoisi_AnnexeRenommeeDiffuseeEtAnnexeRetiree()
    {
        var page = Ouvrir<Creer>();
        page.WaitForAssertion(() => Bouton(page, "Sauvegarder"));

        // Le dépôt attend le choix du document principal : il se poursuit pendant que le test répond au dialogue.
        var depot = Task.Run(() => Deposer(page, ("pieces.zip", Zip("a.pdf", "b.pdf", "c.pdf"))));
        Dialogues.WaitForAssertion(() => Assert.Contains("b.pdf", Dialogues.Markup));
        Dialogues.FindAll(".mud-list-item").First(i => i.TextContent.Contains("b.pdf")).Click();
        Bouton(Dialogues, "Valider").Click();
        await depot;
        page.WaitForAssertion(() => Assert.Equal(3, page.Instance.Fichiers.Count(f => f.Identifiant > 0 && !f.UploadEnCours)));
        Assert.Equal("b.pdf", page.Instance.Fichiers.Single(f => f.EstPrincipal).Libelle);

        Ligne(page, "a.pdf").QuerySelector("[aria-label=editerNomDocument]").Click();
        Dialogues.WaitForElement("input").Input("annexe-renommee");
        Bouton(Dialogues, "Valider").Click();
        page.WaitForAssertion(() => Assert.Contains("annexe-renommee.pdf", page.Markup));
        Ligne(page, "annexe-renommee.pdf").QuerySelector("input[aria-label='checkbox diffuser'], [aria-label='checkbox diffuser'] input").Change(true);
        Ligne(page, "c.pdf").QuerySelector("[aria-label=delete]").Click();
        page.WaitForAssertion(() => Assert.DoesNotContain("c.pdf", page.Markup));

        Etape(page, "Mon dossier");
        page.WaitForAssertion(() => Assert.NotNull(page.Instance.NatureSelectionne));
        Etape(page, "Acteurs");
        AjouterActeur(page, "#ajouter-signataire", "Moreau");
        page.WaitForAssertion(() => Assert.Single(page.Instance.ActeursCircuit));
        Bouton(page, "Sauvegarder").Click();
        AttendreMessage("Dossier enregistré");

        var parapheur = await Charger(page.Instance.Parapheur.Identifiant);
        Assert.Equal("b.pdf", parapheur.DocumentPrincipal.Libelle);
        var annexe = Assert.Single(parapheur.Annexes);
        Assert.Equal("annexe-renommee.pdf", annexe.Libelle);
        Assert.True(annexe.EstPublique);
    }

    [Fact]
    public async Task Documents_ZipDansUnDossierQuiASonPrincipal_NApporteQueDesAnnexes()
    {
        var page = Ouvrir<Creer>();
        page.WaitForAssertion(() => Bouton(page, "Sauvegarder"));
        Deposer(page, ("contrat.pdf", Pdf));
        page.WaitForAssertion(() => Assert.Contains(page.Instance.Fichiers, f => f.EstPrincipal && f.Identifiant > 0 && !f.UploadEnCours));

        // Aucun choix du principal n'est demandé (un dépôt qui l'attendrait resterait en suspens).
        var depot = Task.Run(() => Deposer(page, ("pieces.zip", Zip("a.pdf", "b.pdf"))));
        page.WaitForAssertion(() => Assert.Equal(3, page.Instance.Fichiers.Count(f => f.Identifiant > 0 && !f.UploadEnCours)));
        await depot;
        Assert.Equal("contrat.pdf", page.Instance.Fichiers.Single(f => f.EstPrincipal).Libelle);
    }

    /// <summary>Copie de « Note de service congés d'été » ouverte dans Préparer, un .docx déposé à côté de son PDF principal.</summary>
    private async Task<IRenderedComponent<Creer>> CopieAvecDocx()
    {
        int identifiant = await Copie("Note de service congés d'été");
        var page = Ouvrir<Creer>(p => p.Add(x => x.Identifiant, identifiant));
        page.WaitForAssertion(() => page.FindComponent<InputFile>());
        Deposer(page, ("note.docx", "Contenu de la note\nSeconde ligne"u8.ToArray()));
        page.WaitForAssertion(() => Assert.Contains(page.Instance.Fichiers, f => f.Libelle == "note.docx" && f.Identifiant > 0 && !f.UploadEnCours));
        return page;
    }

    [Fact]
    public async Task Documents_OfficeConvertiEnPdf_GardeSonPdfALEnregistrement()
    {
        var page = await CopieAvecDocx();

        Ligne(page, "note.docx").QuerySelectorAll("td")[7].QuerySelector("input").Change(true);
        Bouton(page, "Sauvegarder").Click();
        AttendreMessage("Dossier enregistré");

        Assert.NotNull((await Charger(page.Instance.Parapheur.Identifiant)).Annexes.Single(a => a.Libelle == "note.docx").IdentifiantPdf);
    }

    [Fact]
    public async Task Documents_OfficeDevenuPrincipal_RemplaceLAncienPrincipalAvecSonPdf()
    {
        var page = await CopieAvecDocx();

        Ligne(page, "note.docx").QuerySelector("[aria-label=principal]").Click();
        page.WaitForAssertion(() => Assert.Equal("note.docx", page.Instance.Fichiers.Single(f => f.EstPrincipal).Libelle));
        Bouton(page, "Sauvegarder").Click();
        AttendreMessage("Dossier enregistré");

        var parapheur = await Charger(page.Instance.Parapheur.Identifiant);
        Assert.Equal("note.docx", Assert.Single(parapheur.DocumentsPrincipaux).Libelle);
        Assert.NotNull(parapheur.DocumentPrincipal.IdentifiantPdf);
        Assert.Equal("Note de service congés d'été.pdf", Assert.Single(parapheur.Annexes).Libelle);
    }

    [Fact]
    public void DepuisUneUrl_PremierDocumentDUnNouveauDossier()
    {
        // Le bouchon télécharge le document à son adresse : une adresse de cette machine qui sert le PDF.
        var port = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        port.Start();
        string adresse = $"http://localhost:{((System.Net.IPEndPoint)port.LocalEndpoint).Port}/";
        port.Stop();
        using var serveur = new System.Net.HttpListener { Prefixes = { adresse } };
        serveur.Start();
        serveur.GetContextAsync().ContinueWith(t => t.Result.Response.Close(Pdf, false));

        var page = Ouvrir<Creer>();
        page.WaitForAssertion(() => Bouton(page, "Depuis une URL"));
        Bouton(page, "Depuis une URL").Click();
        Dialogues.WaitForElement("input").Change(adresse + "courrier.pdf");
        Bouton(Dialogues, "Valider").Click();
        page.WaitForAssertion(() => Assert.Contains(page.Instance.Fichiers, f => f.Libelle == "courrier.pdf" && f.EstPrincipal && f.Identifiant > 0));
    }

    [Fact]
    public async Task MonDossier_LibelleConfidentielEtObservateur_SontEnregistres()
    {
        int identifiant = await Copie("Note de service congés d'été");
        var page = Ouvrir<Creer>(p => p.Add(x => x.Identifiant, identifiant));
        page.WaitForAssertion(() => Assert.Contains("Ajouter des observateurs", page.Markup), TimeSpan.FromSeconds(30));

        Champ(page, "Nom du dossier").Change("Note de service modifiée");
        page.FindAll("label").First(l => l.TextContent.Trim() == "Confidentiel").QuerySelector("input").Change(true);
        Bouton(page, "Ajouter des observateurs").Click();
        Dialogues.WaitForAssertion(() => Assert.Contains("Paul Moreau", Dialogues.Markup));
        Dialogues.FindAll("label").First(l => l.TextContent.Contains("Paul Moreau")).QuerySelector("input").Change(true);
        Bouton(Dialogues, "Valider").Click();
        page.WaitForAssertion(() => Assert.Contains("Moreau", page.FindAll(".mud-table").Last(t => t.TextContent.Contains("Alerte au début du traitement")).TextContent));
        Bouton(page, "Sauvegarder").Click();
        AttendreMessage("Dossier enregistré");

        var parapheur = await Charger(identifiant);
        Assert.Equal("Note de service modifiée", parapheur.Libelle);
        Assert.True(parapheur.Configuration.Confidentiel);
        Assert.Single(parapheur.UtilisateursAInformer);
    }

    [Fact]
    public async Task Messages_EcritsPendantLaPreparation_SontEnregistres()
    {
        var page = NouveauDossier();
        Etape(page, "Messages");
        page.WaitForAssertion(() => Bouton(page, "Ajouter un message"));
        Bouton(page, "Ajouter un message").Click();
        Dialogues.WaitForElement("textarea").Input("Merci de signer avant vendredi.");
        Bouton(Dialogues, "Valider").Click();
        page.WaitForAssertion(() => Assert.Contains("Merci de signer avant vendredi.", page.Markup));
        Bouton(page, "Sauvegarder").Click();
        AttendreMessage("Dossier enregistré");

        var message = Assert.Single((await Charger(page.Instance.Parapheur.Identifiant)).Annotations);
        Assert.Equal(("Merci de signer avant vendredi.", "Alice Martin"), (message.Texte, message.RedacteurLibelle));
    }

    [Fact]
    public async Task Circuit_SignataireExterneFavoriEtEmplacementDeSignature()
    {
        var page = NouveauDossier();

        page.Find("#ajouter-signataire-externe").Click();
        Dialogues.WaitForAssertion(() => Champ(Dialogues, "Nom"));
        Champ(Dialogues, "Nom").Change("Durand");
        Champ(Dialogues, "Prénom").Change("Léa");
        Champ(Dialogues, "Adresse e-mail").Change("lea.durand@exemple.fr");
        Dialogues.FindAll("label").First(l => l.TextContent.Contains("Ajouter aux favoris")).QuerySelector("input").Change(true);
        Bouton(Dialogues, "Sauvegarder").Click();
        page.WaitForAssertion(() => Assert.Contains("lea.durand@exemple.fr", page.Markup));
        Assert.Contains(await Services.GetRequiredService<ClientPreparer>().ObtenirActeursExternesFavoris(), f => f.Email == "lea.durand@exemple.fr");

        page.Find("#placer-signatures").Click();
        Dialogues.WaitForAssertion(() => Assert.NotEmpty(Dialogues.FindAll(".signataire-pdf button")));
        Dialogues.FindAll(".signataire-pdf").First(s => s.TextContent.Contains("Durand")).QuerySelector("button").Click();
        Dialogues.WaitForAssertion(() => Assert.NotEmpty(Dialogues.FindAll(".emplacement")));
        Bouton(Dialogues, "Valider").Click();
        AttendreMessage("Emplacements de signature enregistrés");
        page.WaitForAssertion(() => Assert.Equal(1, page.Instance.Emplacements));
        Bouton(page, "Sauvegarder").Click();
        AttendreMessage("Dossier enregistré");

        var parapheur = await Charger(page.Instance.Parapheur.Identifiant);
        Assert.Contains(parapheur.Circuits, c => c.ActeursExterne.Any(a => a.Email == "lea.durand@exemple.fr"));
        Assert.Single(await Services.GetRequiredService<ClientEmplacement>().RecupererEmplacement(parapheur.DocumentPrincipal.Identifiant));
    }

    [Fact]
    public async Task BarreOutils_CopierTransmettreSupprimer_EtDialogueDeCreationAnnule()
    {
        var page = Ouvrir<PagePreparer>();
        page.WaitForAssertion(() => Assert.Contains("Note de service congés d'été", page.Markup));

        Bouton(page, "Préparer").Click();
        Dialogues.WaitForAssertion(() => Assert.Contains("Mode assistant", Dialogues.Markup));
        Deposer(Dialogues, ("brouillon.pdf", Pdf));
        var creer = Dialogues.FindComponent<Creer>();
        Dialogues.WaitForAssertion(() => Assert.Contains(creer.Instance.Fichiers, f => f.Identifiant > 0 && !f.UploadEnCours));
        int brouillon = creer.Instance.Parapheur.Identifiant;
        Bouton(Dialogues, "Annuler").Click();
        Dialogues.WaitForAssertion(() => Assert.DoesNotContain("Mode assistant", Dialogues.Markup));
        Assert.Null((await Services.GetRequiredService<ClientRecherche>().RechercherDossiers(15)).FirstOrDefault(d => d.Identifiant == brouillon));

        int Copies() => page.FindAll("tr.e-row").Count(r => r.TextContent.Contains("(copie)"));
        foreach (string action in new[] { "Transmettre", "Supprimer" })
        {
            int avant = Copies();
            CocherPuis(page, r => r.TextContent.Contains("Note de service congés d'été") && !r.TextContent.Contains("copie"), "Copier");
            Confirmer();
            page.WaitForAssertion(() => Assert.Equal(avant + 1, Copies()));
            while (page.FindAll("tr.e-row input[type=checkbox]").FirstOrDefault(c => c.IsChecked()) is { } cochee)
                cochee.Change(false);
            CocherPuis(page, r => r.TextContent.Contains("(copie)"), action);
            Confirmer();
            page.WaitForAssertion(() => Assert.Equal(avant, Copies()));
        }
        Assert.Contains(await Services.GetRequiredService<ClientRecherche>().RechercherDossiers(13), d => d.Libelle == "Note de service congés d'été (copie)");
    }

    [Fact]
    public async Task AnnexesDeFormulaire_VersionsEtContact_EtEtiquetteDansAnnoter()
    {
        var page = Ouvrir<Creer>();
        page.WaitForAssertion(() => Bouton(page, "Annexes depuis un formulaire"));
        Bouton(page, "Annexes depuis un formulaire").Click();
        Dialogues.WaitForAssertion(() => Dialogues.FindComponent<DialogFormulaire>());
        var formulaire = Dialogues.FindComponent<DialogFormulaire>();
        formulaire.WaitForAssertion(() => Assert.Contains(formulaire.Instance.ModelesFormulaire, m => m.Libelle == "Demande de congés"));
        var choix = Dialogues.FindComponent<MudAutocomplete<Module.Parapheur.Modeles.ModeleFormulaire>>();
        await choix.InvokeAsync(() => choix.Instance.SelectOptionAsync(formulaire.Instance.ModelesFormulaire.First(m => m.Libelle == "Demande de congés")));
        Dialogues.WaitForAssertion(() => Assert.Contains($"Form/conges-2026?mode=iframe&idMsg={page.Instance.Parapheur.Identifiant}", Dialogues.Find("iframe").GetAttribute("src")));
        // La page V4 de l'iframe enregistre la saisie ; Valider reprend son PDF, qui devient le document principal.
        var enregistrement = await Services.GetRequiredService<HttpClient>().PostAsJsonAsync("api/formulaire/v4/annexe",
            new { token = "conges-2026", idMessage = page.Instance.Parapheur.Identifiant, valeurs = "{\"nom\":\"Lefèvre\"}" });
        enregistrement.EnsureSuccessStatusCode();
        Bouton(Dialogues, "Valider").Click();
        page.WaitForAssertion(() => Assert.Contains(page.Instance.Fichiers, f => f.Libelle == "Demande de congés.pdf" && f.EstPrincipal && f.IsFormulaire));

        Module.Parapheur.Parapheur.VersionAllegee = true;
        try
        {
            var allegee = Ouvrir<Creer>();
            allegee.WaitForElement("#detail-version").Click();
            Dialogues.WaitForAssertion(() => Bouton(Dialogues, "Contactez-nous"));
            Assert.Contains("Placer l’image de signature sur le document", Dialogues.Find("table").TextContent);
            Bouton(Dialogues, "Contactez-nous").Click();
            Dialogues.WaitForAssertion(() => Champ(Dialogues, "Votre adresse email"));
            Champ(Dialogues, "Votre adresse email").Input("mairie@exemple.fr");
            Champ(Dialogues, "Sujet de votre demande").Input("Offre iXParapheur");
            Champ(Dialogues, "Votre message").Input("Merci de me rappeler.");
            Dialogues.FindAll("button").Last(b => b.TextContent.Trim() == "Valider").Click();
            AttendreMessage("Votre demande a bien été enregistrée");

            // La version allégée suit l'option ModeLight de l'organisation, que le menu relit (désactivée dans les données semées).
            await new Module.Parapheur.Parapheur().ObtenirNavigation(Services.GetRequiredService<HttpClient>(), Services.GetRequiredService<IState<AuthentificationState>>().Value.Authentification);
            Assert.False(Module.Parapheur.Parapheur.VersionAllegee);
        }
        finally
        {
            Module.Parapheur.Parapheur.VersionAllegee = false;
        }

        var dossier = NouveauDossier();
        await dossier.InvokeAsync(() => Services.GetRequiredService<IDialogService>().ShowAsync<Module.Parapheur.Composants.Dialog.Annoter>(string.Empty,
            new DialogParameters { { "Parapheur", dossier.Instance.Parapheur }, { "Fichiers", dossier.Instance.Fichiers }, { "AfficherSigner", false } }));
        Dialogues.WaitForElement("#ajouter-etiquette").Click();
        Dialogues.WaitForElement("textarea").Input("À relire avant signature");
        Dialogues.FindAll("button").Last(b => b.TextContent.Trim() == "Valider").Click();
        AttendreMessage("Étiquette enregistrée");
        Dialogues.WaitForAssertion(() => Assert.Contains("À relire avant signature", Dialogues.Find(".etiquettes").TextContent));
        var annotations = await Services.GetRequiredService<Module.Parapheur.ClientApi.AnnotationPdf>().ChargerAnnotations(dossier.Instance.Fichiers.First().Identifiant);
        Assert.Contains("Alice Martin, le ", System.Text.Encoding.UTF8.GetString(Assert.Single(annotations).Contenu));
    }
}
