using Partage.Composants.Modeles;

namespace Partage.Composants.Certificats;

/// <summary>
/// Certificats de l'utilisateur : le dernier choisi est retenu pour la session.
/// </summary>
public class CertificatService
{
    public Certificat CertificatSelectionne { get; set; }
}
