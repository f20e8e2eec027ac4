using Authentification.Service;
using Authentification.Store;
using Bunit;
using Fluxor;
using Microsoft.Extensions.DependencyInjection;
using Module.Parapheur.ClientApi;
using Module.Parapheur.Composants.Actions;
using Partage.Composants;
using Certificat = Partage.Composants.Modeles.Certificat;
using Dossier = Module.Parapheur.Modeles.Dossier;

namespace Intranet.Tests;

/// <summary>
/// Module.Parapheur, actions du circuit (visa, refus, signature, clôture, interruption...) sur les listes, contre
/// stubs/Api. Chaque test travaille sur une copie neuve d'un dossier semé, que d'autres tests ne touchent pas.
/// </summary>
public class ParapheurPartie3Tests : Environnement
{
    private HttpClient Http => Services.GetRequiredService<HttpClient>();

    /// <summary>
    /// Connexion, puis le menu que l'Intranet construit : le module y lit les options de l'organisation.
    /// </summary>
    private void Connecter(string utilisateur)
    {
        Services.GetRequiredService<IAuthService>().Login(utilisateur, utilisateur).GetAwaiter().GetResult();
        var authentification = Services.GetRequiredService<IState<AuthentificationState>>().Value.Authentification;
        new Module.Parapheur.Parapheur().ObtenirNavigation(Http, authentification).GetAwaiter().GetResult();
    }

    private List<Dossier> Liste(int etat) => Services.GetRequiredService<Recherche>().RechercherDossiers(etat).GetAwaiter().GetResult();

    private Dossier Charger(int id) => Services.GetRequiredService<Module.Parapheur.ClientApi.Dossier>().ChargerDossier(id).GetAwaiter().GetResult();

    /// <summary>
    /// Copie du dossier semé, transmise par l'utilisateur connecté : son circuit commence.
    /// </summary>
    private int CopieTransmise(string libelle)
    {
        var source = new[] { 15, 200, 13, 12 }.SelectMany(Liste).First(d => d.Libelle == libelle);
        int id = int.Parse(Http.GetStringAsync($"ParapheurDossiers/CopierParapheur?idMsg={source.Identifiant}").Result);
        Assert.True(Services.GetRequiredService<Preparer>().Transmettre(id).Result);
        return id;
    }

    private void Viser(int id) =>
        Assert.True(Services.GetRequiredService<Signature>().ActionServeurSiPossibleViser(Charger(id)).Result);

    /// <summary>
    /// L'action, placée comme la barre d'outils la place, sur la liste de l'état avec le dossier coché.
    /// </summary>
    private (IRenderedComponent<TAction> action, List<Dossier> liste) Action<TAction>(int etat, int id) where TAction : BoutonAction<Dossier>
    {
        var liste = Liste(etat);
        liste.Single(d => d.Identifiant == id).Selectionne = true;
        return (Ouvrir<TAction>(p => p.Add(a => a.Dossiers, liste).Add(a => a.Etat, etat)), liste);
    }

    private void Cliquer(string texte) =>
        Dialogues.WaitForAssertion(() => Dialogues.FindAll(".mud-dialog button").Last(b => b.TextContent.Trim() == texte).Click());

    private void Saisir(string libelle, string texte) =>
        Dialogues.WaitForAssertion(() => Dialogues.FindAll(".mud-input-control").First(c => c.TextContent.Contains(libelle))
            .QuerySelector("input, textarea").Input(texte));

    [Fact]
    public void VisaIntermediaire_AjouteParLeViseurPuisAnnuleDepuisLeSuivi()
    {
        Connecter("admin");
        int id = CopieTransmise("Convocation du conseil municipal");

        var (visa, aViser) = Action<VisaIntermediaire>(13, id);
        visa.Find("button").Click();
        Dialogues.WaitForAssertion(() => Dialogues.FindAll(".mud-list-item").First(l => l.TextContent.Contains("Dupont")).Click());
        Cliquer("Valider");
        visa.WaitForAssertion(() => Assert.DoesNotContain(aViser, d => d.Identifiant == id));
        Assert.Equal(3, Charger(id).EtapeEnCours.IdentifiantResponsable);

        var (annuler, suivi) = Action<AnnulerVisaIntermediaire>(200, id);
        annuler.Find("button").Click();
        Cliquer("Valider");
        annuler.WaitForAssertion(() => Assert.Contains(Liste(13), d => d.Identifiant == id));
        Assert.Contains(suivi, d => d.Identifiant == id);
    }

    [Fact]
    public void Refuser_MotifLibreTropLongOuVideRefuse_PuisDossierRefuseAvecSonMotif()
    {
        Connecter("admin");
        int id = CopieTransmise("Arrêté de voirie rue des Lilas");

        var (refuser, aViser) = Action<Refuser>(13, id);
        refuser.Find("button").Click();
        Dialogues.WaitForAssertion(() => Dialogues.Find(".mud-select .mud-input-control").Click());
        Bulles.WaitForAssertion(() => Bulles.FindAll(".mud-list-item").Last(l => l.TextContent.Contains("Autre")).Click());

        Saisir("Motif de refus", "");
        Dialogues.WaitForAssertion(() => Assert.True(Dialogues.FindAll(".mud-dialog button").Last(b => b.TextContent.Trim() == "Valider").HasAttribute("disabled")));
        Saisir("Motif de refus", new string('x', 251));
        Cliquer("Valider");
        Assert.Contains(aViser, d => d.Identifiant == id);
        Saisir("Motif de refus", "Plan de voirie manquant");
        Cliquer("Valider");

        refuser.WaitForAssertion(() => Assert.DoesNotContain(aViser, d => d.Identifiant == id));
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
        Viser(id);
        Connecter("admin");

        var (signer, aSigner) = Action<Signer>(12, id);
        signer.Find("button").Click();
        Cliquer("Valider");
        Saisir("Certificat", "CERT-SERVEUR-FINANCES");
        Saisir("Mot de passe", "helios");
        Cliquer("Valider");

        signer.WaitForAssertion(() => Assert.DoesNotContain(aSigner, d => d.Identifiant == id));
        Assert.Equal(2, Charger(id).Etat);
        var historique = Services.GetRequiredService<Module.Parapheur.ClientApi.Dossier>().ObtenirHistorique(id).Result;
        Assert.Contains(historique, h => h.Utilisateur.ChaineUtilisateurs.StartsWith("Signature"));
    }

    [Fact]
    public void Suivi_CloturerUnDossierTraite_EtInterrompreUnCircuitAvecSonMotif()
    {
        Connecter("admin");
        int traite = CopieTransmise("Arrêté portant nomination");
        Viser(traite);
        Assert.True(Services.GetRequiredService<Signature>().ActionServeurPossible(Charger(traite), new Certificat { Identifiant = "CERT-SERVEUR-FINANCES", MotdePasse = "helios" }).Result);
        int enCours = CopieTransmise("Arrêté portant nomination");

        var (cloturer, suivi) = Action<Cloturer>(200, traite);
        cloturer.Find("button").Click();
        Cliquer("Valider");
        cloturer.WaitForAssertion(() => Assert.DoesNotContain(suivi, d => d.Identifiant == traite));
        Assert.Equal(100, Charger(traite).Etat);

        var (interrompre, _) = Action<Interrompre>(200, enCours);
        interrompre.Find("button").Click();
        Saisir("Motif", "Nomination reportée");
        Cliquer("Valider");
        interrompre.WaitForAssertion(() => Assert.Equal(8, Charger(enCours).Etat));
        Assert.Equal("Nomination reportée", Charger(enCours).Commentaire);
    }
}
