using Module.Actes.Modeles;
using Partage.Composants.Certificats;
using Partage.Composants.Modeles;
using Partage.Helpers.Services;

namespace Module.Actes.Helpers;

/// <summary>
/// Transmission d'un acte préparé : certificat exigé éventuel, contrôle de l'état, puis changement d'état.
/// </summary>
public class PreparerHelper(ClientApi.Preparer clientPreparer, CertificatService certificatService, WebsocketFactory websocketFactory)
{
    /// <summary>
    /// Envoie le dossier s'il est encore dans l'état attendu. Specifique : l'échec vient du certificat.
    /// </summary>
    public async Task<(bool Succes, bool Specifique)> EnvoyerDossier(Dossier dossier, int etat)
    {
        List<string> certificatsRequis = await clientPreparer.VerifierCertificatRequis(dossier.Identifiant);
        if (certificatsRequis.Count > 0)
        {
            Certificat certificat = certificatService.CertificatSelectionne;
            if (certificat == null || !certificatsRequis.Contains(certificat.NumeroSerie) || !await clientPreparer.VerifierCertificat(certificat))
                return (false, true);
        }

        int? etatActuel = await clientPreparer.ObtenirEtat(dossier.Identifiant);
        if (etatActuel != etat)
            return (false, false);

        return (await clientPreparer.ModifierEtat(dossier.Identifiant), false);
    }
}
