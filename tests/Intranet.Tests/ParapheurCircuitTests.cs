using System.Net.Http.Json;
using Authentification.Service;
using Authentification.Store;
using Bunit;
using Fluxor;
using Microsoft.Extensions.DependencyInjection;
using Module.Parapheur.ClientApi;
using Module.Parapheur.Composants.Dossier;
using Module.Parapheur.Composants.Pages;
using Module.Parapheur.Signer;
using Module.Parapheur.Suivi;
using Module.Parapheur.Viser;

namespace Intranet.Tests;

/// <summary>
/// iXParapheur : actions du circuit depuis les listes (visa, visa intermédiaire, récupération, refus,
/// signature, clôture, interruption) et messages du dossier, contre stubs/Api. Chaque test travaille sur une copie
/// neuve d'un dossier semé.
/// </summary>
public class ParapheurCircuitTests : Environnement
{
    public ParapheurCircuitTests()
    {
        // Écran de bureau : les actions masquées sur petit écran (Récupérer) et la colonne de la visualisation s'affichent.
        JSInterop.Setup<MudBlazor.Services.BrowserWindowSize>("mudResizeListener.getBrowserWindowSize")
            .SetResult(new MudBlazor.Services.BrowserWindowSize { Width = 1920, Height = 1080 });
    }

    private HttpClient Http => Services.GetRequiredService<HttpClient>();

    private Module.Parapheur.Modeles.Dossier Charger(int id) => Services.GetRequiredService<Dossier>().ChargerDossier(id).GetAwaiter().GetResult();

