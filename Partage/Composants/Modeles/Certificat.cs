namespace Partage.Composants.Modeles;

/// <summary>
/// Certificat choisi pour une action qui en demande un : certificat du serveur (mot de passe) ou de l'agent local.
/// </summary>
public class Certificat
{
    public bool Local { get; set; }
    public string Identifiant { get; set; }
    public string MotdePasse { get; set; }
}
