namespace Partage.Composants.Modeles;

/// <summary>
/// Certificat choisi pour signer ou viser : local (agent du poste) ou distant (serveur).
/// </summary>
public class Certificat
{
    public string Identifiant { get; set; }
    public string NumeroSerie { get; set; }
    public string Libelle { get; set; }
    public string MotdePasse { get; set; }
    public bool Local { get; set; }
    public string ElementLabel { get; set; }
}
