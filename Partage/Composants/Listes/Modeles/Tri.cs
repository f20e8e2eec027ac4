namespace Partage.Composants.Listes.Modeles;

/// <summary>
/// Tri proposé dans une liste de dossiers.
/// </summary>
public class ElementTri
{
    public string Nom { get; set; }
    public string Libelle { get; set; }
    public bool EstCroissant { get; set; }
}