    /// <summary>
    /// Connexion, puis le menu que l'Intranet construit : le module y lit les options de l'organisation.
    /// </summary>
    private void Connecter(string utilisateur)
    {
        Services.GetRequiredService<IAuthService>().Login(utilisateur, utilisateur).GetAwaiter().GetResult();
        var authentification = Services.GetRequiredService<IState<AuthentificationState>>().Value.Authentification;
        new Module.Parapheur.Parapheur().ObtenirNavigation(Http, authentification).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Copie du dossier semé, transmise par l'utilisateur connecté : son circuit commence.
    /// </summary>
    private int CopieTransmise(string libelle)
    {
        var source = new[] { 15, 200, 13, 12 }.SelectMany(e => Services.GetRequiredService<Recherche>().RechercherDossiers(e).Result).First(d => d.Libelle == libelle);
        int id = int.Parse(Http.GetStringAsync($"ParapheurDossiers/CopierParapheur?idMsg={source.Identifiant}").Result);
        Assert.True(Services.GetRequiredService<Preparer>().Transmettre(id).Result);
        return id;
    }

    /// <summary>
    /// La liste routée, le dossier coché.
    /// </summary>
    private IRenderedComponent<T> Cocher<T>(int id) where T : PageBase
    {
        var page = Ouvrir<T>();
        page.WaitForAssertion(() => Assert.Contains(page.Instance.Dossiers, d => d.Identifiant == id));
        string libelle = page.Instance.Dossiers.First(d => d.Identifiant == id).Libelle;
        // Plusieurs copies portent le même libellé : la ligne de même rang que le dossier dans la liste.
        int rang = page.Instance.Dossiers.Where(d => d.Libelle == libelle).ToList().FindIndex(d => d.Identifiant == id);
        page.WaitForAssertion(() => page.FindAll("tr.e-row").Where(r => r.TextContent.Contains(libelle)).ElementAt(rang).QuerySelector("input[type=checkbox]").Change(true));
        return page;
    }

    private static void Action<T>(IRenderedComponent<T> page, string libelle) where T : PageBase =>
        page.WaitForAssertion(() => page.FindAll(".barre-outils button").First(b => b.TextContent.Trim() == libelle && !b.HasAttribute("disabled")).Click());

    private static void Quitte<T>(IRenderedComponent<T> page, int id) where T : PageBase
    {
        page.WaitForAssertion(() => Assert.DoesNotContain(page.Instance.Dossiers, d => d.Identifiant == id));
    }

    private void Cliquer(string texte) =>
        Dialogues.WaitForAssertion(() => Dialogues.FindAll(".mud-dialog button").Last(b => b.TextContent.Trim() == texte).Click());

    /// <summary>
    /// Frappe (champ immédiat) puis sortie du champ (champ validé à la sortie).
    /// </summary>
    private void Saisir(string libelle, string texte) =>
        Dialogues.WaitForAssertion(() =>
        {
            var champ = Dialogues.FindAll(".mud-input-control").First(c => c.TextContent.Contains(libelle)).QuerySelector("input, textarea");
            champ.Input(texte);
            champ.Change(texte);
        });

    [Fact]
    public void Viser_AvecUnVisaIntermediaire_PuisRecupererLeDossierVise()
    {
        Connecter("admin");
        int id = CopieTransmise("Note budgétaire du troisième trimestre");

        var viser = Cocher<PageViser>(id);
        Action(viser, "Visa intermédiaire");
        Dialogues.WaitForAssertion(() => Dialogues.FindAll(".mud-list-item").First(l => l.TextContent.Contains("Dupont")).Click());
        Cliquer("Valider");
        Quitte(viser, id);

        Connecter("jdupont");
        viser = Cocher<PageViser>(id);
        Action(viser, "Viser");
        Cliquer("Valider");
        Quitte(viser, id);

        Connecter("admin");
        viser = Cocher<PageViser>(id);
        Action(viser, "Viser");
        Cliquer("Valider");
        Quitte(viser, id);
        Assert.Equal(12, Charger(id).Etat);

        Action(viser, "Récupérer");
        Dialogues.WaitForAssertion(() => Dialogues.FindAll("tr").First(r => r.TextContent.Contains("Note budgétaire du troisième trimestre (copie)")).Click());
        Cliquer("Reprendre");
        Cliquer("Valider");
        Dialogues.WaitForAssertion(() => Assert.DoesNotContain(Dialogues.FindAll("tr"), r => r.TextContent.Contains("Note budgétaire du troisième trimestre (copie)")));
        Cliquer("Fermer");
        viser.WaitForAssertion(() => Assert.Contains(viser.Instance.Dossiers, d => d.Identifiant == id));
        Assert.Equal(13, Charger(id).Etat);
    }

    [Fact]
    public void VisaIntermediaire_LeDemandeurLeSuit_SonDelegueLAnnuleDepuisLeSuivi()
    {
        Connecter("admin");
        int id = CopieTransmise("Courrier au préfet");
        Connecter("jdupont");
        var viser = Cocher<PageViser>(id);
        Action(viser, "Visa intermédiaire");
        Dialogues.WaitForAssertion(() => Dialogues.FindAll(".mud-list-item").First(l => l.TextContent.Contains("Moreau")).Click());
        Cliquer("Valider");
        Quitte(viser, id);
        Cocher<PageSuivi>(id);

        // admin a reçu de jdupont une délégation permanente.
        Connecter("admin");
        var suivi = Cocher<PageSuivi>(id);
        _ = suivi.InvokeAsync(() => suivi.Instance.AfficherMessage(suivi.Instance.Dossiers.First(d => d.Identifiant == id)));
        Dialogues.WaitForAssertion(() => Dialogues.FindAll(".mud-list-item").First(e => e.TextContent.Trim() == "Annuler le visa intermédiaire").Click());
        Cliquer("Valider");

        Messages.WaitForAssertion(() => Assert.Contains("est supprimé", Messages.Markup));
        Assert.False(Charger(id).PossedeUnVisaIntermediaire);
    }

    [Fact]
    public void Refuser_MotifLibreTropLongOuVideRefuse_PuisDossierRefuseAvecSonMotif()
    {
        Connecter("admin");
        int id = CopieTransmise("Arrêté de voirie rue des Lilas");

        var viser = Cocher<PageViser>(id);
        Action(viser, "Refuser");
        Dialogues.WaitForAssertion(() => Dialogues.Find(".mud-select .mud-input-control").Click());
        Bulles.WaitForAssertion(() => Bulles.FindAll(".mud-list-item").Last(l => l.TextContent.Contains("Autre")).Click());
        Dialogues.WaitForAssertion(() => Assert.Equal("Autre", Dialogues.Find(".mud-select input").GetAttribute("value")));
        Saisir("Motif de refus", "");
        Dialogues.WaitForAssertion(() => Assert.True(Dialogues.FindAll(".mud-dialog button").Last(b => b.TextContent.Trim() == "Valider").HasAttribute("disabled")));
        Saisir("Motif de refus", new string('x', 251));
        Cliquer("Valider");
        Assert.Equal(13, Charger(id).Etat);
        Saisir("Motif de refus", "Plan de voirie manquant");
        Cliquer("Valider");

        Quitte(viser, id);
        var refuse = Charger(id);
        Assert.Equal(14, refuse.Etat);
        Assert.Contains("Plan de voirie manquant", refuse.ObtenirMotifRefus());
    }

    [Fact]
    public void Signer_ParLeCertificatDuServeur_LeDossierQuitteLaListeEtEstTraite()
    {
        Connecter("admin");
        int id = CopieTransmise("Courrier au préfet");
        Connecter("jdupont");
        Assert.True(Services.GetRequiredService<Signature>().ActionServeurSiPossibleViser(Charger(id)).Result);
        Connecter("admin");

        var signer = Cocher<PageSigner>(id);
        Action(signer, "Signer");
        Cliquer("Valider");
        Saisir("Certificat", "CERT-SERVEUR-FINANCES");
        Saisir("Mot de passe", "helios");
        Cliquer("Valider");

        Quitte(signer, id);
        Assert.Equal(2, Charger(id).Etat);
        var historique = Services.GetRequiredService<Dossier>().ObtenirHistorique(id).Result;
        Assert.Contains(historique, h => h.Utilisateur.ChaineUtilisateurs.StartsWith("Signature"));
    }

    [Fact]
    public async Task SignatureLocale_FinaliseeSeulementApresLeDepotDuPdfSigne()
    {
        // Ce que DialogSigner fait pour un certificat local : dépôt du PDF signé par l'agent, puis finalisation.
        Connecter("admin");
        var dossier = (await Services.GetRequiredService<Recherche>().RechercherDossiers(12)).First(d => d.Libelle == "Arrêté portant nomination");
        var signature = Services.GetRequiredService<Signature>();
        var principal = (await Services.GetRequiredService<Dossier>().ChargerParapheur(dossier.Identifiant)).DocumentPrincipal;

        Assert.False(await signature.FinaliserSignature(dossier.Identifiant));
        Assert.False(await signature.DefinirFichier("pas un pdf"u8.ToArray(), principal.Identifiant));
        Assert.True(await signature.DefinirFichier(await signature.ObtenirFichier(principal.Identifiant), principal.Identifiant));
        Assert.True(await signature.FinaliserSignature(dossier.Identifiant));
        Assert.Equal(2, Charger(dossier.Identifiant).Etat);
    }

    [Fact]
    public void Suivi_CloturerUnDossierTraite_EtInterrompreUnCircuitAvecSonMotif()
    {
        Connecter("admin");
        int traite = CopieTransmise("Arrêté portant nomination");
        Assert.True(Services.GetRequiredService<Signature>().ActionServeurSiPossibleViser(Charger(traite)).Result);
        Assert.True(Services.GetRequiredService<Signature>().ActionServeurPossible(Charger(traite),
            new Partage.Composants.Modeles.Certificat { Identifiant = "CERT-SERVEUR-FINANCES", MotdePasse = "helios" }).Result);
        int enCours = CopieTransmise("Courrier de réclamation voirie");

        var suivi = Cocher<PageSuivi>(traite);
        Action(suivi, "Clôturer");
        Cliquer("Valider");
        Quitte(suivi, traite);
        Assert.Equal(100, Charger(traite).Etat);

        suivi = Cocher<PageSuivi>(enCours);
        Action(suivi, "Interrompre");
        Saisir("Motif", "Nomination reportée");
        Cliquer("Valider");
        Messages.WaitForAssertion(() => Assert.Contains("est interrompu", Messages.Markup));
        Assert.Equal(8, Charger(enCours).Etat);
        Assert.Equal("Nomination reportée", Charger(enCours).Commentaire);
    }

    [Fact]
    public void Messages_UnMessageAjouteDepuisLeMenuDuDossier()
    {
        Connecter("admin");
        int id = CopieTransmise("Courrier de réclamation voirie");
        Ouvrir<PageViser>();
        var page = OuvrirVisualisationParapheur(id, 13);
        page.WaitForAssertion(() => page.FindAll(".mud-menu-item, .mud-list-item").First(e => e.TextContent.Trim().StartsWith("Messages")).Click());

        page.WaitForAssertion(() => page.FindAll("button").First(b => b.TextContent.Trim().StartsWith("Ajouter") && b.TextContent.Contains("message")).Click());
        Saisir("Texte", "Chiffres à vérifier avant signature");
        Cliquer("Valider");

        page.WaitForAssertion(() => Assert.Contains("Chiffres à vérifier avant signature", page.Markup));
        Assert.Contains(Services.GetRequiredService<Dossier>().ChargerParapheur(id).Result.Annotations, a => a.Texte == "Chiffres à vérifier avant signature");
    }

    [Fact]
    public async Task ModifierLeCircuit_LeViseurAjouteEstEnregistreAvecSonNomEtHistorise()
    {
        Connecter("admin");
        int id = CopieTransmise("Courrier au préfet");
        Ouvrir<PageViser>();
        var page = OuvrirVisualisationParapheur(id, 13);

        page.FindAll("button").First(b => b.TextContent.Trim() == "Modifier").Click();
        Cliquer("Ajouter un viseur");
        Dialogues.WaitForAssertion(() => Dialogues.FindAll("tr.e-row").Last(r => r.TextContent.Contains("Moreau")).Click());
        Cliquer("Valider");
        Cliquer("Valider");

        async Task<bool> Historise() => (await Services.GetRequiredService<Dossier>().ObtenirHistorique(id)).Any(h => h.Type == Module.Parapheur.Modeles.Historique.TypeHistorique.ModificationCircuit);
        for (int i = 0; i < 120 && !await Historise(); i++)
            await Task.Delay(250);
        Assert.True(await Historise());
        var parapheur = await Services.GetRequiredService<Dossier>().ChargerParapheur(id);
        Assert.Contains(parapheur.Circuits, c => c.Libelle == "Paul Moreau" && !c.Etat);
    }

    [Fact]
    public async Task PlacerUneSignature_RelueUneFoisSurSaPage()
    {
        Connecter("admin");
        int id = CopieTransmise("Arrêté de délégation de signature");
        var parapheur = await Services.GetRequiredService<Dossier>().ChargerParapheur(id);
        Ouvrir<PageViser>();
        // Ce qu'ouvre « Placer une signature » du menu du dossier (Apercu.Annoter(true)) ; le dossier a deux PDF.
        Task Placer() => Dialogues.InvokeAsync(() => Services.GetRequiredService<MudBlazor.IDialogService>().ShowAsync<Module.Parapheur.Composants.Dialog.Annoter>("Placement des signatures",
            new MudBlazor.DialogParameters { { "Parapheur", parapheur }, { "Fichiers", parapheur.DocumentsPrincipaux.Concat(parapheur.Annexes).ToList() } }));

        await Placer();
        Dialogues.WaitForAssertion(() => Dialogues.FindAll(".signataire-pdf").First(s => s.TextContent.Contains("Paul Moreau")).QuerySelector("button").Click());
        Cliquer("Valider");
        Dialogues.WaitForAssertion(() => Assert.Empty(Dialogues.FindAll(".dialog-annoter")));
        await Placer();

        Dialogues.WaitForAssertion(() => Assert.Equal("1", Assert.Single(Dialogues.FindAll(".emplacement")).QuerySelector("input").GetAttribute("value")));
    }

    [Fact]
    public async Task ModificationFormulaire_LaSaisieModifieeRendUnNouveauPdf()
    {
        Connecter("admin");
        int id = CopieTransmise("Courrier de réclamation voirie");
        // Formulaire joint par la page V4 (comme depuis la préparation) : le dossier en garde la saisie.
        (await Http.PostAsJsonAsync("api/formulaire/v4/annexe", new { token = "conges-2026", idMessage = id, valeurs = "{\"nom\":\"Avant\"}" })).EnsureSuccessStatusCode();
        await Services.GetRequiredService<Preparer>().RecupererAnnexesFormulairesUtilisateur(id);
        var parapheur = await Services.GetRequiredService<Dossier>().ChargerParapheur(id);
        string jeton = Assert.Single(parapheur.FormulaireCompletes).TokenFormulaireUtilisateur;
        Ouvrir<PageViser>();

        // Ce qu'ouvre « Éditer le formulaire » du menu des documents (Helpers.Fichiers.OuvrirDialogModificationFormulaire).
        var dialogue = await Dialogues.InvokeAsync(() => Services.GetRequiredService<MudBlazor.IDialogService>().ShowAsync<DialogModificationFormulaire>(
            string.Empty, new MudBlazor.DialogParameters { { "IdMessage", id }, { "TokenFormulaire", jeton } }));
        Dialogues.WaitForAssertion(() => Assert.Contains($"Form/Edit/{jeton}?mode=iframe&idMsg={id}", Dialogues.Find("iframe").GetAttribute("src")));
        // Le ticket de la page V4 est le jeton de la session, et non le nom de l'utilisateur.
        Assert.EndsWith($"ticket={Http.DefaultRequestHeaders.Authorization.Parameter}", Dialogues.Find("iframe").GetAttribute("src"));
        (await Http.PostAsJsonAsync("api/formulaire/v4/annexe", new { token = jeton, idMessage = id, valeurs = "{\"nom\":\"Durand\"}" })).EnsureSuccessStatusCode();
        Cliquer("Valider");

        var nouveau = Assert.Single((List<Module.Parapheur.Modeles.Fichier>)(await dialogue.Result).Data);
        var contenu = await Services.GetRequiredService<Annexe>().ObtenirAnnexe(nouveau.Identifiant);
        Assert.Contains("Nom : Durand", System.Text.Encoding.Latin1.GetString(contenu));
    }
}
