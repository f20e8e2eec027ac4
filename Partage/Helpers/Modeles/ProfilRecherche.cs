namespace Partage.Helpers.Modeles;

/// <summary>
/// Profil de recherche enregistré : critères d'un module (JSON ou objet), nommés.
/// </summary>
public class ProfilRecherche
{
    public int Identifiant { get; set; }
    public string Libelle { get; set; }
    public bool Predefini { get; set; }
    public int Etat { get; set; }
    public dynamic Recherche { get; set; }

    public override string ToString() => Libelle;
}
