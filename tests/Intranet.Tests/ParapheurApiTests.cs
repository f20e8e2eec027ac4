using Authentification.Service;
using Microsoft.Extensions.DependencyInjection;
using Module.Parapheur.ClientApi;
using Certificat = Partage.Composants.Modeles.Certificat;

namespace Intranet.Tests;

/// <summary>
/// Module.Parapheur : règles du circuit telles que les clients de l'API du module les vivent contre stubs/Api
/// (transmission, visa, signature, refus, signature locale, recherche par état, organisation de la session).
/// </summary>
public class ParapheurApiTests : Environnement
{
    private Recherche ClientRecherche => Services.GetRequiredService<Recherche>();
    private Signature ClientSignature => Services.GetRequiredService<Signature>();
    private Dossier ClientDossier => Services.GetRequiredService<Dossier>();

    private void Connecter(string utilisateur) =>
        Services.GetRequiredService<IAuthService>().Login(utilisateur, utilisateur).GetAwaiter().GetResult();

    private async Task<Module.Parapheur.Modeles.Dossier> DansLaPage(int etat, string libelle) =>
        (await ClientRecherche.RechercherDossiers(etat)).SingleOrDefault(d => d.Libelle == libelle);

    [Fact]
    public async Task Circuit_TransmisViseSigne_LeDossierEstTraiteDansLeSuivi()
    {
        const string libelle = "Courrier de réponse à M. Lefèvre";
        Connecter("admin");
        Assert.True(await Services.GetRequiredService<Preparer>().Transmettre((await DansLaPage(15, libelle)).Identifiant));

        Connecter("jdupont");
        var aViser = await DansLaPage(13, libelle);
        Assert.True(aViser.EtapeEnCours.UtilisateurPossedeDroit);
        Assert.True(await ClientSignature.ActionServeurSiPossibleViser(aViser));
        Assert.Null(await DansLaPage(13, libelle));

        Connecter("admin");
        var aSigner = await DansLaPage(12, libelle);
        Assert.False(await ClientSignature.ActionServeurPossible(aSigner, new Certificat { Identifiant = "CERT-SERVEUR-FINANCES", MotdePasse = "faux" }));
        Assert.True(await ClientSignature.ActionServeurPossible(aSigner, new Certificat { Identifiant = "CERT-SERVEUR-FINANCES", MotdePasse = "helios" }));

        Assert.Equal(2, (await DansLaPage(200, libelle)).Etat);
        var historique = await ClientDossier.ObtenirHistorique(aSigner.Identifiant);
        Assert.Contains(historique, h => h.Utilisateur.ChaineUtilisateurs == "Visa" && h.Utilisateur.Identifiant == 3);
        Assert.Contains(historique, h => h.Utilisateur.ChaineUtilisateurs.StartsWith("Signature électronique") && h.Utilisateur.Identifiant == 1);
    }

    [Fact]
    public async Task Refuser_SansMotifQuandLOrganisationLExige_EstRefuse()
    {
        Connecter("admin");
        var dossier = await DansLaPage(13, "Arrêté d'occupation du domaine public");

        var sansMotif = await ClientDossier.RefuserDossier(dossier.Identifiant, "Autre||||");
        Assert.True(sansMotif.Error);
        Assert.Equal(13, (await ClientDossier.ChargerDossier(dossier.Identifiant)).Etat);

        Assert.False((await ClientDossier.RefuserDossier(dossier.Identifiant, "Autre||||Date de séance erronée")).Error);
        var refuse = await ClientDossier.ChargerDossier(dossier.Identifiant);
        Assert.Equal(14, refuse.Etat);
        Assert.Equal("Motif : Date de séance erronée", refuse.ObtenirMotifRefus());
    }

    [Fact]
    public async Task SignatureLocale_FinaliseeSeulementApresLeDepotDuPdfSigne()
    {
        Connecter("admin");
        var dossier = await DansLaPage(12, "Arrêté portant nomination");
        var principal = (await ClientDossier.ChargerParapheur(dossier.Identifiant)).DocumentPrincipal;

        Assert.False(await ClientSignature.FinaliserSignature(dossier.Identifiant));
        Assert.False(await ClientSignature.DefinirFichier("pas un pdf"u8.ToArray(), principal.Identifiant));
        Assert.True(await ClientSignature.DefinirFichier(await ClientSignature.ObtenirFichier(principal.Identifiant), principal.Identifiant));
        Assert.True(await ClientSignature.FinaliserSignature(dossier.Identifiant));
        Assert.Equal(2, (await ClientDossier.ChargerDossier(dossier.Identifiant)).Etat);
    }

    [Fact]
    public async Task RechercherDossiers_ParEtatEtCriteres()
    {
        Connecter("admin");

        var historique = await ClientRecherche.RechercherDossiers(100);
        Assert.NotEmpty(historique);
        Assert.All(historique, d => Assert.Equal(100, d.Etat));
        var refuses = await ClientRecherche.RechercherDossiers(200, new Module.Parapheur.Modeles.Recherche { Etats = [14] });
        Assert.NotEmpty(refuses);
        Assert.All(refuses, d => Assert.Equal(14, d.Etat));
        var arretes = await ClientRecherche.RechercherDossiers(13, new Module.Parapheur.Modeles.Recherche { Natures = [2], NomDossier = "arrete de voirie" });
        Assert.Equal("Arrêté de voirie rue des Lilas", Assert.Single(arretes).Libelle);
    }

    [Fact]
    public async Task TableauDeBord_ParOrganisation_LaCleDApiChangeLOrganisationDesListes()
    {
        var auth = Services.GetRequiredService<IAuthService>();
        var connexion = await auth.Login("admin", "admin");
        var organisations = await Services.GetRequiredService<TableauDeBord>().ObtenirDossiersParOrganisation();
        Assert.Equal(2, organisations.Count);

        Assert.True(await auth.LoginAvecApiKey(connexion.Payload.ApiKey, "21000002"));
        var aSigner = await ClientRecherche.RechercherDossiers(12);
        Assert.Equal("Délibération budget annexe assainissement", Assert.Single(aSigner).Libelle);
    }
}
