using Module.Actes.Modeles;
using Partage.Composants.Certificats;
using Partage.Composants.Modeles;
using Partage.Helpers.Extensions;
using Partage.Helpers.Services;

namespace Module.Actes.Helpers;

/// <summary>
/// Transmission d'un acte préparé : certificat exigé éventuel, contrôle de l'état, puis changement d'état.
/// </summary>
public class PreparerHelper(ClientApi.Preparer clientPreparer, CertificatService certificatService, WebsocketFactory websocketFactory)
{
    /// <summary>
    /// Envoie le dossier s'il est encore dans l'état attendu (en préparation quand l'appelant ne connaît pas son état).
    /// Specifique : l'échec vient du certificat.
    /// </summary>
    public async Task<(bool Succes, bool Specifique)> EnvoyerDossier(Dossier dossier, int etat)
    {
        List<string> certificatsRequis = await clientPreparer.VerifierCertificatRequis(dossier.Identifiant);
        if (certificatsRequis.Count > 0)
        {
            Certificat certificat = certificatService.CertificatSelectionne;
            if (certificat == null || !certificatsRequis.Contains(certificat.NumeroSerie) || !await CertificatValide(certificat))
                return (false, true);
        }

        int? etatActuel = await clientPreparer.ObtenirEtat(dossier.Identifiant);
        if (etatActuel != (etat > 0 ? etat : (int)EtatDossier.Preparer))
            return (false, false);

        return (await clientPreparer.ModifierEtat(dossier.Identifiant), false);
    }

    /// <summary>
    /// Certificat local : l'agent de signature vérifie qu'il n'est pas révoqué ; certificat distant : le serveur le vérifie.
    /// </summary>
    private async Task<bool> CertificatValide(Certificat certificat)
    {
        if (!certificat.Local)
            return await clientPreparer.VerifierCertificat(certificat);

        using Websocket websocket = websocketFactory.CreerWebsocket("Certificats/VerifierRevocationCertificat");
        byte[] reponse = await websocket.Get(s => s.EstXml() || s.EstBool(), Newtonsoft.Json.JsonConvert.SerializeObject(new { identifiantCertificat = certificat.Identifiant }));
        return reponse != null && System.Text.Encoding.UTF8.GetString(reponse).ToLower().Replace("\"", "") != "false";
    }
}
